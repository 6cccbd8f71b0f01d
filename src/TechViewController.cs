using System;
using UnityEngine;
using P31Extensions.UnityEngine;

/// <summary>
/// Handles Tech View animations.
/// Controls rising/lowering the Tech View lid and the airflow floor.
/// </summary>
public class TechViewController : MonoBehaviour
{
    #region Member Variables

    private const string TechViewAnimationStateName = "Take 001";
    private const string ShadowInAnimationStateName = "Shadow In";
    private const string ShadowOutAnimationStateName = "Shadow Out";
    private const string AirflowUndersideAnimationStateName = "Underside Anim";
    private const string AirflowFadeInAnimationStateName = "Fade In Anim";
    private const string AirflowFadeOutAnimationStateName = "Fade Out Anim";
    private const string AirflowTextureName = "_FadeTex";

    /// <summary>
    /// Seconds the lid stays fully raised before lowering.
    /// </summary>
    private const int ShowAngledTechViewDuration = 8;

    // This is a reference to the TechView.
    public GameObject TechView;

    // This is a reference to the Airflow. 
    public GameObject Airflow;

    // Component references.
    private AnimationState techViewAnimationState;
    private AnimationState shadowInAnimationState;
    private AnimationState shadowOutAnimationState;
    private AnimationState airflowUndersideAnimationState;
    private AnimationState airflowFadeInAnimationState;
    private AnimationState airflowFadeOutAnimationState;

    // Computed constant values for the airflow textures.
    private Vector2 airflowFadeInTextureScale;
    private Vector2 airflowFadeOutTextureScale;

    #endregion

    #region Monobehavior Methods

    protected void Awake()
    {
        GetAnimationStateReferences();
        LayerAnimationStates();
        airflowFadeInTextureScale = new Vector2(1.0F, -0.1F);
        airflowFadeOutTextureScale = new Vector2(1.0F, 0.1F);
        // ClampForever holds the clip's last frame while the lid stays raised and keeps it playable
        // with negative speed, which LowerTechView relies on to play it in reverse.
        techViewAnimationState.wrapMode = WrapMode.ClampForever;
        // The airflow starts stopped and deactivated. It only appears during
        // InitiateUndersideSequence.
        Airflow.animation.Stop(AirflowUndersideAnimationStateName);
        Airflow.SetActiveRecursively(false); // Disables renderer, children too.
    }

    #endregion

    #region Public Methods

    public void InitiateUndersideSequence()
    {
        InitiateUndersideSequence(null);
    }

    public void InitiateUndersideSequence(System.Action onCompleteAction)
    {
        Airflow.SetActiveRecursively(true);
        Airflow.animation.Play(AirflowUndersideAnimationStateName);
        FadeInAirflow();

        // Steps are chained by clip lengths. For example, with a 1 s fade-in and a 3 s lid clip,
        // the lid rises at 1 s and lowers at 1+3+8 = 12 s. The airflow fades out at 15 s, and
        // everything is deactivated after the fade-out length.
        this.InvokeAction(airflowFadeInAnimationState.length, () =>
        {
            RaiseTechView();
            FadeOutShadow();

            this.InvokeAction(techViewAnimationState.length + ShowAngledTechViewDuration, () =>
            {
                LowerTechView();
                FadeInShadow();

                this.InvokeAction(techViewAnimationState.length, () =>
                {
                    FadeOutAirflow();

                    this.InvokeAction(airflowFadeOutAnimationState.length, () =>
                    {
                        Airflow.animation.Stop(AirflowUndersideAnimationStateName);
                        Airflow.SetActiveRecursively(false); // Disables renderer, children too.
                        // Rewinds the lowered lid, so the next sequence raises it from the start.
                        TechView.animation.Stop(TechViewAnimationStateName);

                        // The completion callback is optional, and the overload without arguments
                        // passes null.
                        if (onCompleteAction != null)
                        {
                            onCompleteAction.Invoke();
                        }
                    });
                });
            });
        });
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Plays the lid animation forward.
    /// WrapMode must be set ClampForever in Awake.
    /// </summary>
    private void RaiseTechView()
    {
        techViewAnimationState.speed = 1.0F;
        TechView.animation.Play(TechViewAnimationStateName);
    }

    /// <summary>
    /// Plays the lid animation back in reverse.
    /// WrapMode must be set ClampForever in Awake.
    /// </summary>
    private void LowerTechView()
    {
        techViewAnimationState.speed = -1.0F;

        // With reverse speed, a time of 0 would have nothing to play, and a time past the end
        // (held raised) would hold the lid that much longer. Jumping to the clip end makes the lid
        // lower from fully raised.
        if (techViewAnimationState.time == 0.0F || techViewAnimationState.time > techViewAnimationState.length)
        {
            techViewAnimationState.time = techViewAnimationState.length;
        }

        TechView.animation.Play(TechViewAnimationStateName);
    }

    private void FadeInShadow()
    {
        TechView.animation.Play(ShadowInAnimationStateName);
    }

    private void FadeOutShadow()
    {
        TechView.animation.Play(ShadowOutAnimationStateName);
    }

    private void FadeInAirflow()
    {
        Airflow.renderer.material.SetTextureScale(AirflowTextureName, airflowFadeInTextureScale);
        Airflow.animation.Play(AirflowFadeInAnimationStateName);
    }

    private void FadeOutAirflow()
    {
        Airflow.renderer.material.SetTextureScale(AirflowTextureName, airflowFadeOutTextureScale);
        Airflow.animation.Play(AirflowFadeOutAnimationStateName);
    }

    private void GetAnimationStateReferences()
    {
        techViewAnimationState = TechView.animation[TechViewAnimationStateName];
        shadowInAnimationState = TechView.animation[ShadowInAnimationStateName];
        shadowOutAnimationState = TechView.animation[ShadowOutAnimationStateName];
        airflowUndersideAnimationState = Airflow.animation[AirflowUndersideAnimationStateName];
        airflowFadeInAnimationState = Airflow.animation[AirflowFadeInAnimationStateName];
        airflowFadeOutAnimationState = Airflow.animation[AirflowFadeOutAnimationStateName];
    }

    /// <summary>
    /// The shadow and airflow fades sit above the lid and underside clips, so they play over them.
    /// </summary>
    private void LayerAnimationStates()
    {
        techViewAnimationState.layer = 1;
        shadowInAnimationState.layer = 2;
        shadowOutAnimationState.layer = 2;
        airflowUndersideAnimationState.layer = 1;
        airflowFadeInAnimationState.layer = 2;
        airflowFadeOutAnimationState.layer = 3;
    }

    #endregion
}
