/*
 * Base class for Scaleform movies tied to a ScaleformController: it takes its manager from the
 * controller and asks for focus on creation. Method calls go to ActionScript with a "root."
 * prefix. IsInitialised becomes true once the movie passes its own reference back through
 * RegisterMovieRefFromScaleform.
 */
using Scaleform;
using Scaleform.GFx;
using UnityEngine;

public abstract class ScaleformMovie : Movie
{
    protected ScaleformMovie(ScaleformController aController, SFMovieCreationParams creationParams)
        : base(aController.Manager, creationParams)
    {
        controller = aController;

        SetFocus(true);
    }

    protected ScaleformController controller { get; set; }
    protected Value movieRef { get; set; }

    [HideInInspector]
    public bool IsInitialised;

    private const string SceneControllerRef = "root";

    public void ExecuteScaleformMethod(string methodName, Value argument)
    {
        Value[] arguments = new Value[]
        {
            argument,
        };

        ExecuteScaleformMethod(methodName, arguments);
    }

    public void ExecuteScaleformMethod(string methodName, Value[] arguments = null)
    {
        // A null array sends a count of zero, so the method is called with no arguments.
        Invoke(SceneControllerRef + "." + methodName, arguments, arguments == null ? 0 : arguments.Length);
    }

    public virtual void RegisterMovieRefFromScaleform(Value aMovieRef)
    {
        // A null reference is ignored and leaves IsInitialised unchanged.
        if (aMovieRef == null) return;

        movieRef = aMovieRef;

        IsInitialised = true;
    }
}
