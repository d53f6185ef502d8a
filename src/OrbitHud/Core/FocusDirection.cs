namespace OrbitHud.Core;

/// <summary>
/// The gamepad direction in which DirectionalFocus.Next looks for the next cell.
/// </summary>
internal enum FocusDirection
{
    Left,
    Right,
    Up,
    Down,
}
