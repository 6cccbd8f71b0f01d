/*
 * Wires tracking events from two image targets, GUI events, hotspot clicks and screenshot
 * completion to the car, GUI, screenshot and social controllers, and plays the matching sounds.
 * OnEnable subscribes and OnDisable removes the same handlers, so the two lists must be kept in
 * step. Three flags shape the flow. The first tracking gain sets up the car once. Views switch
 * only after Get Started. During photo capture and display, tracking changes still switch views
 * but play no sounds.
 */
using UnityEngine;
using System;

public class SceneController : MonoBehaviour
{
    #region Public Member Variables
	public ImageTargetController ImageTargetController1;
	public ImageTargetController ImageTargetController2;
    public GuiController GuiController;
    public CarController CarController;
    public ScreenshotController ScreenshotController;
    public SocialController SocialController;
    
    public AudioSource CameraClickSoundEffect;
    public AudioSource PopSoundEffect;
    public AudioSource SwooshSoundEffect;
    public AudioSource TapSoundEffect;
    #endregion
    
    #region Private Member Variables
    /// <summary>
    /// Set on the first TrackingGained from either target and never cleared, so
    /// ConfigureForDefaultState runs once per component lifetime.
    /// </summary>
    private bool hasGainedTracking;
    /// <summary>
    /// Until set, tracking changes leave the GUI on its current view.
    /// </summary>
    private bool hasGetStartedButtonBeenClicked;
    /// <summary>
    /// True from ReadyForPhotoCapture until the close action from PhotoCloseButtonClicked runs;
    /// silences the swoosh and pop sounds meanwhile.
    /// </summary>
    private bool isInPhotoCaptureAndDisplayProcess;
    #endregion
    
    #region Unity Specific
    /// <summary>
    /// Subscribing here rather than in Start means disabling and re-enabling the component detaches
    /// and reattaches the handlers; HotspotClicked is static and is reached through the class.
    /// </summary>
    protected void OnEnable()
	{
        this.ImageTargetController1.TrackingGained += ImageTargetController_TrackingGained;
        this.ImageTargetController2.TrackingGained += ImageTargetController_TrackingGained;
        this.ImageTargetController1.TrackingLost += ImageTargetController_TrackingLost;
        this.ImageTargetController2.TrackingLost += ImageTargetController_TrackingLost;
        
        GuiController.GetStartedButtonClicked += GuiController_GetStartedButtonClicked;
		GuiController.GetMarkerButtonClicked += GuiController_GetMarkerButtonClicked;
		GuiController.AirflowSliderValueChanged += GuiController_AirflowSliderValueChanged;
		GuiController.DrivingModeChanged += GuiController_DrivingModeChanged;
		GuiController.TechViewButtonClicked += GuiController_TechViewButtonClicked;
		GuiController.FeatureViewsDidDismiss += GuiController_FeatureViewsDidDismiss;
		GuiController.BackToP1ButtonClicked += GuiController_BackToP1ButtonClicked;
		GuiController.PhotoButtonClicked += GuiController_PhotoButtonClicked;
		GuiController.ReadyForPhotoCapture += GuiController_ReadyForPhotoCapture;
		GuiController.ReadyForPhotoDisplay += GuiController_ReadyForPhotoDisplay;
		GuiController.PhotoTwitterButtonClicked += GuiController_PhotoTwitterButtonClicked;
		GuiController.PhotoFacebookButtonClicked += GuiController_PhotoFacebookButtonClicked;
		GuiController.PhotoSaveButtonClicked += GuiController_PhotoSaveButtonClicked;
		GuiController.PhotoCloseButtonClicked += GuiController_PhotoCloseButtonClicked;
		
		HotspotsController.HotspotClicked += HotspotsController_HotspotClicked;
		
		ScreenshotController.DidCaptureScreenshot += ScreenshotController_DidCaptureScreenshot;
	}

    protected void Start ()
    {
        // Prevents the app from going to sleep
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Caps the frame rate to 60 FPS to eliminate unnecessary battery drain from updating faster than needed
        if ((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) && !Application.isEditor)
        {
            Application.targetFrameRate = 60;
        }
        else
        {
            // With -1 the screenshot wait loop counts its four seconds at 60 frames a second.
            Application.targetFrameRate = -1; // Go unlimited
        }

		GuiController.Config();
	}

    protected void OnDisable()
	{
        this.ImageTargetController1.TrackingGained -= ImageTargetController_TrackingGained;
        this.ImageTargetController2.TrackingGained -= ImageTargetController_TrackingGained;
        this.ImageTargetController1.TrackingLost -= ImageTargetController_TrackingLost;
        this.ImageTargetController2.TrackingLost -= ImageTargetController_TrackingLost;
        
        GuiController.GetStartedButtonClicked -= GuiController_GetStartedButtonClicked;
		GuiController.GetMarkerButtonClicked -= GuiController_GetMarkerButtonClicked;
		GuiController.AirflowSliderValueChanged -= GuiController_AirflowSliderValueChanged;
		GuiController.DrivingModeChanged -= GuiController_DrivingModeChanged;
		GuiController.TechViewButtonClicked -= GuiController_TechViewButtonClicked;
		GuiController.FeatureViewsDidDismiss -= GuiController_FeatureViewsDidDismiss;
		GuiController.BackToP1ButtonClicked -= GuiController_BackToP1ButtonClicked;
		GuiController.PhotoButtonClicked -= GuiController_PhotoButtonClicked;
		GuiController.ReadyForPhotoCapture -= GuiController_ReadyForPhotoCapture;
		GuiController.ReadyForPhotoDisplay -= GuiController_ReadyForPhotoDisplay;
		GuiController.PhotoTwitterButtonClicked -= GuiController_PhotoTwitterButtonClicked;
		GuiController.PhotoFacebookButtonClicked -= GuiController_PhotoFacebookButtonClicked;
		GuiController.PhotoSaveButtonClicked -= GuiController_PhotoSaveButtonClicked;
		GuiController.PhotoCloseButtonClicked -= GuiController_PhotoCloseButtonClicked;
		
		HotspotsController.HotspotClicked -= HotspotsController_HotspotClicked;
		
		ScreenshotController.DidCaptureScreenshot -= ScreenshotController_DidCaptureScreenshot;
	}
	#endregion
	
    #region Event Handlers
    /// <summary>
    /// Both targets share this handler, so a gain on either one shows the car view, e.g. target 2
    /// found while target 1 is still lost.
    /// </summary>
    private void ImageTargetController_TrackingGained(object sender, EventArgs e)
    {
        if (!this.hasGainedTracking)
        {
            this.hasGainedTracking = true;
            this.CarController.ConfigureForDefaultState();
        }

        if (!this.hasGetStartedButtonBeenClicked)
            return;

        if (!this.isInPhotoCaptureAndDisplayProcess)
        {
            this.SwooshSoundEffect.Play();
        }
        
        this.GuiController.ShowCarView();
    }

    private void ImageTargetController_TrackingLost(object sender, EventArgs e)
    {
        // With no PopSoundEffect assigned this returns early, so the locate-target view is not
        // shown either.
        if (!this.hasGetStartedButtonBeenClicked || this.PopSoundEffect == null)
            return;

        if (!this.isInPhotoCaptureAndDisplayProcess)
        {
            this.PopSoundEffect.Play();
        }

        this.GuiController.ShowLocateTargetView();
    }

    private void GuiController_GetStartedButtonClicked(object sender, EventArgs e)
    {
        this.hasGetStartedButtonBeenClicked = true;
        this.TapSoundEffect.Play();

        // The view is chosen from the targets' current state because tracking may have been gained
        // before the button was pressed.
        if (!this.ImageTargetController1.HasTracking && !this.ImageTargetController2.HasTracking)
        {
            this.GuiController.ShowLocateTargetView();
        }
        else
        {
            this.GuiController.ShowCarView();
        }
    }
    
    private void GuiController_GetMarkerButtonClicked(object sender, EventArgs e)
	{
		this.TapSoundEffect.Play();
        Etcetera.ShowMailComposer(string.Empty,
								  "Get DorroTor P1 Marker",
								  "- Send this email to a personal email address\n- Open up the link on a print ready device\n- Print the marker and point your phone or tablet at it\n\nhttp://marker.example/p1-marker",
								  false);
    }

    private void GuiController_AirflowSliderValueChanged(object sender, GuiController.AirflowSliderValueChangedEventArgs e)
    {
        this.TapSoundEffect.Play();
        // The slider value is cast straight to P1Controller.AirflowStages, so its integers must
        // line up with that enum's underlying values.
        this.CarController.SetP1AirflowStage((P1Controller.AirflowStages) e.Value);
    }

    private void GuiController_DrivingModeChanged(object sender, GuiController.DrivingModeChangedEventArgs e)
    {
        this.TapSoundEffect.Play();
        // Same direct cast as the airflow handler, here to P1Controller.DrivingModes.
        this.CarController.SetP1DrivingMode((P1Controller.DrivingModes) e.Value);
    }

    private void GuiController_TechViewButtonClicked(object sender, EventArgs e)
    {
        this.TapSoundEffect.Play();
        this.CarController.State = CarController.States.TechView;
    }

	private void GuiController_FeatureViewsDidDismiss(object sender, EventArgs e)
	{
		this.CarController.SetHotspotClickingEnabledOrDisabled(true);
	}
	
	private void GuiController_BackToP1ButtonClicked(object sender, EventArgs e)
    {
        this.TapSoundEffect.Play();
        this.CarController.State = CarController.States.P1;
    }

	private void GuiController_PhotoButtonClicked(object sender, EventArgs e)
	{
		this.TapSoundEffect.Play();
		// The click sound's Play is handed to InvokeAction with 0.05 instead of being called here,
		// after the tap sound has started.
		this.InvokeAction(0.05f, this.CameraClickSoundEffect.Play);
	}

	private void GuiController_ReadyForPhotoCapture(object sender, EventArgs e)
	{
		// Set before the capture begins, so any tracking change from here until the photo is
		// closed switches views silently.
		this.isInPhotoCaptureAndDisplayProcess = true;
		// The display step reads the file written here, so ReadyForPhotoDisplay must follow a
		// finished capture; completion reaches the GUI through
		// ScreenshotController_DidCaptureScreenshot.
		this.ScreenshotController.CaptureScreenshot();
	}

	private void GuiController_ReadyForPhotoDisplay(object sender, EventArgs e)
	{
		this.ScreenshotController.DisplayScreenshot();
	}
	
	private void GuiController_PhotoFacebookButtonClicked(object sender, EventArgs e)
	{
		this.TapSoundEffect.Play();
		// Returns without posting when the device has no connection, after the alert has been
		// shown.
		if (WarnRequiresInternetConnectivity())
			return;

		// Passes the static file name set by the last CaptureScreenshot call, not a full path.
		this.SocialController.PostImageFacebook(ScreenshotController.ScreenshotFilename);
	}

    private void GuiController_PhotoTwitterButtonClicked(object sender, EventArgs e)
    {
        this.TapSoundEffect.Play();
		if (WarnRequiresInternetConnectivity())
			return;

        this.SocialController.PostImageTwitter(ScreenshotController.ScreenshotFilename);
    }
	
	private void GuiController_PhotoSaveButtonClicked(object sender, EventArgs e)
	{
		this.TapSoundEffect.Play();
		this.InvokeAction(0.1f, () =>
		{
			// On devices this matches the path CaptureScreenshotCoroutine wrote; the bool result
			// picks the success or error toast.
			if (Etcetera.SaveImageToGallery(Application.persistentDataPath + "/" + ScreenshotController.ScreenshotFilename))
			{
				Etcetera.ShowToastOrAlert("Photo Saved", "The photo was successfully saved to your gallery.");
			}
			else
			{
				Etcetera.ShowToastOrAlert("Photo Save Error", "There was a problem with saving your photo. Please try again later.");
			}
		});
	}
	
	private void GuiController_PhotoCloseButtonClicked(object sender, EventArgs e)
	{
		this.TapSoundEffect.Play();
		this.InvokeAction(0.3f, () =>
		{
			// The flag is cleared only once the screenshot is hidden, so tracking sounds stay
			// muted until then.
			this.ScreenshotController.HideScreenshot();
			this.isInPhotoCaptureAndDisplayProcess = false;
		});
	}
	
	private void ScreenshotController_DidCaptureScreenshot(object sender, EventArgs e)
	{
		this.GuiController.DidCapturePhoto();
	}

	private void HotspotsController_HotspotClicked(object sender, HotspotsController.HotspotClickedEventArgs e)
	{
		// Clicking is turned off before the view changes and is turned back on only by
		// GuiController_FeatureViewsDidDismiss.
		this.CarController.SetHotspotClickingEnabledOrDisabled(false);
		// AeroUnderside starts a car sequence instead of a feature view; every other hotspot
		// passes its enum value, e.g. Brakes as 0 and Tyres as 5, to FeatureSelected.
		if (e.Hotspot == HotspotsController.Hotspots.AeroUnderside)
		{
			this.CarController.InitiateTechViewUndersideSequence();
		}
		else
		{
			this.GuiController.FeatureSelected((int) e.Hotspot);
		}
	}
    #endregion
	
	#region Private Methods
    private static bool WarnRequiresInternetConnectivity()
    {
        // Only NotReachable triggers the alert and a true result; carrier or local network
        // reachability both count as connected.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Etcetera.ShowAlert("Connectivity Required", "This action requires internet connectivity. Please connect to the internet and try again.");
            return true;
        }

        return false;
    }
    #endregion
}
