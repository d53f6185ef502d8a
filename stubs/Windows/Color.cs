// Stand-in for Windows.UI.Color from the Windows SDK projection, which only works on Windows.
namespace Windows.UI;

/// <summary>
/// A colour as alpha, red, green and blue bytes.
/// </summary>
public readonly record struct Color(byte A, byte R, byte G, byte B)
{
    public static Color FromArgb(byte a, byte r, byte g, byte b) => new(a, r, g, b);
}
