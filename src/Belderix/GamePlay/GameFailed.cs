namespace Belderix.GamePlay
{
    /// <summary>
    /// The failed panel slides in and freezes time like the pause panel, with its home and replay
    /// buttons.
    /// </summary>
    public class GameFailed : Paused
    {
    }
}
