/*
 * Drives a built cube through turn notation and checks sticker colours, the solved flag, sounds,
 * undo and the session's move record. Moves enter through TestScene.Play, AddAlgorithm or AddTurn,
 * and time advances with Engine.PlayFrame, Program.PlayFrames (in seconds) or PlayUntilStill.
 * TestScene.Face reads a face as rows split by "|", each holding one colour index per sticker.
 * Static settings changed inside a test are put back before its asserts.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Turns played over frames, the solved check, undo and the session's record.
/// </summary>
public class CubeTests {
    [Fact]
    public void AlgorithmSixTimesOverReturnsToSolved() {
        MagicCube cube = TestScene.Start();
        for (int i = 1; i <= 6; i++) {
            TestScene.Play(cube, "R U R' U'");
            // R U R' U' repeated six times returns the cube to solved, and no earlier repetition
            // does.
            Assert.Equal(i == 6, cube.solvedState);
        }
    }

    /// <summary>
    /// Each row gives a size, a turn, the face read and its stickers afterwards; for example, on a
    /// 3x3x3 R fills face 0's right column with colour 1, while "!R" fills it with colour 3.
    /// </summary>
    [Theory]
    [InlineData(3, "R", 0, "0 0 1|0 0 1|0 0 1")]
    [InlineData(4, "Rw", 0, "0 0 1 1|0 0 1 1|0 0 1 1|0 0 1 1")]
    [InlineData(4, "M", 0, "0 3 3 0|0 3 3 0|0 3 3 0|0 3 3 0")]
    [InlineData(3, "U'", 1, "4 4 4|1 1 1|1 1 1")]
    [InlineData(3, "F2", 0, "0 0 0|0 0 0|5 5 5")]
    [InlineData(3, "!R", 0, "0 0 3|0 0 3|0 0 3")]
    public void TurnMovesTheRightStickers(int size, string turn, int face, string expected) {
        MagicCube cube = TestScene.Start(size);
        TestScene.Play(cube, turn);
        Assert.Equal(expected, TestScene.Face(cube, face));
        Assert.False(cube.solvedState);
    }

    [Fact]
    public void CubeRotationsTurnEverythingSilently() {
        MagicCube cube = TestScene.Start();
        AudioSource turnSound = cube.GetComponent<AudioSource>();
        // X turns the whole cube, so face 0 shows colour 1 throughout; after Y and Z the cube
        // still counts as solved, and no turn sound has played.
        TestScene.Play(cube, "X");
        Assert.Equal("1 1 1|1 1 1|1 1 1", TestScene.Face(cube, 0));
        TestScene.Play(cube, "Y Z");
        Assert.True(cube.solvedState);
        Assert.Null(turnSound.lastPlayed);

        TestScene.Play(cube, "R2");
        Assert.Equal(SoundList.instance.crunchyDoubleTurn, turnSound.lastPlayed);
        // The sound type is static, so it is set back to Crunchy before the assert; otherwise it
        // would leak into later tests.
        CubingSettings.cubeSoundType = SoundList.CubeSoundType.Standard_90s_Cube;
        TestScene.Play(cube, "R");
        CubingSettings.cubeSoundType = SoundList.CubeSoundType.Crunchy;
        Assert.Equal(SoundList.instance.standardTurn, turnSound.lastPlayed);
    }

    [Fact]
    public void WaitHoldsTheQueue() {
        MagicCube cube = TestScene.Start();
        // WAIT2 holds the queue: at 1.5 seconds the cube is busy but still solved, and by 2.5
        // seconds R has run.
        cube.AddAlgorithm("WAIT2 R");
        Program.PlayFrames(1.5f);
        Assert.True(cube.IsTurning());
        Assert.True(cube.solvedState);
        Program.PlayFrames(1f);
        Assert.False(cube.solvedState);
    }

    [Fact]
    public void InstantTurnAppliesAtOnce() {
        MagicCube cube = TestScene.Start();
        // The turn is applied within the call itself, with no frame played, so nothing is left
        // turning.
        cube.AddTurn("R", false, true);
        Assert.False(cube.IsTurning());
        Assert.Equal("0 0 1|0 0 1|0 0 1", TestScene.Face(cube, 0));
    }

    [Fact]
    public void TurnsKeepTheirPlaceWhenTheCubeIsMovedOrViewed() {
        MagicCube cube = TestScene.Start();
        // Moving the cube in the world must not change which layers R and U take, and U' R' must
        // undo them.
        cube.transform.position = new Vector3(0, 0, 5);
        TestScene.Play(cube, "R U");
        Assert.Equal("0 0 0|0 0 0|1 1 1", TestScene.Face(cube, 0));
        TestScene.Play(cube, "U' R'");
        Assert.True(cube.solvedState);

        // After the view angle changes, an instant R followed by an animated R' must still cancel
        // out.
        cube.cubeAngle = new Vector3(0, 90, 0);
        Engine.PlayFrame(Program.frameTime);
        cube.AddTurn("R", false, true);
        TestScene.Play(cube, "R'");
        Assert.True(cube.solvedState);
    }

    [Fact]
    public void SupercubeFaceNeedsMatchingOrientation() {
        // This sequence leaves every sticker colour in place; once face 0 uses supercube
        // orientation, one run counts as unsolved and a second run restores it.
        const string centreTwist = "U R L U2 R' L' U R L U2 R' L'";
        MagicCube cube = TestScene.Start();
        TestScene.Play(cube, centreTwist);
        Assert.True(cube.solvedState);

        cube.cubeTemplate.faces[0].superCubeOrientation = true;
        TestScene.Rebuild(cube);
        TestScene.Play(cube, centreTwist);
        Assert.False(cube.solvedState);
        TestScene.Play(cube, centreTwist);
        Assert.True(cube.solvedState);
    }

    [Fact]
    public void SolveSoundPlaysOnlyWhenSolvedWhileTiming() {
        MagicCube cube = TestScene.Start();
        AudioSource sounds = SoundList.instance.GetComponent<AudioSource>();
        TestScene.Play(cube, "R R'");
        Assert.Null(sounds.lastPlayed);

        // The solve sound needs the timer in Timing and a real turn that brings the cube back to
        // solved; a whole-cube rotation alone plays nothing.
        Session.activeSession.sessionData.timerState = Session.TimerState.Timing;
        TestScene.Play(cube, "X");
        Assert.Null(sounds.lastPlayed);
        TestScene.Play(cube, "R R'");
        Assert.Equal(SoundList.instance.solveSound, sounds.lastPlayed);
    }

    [Fact]
    public void UnscrambleUndoesEverything() {
        MagicCube cube = TestScene.Start();
        // Extra spaces in the algorithm are accepted; Unscramble undoes every move, the X rotation
        // included, and isUnscrambling stays true until the cube is still.
        cube.AddAlgorithm(" R U2  Rw' X ");
        Assert.False(cube.isUnscrambling());
        Program.PlayUntilStill(cube);
        cube.Unscramble();
        Assert.True(cube.isUnscrambling());
        Program.PlayUntilStill(cube);
        Assert.False(cube.isUnscrambling());
        Assert.True(cube.solvedState);
    }

    [Fact]
    public void ResetCubeSolvesAndClearsTheScramble() {
        MagicCube cube = TestScene.Start();
        Session.activeSession.sessionUI.SetScrambleTexts("R U");
        cube.AddAlgorithm("R U");
        Engine.PlayFrame(Program.frameTime);
        // ResetCube stops the queue mid-turn, returns to solved at once and clears the first
        // scramble text; the next frame must not move any sticker.
        cube.ResetCube();
        Assert.False(cube.IsTurning());
        Assert.True(cube.solvedState);
        Assert.Equal("", Session.activeSession.sessionUI.scrambleTexts[0].text);
        Engine.PlayFrame(Program.frameTime);
        Assert.Equal("1 1 1|1 1 1|1 1 1", TestScene.Face(cube, 1));
    }

    [Fact]
    public void SessionRecordsPlayerTurnsWhileCubing() {
        // Only R and U are recorded: the L played before the state becomes Cubing and the F added
        // with true are both left out of movesMade.
        MagicCube cube = TestScene.Start(3, GlobalState.MainMenu);
        cube.AddTurn("L");
        GlobalStuff.state = GlobalState.Cubing;
        cube.AddAlgorithm("R U");
        cube.AddTurn("F", true);
        Program.PlayUntilStill(cube);
        Assert.Equal(new[] { "R", "U" }, Session.activeSession.sessionData.movesMade);
    }
}
