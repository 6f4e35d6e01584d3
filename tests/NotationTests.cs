/*
 * Checks that CubeNotation reads move text into the axis, slice range, angle and flags of a
 * TurnInstruction, and writes move text back. Each data row pairs a move and a cube size with the
 * values Deconstruct must fill into a fresh TurnInstruction. Wait moves are checked apart from
 * turns. Strings from Construct are parsed again on a size-5 cube to confirm their layer count and
 * signed angle.
 */
using Xunit;

/// <summary>
/// CubeNotation: the text of a move read into axis, layers and angle, and written back.
/// </summary>
public class NotationTests {
    /// <summary>
    /// Single-layer rows expect an end index of -1, and the size-2 M row expects the Null axis with
    /// start -1.
    /// </summary>
    [Theory]
    [InlineData("R", 3, CubeAxis.X, 2, -1, 1)]
    [InlineData("L'", 3, CubeAxis.X, 0, -1, 1)]
    [InlineData("2U", 4, CubeAxis.Y, 2, -1, 1)]
    [InlineData("Rw", 4, CubeAxis.X, 2, 3, 1)]
    [InlineData("3Lw", 5, CubeAxis.X, 0, 2, -1)]
    [InlineData("1Rw", 4, CubeAxis.X, 3, 3, 1)]
    [InlineData("r", 3, CubeAxis.X, 1, 2, 1)]
    [InlineData("2f", 5, CubeAxis.Z, 0, 2, -1)]
    [InlineData("M", 4, CubeAxis.X, 1, 2, -1)]
    [InlineData("2M-1", 5, CubeAxis.X, 2, 2, -1)]
    [InlineData("Z", 3, CubeAxis.Z, 0, 2, -1)]
    [InlineData("F2", 3, CubeAxis.Z, 0, -1, -2)]
    [InlineData("!U'", 3, CubeAxis.Y, 2, -1, 1)]
    [InlineData("M", 2, CubeAxis.Null, -1, -1, 1)]
    public void DeconstructReadsAMove(string move, int size, CubeAxis axis, int start, int end, int angle) {
        TurnInstruction turn = new TurnInstruction();
        CubeNotation.Deconstruct(move, size, ref turn);
        Assert.Equal((axis, start, end, angle), (turn.turnAxis, turn.sliceStartIndex, turn.sliceEndIndex, turn.turnAngle));
        // Of these rows, only Z is expected to be silent.
        Assert.Equal(move == "Z", turn.silent);
        Assert.False(turn.isWait);
    }

    /// <summary>
    /// WAITx, whose suffix is no number, expects the same 1 second as a bare WAIT.
    /// </summary>
    [Theory]
    [InlineData("WAIT", 1f)]
    [InlineData("WAIT2.5", 2.5f)]
    [InlineData("WAITx", 1f)]
    public void DeconstructReadsAWait(string move, float seconds) {
        TurnInstruction turn = new TurnInstruction();
        CubeNotation.Deconstruct(move, 3, ref turn);
        Assert.True(turn.isWait);
        Assert.Equal(seconds, turn.waitTime);
        Assert.Equal(CubeAxis.Null, turn.turnAxis);
    }

    [Theory]
    [InlineData("R", true, true, 3, 0, true, "3Rw'2")]
    [InlineData("U", false, true, 2, 0, true, "Uw'")]
    [InlineData("M", false, false, 2, 1, false, "2M-1")]
    public void ConstructWritesWhatDeconstructReadsBack(string face, bool doubleTurn, bool ccw, int count, int width, bool outerBlock, string expected) {
        string move = CubeNotation.Construct(face, doubleTurn, ccw, count, width, outerBlock);
        Assert.Equal(expected, move);
        TurnInstruction turn = new TurnInstruction();
        CubeNotation.Deconstruct(move, 5, ref turn);
        // A nonzero width overrides count, so 2M-1 with count 2 and width 1 spans one layer,
        // matching its parsed range of 2 to 2.
        int layers = width > 0 ? width : count;
        Assert.Equal(layers, turn.sliceEndIndex - turn.sliceStartIndex + 1);
        // For 3Rw'2 this gives 2 * -1 * 1 = -2, and M flips the sign, so a plain clockwise M
        // expects -1.
        Assert.Equal((doubleTurn ? 2 : 1) * (ccw ? -1 : 1) * (face == "M" ? -1 : 1), turn.turnAngle);
    }
}
