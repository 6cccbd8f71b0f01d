/// <summary>
/// Callback raised after all trackables have been updated.
/// </summary>
public interface ITrackerEventHandler
{
    /// <summary>
    ///   Implement this method to receive events when all trackables are updated
    /// </summary>

    void OnTrackablesUpdated();
}
