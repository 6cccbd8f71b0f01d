/*
 * Switches a car between two presentations by spawning prefab controllers as its children and
 * destroying them. In the P1 state it holds one P1Controller; in the TechView state it holds a
 * HotspotsController and a TechViewController. Awake clears any existing children, and
 * ConfigureForDefaultState then builds the controllers for the serialized state; assigning State
 * afterwards tears down the old set and builds the new one. The P1 driving mode and airflow stage
 * are saved when leaving P1 and reapplied on return. The forwarding methods assume the controllers
 * for the current state exist.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
    public enum States
    {
        P1,
        TechView
    }

    [SerializeField]
    private States state;
    /// <summary>
    /// These hold the P1 settings during a TechView visit; if the car starts in TechView, returning
    /// to P1 applies each enum's zero value.
    /// </summary>
    private P1Controller.DrivingModes savedDrivingMode;
    private P1Controller.AirflowStages savedAirflowStage;

    [HideInInspector]
    public P1Controller P1Controller;
    [HideInInspector]
    public TechViewController TechViewController;
    [HideInInspector]
    public HotspotsController HotspotsController;

    public P1Controller P1ControllerPrefab;
    public TechViewController TechViewControllerPrefab;
    public HotspotsController HotspotsControllerPrefab;

    public States State {
        get {
            return state;
        }
        set {
            // Assigning the current state again returns early, so nothing is rebuilt.
            SetAndConfigureForState (value);
        }
    }



    protected void Awake ()
    {
        DestroyChildren ();
    }

    public void ConfigureForDefaultState ()
    {
        if (state == States.P1) {
            InstantiateP1 ();
        } else if (state == States.TechView) {
            InstantiateTechView ();
        }
    }

    public void SetP1DrivingMode (P1Controller.DrivingModes drivingMode)
    {
        P1Controller.DrivingMode = drivingMode;
    }

    public void SetP1AirflowStage (P1Controller.AirflowStages airflowStage)
    {
        P1Controller.AirflowStage = airflowStage;
    }

    public void InitiateTechViewUndersideSequence ()
    {
        HotspotsController.ShowOrHideHotspots (false);
        // The hotspots stay hidden until the sequence calls back, and the callback then shows them
        // and turns clicking on.
        TechViewController.InitiateUndersideSequence (TechViewUndersideSequenceComplete);
    }

    public void SetHotspotClickingEnabledOrDisabled (bool shouldEnable)
    {
        HotspotsController.IsHotspotClickingEnabled = shouldEnable;
    }

    private void SetAndConfigureForState (States aState)
    {
        if (state == aState) {
            return;
        }

        state = aState;

        if (state == States.P1) {
            DestroyTechView ();
            InstantiateP1 ();
            // This runs after InstantiateP1 because it writes to the new P1Controller.
            RestoreP1Properties ();
        } else if (state == States.TechView) {
            // Saving has to come before DestroyP1, which clears the reference it reads.
            SaveP1Properties ();
            DestroyP1 ();
            InstantiateTechView ();
        }
    }

    private void InstantiateP1 ()
    {
        P1Controller = Instantiate (P1ControllerPrefab) as P1Controller;
        P1Controller.transform.parent = transform;
    }

    private void DestroyP1 ()
    {
        // The null check lets teardown run even when nothing was spawned.
        if (P1Controller != null) {
            Destroy (P1Controller.gameObject);
        }

        P1Controller = null;
    }

    private void InstantiateTechView ()
    {
        // Both are spawned at the car's pose and then parented to the car.
        HotspotsController = Instantiate (HotspotsControllerPrefab, transform.position, transform.rotation) as HotspotsController;
        TechViewController = Instantiate (TechViewControllerPrefab, transform.position, transform.rotation) as TechViewController;

        HotspotsController.transform.parent = transform;
        TechViewController.transform.parent = transform;
    }

    private void DestroyTechView ()
    {
        if (HotspotsController != null) {
            Destroy (HotspotsController.gameObject);
        }
        
        if (TechViewController != null) {
            Destroy (TechViewController.gameObject);
        }

        HotspotsController = null;
        TechViewController = null;
    }

    private void TechViewUndersideSequenceComplete ()
    {
        HotspotsController.IsHotspotClickingEnabled = true;
        HotspotsController.ShowOrHideHotspots (true);
    }

    private void DestroyChildren ()
    {
        // This removes anything placed under the car before the controllers are spawned.
        foreach (Transform child in transform) {
            Destroy (child.gameObject);
        }
    }

    private void SaveP1Properties ()
    {
        savedDrivingMode = P1Controller.DrivingMode;
        savedAirflowStage = P1Controller.AirflowStage;
    }

    private void RestoreP1Properties ()
    {
        P1Controller.DrivingMode = savedDrivingMode;
        P1Controller.AirflowStage = savedAirflowStage;
    }
}
