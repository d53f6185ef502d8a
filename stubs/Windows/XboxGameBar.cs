// Stand-in for the rest of the Game Bar SDK's projection that src/Microsoft/Gaming/XboxGameBar
// points at. The Game Bar SDK is not served and only runs on Windows; nothing calls these types.
namespace ABI.Microsoft.Gaming.XboxGameBar
{
    public static class ForegroundWorkHandler;

    public sealed class ForegroundWorkHandlerWinRTTypeDetails;

    public static class IXboxGameBarAppTarget;

    public static class IXboxGameBarAppTargetTracker;

    public static class IXboxGameBarForegroundWorker;
}

namespace Microsoft.Gaming.XboxGameBar
{
    /// <summary>
    /// Which app a Game Bar widget's target tracker follows.
    /// </summary>
    public enum XboxGameBarAppTargetSetting { }
}
