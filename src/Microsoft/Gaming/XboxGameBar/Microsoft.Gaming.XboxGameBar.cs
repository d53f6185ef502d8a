/*
 * Declares the C# shapes of Windows Runtime types from the Microsoft.Gaming.XboxGameBar namespace
 * so they can be called through WinRT interop: a delegate that returns an asynchronous boolean
 * operation, and three internal interfaces. Each type's attributes point the runtime at a helper
 * type in the ABI namespace that does the marshaling, and the Guid attributes give each interface
 * the identity it is looked up by.
 */
using Windows.Foundation;
using WinRT;

namespace Microsoft.Gaming.XboxGameBar
{
[WindowsRuntimeType("Microsoft.Gaming.XboxGameBar")]
[WindowsRuntimeHelperType(typeof(global::ABI.Microsoft.Gaming.XboxGameBar.ForegroundWorkHandler))]
[WinRTExposedType(typeof(global::ABI.Microsoft.Gaming.XboxGameBar.ForegroundWorkHandlerWinRTTypeDetails))]
public delegate IAsyncOperation<bool> ForegroundWorkHandler();

[WindowsRuntimeType("Microsoft.Gaming.XboxGameBar")]
[System.Runtime.InteropServices.Guid("39F7D8EB-48CE-4CBD-B32E-359AC42E839E")]
[WindowsRuntimeHelperType(typeof(global::ABI.Microsoft.Gaming.XboxGameBar.IXboxGameBarAppTarget))]
internal interface IXboxGameBarAppTarget
{
    string AumId { get; }
    string DisplayName { get; }
    /// <summary>
    /// The window handle arrives as a ulong, so callers must convert it to a pointer-sized handle
    /// themselves.
    /// </summary>
    ulong Hwnd { get; }
    bool IsFullscreen { get; }
    bool IsGame { get; }
    string TitleId { get; }
}

[WindowsRuntimeType("Microsoft.Gaming.XboxGameBar")]
[System.Runtime.InteropServices.Guid("A89148B3-6026-447F-A541-1B942572BD92")]
[WindowsRuntimeHelperType(typeof(global::ABI.Microsoft.Gaming.XboxGameBar.IXboxGameBarAppTargetTracker))]
internal interface IXboxGameBarAppTargetTracker
{
    XboxGameBarAppTargetSetting Setting { get; }
}

[WindowsRuntimeType("Microsoft.Gaming.XboxGameBar")]
[System.Runtime.InteropServices.Guid("FC40FA89-65EE-423B-99D5-F59A418CCDBF")]
[WindowsRuntimeHelperType(typeof(global::ABI.Microsoft.Gaming.XboxGameBar.IXboxGameBarForegroundWorker))]
internal interface IXboxGameBarForegroundWorker
{
    IAsyncOperation<bool> ExecuteAsync();
}
}
