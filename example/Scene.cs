/*
 * Builds the camera rig, the cube with its preset, materials, piece prefabs and four resting
 * orientations, and the shadow, session, sound, image, error, settings and demo objects, then
 * returns the cube. No behaviour runs during Build: the engine calls Awake and Start on the next
 * PlayFrame, so fields those methods read, such as the cube that Session.Awake uses, are set here
 * first. FillFields uses reflection to give each public field of a given type its own object.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: builds in code the objects that the scene would hold, from blank
/// placeholders, with their fields set as the scene sets them.
/// </summary>
public static class Scene {
    /// <summary>
    /// DemoCuber receives these strings in Build; their tokens, WAIT and WAIT2 included, are read
    /// there, not here.
    /// </summary>
    public static readonly string[] demoAlgorithms = { "R U R' U' WAIT", "M2 E2 S2 WAIT2", "F R U R' U' F' WAIT" };

    public static MagicCube Build() {
        GameObject pivot = new GameObject("Camera Pivot");
        GameObject target = new GameObject("Camera Target");
        target.transform.SetParent(pivot.transform, false);
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CubeCam>().targetTransform = target.transform;

        GameObject cubeObject = new GameObject("Cube");
        cubeObject.AddComponent<AudioSource>();
        MagicCube cube = cubeObject.AddComponent<MagicCube>();
        cube.cubeTemplate = CubeObject.GetNewInstance(Preset());
        cube.stickerMat = new Material { name = "Sticker" };
        cube.corePiecePrefab = Model("corePiecePrefab");
        cube.cubePiecePrefab = PiecePrefab();
        // Four yaws about Y, 90 degrees apart: i = 3 gives (0, 270, 0).
        cube.restingOrientations = new Transform[4];
        for (int i = 0; i < 4; i++) {
            cube.restingOrientations[i] = new GameObject("Resting Orientation " + i).transform;
            cube.restingOrientations[i].eulerAngles = new Vector3(0, 90 * i, 0);
        }
        cube.buildNewCube = true;

        new GameObject("Shadow").AddComponent<CubeShadow>().cube = cube;

        GameObject sessionObject = new GameObject("Session");
        SessionUI sessionUI = sessionObject.AddComponent<SessionUI>();
        sessionUI.scrambleTexts = new Text[] { sessionObject.AddComponent<Text>() };
        // Session.Awake sets cube.session on the next frame, so cube must be assigned before that
        // frame.
        Session session = sessionObject.AddComponent<Session>();
        session.cube = cube;
        session.sessionUI = sessionUI;

        GameObject soundObject = new GameObject("Sounds");
        // SoundList.Awake looks up the AudioSource on its own object, so this source has to share
        // that object.
        soundObject.AddComponent<AudioSource>();
        // Each AudioClip field, such as solveSound, gets its own clip named after the field.
        FillFields(soundObject.AddComponent<SoundList>(), typeof(AudioClip), f => new AudioClip { name = f.Name });

        ImageList images = new GameObject("Images").AddComponent<ImageList>();
        images.faceImages = new List<Texture2D>();
        images.labelImages = new List<Texture2D>();
        images.faceImageSpritesIncluded = new Sprite[0];

        GameObject errorObject = new GameObject("Errors");
        errorObject.AddComponent<ErrorDisplay>().errorText = errorObject.AddComponent<Text>();

        GameObject settingsObject = new GameObject("Settings");
        // Each public field whose type is a Behaviour gets a new component of that field's own
        // type on this object, so UI_Settings.Start has a control to bind for it.
        FillFields(settingsObject.AddComponent<UI_Settings>(), typeof(Behaviour), f => settingsObject.AddComponent(f.FieldType));

        DemoCuber demo = new GameObject("Demo").AddComponent<DemoCuber>();
        demo.cube = cube;
        demo.algorithms = demoAlgorithms;
        return cube;
    }

    /// <summary>
    /// Six coloured faces (up, front, right, back, left, down) and the extra entry.
    /// </summary>
    public static CubeObject Preset() {
        CubeObject preset = ScriptableObject.CreateInstance<CubeObject>();
        preset.name = "Standard";
        // These are the seven colours in the summary's order, the seventh for the extra entry. The
        // loop indexes this array up to preset.faces.Length, so faces must hold no more than seven
        // entries.
        Color[] colours = { Color.white, new Color(0, 0.6f, 0.2f), new Color(0.8f, 0, 0), new Color(0, 0.2f, 0.8f), new Color(1, 0.5f, 0), new Color(1, 0.9f, 0), Color.white };
        for (int i = 0; i < preset.faces.Length; i++) {
            preset.faces[i] = new CubeFaceData { color = colours[i] };
        }
        return preset;
    }

    // The piece prefab: a CubePiece, a child for its collider, and one distinct blank model for
    // each of its prefab fields, named after the field.
    static GameObject PiecePrefab() {
        GameObject piece = new GameObject("Cube Piece");
        CubePiece cubePiece = piece.AddComponent<CubePiece>();
        GameObject colliderObject = new GameObject("Collider");
        colliderObject.transform.SetParent(piece.transform, false);
        // The collider and the piece point at each other inside the prefab, so Engine.Clone
        // re-points both at each clone's own pair.
        colliderObject.AddComponent<CubePieceCollider>().cubePiece = cubePiece;
        cubePiece.colliderTransform = colliderObject.transform;
        // Every GameObject field of CubePiece gets its own model, named after the field.
        FillFields(cubePiece, typeof(GameObject), f => Model(f.Name));
        return piece;
    }

    static GameObject Model(string name) {
        GameObject model = new GameObject(name);
        model.AddComponent<Renderer>().material = new Material { name = name };
        return model;
    }

    static void FillFields(object target, System.Type fieldType, System.Func<FieldInfo, object> make) {
        // GetFields with no flags lists public fields only. IsAssignableFrom lets fields of
        // derived types match, and make runs once per matching field, so no two fields share an
        // object.
        foreach (FieldInfo f in target.GetType().GetFields()) {
            if (fieldType.IsAssignableFrom(f.FieldType)) {
                f.SetValue(target, make(f));
            }
        }
    }
}
