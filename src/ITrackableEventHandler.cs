/// <summary>
/// Trackable states are already updated when the callback runs.
/// </summary>
public interface ITrackableEventHandler
{
    /// <summary>
    ///   Implement this method to receive trackable state changed events.
    /// 
    ///   Note that trackers are updated before scripts.
    ///   This means that, during the execution of this method, the
    ///   states of the trackables are already updated. 
    /// </summary>
    /// <param name="previousStatus" type="TrackableBehaviour.Status">
    ///   The status of the trackable before it has been updated.
    /// </param>
    /// <param name="newStatus" type="TrackableBehaviour.Status">
    ///   The status of the trackable after it has been updated.
    /// </param> 

    void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus,
                                 TrackableBehaviour.Status newStatus);
}
