/*
 * Builds and tracks one piece of an N×N×N twisty cube in Unity. InitialiseCubePiece counts how
 * many outer layers the piece's grid indices touch to classify it. It then spawns child objects
 * chosen from the template's style flags and the piece's outward sides: a body mesh, an optional
 * inner core, stickers, segment tiles and centre labels. Afterwards, TurnLocationIndices keeps the
 * integer grid indices in step with layer turns. The pose methods save and restore local
 * transforms around moves, and GetFaceValue reports which original side now points in a given
 * world direction. cubeSize is set only in InitialiseCubePiece, so that call must come before any
 * turn or tile calculation.
 */
using UnityEngine;

/// <summary>
/// Each instance is one cell of the grid. Everything it spawns is parented to this transform, so it
/// all moves together when the piece is turned.
/// </summary>
public class CubePiece : MonoBehaviour
{
    /// <summary>
    /// Spawned behind face pieces, inset and enlarged, when interior masking applies in
    /// InitialiseCubePiece.
    /// </summary>
    public GameObject corePiecePrefab;
    /// <summary>
    /// Moved to this piece's parent during initialisation, keeping its world pose. From then on it
    /// no longer follows this transform's turns and is not destroyed with this object.
    /// </summary>
    public Transform colliderTransform;
    /// <summary>
    /// Edge length of the cube in pieces, copied from the template. Valid indices for pieceX/Y/Z
    /// run from 0 to cubeSize-1.
    /// </summary>
    int cubeSize;
    /// <summary>
    /// Spawned by LabelCheck, only on the centre tile of a face whose label image resolves.
    /// </summary>
    public GameObject labelPrefab;

    /// <summary>
    /// Sticker prefabs: plain, face-curved, and edge or corner variants. The suffix of a variant is
    /// chosen in SpawnSticker from which neighbouring outer sides the piece has. The _Simple set
    /// below replaces them on Sharp cubes.
    /// </summary>
    public GameObject stickerPrefab;
    public GameObject stickerPrefab_curved;
    public GameObject stickerPrefab_edgeCurved_L;
    public GameObject stickerPrefab_edgeCurved_U;
    public GameObject stickerPrefab_edgeCurved_R;
    public GameObject stickerPrefab_edgeCurved_D;
    public GameObject stickerPrefab_cornerCurved_LU;
    public GameObject stickerPrefab_cornerCurved_RU;
    public GameObject stickerPrefab_cornerCurved_LD;
    public GameObject stickerPrefab_cornerCurved_RD;
    public GameObject stickerPrefab_Simple;
    public GameObject stickerPrefab_Simple_curved;
    public GameObject stickerPrefab_Simple_edgeCurved_L;
    public GameObject stickerPrefab_Simple_edgeCurved_U;
    public GameObject stickerPrefab_Simple_edgeCurved_R;
    public GameObject stickerPrefab_Simple_edgeCurved_D;
    public GameObject stickerPrefab_Simple_cornerCurved_LU;
    public GameObject stickerPrefab_Simple_cornerCurved_RU;
    public GameObject stickerPrefab_Simple_cornerCurved_LD;
    public GameObject stickerPrefab_Simple_cornerCurved_RD;
    /// <summary>
    /// Bodies for a one-cell cube, where a single piece touches all six sides.
    /// </summary>
    public GameObject singleBlock;
    public GameObject singleBlock_simple;
    public GameObject singleBlock_segment;

    /// <summary>
    /// Default body prefabs for the solid styles, used when the cube is neither Sharp nor
    /// Segmented.
    /// </summary>
    public GameObject facePrefab;
    public GameObject edgePrefab;
    public GameObject cornerPrefab;

    /// <summary>
    /// Body prefabs used when the cube style is Sharp.
    /// </summary>
    public GameObject facePrefab_Simple;
    public GameObject facePrefab_Simple_Curved;
    public GameObject edgePrefab_Simple;
    public GameObject edgePrefab_Simple_Curved;
    public GameObject cornerPrefab_Simple;
    public GameObject cornerPrefab_Simple_Curved;

    /// <summary>
    /// Segment tiles chosen by SpawnSegment, plus the curved bodies used by the non-Sharp body
    /// selection. Suffixes follow the same side rules as the stickers.
    /// </summary>
    public GameObject facePrefab_segmented;
    public GameObject facePrefab_segmented_Curved;
    public GameObject facePrefab_curved;
    public GameObject edgePrefab_curved;
    public GameObject cornerPrefab_curved;
    public GameObject edgePrefab_segmented_U;
    public GameObject edgePrefab_segmented_R;
    public GameObject edgePrefab_segmented_D;
    public GameObject edgePrefab_segmented_L;

    public GameObject cornerPrefab_segmented_LU;
    public GameObject cornerPrefab_segmented_RU;
    public GameObject cornerPrefab_segmented_RD;
    public GameObject cornerPrefab_segmented_LD;

    public GameObject cornerPrefab_segmented_Curved_LU;
    public GameObject cornerPrefab_segmented_Curved_RU;
    public GameObject cornerPrefab_segmented_Curved_RD;
    public GameObject cornerPrefab_segmented_Curved_LD;

    public GameObject edgePrefab_segmented_curved_U;
    public GameObject edgePrefab_segmented_curved_R;
    public GameObject edgePrefab_segmented_curved_D;
    public GameObject edgePrefab_segmented_curved_L;

    /// <summary>
    /// Set from the boundary count in InitialiseCubePiece. It drives every prefab choice in this
    /// class.
    /// </summary>
    public PieceType pieceType;

    /// <summary>
    /// Local pose snapshot written by SetPositionAndAngle and applied by PlaceAtPositionAndAngle.
    /// It is held as Euler angles, unlike the quaternion snapshots below.
    /// </summary>
    [HideInInspector] public Vector3 position;
    [HideInInspector] public Vector3 angles;

    /// <summary>
    /// A second snapshot kept apart from position/angles; writing one never changes the other.
    /// </summary>
    Vector3 tempPos;
    Quaternion tempRot;

    /// <summary>
    /// Pose captured in InitialiseCubePiece and restored by ReturnToStart.
    /// </summary>
    Vector3 startPos;
    Quaternion startRot;

    /// <summary>
    /// Colour index per side, matching the faceMats order: 0 up, 1 front, 2 right, 3 back, 4 left,
    /// 5 down. A side inside the cube stays -1. These are fixed at creation, so they describe the
    /// piece's own sides, not where those sides face now.
    /// </summary>
    int upValue = -1, downValue = -1, leftValue = -1, rightValue = -1, frontValue = -1, backValue = -1;
    /// <summary>
    /// Current and starting grid indices; all are -1 until InitialiseCubePiece runs. In this class
    /// the current ones change only through TurnLocationIndices, and the start ones never change
    /// after initialisation.
    /// </summary>
    [HideInInspector] public int pieceX = -1, pieceStartX = -1, pieceY = -1, pieceStartY = -1, pieceZ = -1, pieceStartZ = -1;

    [HideInInspector] public bool animating = false;
    [HideInInspector] public Vector3 animationStartPos;
    [HideInInspector] public Quaternion animationStartRot;

    /// <summary>
    /// Rotates the grid indices for a quarter turn (±1) or half turn (±2) of a layer about the
    /// axis; the transform is not moved. A half turn applies one quarter-turn formula twice, so +2
    /// and -2 give the same result. Any other value, including 0, leaves the indices unchanged, and
    /// values beyond ±2 also log a message.
    /// </summary>
    public void TurnLocationIndices(int turn, CubeAxis axis)
    {
        if (turn > 2 || turn < -2)
        {
            Debug.Log("OVERSIZED TURNS!");
        }

        // For X turns only y and z change; tempX holds the old z and tempY the old y. Example with
        // cubeSize 3 and turn 1: (y 0, z 2) becomes z = 0, y = 3 - 2 - 1 = 0.
        if (axis == CubeAxis.X)
        {
            int tempX = pieceZ;
            int tempY = pieceY;

            if (turn == -1)
            {
                pieceZ = ((cubeSize - tempY) - 1);
                pieceY = (tempX);
            }

            if (turn == 1)
            {
                pieceZ = (tempY);
                pieceY = ((cubeSize - tempX) - 1);
            }

            // The second pass reruns the turn 1 formula on the intermediate values. With cubeSize
            // 3, (y 0, z 2) goes to (0, 0) and then to (2, 0), which is y to n-1-y and z to n-1-z.
            if (turn == 2 || turn == -2)
            {
                pieceZ = (tempY);
                pieceY = ((cubeSize - tempX) - 1);
                tempX = pieceZ;
                tempY = pieceY;
                pieceZ = (tempY);
                pieceY = ((cubeSize - tempX) - 1);
            }
        }
        else if (axis == CubeAxis.Y)
        {
            int tempX = pieceX;
            int tempZ = pieceZ;

            if (turn == -1)
            {
                pieceX = ((cubeSize - tempZ) - 1);
                pieceZ = (tempX);
            }

            if (turn == 1)
            {
                pieceX = (tempZ);
                pieceZ = ((cubeSize - tempX) - 1);
            }

            if (turn == 2 || turn == -2)
            {
                pieceX = (tempZ);
                pieceZ = ((cubeSize - tempX) - 1);
                tempX = pieceX;
                tempZ = pieceZ;
                pieceX = (tempZ);
                pieceZ = ((cubeSize - tempX) - 1);
            }
        }
        else
        {
            int tempX = pieceX;
            int tempY = pieceY;

            if (turn == 1)
            {
                pieceX = ((cubeSize - tempY) - 1);
                pieceY = (tempX);
            }

            if (turn == -1)
            {
                pieceX = (tempY);
                pieceY = ((cubeSize - tempX) - 1);
            }

            if (turn == 2 || turn == -2)
            {
                pieceX = (tempY);
                pieceY = ((cubeSize - tempX) - 1);
                tempX = pieceX;
                tempY = pieceY;
                pieceX = (tempY);
                pieceY = ((cubeSize - tempX) - 1);
            }
        }
    }

    public void PlaceAtPositionAndAngle()
    {
        // Writes the cached pose back.
        transform.localPosition = position;
        transform.localEulerAngles = angles;
    }

    /// <summary>
    /// Reading localEulerAngles returns Unity's normalised angles. The stored numbers may therefore
    /// differ from those first assigned, but they give the same orientation when
    /// PlaceAtPositionAndAngle applies them.
    /// </summary>
    public void SetPositionAndAngle()
    {

        position = transform.localPosition;
        angles = transform.localEulerAngles;

    }

    /// <summary>
    /// Saves the local pose as a quaternion, which avoids any Euler round trip.
    /// RestoreTempPositionAndAngle puts it back exactly.
    /// </summary>
    public void StoreTempPositionAndAngle()
    {
        tempPos = transform.localPosition;
        tempRot = transform.localRotation;
    }

    public void RestoreTempPositionAndAngle()
    {
        transform.localPosition = tempPos;
        transform.localRotation = tempRot;
    }

    /// <summary>
    /// Resets to the pose captured at initialisation, then refreshes both snapshots so that a later
    /// Place… or Restore… call cannot bring back a pre-reset pose. The grid indices are not touched
    /// here; pieceX/Y/Z keep their current values.
    /// </summary>
    public void ReturnToStart()
    {
        transform.localPosition = startPos;
        transform.localRotation = startRot;
        SetPositionAndAngle();
        StoreTempPositionAndAngle();
    }


    /// <summary>
    /// Builds the visuals for grid cell (x, y, z). Call it once, after the transform is placed,
    /// because the current local pose becomes the start pose. faceMats and segmentMats are indexed
    /// by side value 0..5 and need an entry for every side the piece touches; segmentMats[0] also
    /// colours the solid body. template supplies the size, style enums, rounding flags and per-face
    /// tiling and label data.
    /// </summary>
    public void InitialiseCubePiece(int x, int y, int z, Material[] faceMats, Material[] segmentMats, CubeObject template)
    {
        SetPositionAndAngle();
        // Must be set before the boundary tests and the tile arithmetic below, which both read
        // cubeSize.
        cubeSize = template.size;

        pieceX = x;
        pieceY = y;
        pieceZ = z;

        pieceStartX = x;
        pieceStartY = y;
        pieceStartZ = z;

        startPos = transform.localPosition;
        startRot = transform.localRotation;

        colliderTransform.SetParent(transform.parent, true);

        bool up = false, down = false, left = false, right = false, front = false, back = false;
        int howManyMatch = 0;

        // A side flag is set when an index lies on that outer layer, and the count of set flags
        // gives the piece type. Example with cubeSize 3, cell (0, 2, 1): left and up are set,
        // count 2, so Edge. With cubeSize 1 all six tests pass and the piece is a WholeBlock; with
        // cubeSize 2 every cell counts 3 and is a Corner.
        if (x == 0) { left = true; howManyMatch++; }
        if (x == cubeSize - 1) { right = true; howManyMatch++; }
        if (y == 0) { down = true; howManyMatch++; }
        if (y == cubeSize - 1) { up = true; howManyMatch++; }
        if (z == 0) { front = true; howManyMatch++; }
        if (z == cubeSize - 1) { back = true; howManyMatch++; }

        if (howManyMatch == 1) { pieceType = PieceType.Face; }
        if (howManyMatch == 2) { pieceType = PieceType.Edge; }
        if (howManyMatch == 3) { pieceType = PieceType.Corner; }
        if (howManyMatch > 3) { pieceType = PieceType.WholeBlock; }

        if (up) { upValue = 0; }
        if (front) { frontValue = 1; }
        if (right) { rightValue = 2; }
        if (back) { backValue = 3; }
        if (left) { leftValue = 4; }
        if (down) { downValue = 5; }

        bool roundCorners = template.roundedCorners;
        bool roundEdges = template.roundedEdges;
        bool roundFaces = template.roundedFaces;

        // Segmented replaces the single body with one tile per outer side built by SpawnSegment.
        // Sharp switches bodies and stickers to the _Simple prefabs. Any other style uses the
        // default prefabs.
        bool segmented = template.cubeStyle == CubeStyle.Segmented;
        bool sharp = template.cubeStyle == CubeStyle.Sharp;

        // Stickerless skips the sticker pass. OnlyStickers skips both body and segments and
        // rescales each sticker in SpawnSticker.
        bool stickerless = template.stickerStyle == StickerStyle.Stickerless;
        bool onlyStickers = template.stickerStyle == StickerStyle.OnlyStickers;


        // The solid body is built only when the cube is neither segmented nor OnlyStickers.
        if (!segmented && !onlyStickers)
        {
            Transform pieceInstance;

            if (pieceType == PieceType.Face)
            {
                if (!sharp)
                {
                    if (!segmented)
                    {
                        if (roundFaces)
                        {
                            pieceInstance = Instantiate(facePrefab_curved).transform;
                        }
                        else
                        {
                            pieceInstance = Instantiate(facePrefab).transform;
                        }
                    }
                    else
                    {
                        if (roundFaces)
                        {
                            pieceInstance = Instantiate(facePrefab_segmented_Curved).transform;
                        }
                        else
                        {
                            pieceInstance = Instantiate(facePrefab_segmented).transform;
                        }
                    }
                }
                else
                {
                    if (roundFaces)
                    {
                        pieceInstance = Instantiate(facePrefab_Simple_Curved).transform;
                    }
                    else
                    {
                        pieceInstance = Instantiate(facePrefab_Simple).transform;
                    }
                }

                // A face piece has exactly one side flag, so exactly one of these lines applies.
                // The back side (+Z) uses no rotation and the others turn from there; for example,
                // right is 90 degrees about Y.
                pieceInstance.SetParent(transform);
                if (up) { pieceInstance.localEulerAngles = new Vector3(-90, 0, 0); }
                if (front) { pieceInstance.localEulerAngles = new Vector3(0, 180, 0); }
                if (right) { pieceInstance.localEulerAngles = new Vector3(0, 90, 0); }
                if (back) { pieceInstance.localEulerAngles = new Vector3(0, 0, 0); }
                if (left) { pieceInstance.localEulerAngles = new Vector3(0, -90, 0); }
                if (down) { pieceInstance.localEulerAngles = new Vector3(90, 0, 0); }
            }
            else if (pieceType == PieceType.Edge)
            {
                if (!sharp)
                {
                    if (roundEdges)
                    {
                        pieceInstance = Instantiate(edgePrefab_curved).transform;
                    }
                    else
                    {
                        pieceInstance = Instantiate(edgePrefab).transform;
                    }
                }
                else
                {
                    if (roundEdges)
                    {
                        pieceInstance = Instantiate(edgePrefab_Simple_Curved).transform;
                    }
                    else
                    {
                        pieceInstance = Instantiate(edgePrefab_Simple).transform;
                    }
                }

                // An edge has exactly two side flags. The four horizontal pairs are tested first
                // and the up/down blocks cover the rest, so exactly one assignment applies. For
                // example, up with right gives (-90, 0, 0).
                pieceInstance.SetParent(transform);
                if (front && right) { pieceInstance.localEulerAngles = new Vector3(180, -90, 180); }
                if (right && back) { pieceInstance.localEulerAngles = new Vector3(0, 0, 0); }
                if (back && left) { pieceInstance.localEulerAngles = new Vector3(0, -90, 0); }
                if (left && front) { pieceInstance.localEulerAngles = new Vector3(0, 180, 0); }
                if (up)
                {
                    if (front) { pieceInstance.localEulerAngles = new Vector3(-90, 90, 0); }
                    if (right) { pieceInstance.localEulerAngles = new Vector3(-90, 0, 0); }
                    if (back) { pieceInstance.localEulerAngles = new Vector3(-90, -90, 0); }
                    if (left) { pieceInstance.localEulerAngles = new Vector3(-90, 180, 0); }
                }
                if (down)
                {
                    if (front) { pieceInstance.localEulerAngles = new Vector3(0, 180, -90); }
                    if (right) { pieceInstance.localEulerAngles = new Vector3(0, 90, -90); }
                    if (back) { pieceInstance.localEulerAngles = new Vector3(0, 0, -90); }
                    if (left) { pieceInstance.localEulerAngles = new Vector3(0, -90, -90); }
                }
            }
            else if (pieceType == PieceType.WholeBlock)
            {
                if (!sharp)
                {
                    pieceInstance = Instantiate(singleBlock).transform;
                }
                else
                {
                    pieceInstance = Instantiate(singleBlock_simple).transform;
                }

                pieceInstance.SetParent(transform);
                pieceInstance.transform.localEulerAngles = Vector3.zero;
            }
            else
            {
                if (!sharp)
                {
                    if (roundCorners)
                    {
                        pieceInstance = Instantiate(cornerPrefab_curved).transform;
                    }
                    else
                    {
                        pieceInstance = Instantiate(cornerPrefab).transform;
                    }
                }
                else
                {
                    if (roundCorners)
                    {
                        pieceInstance = Instantiate(cornerPrefab_Simple_Curved).transform;
                    }
                    else
                    {
                        pieceInstance = Instantiate(cornerPrefab_Simple).transform;
                    }
                }

                pieceInstance.SetParent(transform);
                if (up)
                {
                    if (front && right) { pieceInstance.localEulerAngles = new Vector3(0, 90, 0); }
                    if (right && back) { pieceInstance.localEulerAngles = new Vector3(0, 0, 0); }
                    if (back && left) { pieceInstance.localEulerAngles = new Vector3(0, -90, 0); }
                    if (left && front) { pieceInstance.localEulerAngles = new Vector3(0, 180, 0); }
                }
                if (down)
                {
                    if (front && right) { pieceInstance.localEulerAngles = new Vector3(180, 0, 0); }
                    if (right && back) { pieceInstance.localEulerAngles = new Vector3(180, -90, 0); }
                    if (back && left) { pieceInstance.localEulerAngles = new Vector3(180, 180, 0); }
                    if (left && front) { pieceInstance.localEulerAngles = new Vector3(180, 90, 0); }
                }
            }
            // SetParent kept the prefab's world position, so the body is moved onto the piece
            // origin here. It is coloured from segmentMats[0] whatever sides the piece shows.
            pieceInstance.localPosition = Vector3.zero;
            pieceInstance.GetComponent<Renderer>().material = segmentMats[0];
        }

        // Only face pieces get a core; edges and corners never do. For a cube of 7 or smaller the
        // core is always added. Above that it depends on the setting, so a 9-cube gets cores only
        // when maskLargeCubeInteriors is true.
        if (CubingSettings.maskLargeCubeInteriors || cubeSize <= 7)
        {
            if (pieceType == PieceType.Face)
            {
                // dir is the outward direction; each if overrides the default up, and a face piece
                // has one flag, so one direction wins. The core sits 0.25 inward (along -dir) at
                // 1.5 times scale. For example, a front piece has dir (0, 0, -1) and core position
                // (0, 0, 0.25).
                Vector3 dir = Vector3.up;
                if (front) { dir = -Vector3.forward; }
                if (back) { dir = Vector3.forward; }
                if (left) { dir = -Vector3.right; }
                if (right) { dir = Vector3.right; }
                if (down) { dir = -Vector3.up; }

                Transform cube = Instantiate(corePiecePrefab).transform;
                cube.SetParent(transform);
                cube.localPosition = -dir * 0.25f;
                cube.localScale = Vector3.one * 1.5f;
                // The default rotation suits the up side; the lines below use the same per-side
                // rotations as the face body.
                cube.localEulerAngles = new Vector3(-90, 0, 0);
                if (front) { cube.localEulerAngles = new Vector3(0, 180, 0); }
                if (back) { cube.localEulerAngles = new Vector3(0, 0, 0); }
                if (left) { cube.localEulerAngles = new Vector3(0, -90, 0); }
                if (right) { cube.localEulerAngles = new Vector3(0, 90, 0); }
                if (down) { cube.localEulerAngles = new Vector3(90, 0, 0); }
            }
        }

        // Spawns a sticker on every outer side. Each side maps the piece's two in-plane indices to
        // tile coordinates on that face's image. Reversed indices (cubeSize - i - 1) appear on the
        // back, left and down sides; for example, on a 3-cube the back sticker of x = 0 is tile
        // column 2.
        if (!stickerless)
        {
            if (up)
            {
                int tileX = x;
                int tileY = z;
                Transform obj = SpawnSticker(Vector3.up, sharp, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right, onlyStickers);
                obj.transform.localEulerAngles = new Vector3(-90, 180, 0);
                // The shared material is assigned here, and reading Renderer.material afterwards
                // gives this sticker its own instance. That keeps each tile's scale and offset
                // separate from the other stickers'.
                obj.GetComponent<Renderer>().material = faceMats[0];

                // For a face image that is not tiled, each sticker shows only its 1/size slice. A
                // tiled image keeps the material's own scale and offset.
                if (!template.faces[0].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                // LabelCheck receives the same face-space tile coordinates, so its centre test
                // works per face rather than per grid axis.
                LabelCheck(template, 0, tileX, tileY);
            }
            if (front)
            {
                int tileX = x;
                int tileY = y;
                Transform obj = SpawnSticker(Vector3.back, sharp, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right, onlyStickers);
                obj.transform.localEulerAngles = new Vector3(180, 0, 180);
                obj.GetComponent<Renderer>().material = faceMats[1];

                if (!template.faces[1].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                LabelCheck(template, 1, tileX, tileY);
            }

            if (right)
            {
                int tileX = z;
                int tileY = y;
                Transform obj = SpawnSticker(Vector3.right, sharp, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right, onlyStickers);
                obj.transform.localEulerAngles = new Vector3(0, 90, 0);
                obj.GetComponent<Renderer>().material = faceMats[2];

                if (!template.faces[2].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                LabelCheck(template, 2, tileX, tileY);
            }

            if (back)
            {
                int tileX = cubeSize - x - 1;
                int tileY = y;
                Transform obj = SpawnSticker(Vector3.forward, sharp, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right, onlyStickers);
                obj.transform.localEulerAngles = new Vector3(0, 0, 0);
                obj.GetComponent<Renderer>().material = faceMats[3];

                if (!template.faces[3].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                LabelCheck(template, 3, tileX, tileY);
            }

            if (left)
            {
                int tileX = cubeSize - z - 1;
                int tileY = y;
                Transform obj = SpawnSticker(Vector3.left, sharp, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right, onlyStickers);
                obj.transform.localEulerAngles = new Vector3(0, -90, 0);
                obj.GetComponent<Renderer>().material = faceMats[4];

                if (!template.faces[4].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                LabelCheck(template, 4, tileX, tileY);
            }

            if (down)
            {
                int tileX = x;
                int tileY = cubeSize - z - 1;
                Transform obj = SpawnSticker(Vector3.down, sharp, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right, onlyStickers);
                obj.transform.localEulerAngles = new Vector3(90, 180, 0);
                obj.GetComponent<Renderer>().material = faceMats[5];

                if (!template.faces[5].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                LabelCheck(template, 5, tileX, tileY);
            }
        }

        // In Segmented style each outer side gets one tile in place of the body. Tile coordinates
        // match the sticker pass, but the rotations for right, back, left and down differ from the
        // sticker ones.
        if (segmented && !onlyStickers)
        {
            if (up)
            {
                int tileX = x;
                int tileY = z;
                Transform obj = SpawnSegment(Vector3.up, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right);
                obj.transform.localEulerAngles = new Vector3(-90, 180, 0);
                obj.GetComponent<Renderer>().material = segmentMats[0];

                if (!template.faces[0].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                // Labels are added here only when there are no stickers. When stickers exist, the
                // sticker pass has already placed the labels, and adding them again would give
                // each centre two.
                if (stickerless)
                {
                    LabelCheck(template, 0, tileX, tileY);
                }
            }
            if (front)
            {
                int tileX = x;
                int tileY = y;
                Transform obj = SpawnSegment(Vector3.back, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right);
                obj.transform.localEulerAngles = new Vector3(180, 0, 180);
                obj.GetComponent<Renderer>().material = segmentMats[1];

                if (!template.faces[1].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                if (stickerless)
                {
                    LabelCheck(template, 1, tileX, tileY);
                }
            }

            if (right)
            {
                int tileX = z;
                int tileY = y;
                Transform obj = SpawnSegment(Vector3.right, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right);
                obj.transform.localEulerAngles = new Vector3(180, -90, 180);
                obj.GetComponent<Renderer>().material = segmentMats[2];

                if (!template.faces[2].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                if (stickerless)
                {
                    LabelCheck(template, 2, tileX, tileY);
                }
            }

            if (back)
            {
                int tileX = cubeSize - x - 1;
                int tileY = y;
                Transform obj = SpawnSegment(Vector3.forward, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right);
                obj.transform.localEulerAngles = new Vector3(180, 180, 180);
                obj.GetComponent<Renderer>().material = segmentMats[3];

                if (!template.faces[3].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                if (stickerless)
                {
                    LabelCheck(template, 3, tileX, tileY);
                }
            }

            if (left)
            {
                int tileX = cubeSize - z - 1;
                int tileY = y;
                Transform obj = SpawnSegment(Vector3.left, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right);
                obj.transform.localEulerAngles = new Vector3(180, 90, 180);
                obj.GetComponent<Renderer>().material = segmentMats[4];

                if (!template.faces[4].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                if (stickerless)
                {
                    LabelCheck(template, 4, tileX, tileY);
                }
            }

            if (down)
            {
                int tileX = x;
                int tileY = cubeSize - z - 1;
                Transform obj = SpawnSegment(Vector3.down, roundFaces, roundEdges, roundCorners, up, down, front, back, left, right);
                obj.transform.localEulerAngles = new Vector3(90, 0, 180);
                obj.GetComponent<Renderer>().material = segmentMats[5];

                if (!template.faces[5].tiledImage)
                {
                    SetMatScaleAndOffset(obj.gameObject, tileX, tileY, 1f / template.size);
                }

                if (stickerless)
                {
                    LabelCheck(template, 5, tileX, tileY);
                }
            }
        }
    }

    /// <summary>
    /// Adds a label if this piece holds the centre tile of the face and the face names a label
    /// image that ImageList resolves; an empty name or a null lookup adds nothing. The centre index
    /// is size / 2 in integer division: 1 on a 3-cube, 2 on a 4-cube. On a 4-cube the label
    /// therefore goes on one of the four middle tiles.
    /// </summary>
    void LabelCheck(CubeObject template, int faceIndex, int tileX, int tileY)
    {
        if (template.faces[faceIndex].labelImage == "")
        {
            return;
        }

        Texture label = ImageList.GetLabel(template.faces[faceIndex].labelImage);
        if (label == null)
        {
            return;
        }

        if (template.size / 2 == tileX && template.size / 2 == tileY)
        {
            Transform obj = Instantiate(labelPrefab).transform;
            obj.SetParent(transform);
            obj.localPosition = Vector3.zero;
            // Each face index moves the label 0.51 out from the piece origin along that side's
            // axis and gives it a fixed rotation. The index order matches the side values, from 0
            // up to 5 down.
            if (faceIndex == 0)
            {
                obj.localPosition += Vector3.up * 0.51f;
                obj.localEulerAngles = new Vector3(90, 0, 0);
            }
            if (faceIndex == 1)
            {
                obj.localPosition += Vector3.back * 0.51f;
                obj.localEulerAngles = new Vector3(0, 0, 0);
            }
            if (faceIndex == 2)
            {
                obj.localPosition += Vector3.right * 0.51f;
                obj.localEulerAngles = new Vector3(0, -90, 0);
            }
            if (faceIndex == 3)
            {
                obj.localPosition += Vector3.forward * 0.51f;
                obj.localEulerAngles = new Vector3(0, 180, 0);
            }
            if (faceIndex == 4)
            {
                obj.localPosition += Vector3.left * 0.51f;
                obj.localEulerAngles = new Vector3(0, 90, 0);
            }
            if (faceIndex == 5)
            {
                obj.localPosition += Vector3.down * 0.51f;
                obj.localEulerAngles = new Vector3(-90, 0, 0);
            }
            // Reading Renderer.material gives this label its own material instance, so setting the
            // texture changes only this label.
            obj.GetComponent<Renderer>().material.SetTexture("_MainTex", label);
        }
    }

    /// <summary>
    /// Crops the main texture to one cell of a size × size grid. Example with cubeSizeFactor 1/3
    /// and tile (2, 1): scale becomes (0.333, 0.333) and offset (0.667, 0.333), which is the third
    /// column and second row counted from the UV origin.
    /// </summary>
    void SetMatScaleAndOffset(GameObject go, int tileX, int tileY, float cubeSizeFactor)
    {
        go.GetComponent<Renderer>().material.SetTextureScale("_MainTex", Vector2.one * cubeSizeFactor);
        Vector2 off = Vector2.zero;
        off.x = tileX * cubeSizeFactor;
        off.y = tileY * cubeSizeFactor;
        go.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", off);
    }


    /// <summary>
    /// Picks a sticker prefab from the piece type, the style and which neighbouring outer sides
    /// exist. It spawns the sticker at the piece origin and returns it, leaving rotation and
    /// material to the caller. A WholeBlock keeps the starting choice, stickerPrefab_Simple.
    /// </summary>
    Transform SpawnSticker(Vector3 faceDirection, bool sharp, bool curvedFaces, bool curvedEdges, bool curvedCorners, bool up, bool down, bool front, bool back, bool left, bool right, bool stickersOnly)
    {
        GameObject go = stickerPrefab_Simple;
        if (pieceType == PieceType.Face)
        {
            if (!sharp)
            {
                if (curvedFaces)
                {
                    go = stickerPrefab_curved;
                }
                else
                {
                    go = stickerPrefab;
                }
            }
            else
            {
                if (curvedFaces)
                {
                    go = stickerPrefab_Simple_curved;
                }
                else
                {
                    go = stickerPrefab_Simple;
                }
            }
        }

        // A curved edge sticker takes its suffix from the piece's one other outer side, read in
        // this face's own frame. On the up face, back gives U, right gives R, front gives D, and
        // left is reached by elimination as L.
        if (pieceType == PieceType.Edge)
        {
            if (curvedEdges)
            {
                if (faceDirection == Vector3.up)
                {
                    if (back) { go = stickerPrefab_edgeCurved_U; }
                    else if (right) { go = stickerPrefab_edgeCurved_R; }
                    else if (front) { go = stickerPrefab_edgeCurved_D; }
                    else { go = stickerPrefab_edgeCurved_L; }
                }
                if (faceDirection == Vector3.back)
                {
                    if (up) { go = stickerPrefab_edgeCurved_U; }
                    else if (right) { go = stickerPrefab_edgeCurved_R; }
                    else if (down) { go = stickerPrefab_edgeCurved_D; }
                    else { go = stickerPrefab_edgeCurved_L; }
                }
                if (faceDirection == Vector3.right)
                {
                    if (up) { go = stickerPrefab_edgeCurved_U; }
                    else if (back) { go = stickerPrefab_edgeCurved_R; }
                    else if (down) { go = stickerPrefab_edgeCurved_D; }
                    else { go = stickerPrefab_edgeCurved_L; }
                }
                if (faceDirection == Vector3.forward)
                {
                    if (up) { go = stickerPrefab_edgeCurved_U; }
                    else if (left) { go = stickerPrefab_edgeCurved_R; }
                    else if (down) { go = stickerPrefab_edgeCurved_D; }
                    else { go = stickerPrefab_edgeCurved_L; }
                }
                if (faceDirection == Vector3.left)
                {
                    if (up) { go = stickerPrefab_edgeCurved_U; }
                    else if (front) { go = stickerPrefab_edgeCurved_R; }
                    else if (down) { go = stickerPrefab_edgeCurved_D; }
                    else { go = stickerPrefab_edgeCurved_L; }
                }
                if (faceDirection == Vector3.down)
                {
                    if (front) { go = stickerPrefab_edgeCurved_U; }
                    else if (right) { go = stickerPrefab_edgeCurved_R; }
                    else if (back) { go = stickerPrefab_edgeCurved_D; }
                    else { go = stickerPrefab_edgeCurved_L; }
                }
            }
            else
            {
                go = stickerPrefab;
            }
            // Sharp swaps each curved edge variant for its _Simple twin, or uses the plain simple
            // sticker when edges are not curved.
            if (sharp)
            {
                if (curvedEdges)
                {
                    if (go == stickerPrefab_edgeCurved_U) { go = stickerPrefab_Simple_edgeCurved_U; }
                    if (go == stickerPrefab_edgeCurved_D) { go = stickerPrefab_Simple_edgeCurved_D; }
                    if (go == stickerPrefab_edgeCurved_L) { go = stickerPrefab_Simple_edgeCurved_L; }
                    if (go == stickerPrefab_edgeCurved_R) { go = stickerPrefab_Simple_edgeCurved_R; }
                }
                else
                {
                    go = stickerPrefab_Simple;
                }
            }
        }

        // A curved corner sticker uses the piece's two other outer sides. For example, on the up
        // face back with left gives LU, and the final else covers front with right.
        if (pieceType == PieceType.Corner)
        {
            if (curvedCorners)
            {
                if (faceDirection == Vector3.up)
                {
                    if (back && left) { go = stickerPrefab_cornerCurved_LU; }
                    else if (back && right) { go = stickerPrefab_cornerCurved_RU; }
                    else if (front && left) { go = stickerPrefab_cornerCurved_LD; }
                    else { go = stickerPrefab_cornerCurved_RD; }
                }
                if (faceDirection == Vector3.back)
                {
                    if (up && left) { go = stickerPrefab_cornerCurved_LU; }
                    else if (up && right) { go = stickerPrefab_cornerCurved_RU; }
                    else if (down && left) { go = stickerPrefab_cornerCurved_LD; }
                    else { go = stickerPrefab_cornerCurved_RD; }
                }
                if (faceDirection == Vector3.right)
                {
                    if (up && front) { go = stickerPrefab_cornerCurved_LU; }
                    else if (up && back) { go = stickerPrefab_cornerCurved_RU; }
                    else if (down && front) { go = stickerPrefab_cornerCurved_LD; }
                    else { go = stickerPrefab_cornerCurved_RD; }
                }
                if (faceDirection == Vector3.forward)
                {
                    if (up && right) { go = stickerPrefab_cornerCurved_LU; }
                    else if (up && left) { go = stickerPrefab_cornerCurved_RU; }
                    else if (down && right) { go = stickerPrefab_cornerCurved_LD; }
                    else { go = stickerPrefab_cornerCurved_RD; }
                }
                if (faceDirection == Vector3.left)
                {
                    if (up && back) { go = stickerPrefab_cornerCurved_LU; }
                    else if (up && front) { go = stickerPrefab_cornerCurved_RU; }
                    else if (down && back) { go = stickerPrefab_cornerCurved_LD; }
                    else { go = stickerPrefab_cornerCurved_RD; }
                }
                if (faceDirection == Vector3.down)
                {
                    if (front && left) { go = stickerPrefab_cornerCurved_LU; }
                    else if (front && right) { go = stickerPrefab_cornerCurved_RU; }
                    else if (back && left) { go = stickerPrefab_cornerCurved_LD; }
                    else { go = stickerPrefab_cornerCurved_RD; }
                }
            }
            else
            {
                go = stickerPrefab;
            }
            // Sharp swaps each curved corner for its _Simple twin and the plain sticker for
            // stickerPrefab_Simple.
            if (sharp)
            {
                if (go == stickerPrefab_cornerCurved_LU) { go = stickerPrefab_Simple_cornerCurved_LU; }
                if (go == stickerPrefab_cornerCurved_RU) { go = stickerPrefab_Simple_cornerCurved_RU; }
                if (go == stickerPrefab_cornerCurved_LD) { go = stickerPrefab_Simple_cornerCurved_LD; }
                if (go == stickerPrefab_cornerCurved_RD) { go = stickerPrefab_Simple_cornerCurved_RD; }
                if (go == stickerPrefab) { go = stickerPrefab_Simple; }
            }
        }

        Transform obj = Instantiate(go).transform;
        obj.SetParent(transform);
        obj.localPosition = Vector3.zero;

        // In OnlyStickers mode the sticker's local scale is overwritten with this fixed value,
        // replacing the prefab's own scale.
        if (stickersOnly)
        {
            obj.localScale = new Vector3(124.6f, 124.6f, 100);
        }

        return obj;
    }

    /// <summary>
    /// Picks the segment tile for one outer side using the same side-to-suffix rules as
    /// SpawnSticker, then spawns it at the piece origin. Curved variants are applied afterwards by
    /// swapping each straight tile for its curved twin. For a WholeBlock, singleBlock_segment
    /// overrides every earlier choice.
    /// </summary>
    Transform SpawnSegment(Vector3 faceDirection, bool curvedFaces, bool curvedEdges, bool curvedCorners, bool up, bool down, bool front, bool back, bool left, bool right)
    {
        GameObject go = facePrefab;
        if (pieceType == PieceType.Face)
        {
            go = facePrefab;
        }
        else if (pieceType == PieceType.Edge)
        {
            if (faceDirection == Vector3.up)
            {
                if (back) { go = edgePrefab_segmented_U; }
                else if (right) { go = edgePrefab_segmented_R; }
                else if (front) { go = edgePrefab_segmented_D; }
                else { go = edgePrefab_segmented_L; }
            }
            if (faceDirection == Vector3.back)
            {
                if (up) { go = edgePrefab_segmented_U; }
                else if (right) { go = edgePrefab_segmented_R; }
                else if (down) { go = edgePrefab_segmented_D; }
                else { go = edgePrefab_segmented_L; }
            }
            if (faceDirection == Vector3.right)
            {
                if (up) { go = edgePrefab_segmented_U; }
                else if (back) { go = edgePrefab_segmented_R; }
                else if (down) { go = edgePrefab_segmented_D; }
                else { go = edgePrefab_segmented_L; }
            }
            if (faceDirection == Vector3.forward)
            {
                if (up) { go = edgePrefab_segmented_U; }
                else if (left) { go = edgePrefab_segmented_R; }
                else if (down) { go = edgePrefab_segmented_D; }
                else { go = edgePrefab_segmented_L; }
            }
            if (faceDirection == Vector3.left)
            {
                if (up) { go = edgePrefab_segmented_U; }
                else if (front) { go = edgePrefab_segmented_R; }
                else if (down) { go = edgePrefab_segmented_D; }
                else { go = edgePrefab_segmented_L; }
            }
            if (faceDirection == Vector3.down)
            {
                if (front) { go = edgePrefab_segmented_U; }
                else if (right) { go = edgePrefab_segmented_R; }
                else if (back) { go = edgePrefab_segmented_D; }
                else { go = edgePrefab_segmented_L; }
            }
        }
        else
        {
            go = stickerPrefab;
        }

        if (pieceType == PieceType.Corner)
        {
            if (faceDirection == Vector3.up)
            {
                if (back && left) { go = cornerPrefab_segmented_LU; }
                else if (back && right) { go = cornerPrefab_segmented_RU; }
                else if (front && left) { go = cornerPrefab_segmented_LD; }
                else { go = cornerPrefab_segmented_RD; }
            }
            if (faceDirection == Vector3.back)
            {
                if (up && left) { go = cornerPrefab_segmented_LU; }
                else if (up && right) { go = cornerPrefab_segmented_RU; }
                else if (down && left) { go = cornerPrefab_segmented_LD; }
                else { go = cornerPrefab_segmented_RD; }
            }
            if (faceDirection == Vector3.right)
            {
                if (up && front) { go = cornerPrefab_segmented_LU; }
                else if (up && back) { go = cornerPrefab_segmented_RU; }
                else if (down && front) { go = cornerPrefab_segmented_LD; }
                else { go = cornerPrefab_segmented_RD; }
            }
            if (faceDirection == Vector3.forward)
            {
                if (up && right) { go = cornerPrefab_segmented_LU; }
                else if (up && left) { go = cornerPrefab_segmented_RU; }
                else if (down && right) { go = cornerPrefab_segmented_LD; }
                else { go = cornerPrefab_segmented_RD; }
            }
            if (faceDirection == Vector3.left)
            {
                if (up && back) { go = cornerPrefab_segmented_LU; }
                else if (up && front) { go = cornerPrefab_segmented_RU; }
                else if (down && back) { go = cornerPrefab_segmented_LD; }
                else { go = cornerPrefab_segmented_RD; }
            }
            if (faceDirection == Vector3.down)
            {
                if (front && left) { go = cornerPrefab_segmented_LU; }
                else if (front && right) { go = cornerPrefab_segmented_RU; }
                else if (back && left) { go = cornerPrefab_segmented_LD; }
                else { go = cornerPrefab_segmented_RD; }
            }
        }
        // A curved face segment uses facePrefab_curved, the same prefab the solid body uses for
        // round faces.
        if (curvedFaces && pieceType == PieceType.Face)
        {
            go = facePrefab_curved;
        }
        if (curvedEdges && pieceType == PieceType.Edge)
        {
            if (go == edgePrefab_segmented_U) { go = edgePrefab_segmented_curved_U; }
            if (go == edgePrefab_segmented_R) { go = edgePrefab_segmented_curved_R; }
            if (go == edgePrefab_segmented_D) { go = edgePrefab_segmented_curved_D; }
            if (go == edgePrefab_segmented_L) { go = edgePrefab_segmented_curved_L; }
        }
        if (curvedCorners && pieceType == PieceType.Corner)
        {
            if (go == cornerPrefab_segmented_LU) { go = cornerPrefab_segmented_Curved_LU; }
            if (go == cornerPrefab_segmented_RU) { go = cornerPrefab_segmented_Curved_RU; }
            if (go == cornerPrefab_segmented_LD) { go = cornerPrefab_segmented_Curved_LD; }
            if (go == cornerPrefab_segmented_RD) { go = cornerPrefab_segmented_Curved_RD; }
        }

        if (pieceType == PieceType.WholeBlock)
        {
            go = singleBlock_segment;
        }

        Transform obj = Instantiate(go).transform;
        obj.SetParent(transform);
        obj.localPosition = Vector3.zero;
        return obj;
    }

    /// <summary>
    /// Returns true when a lies strictly within 0.01 of b. For example, (1.005, 1) is true and
    /// (1.02, 1) is false.
    /// </summary>
    bool EssentiallyTheSame(float a, float b)
    {
        float differenceAllowance = 0.01f;
        if (a > b - differenceAllowance && a < b + differenceAllowance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reports which original side of this piece points along a world direction. The direction is
    /// turned into the piece's local frame, rounded per axis, and matched to a side value. Example:
    /// if turns leave the original front facing world up, the local direction is (0, 0, -1), which
    /// returns frontValue. The result is -1 when that side is not on the surface.
    /// </summary>
    public int GetFaceValue(Vector3 direction)
    {
        direction = transform.InverseTransformDirection(direction);

        int x = Mathf.RoundToInt(direction.x);
        int y = Mathf.RoundToInt(direction.y);
        int z = Mathf.RoundToInt(direction.z);

        // y is tested first, then x, then z, so a diagonal such as (0.7, 0.7, 0) resolves to the
        // up/down value. The direction should be unit length; (0, 2, 0) rounds to y = 2, matches
        // nothing and returns -1.
        if (y == +1) { return upValue; }
        if (y == -1) { return downValue; }
        if (x == +1) { return rightValue; }
        if (x == -1) { return leftValue; }
        if (z == +1) { return backValue; }
        if (z == -1) { return frontValue; }

        return -1;
    }
}
/// <summary>
/// Derived from how many outer layers a cell touches: 1 gives Face, 2 Edge, 3 Corner, and more than
/// 3, which happens only when cubeSize is 1, gives WholeBlock.
/// </summary>
public enum PieceType { Face, Edge, Corner, WholeBlock }
