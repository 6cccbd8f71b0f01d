/*
 * Shows or hides AR content as a marker is tracked or lost, and raises TrackingGained or
 * TrackingLost for listeners. Start registers this component with the TrackableBehaviour on the
 * same object, whose status changes arrive in OnTrackableStateChanged and are mapped onto
 * OnTrackingFound or OnTrackingLost. The Escape key toggles between the same two paths by hand.
 */
using UnityEngine;
using System;

public class ImageTargetController : MonoBehaviour, ITrackableEventHandler
{
	#region Public Events
	/// <summary>
	/// The empty delegate lets both events be raised with no null check, even with no subscribers.
	/// </summary>
	public event EventHandler TrackingGained = delegate { };
	public event EventHandler TrackingLost = delegate { };
	#endregion

	#region Public Properties
	public bool HasTracking { get; set; }
	#endregion

	#region Public Member Variables
	public GameObject ArCameraContainer;

	public bool HideMarkerImageInEditor;
	public bool HideMarkerImageOnDevice;
	#endregion
	
	#region Private Member Variables
	private TrackableBehaviour trackableBehaviour;
	#endregion

	#region MonoBehaviour Methods
	public void Start()
	{
		this.trackableBehaviour = GetComponent<TrackableBehaviour>();
		if (this.trackableBehaviour)
			this.trackableBehaviour.RegisterTrackableEventHandler(this);

		// Every target starts in the lost state, so content is hidden and listeners get
		// TrackingLost before any marker is seen.
		this.OnTrackingLost();
	}

	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (this.HasTracking)
            {
				this.OnTrackingLost();
			}
            else
            {
				this.OnTrackingFound();
			}
		}
	}
	#endregion

	#region Public Methods
	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		// Every other status counts as lost; each found status raises TrackingGained again, so
		// going from DETECTED to TRACKED fires it twice.
		if (newStatus == TrackableBehaviour.Status.DETECTED ||
			newStatus == TrackableBehaviour.Status.TRACKED)
		{
			this.OnTrackingFound();
		}
		else
		{
			this.OnTrackingLost();
		}
	}
	#endregion

	#region Private Methods
	private void OnTrackingLost()
	{
		// Moves the content far out of view instead of disabling it; without a container only the
		// tracking state changes.
		if (this.ArCameraContainer)
			this.ArCameraContainer.transform.localPosition = new Vector3(1000, 1000, 1000);
		gameObject.renderer.enabled = false;

		HasTracking = false;

		this.TriggerTrackingLost();
	}

	private void OnTrackingFound()
	{
		if (this.ArCameraContainer)
			this.ArCameraContainer.transform.localPosition = Vector3.zero;
		renderer.enabled = true;
		
		// The renderer is enabled first, then disabled again when the current platform's flag is
		// set, so the marker image can stay hidden while content shows.
		if ((Application.isEditor && this.HideMarkerImageInEditor) ||
			(!Application.isEditor && this.HideMarkerImageOnDevice))
        {
			renderer.enabled = false;
		}

		HasTracking = true;

		this.TriggerTrackingGained();
	}
				
	private void TriggerTrackingGained()
	{
		this.TrackingGained(this, EventArgs.Empty);
	}
				
	private void TriggerTrackingLost()
	{
		this.TrackingLost(this, EventArgs.Empty);
	}
	#endregion
}
