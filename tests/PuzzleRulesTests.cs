/*
 * Tests the Puzzle rules on small hand-built grids. The first part covers placing tiles against
 * obstacles and limited stocks, with each stock change reported through ReserveChanged. The second
 * covers completing a start-to-goal path, which fires LevelComplete with the number of stars the
 * path crosses and makes IsPathComplete non-null. Every test builds its grid through Make and then
 * drives it only with SetTile and RemoveTile.
 */
using System.Collections.Generic;
using Xunit;

// The puzzle's rules, on the Puzzle model that every level controller builds.
public class PuzzleRulesTests
{
    /// <summary>
    /// Stars default to an empty array while obstacles pass through as given; start and end are 0
    /// in every call here.
    /// </summary>
    private static Puzzle Make(int rows, int cols, int start, int end, Orientation from, Orientation to,
        GridPos[] stars = null, GridPos[] obstacles = null, params TileReserve[] reserves)
    {
        return new Puzzle(rows, cols, start, end, stars ?? new GridPos[0], obstacles, from, to, reserves, TileStyle.Forest);
    }

    [Fact]
    public void PlacingReplacingAndRemovingTilesMovesTheStock()
    {
        var puzzle = Make(2, 3, 0, 0, Orientation.Horizontal, Orientation.Horizontal, null, new[] { new GridPos(1, 1) },
            new TileReserve(TileType.Horizontal, 2), new TileReserve(TileType.Vertical, 1));
        // Each entry holds the stock's new amount after a change, so the expected list reads as a
        // running tally, not as deltas.
        var changes = new List<(TileType, int)>();
        puzzle.ReserveChanged += (type, amount) => changes.Add((type, amount));

        Assert.True(puzzle.SetTile(TileType.Horizontal, new GridPos(1, 0)));
        Assert.Equal(TileType.Horizontal, puzzle.TileAt(1, 0));

        // Refused: an obstacle, the same tile again.
        Assert.False(puzzle.SetTile(TileType.Vertical, new GridPos(1, 1)));
        Assert.False(puzzle.SetTile(TileType.Horizontal, new GridPos(1, 0)));
        Assert.Equal(TileType.Empty, puzzle.TileAt(1, 1));

        // A replaced tile goes back to its stock; then an empty stock is refused.
        Assert.True(puzzle.SetTile(TileType.Vertical, new GridPos(1, 0)));
        Assert.Equal(2, puzzle.Reserves[TileType.Horizontal].Amount);
        Assert.False(puzzle.SetTile(TileType.Vertical, new GridPos(0, 2)));

        // Removing reports the tile that was there and refunds it; a second removal on the now
        // empty cell gives None.
        Assert.Equal(TileType.Vertical, puzzle.RemoveTile(new GridPos(1, 0)));
        Assert.Equal(TileType.None, puzzle.RemoveTile(new GridPos(1, 0)));
        // Four events in all, so the refused placements fired none.
        Assert.Equal(new[] { (TileType.Horizontal, 1), (TileType.Horizontal, 2), (TileType.Vertical, 0), (TileType.Vertical, 1) }, changes);
    }

    /// <summary>
    /// Each row gives entry and exit orientations, a grid sized to fit, and the tiles joining them;
    /// a one-cell grid needs a single corner tile, so second is null and a spare Horizontal stock
    /// fills the second reserve.
    /// </summary>
    [Theory]
    [InlineData(Orientation.Horizontal, Orientation.Horizontal, 1, 2, TileType.Horizontal, TileType.Horizontal)]
    [InlineData(Orientation.VerticalUp, Orientation.VerticalDown, 2, 1, TileType.Vertical, TileType.Vertical)]
    [InlineData(Orientation.VerticalDown, Orientation.VerticalUp, 2, 1, TileType.Vertical, TileType.Vertical)]
    [InlineData(Orientation.Horizontal, Orientation.VerticalDown, 1, 1, TileType.L180, null)]
    [InlineData(Orientation.VerticalUp, Orientation.Horizontal, 1, 1, TileType.L0, null)]
    [InlineData(Orientation.VerticalDown, Orientation.Horizontal, 1, 1, TileType.L270, null)]
    public void APathFromStartToGoalCompletesTheLevel(Orientation from, Orientation to, int rows, int cols, TileType first, TileType? second)
    {
        var puzzle = Make(rows, cols, 0, 0, from, to, null, null,
            new TileReserve(first, 2), new TileReserve(second ?? TileType.Horizontal, 2));
        int? completed = null;
        puzzle.LevelComplete += stars => completed = stars;

        puzzle.SetTile(first, new GridPos(0, 0));
        if (second != null)
        {
            Assert.Null(completed);
            // GridPos takes row then column, so a two-row grid extends downward and a one-row grid
            // to the right.
            puzzle.SetTile(second.Value, rows > 1 ? new GridPos(1, 0) : new GridPos(0, 1));
        }

        Assert.Equal(0, completed);
        Assert.NotNull(puzzle.IsPathComplete());
    }

    [Fact]
    public void StarsCountOnlyWhenThePathCrossesThem()
    {
        var stars = new[] { new GridPos(0, 0), new GridPos(0, 1), new GridPos(1, 0) };
        var puzzle = Make(2, 2, 0, 0, Orientation.Horizontal, Orientation.Horizontal, stars, null,
            new TileReserve(TileType.Horizontal, 2), new TileReserve(TileType.Vertical, 1));
        int? completed = null;
        puzzle.LevelComplete += s => completed = s;

        // Cell (1,0) holds a star but lies off the Horizontal-to-Horizontal path along row 0.
        puzzle.SetTile(TileType.Vertical, new GridPos(1, 0));
        puzzle.SetTile(TileType.Horizontal, new GridPos(0, 0));
        Assert.Null(completed);
        puzzle.SetTile(TileType.Horizontal, new GridPos(0, 1));

        // Of three stars on the grid, two lie on the path through (0,0) and (0,1), so the count is
        // 2.
        Assert.Equal(2, completed);
    }

    [Fact]
    public void ABrokenOrMisturnedPathIsNotComplete()
    {
        var puzzle = Make(1, 3, 0, 0, Orientation.Horizontal, Orientation.Horizontal, null, null,
            new TileReserve(TileType.Horizontal, 3), new TileReserve(TileType.Vertical, 1));
        bool completed = false;
        puzzle.LevelComplete += s => completed = true;

        puzzle.SetTile(TileType.Horizontal, new GridPos(0, 0));
        puzzle.SetTile(TileType.Horizontal, new GridPos(0, 2));
        Assert.Null(puzzle.IsPathComplete());
        puzzle.SetTile(TileType.Vertical, new GridPos(0, 1));

        // A Vertical tile fills the gap but cannot carry a horizontal path, so the path stays
        // incomplete and LevelComplete never fired.
        Assert.Null(puzzle.IsPathComplete());
        Assert.False(completed);
    }
}
