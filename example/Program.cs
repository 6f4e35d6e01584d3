using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts the program: builds the scene, lets the demo play for a few idle seconds, then cubes:
/// builds a cube of the given size, plays the given algorithm, prints the faces, and undoes it.
/// Usage: dotnet run --project example -- SIZE "ALGORITHM"
/// </summary>
public static class Program {
    public const float frameTime = 1f / 60;

    public static void Main(string[] args) {
        int size = args.Length > 0 ? int.Parse(args[0]) : 3;
        string algorithm = args.Length > 1 ? args[1] : "R U R' U'";

        MagicCube cube = Scene.Build();
        PlayFrames(5);
        Console.WriteLine($"Main menu: the demo turned the cube to {cube.cubeAngle}, turning: {cube.IsTurning()}");

        GlobalStuff.state = GlobalState.Cubing;
        cube.cubeTemplate.size = size;
        cube.buildNewCube = true;
        Engine.PlayFrame(frameTime);
        cube.AddAlgorithm(algorithm);
        PlayUntilStill(cube);
        Console.WriteLine($"After {algorithm} on a {size}-cube:");
        PrintFaces(cube);
        Console.WriteLine($"Solved: {cube.solvedState}");
        Console.WriteLine($"Moves made: {string.Join(" ", Session.activeSession.sessionData.movesMade)}");

        cube.Unscramble();
        PlayUntilStill(cube);
        Console.WriteLine("After Unscramble:");
        PrintFaces(cube);
        Console.WriteLine($"Solved: {cube.solvedState}");
    }

    public static void PlayFrames(float seconds) {
        for (float t = 0; t < seconds; t += frameTime) {
            Engine.PlayFrame(frameTime);
        }
    }

    public static void PlayUntilStill(MagicCube cube) {
        do {
            Engine.PlayFrame(frameTime);
        } while (cube.IsTurning());
    }

    // Each face: its name, its outward normal, and the directions of its columns and rows as seen
    // from outside it.
    public static readonly (string name, Vector3 normal, Vector3 across, Vector3 upward)[] faces = {
        ("Up", Vector3.up, Vector3.right, Vector3.forward),
        ("Front", Vector3.back, Vector3.right, Vector3.up),
        ("Right", Vector3.right, Vector3.forward, Vector3.up),
        ("Back", Vector3.forward, Vector3.left, Vector3.up),
        ("Left", Vector3.left, Vector3.back, Vector3.up),
        ("Down", Vector3.down, Vector3.right, Vector3.back),
    };

    static void PrintFaces(MagicCube cube) {
        for (int face = 0; face < faces.Length; face++) {
            Console.WriteLine(faces[face].name + ":");
            foreach (string row in FaceRows(cube, face)) {
                Console.WriteLine("  " + row);
            }
        }
    }

    /// <summary>
    /// One face's rows, top first, of the sticker values (0 up, 1 front, 2 right, 3 back, 4 left,
    /// 5 down) that CubePiece.GetFaceValue reads.
    /// </summary>
    public static string[] FaceRows(MagicCube cube, int face) {
        var (_, normal, across, upward) = faces[face];
        Dictionary<Vector3, CubePiece> pieces = new Dictionary<Vector3, CubePiece>();
        foreach (Transform child in cube.transform) {
            CubePiece piece = child.GetComponent<CubePiece>();
            if (piece != null) {
                Vector3 p = child.localPosition * 2;
                pieces[new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), Mathf.RoundToInt(p.z))] = piece;
            }
        }
        int n = cube.cubeSize;
        string[] rows = new string[n];
        for (int row = 0; row < n; row++) {
            string[] values = new string[n];
            for (int col = 0; col < n; col++) {
                Vector3 key = normal * (n - 1) + across * (2 * col - n + 1) + upward * (n - 1 - 2 * row);
                values[col] = pieces[key].GetFaceValue(cube.transform.rotation * normal).ToString();
            }
            rows[row] = string.Join(" ", values);
        }
        return rows;
    }
}
