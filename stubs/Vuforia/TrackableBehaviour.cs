// Stand-in for the AR marker tracker's behaviours. There is no camera image to track: the host
// reports each status change of a marker. The handler interface lives in the game's scripts, so
// its method is called by name.
using System.Collections.Generic;
using UnityEngine;

public class TrackableBehaviour : MonoBehaviour
{
    public enum Status
    {
        NOT_FOUND,
        DETECTED,
        TRACKED
    }

    private readonly List<object> handlers = new List<object>();
    private Status status;

    public void RegisterTrackableEventHandler(object trackableEventHandler)
    {
        handlers.Add(trackableEventHandler);
    }

    /// <summary>
    /// For the host: the tracker found the marker in another status; every registered handler
    /// hears of it.
    /// </summary>
    public void ChangeStatus(Status newStatus)
    {
        Status previousStatus = status;
        status = newStatus;

        foreach (object handler in handlers.ToArray())
        {
            Engine.Guard(() => handler.GetType().GetMethod("OnTrackableStateChanged").Invoke(handler, new object[] { previousStatus, newStatus }));
        }
    }
}

public class VirtualButtonBehaviour : MonoBehaviour
{
}
