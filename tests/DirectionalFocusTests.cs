using OrbitHud.Core;

namespace OrbitHud.Tests;

public class DirectionalFocusTests
{
    private static readonly FocusCell<string>[] Cells =
    [
        new("a", 0, 0), new("b", 0, 1), new("off", 0, 2, false), new("c", 0, 3),
        new("d", 1, 0.5), new("e", 1, 2),
        new("f", 2, 1),
    ];

    [Theory]
    [InlineData("a", "Right", "b")] // nearest column within the row
    [InlineData("b", "Left", "a")]
    [InlineData("c", "Right", null)] // the row ends; other rows are not taken
    [InlineData("b", "Right", "c")] // disabled cells are skipped
    [InlineData("b", "Down", "d")] // nearest row first, then nearest column
    [InlineData("d", "Up", "a")] // equal distances keep list order
    [InlineData("z", "Up", null)] // current not in the list
    public void MovesToTheNearestEnabledCell(string current, string direction, string? expected) =>
        Assert.Equal(expected, DirectionalFocus.Next(Cells, current, Enum.Parse<FocusDirection>(direction)));
}
