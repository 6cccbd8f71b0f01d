using UnityEngine;
using P31Extensions.UnityEngine;

/// <summary>
/// Handles Hotspot animations.
/// Controls displaying textured floating handles for the locate target.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class Hotspot : MonoBehaviour
{
    #region Member Variables

    private const string HotspotFlashAnimationStateName = "Hotspot Flash";
    private const string HotspotFadeInAnimationStateName = "Hotspot Fade In";
    private const string HotspotFadeOutAnimationStateName = "Hotspot Fade Out";

    // Whether or not the Hotspot should face the camera.
    public bool ShouldRotate = true;

    // Whether or not the Hotspot should face the camera by way of the parent.
    public bool ShouldRotateParentInstead;

    // Component references.
    private AnimationState hotspotFlashAnimationState;
    private AnimationState hotspotFadeInAnimationState;
    private AnimationState hotspotFadeOutAnimationState;

    #endregion

    #region Monobehavior Methods

    protected void Awake()
    {
        GetAnimationStateReferences();
        LayerAnimationStates();
    }

    /// <summary>
    /// Looks at the camera, if ShouldRotate is true.
    /// </summary>
    protected void Update()
    {
        if (!ShouldRotate)
        {
            return;
        }

        // Relies on a camera tagged MainCamera. Camera.main is null without one.
        Vector3 lookAt = Camera.main.transform.position;
        // Rotating the parent turns the hotspot's whole group to face the camera. This requires
        // the hotspot to have a parent.
        Transform lookAtTarget = ShouldRotateParentInstead ? transform.parent : transform;

        lookAtTarget.LookAt(lookAt);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Fades the texture into view, then flashes it.
    /// </summary>
    public void Show()
    {
        // Cancels a pending Hide, whose delayed deactivation would otherwise undo this Show.
        StopAllCoroutines();
        gameObject.SetActiveRecursively(true);
        animation.Play(HotspotFadeInAnimationStateName);

        this.InvokeAction(hotspotFadeInAnimationState.length, () =>
        {
            // Rewinding makes each Show begin the flash from its first frame, not where it last
            // stopped.
            hotspotFlashAnimationState.time = 0.0F;
            animation.Play(HotspotFlashAnimationStateName);
        });
    }

    /// <summary>
    /// Fades the texture out of view.
    /// </summary>
    public void Hide()
    {
        // The flash is stopped so only the fade-out drives the texture while it hides.
        animation.Stop(HotspotFlashAnimationStateName);
        animation.Play(HotspotFadeOutAnimationStateName);

        this.InvokeAction(hotspotFadeOutAnimationState.length, () =>
        {
            // The object is deactivated only after the fade-out has had its full length to play.
            gameObject.SetActiveRecursively(false);
        });
    }

    /// <summary>
    /// Simple method to Show/Hide depending on input.
    /// </summary>
    public void ShowOrHide(bool shouldShow)
    {
        if (shouldShow)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    #endregion

    #region Private Methods

    private void GetAnimationStateReferences()
    {
        hotspotFlashAnimationState = animation[HotspotFlashAnimationStateName];
        hotspotFadeInAnimationState = animation[HotspotFadeInAnimationStateName];
        hotspotFadeOutAnimationState = animation[HotspotFadeOutAnimationStateName];
    }

    private void LayerAnimationStates()
    {
        // Fade Out is the highest layer and Fade In the next, so either fade takes precedence over
        // the flash while they overlap.
        hotspotFlashAnimationState.layer = 1;
        hotspotFadeInAnimationState.layer = 2;
        hotspotFadeOutAnimationState.layer = 3;
    }

    #endregion
}
