/*
 * Drives the car model's spoiler animations and the airflow overlays from two inputs, a driving
 * mode and an airflow stage, set through the DrivingMode and AirflowStage properties. Each setter
 * stores its value and works out the spoiler state that follows. It then cross-fades the car
 * between Parked, Road and Race, chaining two clips when the move has to pass through Road. Each
 * setter then redraws the airflow: all gear renderers are switched off, and only the segments for
 * the current stage and mode are turned back on and faded. Awake must run first, as it caches and
 * layers the animation states the transitions read.
 */
using UnityEngine;
using P31Extensions.UnityEngine;

/// <summary>
/// Handles P1 animations.
/// Controls cross-fading animations for car transitions.
/// Show/Hide the airflow transforms by disabling their renderers.
/// </summary>
public class P1Controller : MonoBehaviour
{
    #region Enums

    /// <summary>
    /// Possible driving modes.
    /// </summary>
    public enum DrivingModes
    {
        /// <summary>
        /// Road is the first value and so the default; drivingMode starts as Road unless it is set
        /// in the Inspector.
        /// </summary>
        Road,
        Race
    }

    /// <summary>
    /// Possible airflow stages.
    /// </summary>
    public enum AirflowStages
    {
        /// <summary>
        /// None is the default stage; with it, no airflow segment is shown.
        /// </summary>
        None,
        Stage1,
        Stage2,
        Stage3,
        Stage4
    }

    /// <summary>
    /// Possible spoiler states.
    /// This is used for determining animation cross-fades.
    /// </summary>
    public enum SpoilerStates
    {
        /// <summary>
        /// Starting from the defaults, after any setter call the spoiler is Parked when the mode is
        /// Road and the stage is None, Road when the mode is Road with any other stage, and Race in
        /// Race mode.
        /// </summary>
        Parked,
        Road,
        Race
    }

    #endregion

    #region Member Variables

    private const string ParkedToRoadAnimationStateName = "parkedToRoad";
    private const string RoadToRaceAnimationStateName = "roadToRace";
    private const string RaceToRoadAnimationStateName = "raceToRoad";
    private const string RoadToParkedAnimationStateName = "roadToParked";
    /// <summary>
    /// Seconds each cross-fade takes to blend one spoiler clip into the next.
    /// </summary>
    private const float CrossFadeDuration = 1.5f;

    // This is a reference to the P1.
    public GameObject P1;

    // These are references to the airflow GameObjects.
    public GameObject Gear2Road;
    /// <summary>
    /// Each gear has Road and Race variants, and gears 4 and 5 also have an Alt one shown in both
    /// modes. All ten must be assigned, since Awake layers and hides each of them.
    /// </summary>
    public GameObject Gear2Race;

    public GameObject Gear3Road;
    public GameObject Gear3Race;

    public GameObject Gear4Road;
    public GameObject Gear4Race;
    public GameObject Gear4Alt;

    public GameObject Gear5Road;
    public GameObject Gear5Race;
    public GameObject Gear5Alt;

    /// <summary>
    /// Backing fields, serialized so their starting values can be set in the Inspector; the
    /// properties write them only through the SetAndConfigure methods.
    /// </summary>
    [SerializeField]
    private DrivingModes drivingMode;
    [SerializeField]
    private AirflowStages airflowStage;
    [SerializeField]
    private SpoilerStates spoilerState;

    private AnimationState parkedToRoadAnimationState;
    private AnimationState roadToRaceAnimationState;
    private AnimationState raceToRoadAnimationState;
    private AnimationState roadToParkedAnimationState;
    /// <summary>
    /// Texture scales applied to the _FadeTex property before a fade-in or fade-out clip plays; the
    /// two differ only in the sign of the second component.
    /// </summary>
    private readonly Vector2 airflowFadeInTextureScale = new Vector2(1.0F, -0.1F);
    private readonly Vector2 airflowFadeOutTextureScale = new Vector2(1.0F, 0.1F);

    #endregion

    #region Class Properties

    /// <summary>
    /// Assigning the current value does nothing. Any other value may start spoiler cross-fades and
    /// always redraws the airflow.
    /// </summary>
    public DrivingModes DrivingMode
    {
        get { return drivingMode; }
        set { SetAndConfigureForDrivingMode(value); }
    }

    public AirflowStages AirflowStage
    {
        get { return airflowStage; }
        set { SetAndConfigureForAirflowStage(value); }
    }

    #endregion

    #region Monobehavior Methods

    /// <summary>
    /// Order matters: LayerAnimationStates uses the states the first call cached, and all gears
    /// start hidden.
    /// </summary>
    protected void Awake()
    {
        GetAnimationStateReferences();
        LayerAnimationStates();
        LayerAirflowAnimations();
        DisableAllAirflowGears();
    }

	#endregion

    #region Private Methods

    /// <summary>
    /// Picks the spoiler state for the new mode: Race mode always means Race, while Road means Road
    /// if some airflow stage is showing and Parked if none is. Example: switching to Road at stage
    /// None calls SetAndConfigureForSpoilerState(Parked).
    /// </summary>
    private void SetAndConfigureForDrivingMode(DrivingModes aDrivingMode)
    {
        if (drivingMode == aDrivingMode)
        {
            return;
        }

        drivingMode = aDrivingMode;

        if (drivingMode == DrivingModes.Road && AirflowStage != AirflowStages.None)
        {
            SetAndConfigureForSpoilerState(SpoilerStateByMode(drivingMode));
        }
        else if (drivingMode == DrivingModes.Road && AirflowStage == AirflowStages.None)
        {
            SetAndConfigureForSpoilerState(SpoilerStates.Parked);
        }
        else if (drivingMode == DrivingModes.Race)
        {
            SetAndConfigureForSpoilerState(SpoilerStateByMode(drivingMode));
        }

        // The segments are redrawn on each mode change because Road and Race use separate gear
        // objects.
        ShowAirflowSegments();
    }

    /// <summary>
    /// Only a Road-mode car moves its spoiler here: leaving stage None raises it to Road, and
    /// entering None parks it. In Race mode the spoiler stays at Race.
    /// </summary>
    private void SetAndConfigureForAirflowStage(AirflowStages anAirflowStage)
    {
        if (airflowStage == anAirflowStage)
        {
            return;
        }

        // The previous stage is kept because the first branch asks whether the change is away from
        // None.
        AirflowStages oldAirflowStage = airflowStage;

        airflowStage = anAirflowStage;

        if (oldAirflowStage == AirflowStages.None && drivingMode == DrivingModes.Road)
        {
            SetAndConfigureForSpoilerState(SpoilerStateByMode(drivingMode));
        }
        else if (airflowStage == AirflowStages.None && drivingMode == DrivingModes.Road)
        {
            SetAndConfigureForSpoilerState(SpoilerStates.Parked);
        }

        ShowAirflowSegments();
    }

    /// <summary>
    /// Cross-fades the P1 between its spoiler clips according to the old and new state. Parked and
    /// Race have no direct clip between them, so those moves play two clips in turn through Road.
    /// </summary>
    private void SetAndConfigureForSpoilerState(SpoilerStates aSpoilerState)
    {
        if (spoilerState == aSpoilerState)
        {
            return;
        }

        SpoilerStates oldSpoilerState = spoilerState;

        spoilerState = aSpoilerState;

        if (oldSpoilerState == SpoilerStates.Parked)
        {
            if (spoilerState == SpoilerStates.Road)
            {
                P1.animation.CrossFade(ParkedToRoadAnimationStateName, CrossFadeDuration);
            }
            else if (spoilerState == SpoilerStates.Race)
            {
                // Parked to Race plays parkedToRoad now, then starts roadToRace at 90% of
                // parkedToRoad's length, before that clip ends. Example: with a 2 s parkedToRoad
                // clip, the second fade begins 1.8 s later.
                P1.animation.CrossFade(ParkedToRoadAnimationStateName, CrossFadeDuration);

                this.InvokeAction(parkedToRoadAnimationState.length * 0.9F, () =>
                {
                    // Rechecked when the delay ends, so if the state has changed in the meantime,
                    // the second clip is skipped.
                    if (spoilerState == SpoilerStates.Race)
                    {
                        P1.animation.CrossFade(RoadToRaceAnimationStateName, CrossFadeDuration);
                    }
                });
            }
        }
        else if (oldSpoilerState == SpoilerStates.Road)
        {
            if (spoilerState == SpoilerStates.Parked)
            {
                P1.animation.CrossFade(RoadToParkedAnimationStateName, CrossFadeDuration);
            }
            else if (spoilerState == SpoilerStates.Race)
            {
                P1.animation.CrossFade(RoadToRaceAnimationStateName, CrossFadeDuration);
            }
        }
        else if (oldSpoilerState == SpoilerStates.Race)
        {
            if (spoilerState == SpoilerStates.Parked)
            {
                P1.animation.CrossFade(RaceToRoadAnimationStateName, CrossFadeDuration);

                // Race to Parked mirrors this: it starts roadToParked at 82.5% of raceToRoad's
                // length, and skips it if the state is no longer Parked by then.
                this.InvokeAction(raceToRoadAnimationState.length * 0.825F, () =>
                {
                    if (spoilerState == SpoilerStates.Parked)
                    {
                        P1.animation.CrossFade(RoadToParkedAnimationStateName, CrossFadeDuration);
                    }
                });
            }
            else if (spoilerState == SpoilerStates.Road)
            {
                P1.animation.CrossFade(RaceToRoadAnimationStateName, CrossFadeDuration);
            }
        }
    }

    /// <summary>
    /// Maps a mode to the spoiler state it uses when airflow is shown; Parked is returned only for
    /// values outside the enum.
    /// </summary>
    private static SpoilerStates SpoilerStateByMode(DrivingModes aDrivingMode)
    {
        if (aDrivingMode == DrivingModes.Road)
        {
            return SpoilerStates.Road;
        }
        else if (aDrivingMode == DrivingModes.Race)
        {
            return SpoilerStates.Race;
        }

        return SpoilerStates.Parked;
    }

	private void GetAnimationStateReferences() 
    {
        parkedToRoadAnimationState = P1.animation[ParkedToRoadAnimationStateName];
        roadToRaceAnimationState = P1.animation[RoadToRaceAnimationStateName];
        raceToRoadAnimationState = P1.animation[RaceToRoadAnimationStateName];
        roadToParkedAnimationState = P1.animation[RoadToParkedAnimationStateName];
    }
	
    /// <summary>
    /// All four spoiler clips share layer 1, so a CrossFade into one fades out whichever of the
    /// others is playing.
    /// </summary>
    private void LayerAnimationStates()
    {
        parkedToRoadAnimationState.layer = 1;
        roadToRaceAnimationState.layer = 1;
        raceToRoadAnimationState.layer = 1;
        roadToParkedAnimationState.layer = 1;
    }

    /// <summary>
    /// On each gear object the fade clips sit above the gear clip, with fade-in on the highest
    /// layer, so a fade plays over the running gear animation. The clip names must exist on each
    /// object.
    /// </summary>
    private void LayerAirflowAnimations()
    {
        // Gear 2 Road
        Gear2Road.animation["Gear 2 Anim"].layer = 1;
        Gear2Road.animation["Fade Out Anim"].layer = 2;
        Gear2Road.animation["Fade In Anim"].layer = 3;

        // Gear 2 Race
        Gear2Race.animation["Gear 2 Anim"].layer = 1;
        Gear2Race.animation["Fade Out Anim"].layer = 2;
        Gear2Race.animation["Fade In Anim"].layer = 3;

        // Gear 3 Road
        Gear3Road.animation["Gear 3 Anim"].layer = 1;
        Gear3Road.animation["Fade Out Anim"].layer = 2;
        Gear3Road.animation["Fade In Anim"].layer = 3;

        // Gear 3 Race
        Gear3Race.animation["Gear 3 Anim"].layer = 1;
        Gear3Race.animation["Fade Out Anim"].layer = 2;
        Gear3Race.animation["Fade In Anim"].layer = 3;

        // Gear 4 Road
        Gear4Road.animation["Gear 4 Anim"].layer = 1;
        Gear4Road.animation["Fade Out Anim"].layer = 2;
        Gear4Road.animation["Fade In Anim"].layer = 3;

        // Gear 4 Race
        Gear4Race.animation["Gear 4 Anim"].layer = 1;
        Gear4Race.animation["Fade Out Anim"].layer = 2;
        Gear4Race.animation["Fade In Anim"].layer = 3;

        // Gear 4 Alt
        Gear4Alt.animation["Gear 4 alt Anim"].layer = 1;
        Gear4Alt.animation["Fade Out Anim"].layer = 2;
        Gear4Alt.animation["Fade In Anim"].layer = 3;

        // Gear 5 Road
        Gear5Road.animation["Gear 5 Anim"].layer = 1;
        Gear5Road.animation["Fade Out Anim"].layer = 2;
        Gear5Road.animation["Fade In Anim"].layer = 3;

        // Gear 5 Race
        Gear5Race.animation["Gear 5 Anim"].layer = 1;
        Gear5Race.animation["Fade Out Anim"].layer = 2;
        Gear5Race.animation["Fade In Anim"].layer = 3;

        // Gear 5 Alt
        Gear5Alt.animation["Gear 5 alt Anim"].layer = 1;
        Gear5Alt.animation["Fade Out Anim"].layer = 2;
        Gear5Alt.animation["Fade In Anim"].layer = 3;
    }

    /// <summary>
    /// Hides segments by switching off renderers only; the objects stay active, so their animations
    /// can still be played.
    /// </summary>
    private void DisableAllAirflowGears()
    {
        Gear2Road.renderer.enabled = false;
        Gear2Race.renderer.enabled = false;

        Gear3Road.renderer.enabled = false;
        Gear3Race.renderer.enabled = false;

        Gear4Road.renderer.enabled = false;
        Gear4Race.renderer.enabled = false;
        Gear4Alt.renderer.enabled = false;

        Gear5Road.renderer.enabled = false;
        Gear5Race.renderer.enabled = false;
        Gear5Alt.renderer.enabled = false;
    }

    /// <summary>
    /// Starts from nothing shown, then for the current stage fades out the previous gear and fades
    /// in the next, using the current mode's variant. Example: Stage3 in Race fades Gear3Race out
    /// and Gear4Race in; stage None leaves everything hidden.
    /// </summary>
    private void ShowAirflowSegments()
    {
        DisableAllAirflowGears();

        // Stage1 has no earlier gear, so it only fades gear 2 in.
        if (airflowStage == AirflowStages.Stage1)
        {
            if (drivingMode == DrivingModes.Road)
            {
                Gear2Road.renderer.enabled = true;
                Gear2Road.renderer.material.SetTextureScale("_FadeTex", airflowFadeInTextureScale);
                Gear2Road.animation.Play("Fade In Anim");
            }
            else if (drivingMode == DrivingModes.Race)
            {
                Gear2Race.renderer.enabled = true;
                Gear2Race.renderer.material.SetTextureScale("_FadeTex", airflowFadeInTextureScale);
                Gear2Race.animation.Play("Fade In Anim");
            }
        }
        else if (airflowStage == AirflowStages.Stage2)
        {
            if (drivingMode == DrivingModes.Road)
            {
                Gear2Road.renderer.enabled = true;
                Gear2Road.renderer.material.SetTextureScale("_FadeTex", airflowFadeOutTextureScale);
                Gear2Road.animation.Play("Fade Out Anim");

                Gear3Road.renderer.enabled = true;
                Gear3Road.renderer.material.SetTextureScale("_FadeTex", airflowFadeInTextureScale);
                Gear3Road.animation.Play("Fade In Anim");
            }
            else if (drivingMode == DrivingModes.Race)
            {
                Gear2Race.renderer.enabled = true;
                Gear2Race.renderer.material.SetTextureScale("_FadeTex", airflowFadeOutTextureScale);
                Gear2Race.animation.Play("Fade Out Anim");

                Gear3Race.renderer.enabled = true;
                Gear3Race.renderer.material.SetTextureScale("_FadeTex", airflowFadeInTextureScale);
                Gear3Race.animation.Play("Fade In Anim");
            }
        }
        else if (airflowStage == AirflowStages.Stage3)
        {
            if (drivingMode == DrivingModes.Road)
            {
                Gear3Road.renderer.enabled = true;
                Gear3Road.renderer.material.SetTextureScale("_FadeTex", airflowFadeOutTextureScale);
                Gear3Road.animation.Play("Fade Out Anim");

                Gear4Road.renderer.enabled = true;
                Gear4Road.renderer.material.SetTextureScale("_FadeTex", airflowFadeInTextureScale);
                Gear4Road.animation.Play("Fade In Anim");
            }
            else if (drivingMode == DrivingModes.Race)
            {
                Gear3Race.renderer.enabled = true;
                Gear3Race.renderer.material.SetTextureScale("_FadeTex", airflowFadeOutTextureScale);
                Gear3Race.animation.Play("Fade Out Anim");

                Gear4Race.renderer.enabled = true;
                Gear4Race.renderer.material.SetTextureScale("_FadeTex", airflowFadeInTextureScale);
                Gear4Race.animation.Play("Fade In Anim");
            }

            // The Alt segment is shown in either mode, so it sits outside the mode branches.
            Gear4Alt.renderer.enabled = true;
            Gear4Alt.renderer.material.SetTextureScale("_FadeTex", airflowFadeInTextureScale);
            Gear4Alt.animation.Play("Fade In Anim");
        }
        else if (airflowStage == AirflowStages.Stage4)
        {
            if (drivingMode == DrivingModes.Road)
            {
                Gear4Road.renderer.enabled = true;
                Gear4Road.renderer.material.SetTextureScale("_FadeTex", airflowFadeOutTextureScale);
                Gear4Road.animation.Play("Fade Out Anim");

                Gear5Road.renderer.enabled = true;
                Gear5Road.renderer.material.SetTextureScale("_FadeTex", airflowFadeInTextureScale);
                Gear5Road.animation.Play("Fade In Anim");
            }
            else if (drivingMode == DrivingModes.Race)
            {
                Gear4Race.renderer.enabled = true;
                Gear4Race.renderer.material.SetTextureScale("_FadeTex", airflowFadeOutTextureScale);
                Gear4Race.animation.Play("Fade Out Anim");

                Gear5Race.renderer.enabled = true;
                Gear5Race.renderer.material.SetTextureScale("_FadeTex", airflowFadeInTextureScale);
                Gear5Race.animation.Play("Fade In Anim");
            }

            // At Stage4 the gear 4 Alt segment fades out and the gear 5 Alt segment fades in, in
            // either mode.
            Gear4Alt.renderer.enabled = true;
            Gear4Alt.renderer.material.SetTextureScale("_FadeTex", airflowFadeOutTextureScale);
            Gear4Alt.animation.Play("Fade Out Anim");

            Gear5Alt.renderer.enabled = true;
            Gear5Alt.renderer.material.SetTextureScale("_FadeTex", airflowFadeInTextureScale);
            Gear5Alt.animation.Play("Fade In Anim");
        }
    }

    #endregion
}
