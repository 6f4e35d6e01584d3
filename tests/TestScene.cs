using UnityEngine;
using Xunit;

// The scene and the program's settings are shared state, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the example's scene afresh, with a cube of the given size, and plays its first frame.
/// </summary>
static class TestScene {
    public static MagicCube Start(int size = 3, GlobalState state = GlobalState.Cubing) {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        GlobalStuff.state = state;
        MagicCube cube = Scene.Build();
        cube.cubeTemplate.size = size;
        Engine.PlayFrame(Program.frameTime);
        return cube;
    }

    /// <summary>
    /// Builds the cube again from its template, as the program does, and plays a frame.
    /// </summary>
    public static void Rebuild(MagicCube cube) {
        cube.buildNewCube = true;
        Engine.PlayFrame(Program.frameTime);
    }

    public static string Face(MagicCube cube, int face) => string.Join("|", Program.FaceRows(cube, face));

    public static void Play(MagicCube cube, string algorithm) {
        cube.AddAlgorithm(algorithm);
        Program.PlayUntilStill(cube);
    }
}
