/*
 * Wraps the main movie and carries calls in both directions between it and GuiController. Methods
 * in the first public group are called from the movie, and each forwards to the matching Invoke
 * method on the stored controller, which raises the static event. Methods in the second group call
 * a named function in the movie through ExecuteScaleformMethod, using the string constants
 * declared at the top.
 */
using UnityEngine;
using Scaleform;
using Scaleform.GFx;

/// <summary>
/// Acts as a bridge between GuiContoller and Main.swf.
/// Directly invokes methods in Scaleform or passes AS-to-C# method invocations
/// to GuiController.
/// </summary>
public class GuiMovieMain : ScaleformMovie
{
    #region Member Variables

    /// <summary>
    /// Movie file name that GuiController uses when it builds the creation parameters for this
    /// wrapper.
    /// </summary>
    public const string Filename = "Main.swf";
    /// <summary>
    /// Names of the movie-side functions each outbound method calls; these strings must match the
    /// functions defined in the movie.
    /// </summary>
    private const string ConfigScaleformMethodName = "configFromUnity";
    private const string ShowLocateTargetViewScaleformMethodName = "showLocateTargetViewFromUnity";
    private const string ShowCarViewScaleformMethodName = "showCarViewFromUnity";
	private const string FeatureSelectedScaleformMethod = "featureSelectedFromUnity";
    private const string DidCapturePhotoScaleformMethodName = "didCapturePhotoFromUnity";

	/// <summary>
	/// Typed copy of the controller given to the base constructor, kept so the forwarding methods
	/// can call GuiController's Invoke methods.
	/// </summary>
	protected GuiController controller { get; set; }
	
	#endregion

    #region Constructors
	
	public GuiMovieMain(GuiController aController, SFMovieCreationParams creationParams)
        : base(aController, creationParams)
	{
		controller = aController;
	}

    #endregion

    #region Scaleform Accessible Methods

	/// <summary>
	/// The int argument is not read; only the call itself is forwarded.
	/// </summary>
	public void GetStartedButtonClickedFromScaleform(int dummy)
    {
        controller.InvokeGetStartedButtonClicked();
    }

    public void GetMarkerButtonClickedFromScaleform(int dummy)
    {
        controller.InvokeGetMarkerButtonClicked();
    }

    /// <summary>
    /// This method and DrivingModeChangedFromScaleform pass their int through to the controller
    /// unchanged.
    /// </summary>
    public void AirflowSliderValueChangedFromScaleform(int value)
    {
        controller.InvokeAirflowSliderValueChanged(value);
    }

    public void DrivingModeChangedFromScaleform(int value)
    {
        controller.InvokeDrivingModeChanged(value);
    }

    public void TechViewButtonClickedFromScaleform(int dummy)
    {
        controller.InvokeTechViewButtonClicked();
    }

    public void FeatureViewsDidDismissFromScaleform(int dummy)
    {
        controller.InvokeFeatureViewsDidDismiss();
    }

    public void BackToP1ButtonClickedFromScaleform(int dummy)
    {
        controller.InvokeBackToP1ButtonClicked();
    }

    public void PhotoButtonClickedFromScaleform(int dummy)
    {
        controller.InvokePhotoButtonClicked();
    }

    public void ReadyForPhotoCaptureFromScaleform(int dummy)
    {
        controller.InvokeReadyForPhotoCapture();
    }

    public void ReadyForPhotoDisplayFromScaleform(int dummy)
    {
        controller.InvokeReadyForPhotoDisplay();
    }

    public void PhotoTwitterButtonClickedFromScaleform(int dummy)
    {
        controller.InvokePhotoTwitterButtonClicked();
    }

    public void PhotoFacebookButtonClickedFromScaleform(int dummy)
    {
        controller.InvokePhotoFacebookButtonClicked();
    }

    public void PhotoSaveButtonClickedFromScaleform(int dummy)
    {
        controller.InvokePhotoSaveButtonClicked();
    }

    public void PhotoCloseButtonClickedFromScaleform(int dummy)
    {
        controller.InvokePhotoCloseButtonClicked();
    }

    #endregion

    #region Methods that invoke methods in Scaleform

    public void ConfigInScaleform()
    {
        ExecuteScaleformMethod(ConfigScaleformMethodName);
    }

    public void ShowLocateTargetViewInScaleform()
    {
        ExecuteScaleformMethod(ShowLocateTargetViewScaleformMethodName);
    }

    public void ShowCarViewInScaleform()
    {
        ExecuteScaleformMethod(ShowCarViewScaleformMethodName);
    }
	
	/// <summary>
	/// This is the only outbound call with an argument: featureId is wrapped in a Value bound to
	/// this movie's MovieID before it is sent.
	/// </summary>
	public void FeatureSelectedToScaleform(int featureId)
    {
        ExecuteScaleformMethod(FeatureSelectedScaleformMethod, new Value(featureId, MovieID));
    }

    public void DidCapturePhotoInScaleform()
    {
        ExecuteScaleformMethod(DidCapturePhotoScaleformMethodName);
    }

    #endregion
}
