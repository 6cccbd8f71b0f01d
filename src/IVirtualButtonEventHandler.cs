/// <summary>
/// Receives press and release callbacks from virtual buttons.
/// </summary>
public interface IVirtualButtonEventHandler
{

    /// <summary>
    ///   Implement this method to receive button press events.
    /// </summary>

    void OnButtonPressed(VirtualButtonBehaviour vb);


    /// <summary>
    ///   Implement this method to receive button release events
    /// </summary>

    void OnButtonReleased(VirtualButtonBehaviour vb);
}
