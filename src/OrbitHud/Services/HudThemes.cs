/*
 * Holds a fixed set of named color palettes for the HUD and resolves a theme id to one of them.
 * The palettes live in a single static dictionary built once. Normalize maps any unknown or null
 * id to the "midnight" key, and Get always looks up through Normalize, so a lookup never misses
 * and a stale or mistyped setting still yields a palette.
 */
using Windows.UI;

namespace OrbitHud.Services;

/// <summary>
/// Each palette has seven role-named colors. Because the table below builds entries positionally,
/// each row's argument order must match this parameter order. As a positional record, two palettes
/// with identical colors compare equal by value.
/// </summary>
internal sealed record HudTheme(
    Color Canvas,
    Color Surface,
    Color Elevated,
    Color Text,
    Color Muted,
    Color Accent,
    Color Secondary);

/// <summary>
/// Lookup helpers over the palette table; everything is static, so there is no instance state.
/// </summary>
internal static class HudThemes
{
    /// <summary>
    /// Ordinal comparison makes ids case-sensitive, so "Midnight" is not found and falls back.
    /// Every entry uses alpha 255, so all colors are fully opaque. Every palette repeats the same
    /// Text color, and Muted differs only in "monochrome". The field is private and written only by
    /// its initializer, so the set stays fixed after type initialization. Adding a theme needs only
    /// a new entry here, because Normalize and Get read nothing else.
    /// </summary>
    private static readonly Dictionary<string, HudTheme> Themes = new(StringComparer.Ordinal)
    {
        ["midnight"] = new(Color.FromArgb(255, 5, 7, 12), Color.FromArgb(255, 15, 18, 28), Color.FromArgb(255, 22, 26, 39), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 63, 208, 255), Color.FromArgb(255, 139, 92, 246)),
        ["aurora"] = new(Color.FromArgb(255, 4, 10, 13), Color.FromArgb(255, 10, 24, 27), Color.FromArgb(255, 15, 34, 37), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 45, 212, 191), Color.FromArgb(255, 129, 140, 248)),
        ["violet"] = new(Color.FromArgb(255, 10, 6, 17), Color.FromArgb(255, 24, 14, 36), Color.FromArgb(255, 35, 20, 49), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 167, 139, 250), Color.FromArgb(255, 244, 114, 182)),
        ["sakura"] = new(Color.FromArgb(255, 14, 7, 14), Color.FromArgb(255, 29, 15, 28), Color.FromArgb(255, 42, 20, 38), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 251, 113, 173), Color.FromArgb(255, 196, 181, 253)),
        ["emerald"] = new(Color.FromArgb(255, 4, 11, 9), Color.FromArgb(255, 10, 26, 21), Color.FromArgb(255, 15, 37, 30), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 52, 211, 153), Color.FromArgb(255, 34, 211, 238)),
        ["ocean"] = new(Color.FromArgb(255, 3, 10, 18), Color.FromArgb(255, 8, 24, 38), Color.FromArgb(255, 12, 34, 51), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 34, 211, 238), Color.FromArgb(255, 59, 130, 246)),
        ["amber"] = new(Color.FromArgb(255, 14, 10, 4), Color.FromArgb(255, 31, 23, 10), Color.FromArgb(255, 45, 33, 13), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 251, 191, 36), Color.FromArgb(255, 251, 113, 133)),
        ["sunset"] = new(Color.FromArgb(255, 16, 7, 6), Color.FromArgb(255, 35, 16, 13), Color.FromArgb(255, 50, 23, 17), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 251, 146, 60), Color.FromArgb(255, 244, 63, 94)),
        ["crimson"] = new(Color.FromArgb(255, 13, 5, 7), Color.FromArgb(255, 29, 10, 15), Color.FromArgb(255, 43, 14, 20), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 251, 113, 133), Color.FromArgb(255, 245, 158, 11)),
        ["ice"] = new(Color.FromArgb(255, 5, 10, 16), Color.FromArgb(255, 13, 24, 34), Color.FromArgb(255, 20, 35, 47), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 186, 230, 253), Color.FromArgb(255, 96, 165, 250)),
        ["lime"] = new(Color.FromArgb(255, 7, 11, 5), Color.FromArgb(255, 18, 27, 13), Color.FromArgb(255, 27, 39, 18), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 163, 230, 53), Color.FromArgb(255, 45, 212, 191)),
        ["monochrome"] = new(Color.FromArgb(255, 6, 6, 7), Color.FromArgb(255, 19, 19, 21), Color.FromArgb(255, 31, 31, 34), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 161, 161, 170), Color.FromArgb(255, 244, 244, 245), Color.FromArgb(255, 161, 161, 170)),
        ["cobalt"] = new(Color.FromArgb(255, 2, 6, 18), Color.FromArgb(255, 6, 16, 42), Color.FromArgb(255, 10, 30, 70), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 49, 111, 255), Color.FromArgb(255, 96, 217, 255)),
        ["ultraviolet"] = new(Color.FromArgb(255, 9, 4, 22), Color.FromArgb(255, 24, 11, 47), Color.FromArgb(255, 38, 17, 70), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 139, 92, 246), Color.FromArgb(255, 59, 130, 246)),
        ["magenta"] = new(Color.FromArgb(255, 16, 4, 15), Color.FromArgb(255, 37, 10, 34), Color.FromArgb(255, 55, 15, 50), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 232, 121, 249), Color.FromArgb(255, 251, 113, 133)),
        ["tangerine"] = new(Color.FromArgb(255, 18, 7, 2), Color.FromArgb(255, 40, 17, 7), Color.FromArgb(255, 58, 26, 10), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 249, 115, 22), Color.FromArgb(255, 250, 204, 21)),
        ["mint"] = new(Color.FromArgb(255, 3, 12, 10), Color.FromArgb(255, 8, 29, 24), Color.FromArgb(255, 12, 43, 35), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 110, 231, 183), Color.FromArgb(255, 125, 211, 252)),
        ["copper"] = new(Color.FromArgb(255, 13, 7, 5), Color.FromArgb(255, 32, 17, 12), Color.FromArgb(255, 47, 25, 17), Color.FromArgb(255, 244, 246, 251), Color.FromArgb(255, 138, 146, 166), Color.FromArgb(255, 217, 119, 87), Color.FromArgb(255, 251, 191, 36)),
    };
    /// <summary>
    /// Returns the id itself when it is a known key, and "midnight" otherwise. For example, null,
    /// "Ocean" and "neon" all yield "midnight", while "ocean" is returned unchanged.
    /// </summary>
    public static string Normalize(string? id) => id is not null && Themes.ContainsKey(id) ? id : "midnight";
    /// <summary>
    /// The indexer cannot throw KeyNotFoundException here, because Normalize returns only existing
    /// keys or "midnight", which the table defines.
    /// </summary>
    public static HudTheme Get(string? id) => Themes[Normalize(id)];
}
