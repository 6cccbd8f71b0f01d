/*
 * Turns left mouse clicks into events for six fixed car hotspots, and shows, hides or rotates all
 * six together. While IsHotspotClickingEnabled is set, Update polls the mouse. CheckHotspotClicked
 * then raycasts from the main camera, matches the hit object against the six Hotspot fields and
 * raises the static HotspotClicked event through InvokeHotspotClicked. Start applies the inspector
 * visibility flag and remembers it for later resets.
 */
using UnityEngine;
using System;

public class HotspotsController : MonoBehaviour
{
    #region Constants
	/// <summary>
	/// A layer mask, not a layer index: Physics.Raycast then hits only colliders on layer 11, so
	/// hotspot colliders must sit on that layer.
	/// </summary>
	private const int HotspotLayer = 1 << 11;
    #endregion
    
    #region Enums
	/// <summary>
	/// Member order gives the integer values 0 to 5 that listeners may cast to, e.g. Brakes is 0
	/// and Tyres is 5.
	/// </summary>
	public enum Hotspots
    {
        Brakes,
        Suspension,
        Powertrain,
        AeroTopside,
        AeroUnderside,
        Tyres
    }
    #endregion

    #region Event Args
	public class HotspotClickedEventArgs : EventArgs
    {
        public Hotspots Hotspot;

        public HotspotClickedEventArgs(Hotspots hotspot)
        {
			Hotspot = hotspot;
		}
	}
	#endregion

    #region Public Member Variables
    public Hotspot BrakesHotspot;
    public Hotspot SuspensionHotspot;
    public Hotspot PowertrainHotspot;
    public Hotspot AeroTopsideHotspot;
    public Hotspot AeroUndersideHotspot;
    public Hotspot TyresHotspot;

    /// <summary>
    /// Read every frame by Update; while false, clicks are ignored entirely.
    /// </summary>
    public bool IsHotspotClickingEnabled;
    #endregion

    #region Serialized Private Member Variables
	[SerializeField] private bool shouldShowHotspots;
    #endregion
	
	#region Private Member Variables
    /// <summary>
    /// Copy of shouldShowHotspots taken in Start, so ResetShouldShowHotspotsToDefault can restore
    /// the inspector value.
    /// </summary>
    private bool shouldShowHotspotsDefault;
    #endregion
	
	#region Public Events
	/// <summary>
	/// Static, so subscribers hear clicks from every HotspotsController instance; sender tells them
	/// apart.
	/// </summary>
	public static event EventHandler<HotspotClickedEventArgs> HotspotClicked;
	#endregion

	#region Unity Specific
	protected void Start()
	{
        this.shouldShowHotspotsDefault = shouldShowHotspots;
        this.ShowOrHideHotspots(this.shouldShowHotspots);
	}
	
	protected void Update()
	{
        if (this.IsHotspotClickingEnabled && Input.GetMouseButtonDown(0))
        {
            this.CheckHotspotClicked();
        }
    }
	#endregion
	
	#region Public Methods
	public void InvokeHotspotClicked(Hotspots hotspot)
    {
        // A static event with no subscribers is null, so raising it without this check would
        // throw.
        if (HotspotClicked == null)
            return;

		HotspotClicked(this, new HotspotClickedEventArgs(hotspot));
	}
	
    /// <summary>
    /// Each of the six Hotspot fields must be assigned, since this method and
    /// EnableOrDisableHotspotRotation touch all of them.
    /// </summary>
    public void ShowOrHideHotspots(bool shouldShow)
    {
        this.BrakesHotspot.ShowOrHide(shouldShow);
        this.SuspensionHotspot.ShowOrHide(shouldShow);
        this.PowertrainHotspot.ShowOrHide(shouldShow);
        this.AeroTopsideHotspot.ShowOrHide(shouldShow);
        this.AeroUndersideHotspot.ShowOrHide(shouldShow);
        this.TyresHotspot.ShowOrHide(shouldShow);
	}
	
    public void EnableOrDisableHotspotRotation(bool shouldEnable)
    {
        this.BrakesHotspot.ShouldRotate = shouldEnable;
        this.SuspensionHotspot.ShouldRotate = shouldEnable;
        this.PowertrainHotspot.ShouldRotate = shouldEnable;
        this.AeroTopsideHotspot.ShouldRotate = shouldEnable;
        this.AeroUndersideHotspot.ShouldRotate = shouldEnable;
        this.TyresHotspot.ShouldRotate = shouldEnable;
    }
	
	public void ResetShouldShowHotspotsToDefault()
	{
        this.shouldShowHotspots = shouldShowHotspotsDefault;
        this.ShowOrHideHotspots(shouldShowHotspotsDefault);
	}
	#endregion
	
	#region Private Methods
	private void CheckHotspotClicked()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
        // Only the nearest hit within 100 units counts; a hit on layer 11 that is none of the six
        // hotspots raises no event.
        if (Physics.Raycast(ray, out hit, 100.0f, HotspotLayer))
        {
			var gameObj = hit.transform.gameObject;
			Debug.Log(gameObj);
            if (gameObj == this.BrakesHotspot.gameObject)
            {
                this.InvokeHotspotClicked(Hotspots.Brakes);
            }
            else if (gameObj == this.SuspensionHotspot.gameObject)
            {
                this.InvokeHotspotClicked(Hotspots.Suspension);
            }
            else if (gameObj == this.PowertrainHotspot.gameObject)
            {
                this.InvokeHotspotClicked(Hotspots.Powertrain);
            }
            else if (gameObj == this.AeroTopsideHotspot.gameObject)
            {
                this.InvokeHotspotClicked(Hotspots.AeroTopside);
            }
            else if (gameObj == this.AeroUndersideHotspot.gameObject)
            {
                this.InvokeHotspotClicked(Hotspots.AeroUnderside);
            }
            else if (gameObj == this.TyresHotspot.gameObject)
            {
                this.InvokeHotspotClicked(Hotspots.Tyres);
            }
        }
	}
	#endregion
}
