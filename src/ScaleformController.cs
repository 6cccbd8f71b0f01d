using System.Collections;
using Scaleform;
using UnityEngine;

/// <summary>
/// Camera base for the vector UI. Subclasses override Initialised for setup that needs one
/// completed Update first.
/// </summary>
public abstract class ScaleformController : SFCamera
{
    public SFManager Manager { get { return SFMgr; } }

    private const string CoroutineName = "CallPluginAtEndOfFrames";
    private bool isInitialised;

    protected IEnumerator Start()
    {
        BaseStart();
        // Starts the base class's end-of-frame plugin coroutine by name, so the constant must
        // match that method's name exactly.
        yield return StartCoroutine(CoroutineName);
    }

    protected void Update()
    {
        // Runs the base class's update before the one-time Initialised call, so Initialised sees
        // the state after the first update.
        base.Update();

        if (!isInitialised)
        {
            isInitialised = true;
            Initialised();
        }
    }

    /// <summary>
    /// Virtual method that is invoked after 'Update' is first run.
    /// This method is used for code that gets executed after the class instance has primarily been initialised.
    /// </summary>
    protected virtual void Initialised()
    {
    }

    /// <summary>
    /// Invokes the specified action once the specified scaleform movie has been initialised.
    /// </summary>
    protected void InvokeAfterMovieInitialised(ScaleformMovie movie, System.Action action)
    {
        StartCoroutine(InvokeAfterMovieInitialisedCoroutine(movie, action));
    }

    private void BaseStart()
    {
        base.Start();
    }

    private static IEnumerator InvokeAfterMovieInitialisedCoroutine(ScaleformMovie movie, System.Action action)
    {
        // A null movie waits one frame and then runs the action anyway. The loop polls once per
        // frame until IsInitialised is set.
        if (movie == null) yield return null;
        while (movie != null && !movie.IsInitialised) yield return null;

        action();
    }
}
