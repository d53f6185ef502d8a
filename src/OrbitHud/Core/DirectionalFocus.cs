/*
 * Picks the next focus target in a layout of rows and fractional columns. Callers describe each
 * focusable item as a FocusCell, and Next finds the current item and returns the nearest enabled
 * cell in the requested direction, or null.
 */
namespace OrbitHud.Core;

/// <summary>
/// Enabled only filters destinations; a disabled cell can still be the starting point.
/// </summary>
internal readonly record struct FocusCell<T>(T Target, int Row, double Column, bool Enabled = true);

internal static class DirectionalFocus
{
    internal static T? Next<T>(
        IReadOnlyList<FocusCell<T>> cells,
        T current,
        FocusDirection direction)
        where T : class
    {
        var sourceIndex = -1;
        for (var index = 0; index < cells.Count; index++)
        {
            if (EqualityComparer<T>.Default.Equals(cells[index].Target, current))
            {
                sourceIndex = index;
                break;
            }
        }
        // If the same target is listed twice, the first match is the source; if current is not
        // listed at all, the result is null.
        if (sourceIndex < 0) return null;
        var source = cells[sourceIndex];
        bool horizontal = direction is FocusDirection.Left or FocusDirection.Right;
        bool reverse = direction is FocusDirection.Left or FocusDirection.Up;
        int sign = reverse ? -1 : 1;
        // Horizontal moves stay on the same row, while vertical moves accept any column on rows
        // strictly above or below. Candidates are sorted by distance along the axis, then by
        // column distance. For example, moving Down from row 1 column 2 past cells (2, 0) and (2,
        // 2.5), the second wins by 0.5. There is no wraparound.
        return cells
            .Where(cell => cell.Enabled && (horizontal
                ? cell.Row == source.Row && (cell.Column - source.Column) * sign > 0d
                : (cell.Row - source.Row) * sign > 0))
            .OrderBy(cell => horizontal
                ? Math.Abs(cell.Column - source.Column)
                : Math.Abs(cell.Row - source.Row))
            .ThenBy(cell => Math.Abs(cell.Column - source.Column))
            .Select(cell => cell.Target)
            .FirstOrDefault();
    }
}
