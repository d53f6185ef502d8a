// Stand-in for the C#/WinRT runtime attributes and Windows.Foundation.IAsyncOperation, which the
// Game Bar projection in src/Microsoft names; C#/WinRT only works on Windows.
namespace WinRT
{
    /// <summary>
    /// Marks a projected type with the Windows Runtime namespace it comes from.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class WindowsRuntimeTypeAttribute : Attribute
    {
        public WindowsRuntimeTypeAttribute(string sourceMetadata) { }
    }

    /// <summary>
    /// Points a projected type at its ABI helper type.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class WindowsRuntimeHelperTypeAttribute : Attribute
    {
        public WindowsRuntimeHelperTypeAttribute(Type helperType) { }
    }

    /// <summary>
    /// Points a projected type at the details of its exposed Windows Runtime type.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class WinRTExposedTypeAttribute : Attribute
    {
        public WinRTExposedTypeAttribute(Type winrtExposedTypeDetails) { }
    }
}

namespace Windows.Foundation
{
    /// <summary>
    /// An asynchronous Windows Runtime operation with a result; nothing here awaits one.
    /// </summary>
    public interface IAsyncOperation<TResult>;
}
