/*
 * Turns calls coming from the Scaleform movie into static C# events that Unity scripts subscribe
 * to, and forwards Unity's requests back to the movie. Initialised builds a GuiMovieMain for the
 * main movie file, and that wrapper calls the Invoke methods here. Each Invoke method raises the
 * matching static event with this controller as sender. The proxied methods go the other way
 * through the same movieMain field, so they depend on Initialised having run first.
 */
using System;
using Scaleform;
using UnityEngine;

/// <summary>
/// Handles GUI events.
/// Raises GUI events that Unity can respond to.
/// </summary>
public class GuiController : ScaleformController
{
    #region Events

    /// <summary>
    /// Events without arguments start with an empty handler, so the Invoke methods below can raise
    /// them with no subscribers and no null check. Being static, they are shared by every
    /// GuiController instance.
    /// </summary>
    public static event EventHandler GetStartedButtonClicked = (e, x) => { };
    public static event EventHandler GetMarkerButtonClicked = (e, x) => { };
    public static event EventHandler TechViewButtonClicked = (e, x) => { };
    public static event EventHandler FeatureViewsDidDismiss = (e, x) => { };
    public static event EventHandler BackToP1ButtonClicked = (e, x) => { };
    public static event EventHandler PhotoButtonClicked = (e, x) => { };
    public static event EventHandler ReadyForPhotoCapture = (e, x) => { };
    public static event EventHandler ReadyForPhotoDisplay = (e, x) => { };
    /// <summary>
    /// These two events carry an int and have no default handler, so they are null until something
    /// subscribes; their Invoke methods check for that first.
    /// </summary>
    public static event EventHandler<AirflowSliderValueChangedEventArgs> AirflowSliderValueChanged;
    public static event EventHandler<DrivingModeChangedEventArgs> DrivingModeChanged;
    public static event EventHandler PhotoTwitterButtonClicked = (e, x) => { };
    public static event EventHandler PhotoFacebookButtonClicked = (e, x) => { };
    public static event EventHandler PhotoSaveButtonClicked = (e, x) => { };
    public static event EventHandler PhotoCloseButtonClicked = (e, x) => { };

    #endregion

    #region Event Argumets

    /// <summary>
    /// Value is the int the movie passed, handed on unchanged.
    /// </summary>
    public class AirflowSliderValueChangedEventArgs : EventArgs
    {
        public int Value;

        public AirflowSliderValueChangedEventArgs(int value)
        {
            Value = value;
        }
    }

    public class DrivingModeChangedEventArgs : EventArgs
    {
        public int Value;

        public DrivingModeChangedEventArgs(int value)
        {
            Value = value;
        }
    }

    #endregion

    #region Member Variables

    /// <summary>
    /// Null until Initialised runs; every proxied method below reads it.
    /// </summary>
    private GuiMovieMain movieMain;

    #endregion

    #region ScaleformController Methods

    /// <summary>
    /// Called by the ScaleformController base. It creates the movie wrapper and passes this
    /// controller, so the wrapper can route movie callbacks back here.
    /// </summary>
    protected override void Initialised()
    {
        movieMain = new GuiMovieMain(this, CreateMovieCreationParams(GuiMovieMain.Filename));
    }

    #endregion

    #region Public Methods - Invoke Event Methods

    public void InvokeGetStartedButtonClicked()
    {
        GetStartedButtonClicked(this, EventArgs.Empty);
    }

    public void InvokeGetMarkerButtonClicked()
    {
        GetMarkerButtonClicked(this, EventArgs.Empty);
    }

    /// <summary>
    /// A movie call that arrives with no subscriber attached is dropped.
    /// </summary>
    public void InvokeAirflowSliderValueChanged(int value)
    {
        if (AirflowSliderValueChanged != null)
        {
            AirflowSliderValueChanged(this, new AirflowSliderValueChangedEventArgs(value));
        }
    }

    public void InvokeDrivingModeChanged(int value)
    {
        if (DrivingModeChanged != null)
        {
            DrivingModeChanged(this, new DrivingModeChangedEventArgs(value));
        }
    }

    public void InvokeTechViewButtonClicked()
    {
        TechViewButtonClicked(this, EventArgs.Empty);
    }

    public void InvokeFeatureViewsDidDismiss()
    {
        FeatureViewsDidDismiss(this, EventArgs.Empty);
    }

    public void InvokeBackToP1ButtonClicked()
    {
        BackToP1ButtonClicked(this, EventArgs.Empty);
    }

    public void InvokePhotoButtonClicked()
    {
        PhotoButtonClicked(this, EventArgs.Empty);
    }

    public void InvokeReadyForPhotoCapture()
    {
        ReadyForPhotoCapture(this, EventArgs.Empty);
    }

    public void InvokeReadyForPhotoDisplay()
    {
        ReadyForPhotoDisplay(this, EventArgs.Empty);
    }

    public void InvokePhotoTwitterButtonClicked()
    {
        PhotoTwitterButtonClicked(this, EventArgs.Empty);
    }

    public void InvokePhotoFacebookButtonClicked()
    {
        PhotoFacebookButtonClicked(this, EventArgs.Empty);
    }

    public void InvokePhotoSaveButtonClicked()
    {
        PhotoSaveButtonClicked(this, EventArgs.Empty);
    }

    public void InvokePhotoCloseButtonClicked()
    {
        PhotoCloseButtonClicked(this, EventArgs.Empty);
    }

    #endregion

    #region Public Methods - Proxied Methods

    /// <summary>
    /// Unlike the other proxied methods, Config waits for the movie to finish initialising before
    /// asking it to configure itself.
    /// </summary>
    public void Config()
    {
        InvokeAfterMovieInitialised(movieMain, () => movieMain.ConfigInScaleform());
    }

    /// <summary>
    /// These pass straight to movieMain with no wait, so they need Initialised to have created it
    /// already.
    /// </summary>
    public void ShowLocateTargetView()
    {
        movieMain.ShowLocateTargetViewInScaleform();
    }

    public void ShowCarView()
    {
        movieMain.ShowCarViewInScaleform();
    }

    public void FeatureSelected(int featureId)
    {
        movieMain.FeatureSelectedToScaleform(featureId);
    }

    public void DidCapturePhoto()
    {
        movieMain.DidCapturePhotoInScaleform();
    }

    #endregion
}
