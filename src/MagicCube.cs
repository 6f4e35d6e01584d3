/*
 * Builds a cube puzzle from a template and runs it every frame: the view rotation, queued turns
 * and their animation. BuildCube creates one piece for each surface cell of a cubeSize³ grid, with
 * shared sticker and frame materials. Turn strings enter through AddTurn or AddAlgorithm into
 * turnQueue and are also kept in fullMoveList so Unscramble can queue their inverses. Update
 * starts one queued turn at a time through MakeNextTurn, which parses it with
 * CubeNotation.Deconstruct and calls TurnX, TurnY or TurnZ. Those move pieces to their final place
 * at once, then ReassignIndices rebuilds the cubePieces grid and rechecks IsSolved. Turns run with
 * the cube's rotation zeroed so they act in cube-local axes, and cubeAngle is put back at the end
 * of Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicCube : MonoBehaviour {
    public GameObject cubePiecePrefab;
    public GameObject corePiecePrefab;
    public CubeObject cubeTemplate;
    public Material stickerMat;
    /// <summary>
    /// When set true, the next Update clears it and calls BuildCube with all angles at zero.
    /// </summary>
    public bool buildNewCube = false;
    [HideInInspector]
    public int cubeSize;
    [HideInInspector]
    public Session session;
    /// <summary>
    /// Pending turn strings, oldest first. MakeNextTurn removes the head only after its turn or
    /// wait has been started. Entries starting with '!' come from Unscramble.
    /// </summary>
    List<string> turnQueue = new List<string>();
    /// <summary>
    /// Grid lookup by each piece's current indices. Interior cells stay null, and the turn methods
    /// skip them. ReassignIndices rewrites it after every turn or reset.
    /// </summary>
    CubePiece[,,] cubePieces;
    /// <summary>
    /// Every built piece once, in x, y, z build order. Used where grid position does not matter:
    /// animation and reset.
    /// </summary>
    CubePiece[] allCubePieces;
    CubePiece[,,] cubePieceTemp;
    // These are for the local view mode (auto-reorientation)
    public Transform[] restingOrientations;
    /// <summary>
    /// Euler angles of the whole cube's view. Update applies them at the start, writes back the
    /// result of look input, and restores them at the end after zeroing the transform for turn
    /// work.
    /// </summary>
    public Vector3 cubeAngle = Vector3.zero;
    /// <summary>
    /// Seconds since the last delta-style look input in view-return mode, counted up only to 10.
    /// Starting at 10 means the first frame already settles to the nearest resting orientation.
    /// </summary>
    float timeSinceStickRotation = 10f;
    /// <summary>
    /// Euler angles of the resting orientation chosen most recently. View return eases toward these
    /// and snaps to them on delta look input.
    /// </summary>
    Vector3 restingOrientation = Vector3.zero;
    /// <summary>
    /// While true, the cube holds at zero angle until demoTurnWait runs out, then spins about y at
    /// 10 degrees per second. View return is skipped in this mode.
    /// </summary>
    public bool demoMode;
    [HideInInspector]
    public float demoTurnWait;
    /// <summary>
    /// Raised by AddTurn for each non-instant scramble turn. Lowered by one in Update whenever any
    /// turn animation or wait finishes while it is above zero, so it never goes negative.
    /// </summary>
    [HideInInspector]
    public int scrambleAnimations;
    private AudioSource audioSource;
    /// <summary>
    /// True only while AddTurn runs an instant turn. The turn methods then record no animation
    /// start and leave turnAnimation.animating false, so pieces stay at their end pose.
    /// </summary>
    bool instantTurning;
    /// <summary>
    /// Every turn passed to AddTurn since the last build, reset or unscramble, in order. Unscramble
    /// reads it.
    /// </summary>
    List<string> fullMoveList = new List<string>();
    /// <summary>
    /// Tolerance in degrees, applied to each component separately by V3NearEnough.
    /// </summary>
    private float nearEnoughAnglePrecision = 10f;
    // Definitions of certain behaviours in the cube
    private class TurnAnimation {
        public Vector3 turnAxis = Vector3.zero;
        public bool animating = false;
        public bool playedSound = false;
        public float interpolant = 0.0f;
        public int turnAngle;
        public float waitTime = 0f;
    }
    TurnAnimation turnAnimation = new TurnAnimation();
    /// <summary>
    /// Reused for every parse: CubeNotation.Deconstruct fills it by ref, so its values are only
    /// meaningful right after a call.
    /// </summary>
    TurnInstruction turnInstruction;
    /// <summary>
    /// The AudioSource must sit on the same GameObject, because Update plays turn sounds through it
    /// without a null check.
    /// </summary>
    void Start() {
        audioSource = GetComponent<AudioSource>();
        turnInstruction = new TurnInstruction();
    }

    /// <summary>
    /// Destroys the old pieces and clears all queues, then creates pieces from cubeTemplate. The
    /// given angles become cubeAngle only outside the CubeEdit state, so editing keeps the current
    /// view. The new cube is marked solved without calling IsSolved.
    /// </summary>
    public void BuildCube( float angX = 0, float angY = 0, float angZ = 0 ) {
        demoMode = false;
        if (GlobalStuff.state != GlobalState.CubeEdit) {
            cubeAngle = new Vector3(angX, angY, angZ);
        }
        turnQueue = new List<string>();
        fullMoveList = new List<string>();
        // Remove cube pieces from previous incarnation:
        foreach (Transform t in transform) {
            Destroy(t.gameObject);
        }
        // Reset animation:
        turnAnimation = new TurnAnimation();
        turnQueue = new List<string>();
        // Pieces are positioned in local space with the parent's rotation at zero, so grid axes
        // line up with the local axes.
        transform.eulerAngles = Vector3.zero;

        // Get template data from object
        cubeSize = cubeTemplate.size;
        // A full cube of cells is allocated, but only surface cells get a piece. Interior cells
        // stay null.
        cubePieces = new CubePiece[cubeSize, cubeSize, cubeSize];
        // This is all for determining the colour of the pieces:
        bool separateFrames = false;
        if(cubeTemplate.cubeStyle == CubeStyle.Segmented) {
            separateFrames = true;
        }
        // This is the list of tiles placed on the edges of the frame
        List<CubePiece> cubePieceList = new List<CubePiece>();
        // Get all the random data we need first:
        Material[] stickerMaterials = new Material[cubeTemplate.faces.Length];
        Material[] frameMaterials = new Material[cubeTemplate.faces.Length];
        // Each face gets its own copy of stickerMat tinted with the face colour. A texture is set
        // only when the face names an image and ImageList returns one.
        for (int i = 0; i < cubeTemplate.faces.Length; i++) {
            stickerMaterials[i] = new Material(stickerMat);
            stickerMaterials[i].color = cubeTemplate.faces[i].color;
            if (cubeTemplate.faces[i].image != "") {
                Texture tex = ImageList.GetFaceImage(cubeTemplate.faces[i].image);
                if (tex != null) {
                    stickerMaterials[i].SetTexture("_MainTex", tex);
                }
            }
            // Only a Segmented cube with stickers gets separate frame materials. Their colour is
            // the face colour multiplied by the halfway blend of face and block colour.
            if (cubeTemplate.stickerStyle != StickerStyle.Stickerless && separateFrames) {
                frameMaterials[i] = new Material(stickerMat);
                Color stickerColor = cubeTemplate.faces[i].color;
                // Oh dear, that was not the cool looking syntax I was hoping for :(
                stickerColor *= Color.Lerp(stickerColor, cubeTemplate.blockColour, 0.5f);
                frameMaterials[i].color = stickerColor;
                if (cubeTemplate.faces[i].image != "") {
                    Texture tex = ImageList.GetFaceImage(cubeTemplate.faces[i].image);
                    if (tex != null) {
                        frameMaterials[i].SetTexture("_MainTex", tex);
                    }
                }
            }
            else {
                // For a stickerless Segmented cube the frame shares the sticker material. For
                // non-Segmented styles this choice is replaced by blockMat just below.
                frameMaterials[i] = stickerMaterials[i];
            }
        }

        // This material is for the inside of each cube piece
        // It will be the same across stickerless and non-stickerless cubes (because invisible)
        Material blockMat = new Material(stickerMat);
        blockMat.color = cubeTemplate.blockColour;
        
        // Without separate frames, every face's frame uses the single block-coloured material.
        if(!separateFrames) {
            for (int i = 0; i < cubeTemplate.faces.Length; i++) {
                frameMaterials[i] = blockMat;
            }
        }


        // Generate pieces:
        float offset = cubeSize / 2f - 0.5f;

        // Pieces are centred on the parent. offset is cubeSize/2 − 0.5, so for cubeSize 3 it is 1
        // and indices 0..2 map to local −1..1; for cubeSize 4 it is 1.5, giving −1.5..1.5.
        for (int x = 0; x < cubeSize; x++) {
            for (int y = 0; y < cubeSize; y++) {
                for (int z = 0; z < cubeSize; z++) {
                    if (IsFacePosition(x, y, z)) {
                        cubePieces[x, y, z] = Instantiate(cubePiecePrefab).GetComponent<CubePiece>();
                        cubePieces[x, y, z].transform.parent = transform;
                        cubePieces[x, y, z].transform.localPosition = new Vector3(x - offset, y - offset, z - offset);
                        cubePieces[x, y, z].InitialiseCubePiece(x, y, z, stickerMaterials, frameMaterials, cubeTemplate);
                        cubePieceList.Add(cubePieces[x, y, z]);
                    }
                }
            }
        }
        allCubePieces = cubePieceList.ToArray();
        // Starting as solved means the solve sound in ReassignIndices can only fire after the cube
        // has first become unsolved.
        solvedState = true;
    }
    /// <summary>
    /// Clears pieces and queues like BuildCube but leaves a zero-size cube. Update's grid loops
    /// then do nothing, IsSolved returns the stored solvedState, and ResetCube finds no pieces.
    /// </summary>
    public void UnbuildCube() {
        turnQueue = new List<string>();
        fullMoveList = new List<string>();
        // Remove cube pieces from previous incarnation:
        foreach (Transform t in transform) {
            Destroy(t.gameObject);
        }
        // Reset animation:
        turnAnimation = new TurnAnimation();
        turnQueue = new List<string>();
        cubeAngle = Vector3.zero;
        transform.eulerAngles = Vector3.zero;
        // Get template data from object
        cubeSize = 0;
        cubePieces = new CubePiece[0, 0, 0];
        allCubePieces = new CubePiece[0];
    }
    // Determine whether a block is an edge or center position
    bool IsFacePosition(int x, int y, int z) {
        // A cell is on the surface when any index is 0 or cubeSize−1. For cubeSize 3 only (1,1,1)
        // fails, giving 26 pieces; for cubeSize 1 the single cell counts.
        if (x == 0 || y == 0 || z == 0) {
            return true;
        }
        if (x == cubeSize-1 || y == cubeSize-1 || z == cubeSize-1) {
            return true;
        }
        return false;
    }


    /// <summary>
    /// The order of steps matters. View input is applied first. The transform is then zeroed so
    /// queued turns and piece rotations use cube-local axes. The animation advances, and finally
    /// cubeAngle is put back.
    /// </summary>
    void Update() {
        // If set to build a new cube
        if (buildNewCube) {
            buildNewCube = false;
            BuildCube();
        }
        bool isDragging = false;
        // Without a session, dragging counts as false and only delta-style look input rotates the
        // view.
        if(session)
            isDragging = session.viewDragging;
        // Fake "mouse over" for the timing stuff:
        if(timeSinceStickRotation < 10f)
            timeSinceStickRotation += Time.deltaTime;

        // In demo mode the cube sits at zero angle while demoTurnWait counts down, then spins.
        // Outside demo mode the wait is cleared.
        if (demoMode) {
            if (demoTurnWait <= 0) {
                cubeAngle.y += Time.deltaTime * 10;   
            }
            else {
                cubeAngle = Vector3.zero;
                demoTurnWait -= Time.deltaTime;
            }
        }
        else {
            demoTurnWait = 0;
        }
        // Actually spin the cube...
        transform.eulerAngles = cubeAngle;
        // View return: after 0.5 s without delta look input, it picks the resting orientation with
        // the smallest Quaternion.Angle to the current rotation. Before that, it keeps easing
        // toward the last one chosen.
        if (CubingSettings.viewReturn && !isDragging && !demoMode) {
            Quaternion currentRot = transform.rotation;
            Vector3 settleRot = restingOrientation;
            if (timeSinceStickRotation > 0.5f) {
                // If we're finished with the rotating, go to the nearest orientation
                float lowestAngleDiff = 99999;
                // restingOrientations must hold at least one entry, since the found index is used
                // without a check.
                int lowestAngleDiffIndex = -1;
                float rotAngDiff = 0;
                for (int i = 0; i < restingOrientations.Length; i++) {
                    rotAngDiff = Quaternion.Angle(currentRot, restingOrientations[i].rotation);
                    if (rotAngDiff < lowestAngleDiff) {
                        lowestAngleDiff = rotAngDiff;
                        lowestAngleDiffIndex = i;
                    }
                }
                settleRot = restingOrientations[lowestAngleDiffIndex].eulerAngles;
                restingOrientation = settleRot;
            }

            // The transform is set to the target first so Slerp can blend from the saved rotation
            // toward it. The blend factor deltaTime×8 is about 0.13 at 60 fps, closing roughly 13%
            // of the gap each frame.
            transform.eulerAngles = settleRot;
            transform.rotation = Quaternion.Slerp(currentRot, transform.rotation, Time.deltaTime * 8f);
            cubeAngle = transform.eulerAngles;

            // Delta-style look input snaps straight to the resting orientation and restarts the
            // 0.5 s timer, so stick rotation always starts from a settled pose.
            if ((Sinput.GetAxis("Look Horizontal") != 0f && Sinput.PrefersDeltaUse("Look Horizontal")) ||
                (Sinput.GetAxis("Look Vertical") != 0f && Sinput.PrefersDeltaUse("Look Vertical")) ||
                (Sinput.GetAxis("Look Twist") != 0f && Sinput.PrefersDeltaUse("Look Twist"))) {
                // If we're doing something specific, snap the cube back to where it was:
                transform.eulerAngles = restingOrientation;
                cubeAngle = restingOrientation;
                timeSinceStickRotation = 0f;
            }

        }

        // Three passes rotate the cube about its own centre: around camera up, right, then
        // forward. Delta-style input gives 100° per unit of axis value in view return, around
        // world axes; for example 0.9 gives 90°. Otherwise it gives 300° per second scaled by
        // deltaTime. Other input counts only while dragging, used as raw degrees.
        Vector3 axis = Vector3.zero;
        float axisAngle = 0f;
        axis = Camera.main.transform.up;
        if (Sinput.PrefersDeltaUse("Look Horizontal")) {
            if (CubingSettings.viewReturn) {
                axisAngle = -Sinput.GetAxis("Look Horizontal") * 100f;
                axis = Vector3.up;
            }
            else {
                axisAngle = -Sinput.GetAxis("Look Horizontal") * 300f * Time.deltaTime;
            }
        }
        else {
            if (isDragging) {
                axisAngle = -Sinput.GetAxis("Look Horizontal");
            }
        }
        transform.RotateAround(transform.position, axis, axisAngle);

        axisAngle = 0f;
        axis = Camera.main.transform.right;
        if (Sinput.PrefersDeltaUse("Look Vertical")) {
            if (CubingSettings.viewReturn) {
                axisAngle = Sinput.GetAxis("Look Vertical") * 100f;
                axis = Vector3.right;
            }
            else {
                axisAngle = Sinput.GetAxis("Look Vertical") * 300f * Time.deltaTime;
            }
        }
        else {
            if (isDragging) {
                axisAngle = Sinput.GetAxis("Look Vertical");
            }
        }
        transform.RotateAround(transform.position, axis, axisAngle);

        axisAngle = 0f;
        axis = Camera.main.transform.forward;
        // In view return the twist uses the cube's own forward axis, which at this point reflects
        // the two rotations just applied.
        if (Sinput.PrefersDeltaUse("Look Twist")) {
            if (CubingSettings.viewReturn) {
                axisAngle = -Sinput.GetAxis("Look Twist") * 100f;
                if(CubingSettings.viewReturn)
                    axis = transform.forward;
            }
            else {
                axisAngle = -Sinput.GetAxis("Look Twist") * 300f * Time.deltaTime;
            }
        }
        else {
            if (isDragging) {
                axisAngle = Sinput.GetAxis("Look Twist");
            }
        }
        transform.RotateAround(transform.position, axis, axisAngle);

        // The resulting angle becomes the new cubeAngle. It is stored in the session data only in
        // the Cubing state.
        cubeAngle = transform.eulerAngles;
        if (session && GlobalStuff.state == GlobalState.Cubing) {
            session.sessionData.cubeAngle = cubeAngle;
        }

        // With the parent at zero rotation, the turn methods below can rotate pieces about
        // transform.right, up and forward as plain cube axes.
        transform.eulerAngles = Vector3.zero;
        // Iterate over every position that should actually have a block here
        for (int x = 0; x < cubeSize; x++) {
            for (int y = 0; y < cubeSize; y++) {
                for (int z = 0; z < cubeSize; z++) {
                    if (IsFacePosition(x, y, z)) {
                        // Assume that each block's localEulerAngles is the same as the cube's eulerAngles
                        // (which will be true because they will have been rotated by turning)
                        // Then send each point temporarily into the local space once it's moved
                        // (This doesn't change its eulerAngles, because it's stuck to being 
                        // the same as the cube's eulerAngles)            
                        cubePieces[x, y, z].StoreTempPositionAndAngle();
                        cubePieces[x, y, z].PlaceAtPositionAndAngle();
                    }
                }
            }
        }
        
        // At most one queued turn starts per frame, and only when nothing is animating. Instant
        // turns bypass this through AddTurn.
        if (turnQueue.Count > 0 && !turnAnimation.animating) {
            // Need to make a move!
            MakeNextTurn();
        }
        // Move the pieces back from the temporary local space
        for (int x = 0; x < cubeSize; x++) {
            for (int y = 0; y < cubeSize; y++) {
                for (int z = 0; z < cubeSize; z++) {
                    if (IsFacePosition(x, y, z)) {
                        cubePieces[x, y, z].RestoreTempPositionAndAngle();
                    }
                }
            }
        }
        if (turnAnimation.animating) {
            // Turns speed up as the queue grows: base speed plus 1.5 per queued turn, capped at
            // five times the base. With turnSpeed 4 and 10 queued, the rate is 19, so interpolant
            // reaches 1 in about 0.053 s. With 20 queued the rate is capped at 20.
            float turnRate = CubingSettings.turnSpeed + turnQueue.Count * 1.5f;
            turnRate = Mathf.Min(turnRate, CubingSettings.turnSpeed * 5f);
            bool animationFinished = false;

            turnAnimation.interpolant += Time.deltaTime * turnRate;
            // The sound plays once per animation. Turn methods preset playedSound to their silent
            // flag, so silent turns skip it. The clip choice passes true for turns of more than
            // one quarter.
            if (!turnAnimation.playedSound) {
                turnAnimation.playedSound = true;
                audioSource.clip = SoundList.GetTurnSFX(Mathf.Abs(turnAnimation.turnAngle) > 1);
                if (CubingSettings.cubeSoundType == SoundList.CubeSoundType.Standard_90s_Cube) {
                    audioSource.pitch = Random.Range(0.8f, 1f) + (0.015f * turnRate);
                    audioSource.volume = Random.Range(0.9f, 1f) * CubingSettings.turnVolume;
                }
                else {
                    audioSource.pitch = Random.Range(0.95f, 1f) + (0.005f * turnRate);
                    audioSource.volume = 0.6f * Random.Range(0.9f, 1f) * CubingSettings.turnVolume;
                }
                audioSource.Play();
            }
            // Clamping makes the pieces end exactly on the full turn angle on the final frame.
            if (turnAnimation.interpolant >= 1.0f) {
                turnAnimation.interpolant = 1.0f;
                animationFinished = true;
            }

            // A positive waitTime holds the animation open, which blocks the queue, until it has
            // counted down.
            if (turnAnimation.waitTime > 0.0f) {
                animationFinished = false;
                turnAnimation.waitTime -= Time.deltaTime;
            }

            if (animationFinished && scrambleAnimations > 0) {
                scrambleAnimations--;
            }

            // Example: a double turn (turnAngle 2) at interpolant 0.5 rotates each piece 90° from
            // its recorded start pose.
            float animationAngle = turnAnimation.turnAngle * 90f;
            for (int i = 0; i < allCubePieces.Length; i++) {
                if (allCubePieces[i].animating) {
                    // Have the pieces follow all the way along the route that they should be,
                    // instead of just animating them as if they've been going directly from start to finish
                    allCubePieces[i].transform.localPosition = allCubePieces[i].animationStartPos;
                    allCubePieces[i].transform.localRotation = allCubePieces[i].animationStartRot;
                    // The turn axis is a world axis here, which matches the cube's axes only
                    // because the transform is still zeroed.
                    allCubePieces[i].transform.RotateAround(transform.position, turnAnimation.turnAxis, turnAnimation.interpolant * animationAngle);
                    if (animationFinished) {
                        allCubePieces[i].animating = false;
                    }
                }
            }
            if (animationFinished) {
                turnAnimation.animating = false;
            }
        }

        // Restores the view rotation after all turn work in cube-local space is done.
        transform.eulerAngles = cubeAngle;
    }
    /// <summary>
    /// Puts every piece back at its start pose and start indices at once, dropping queued turns and
    /// history. The grid is then rebuilt, and solvedState is updated by ReassignIndices.
    /// </summary>
    public void ResetCube() {
        if (session) { 
            session.sessionUI.SetScrambleTexts("");
        }
        turnQueue = new List<string>();
        fullMoveList = new List<string>();
        turnAnimation.animating = false;
        transform.eulerAngles = Vector3.zero;
        for (int i = 0; i < allCubePieces.Length; i++) {
            allCubePieces[i].animating = false; 
            allCubePieces[i].ReturnToStart();
            // Take care that the indexes match their positions
            allCubePieces[i].pieceX = allCubePieces[i].pieceStartX;
            allCubePieces[i].pieceY = allCubePieces[i].pieceStartY;
            allCubePieces[i].pieceZ = allCubePieces[i].pieceStartZ;
        }
        ReassignIndices();
    }
    /// <summary>
    /// Queues a turn and records it for Unscramble. Non-instant scramble turns raise
    /// scrambleAnimations. Other non-instant turns are logged to the session only in the Cubing
    /// state, which needs session to be set. An instant turn runs at once through MakeNextTurn.
    /// Because that takes the queue head, the new turn is the one executed only when the queue was
    /// empty before the call.
    /// </summary>
    public void AddTurn(string turn, bool scrambleTurn = false, bool instantTurn = false) {
        turnQueue.Add(turn);
        fullMoveList.Add(turn);
        if (!instantTurn) {
            if (scrambleTurn) {
                scrambleAnimations++;
            }
            if(!scrambleTurn) { 
                if (GlobalStuff.state == GlobalState.Cubing) {
                    session.sessionData.movesMade.Add(turn);
                }
            }
        }
        else {
            instantTurning = true;
            MakeNextTurn();
            instantTurning = false;
        }
    }
    /// <summary>
    /// Each move goes through AddTurn with default flags, so it is animated, not a scramble turn,
    /// and logged. For example, "R U  R' " yields R, U, R'.
    /// </summary>
    public void AddAlgorithm(string algo) {
        // Moves are split on spaces; empty entries from double or trailing spaces are dropped.
        string[] moves = algo.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < moves.Length; i++) {
            AddTurn(moves[i]);
        }
    }
    /// <summary>
    /// Walks the history from newest to oldest, prefixing '!' and queuing each entry, so the turns
    /// are inverted in reverse order. History R then U queues !U then !R. Turns still waiting in
    /// the queue are also in the history, so their inverses run right after them.
    /// </summary>
    public void Unscramble() {
        for (int i = fullMoveList.Count-1;i>=0; i--) {
            // Add a '!' in front of the name, so we know we need to invert it
            fullMoveList[i] = "!" + fullMoveList[i];
            turnQueue.Add(fullMoveList[i]);
        }
        fullMoveList = new List<string>();
    }
    /// <summary>
    /// Looks only at the head of the queue, so this is true only while an inverted turn is next to
    /// run.
    /// </summary>
    public bool isUnscrambling() {
        if (turnQueue.Count > 0 && turnQueue[0].Substring(0, 1) == "!") {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Needs a non-empty turnQueue. A wait instruction starts a timed wait. Otherwise the axis
    /// picks the turn method, and a sliceEndIndex of −1 selects the one-slice overload. Only that
    /// range overload passes the silent flag.
    /// </summary>
    void MakeNextTurn() {
        // Get next turn in queue & turn by it
        // Pop the next turn command off of the queue:
        CubeNotation.Deconstruct(turnQueue[0], cubeSize, ref turnInstruction);
        if (turnInstruction.isWait) {
            BeginWait(turnInstruction.waitTime);
        }
        else {
            if (turnInstruction.turnAxis == CubeAxis.X) {
                if (turnInstruction.sliceEndIndex == -1) {
                    TurnX(turnInstruction.sliceStartIndex, turnInstruction.turnAngle);
                }
                else {
                    TurnX(turnInstruction.sliceStartIndex, turnInstruction.sliceEndIndex, turnInstruction.turnAngle, turnInstruction.silent);
                }
            }
            if (turnInstruction.turnAxis == CubeAxis.Y) {
                if (turnInstruction.sliceEndIndex == -1) {
                    TurnY(turnInstruction.sliceStartIndex, turnInstruction.turnAngle);
                }
                else {
                    TurnY(turnInstruction.sliceStartIndex, turnInstruction.sliceEndIndex, turnInstruction.turnAngle, turnInstruction.silent);
                }
            }
            if (turnInstruction.turnAxis == CubeAxis.Z) {
                if (turnInstruction.sliceEndIndex == -1) {
                    TurnZ(turnInstruction.sliceStartIndex, turnInstruction.turnAngle);
                }
                else {
                    TurnZ(turnInstruction.sliceStartIndex, turnInstruction.sliceEndIndex, turnInstruction.turnAngle, turnInstruction.silent);
                }
            }
        }
        turnQueue.RemoveAt(0);
    }
    /// <summary>
    /// Marking the animation as running makes Update hold the queue. The wait ends on the first
    /// frame that begins with waitTime at or below zero.
    /// </summary>
    void BeginWait(float waitTime) {
        turnAnimation.animating = true;
        turnAnimation.waitTime = waitTime;
    }
    // One layer rotations
    void TurnX(int sliceIndex, int angle) {
        TurnX(sliceIndex, sliceIndex, angle);
    }
    /// <summary>
    /// Slice indices are clamped into the grid, so for cubeSize 3 a range of −1..5 turns slices
    /// 0..2, the whole cube. Each piece in range is rotated now to its final pose about the cube's
    /// right axis through its centre. Its start pose is recorded first so Update can replay the
    /// motion.
    /// </summary>
    void TurnX(int sliceIndexStart, int sliceIndexEnd, int angle, bool silent=false) {
        sliceIndexStart = Mathf.Clamp(sliceIndexStart, 0, cubeSize - 1);
        sliceIndexEnd = Mathf.Clamp(sliceIndexEnd, 0, cubeSize - 1);
        float singleTurnAngle = 90.0f * angle;

        turnAnimation.turnAxis = Vector3.right;
        turnAnimation.turnAngle = angle;
        turnAnimation.playedSound = silent;
        turnAnimation.interpolant = 0.0f;
        
        // Pieces are read from cubePieces while it still holds pre-turn positions. The grid is
        // rewritten only afterwards by ReassignIndices, so a piece moved into a cell not yet
        // visited is not turned twice. For X the slice index is the first grid dimension.
        for (int i = sliceIndexStart; i <= sliceIndexEnd; i++) {
            for (int x = 0; x < cubeSize; x++) {
                for (int y = 0; y < cubeSize; y++) {
                    if (cubePieces[i, x, y] != null) {
                        if (!instantTurning) {
                            cubePieces[i, x, y].animating = true;
                            cubePieces[i, x, y].animationStartPos = cubePieces[i, x, y].transform.localPosition;
                            cubePieces[i, x, y].animationStartRot = cubePieces[i, x, y].transform.localRotation;
                        }
                        cubePieces[i, x, y].transform.RotateAround(transform.position, transform.right, singleTurnAngle);
                        cubePieces[i, x, y].SetPositionAndAngle();

                        cubePieces[i, x, y].TurnLocationIndices(angle, CubeAxis.X);
                    }
                }
            }
        }
        // Instant turns leave animating false, so the queue is not held by a turn that has already
        // finished.
        if (!instantTurning)
            turnAnimation.animating = true;

        // Then reassign all the indices
        ReassignIndices();
    }
    void TurnY(int sliceIndex, int angle) {
        TurnY(sliceIndex, sliceIndex, angle);
    }
    /// <summary>
    /// Same steps as the X version, but about the cube's up axis, with the slice index as the
    /// second grid dimension.
    /// </summary>
    void TurnY(int sliceIndexStart, int sliceIndexEnd, int angle, bool silent=false) {
        sliceIndexStart = Mathf.Clamp(sliceIndexStart, 0, cubeSize - 1);
        sliceIndexEnd = Mathf.Clamp(sliceIndexEnd, 0, cubeSize - 1);
        float singleTurnAngle = 90.0f * angle;

        turnAnimation.turnAxis = Vector3.up;
        turnAnimation.turnAngle = angle;
        turnAnimation.playedSound = silent;
        turnAnimation.interpolant = 0.0f;

        for (int i = sliceIndexStart; i <= sliceIndexEnd; i++) {
            for (int x = 0; x < cubeSize; x++) {
                for (int y = 0; y < cubeSize; y++) {
                    if (cubePieces[x, i, y] != null) {
                        if (!instantTurning) {
                            cubePieces[x, i, y].animating = true;
                            cubePieces[x, i, y].animationStartPos = cubePieces[x, i, y].transform.localPosition;
                            cubePieces[x, i, y].animationStartRot = cubePieces[x, i, y].transform.localRotation;
                        }
                        cubePieces[x, i, y].transform.RotateAround(transform.position, transform.up, singleTurnAngle);
                        cubePieces[x, i, y].SetPositionAndAngle();

                        cubePieces[x, i, y].TurnLocationIndices(angle, CubeAxis.Y);
                    }
                }
            }
        }
        // Then reassign all the indices
        if (!instantTurning)
            turnAnimation.animating = true;
        ReassignIndices();
    }
    void TurnZ(int sliceIndex, int angle) {
        TurnZ(sliceIndex, sliceIndex, angle);
    }
    /// <summary>
    /// Same steps as the X version, but about the cube's forward axis, with the slice index as the
    /// third grid dimension.
    /// </summary>
    void TurnZ(int sliceIndexStart, int sliceIndexEnd, int angle, bool silent=false) {
        sliceIndexStart = Mathf.Clamp(sliceIndexStart, 0, cubeSize - 1);
        sliceIndexEnd = Mathf.Clamp(sliceIndexEnd, 0, cubeSize - 1);
        float singleTurnAngle = 90.0f * angle;

        turnAnimation.turnAxis = Vector3.forward;
        turnAnimation.turnAngle = angle;
        turnAnimation.playedSound = silent;
        turnAnimation.interpolant = 0.0f;

        for (int i = sliceIndexStart; i <= sliceIndexEnd; i++) {
            for (int x = 0; x < cubeSize; x++) {
                for (int y = 0; y < cubeSize; y++) {
                    if (cubePieces[x, y, i] != null) {
                        if (!instantTurning) {
                            cubePieces[x, y, i].animating = true;
                            cubePieces[x, y, i].animationStartPos = cubePieces[x, y, i].transform.localPosition;
                            cubePieces[x, y, i].animationStartRot = cubePieces[x, y, i].transform.localRotation;
                        }
                        cubePieces[x, y, i].transform.RotateAround(transform.position, transform.forward, singleTurnAngle);
                        cubePieces[x, y, i].SetPositionAndAngle();

                        cubePieces[x, y, i].TurnLocationIndices(angle, CubeAxis.Z);
                    }
                }
            }
        }
        // Then reassign all the indices
        if (!instantTurning)
            turnAnimation.animating = true;
        ReassignIndices();
    }
    /// <summary>
    /// Writes each piece into the cell named by its own indices. This needs every piece's indices
    /// to be in range and distinct, so that every surface cell is overwritten. The solve sound
    /// plays only on a change from unsolved to solved, and only while the session timer is Timing.
    /// </summary>
    void ReassignIndices() {
        for (int i = 0; i < allCubePieces.Length; i++) {
            cubePieces[allCubePieces[i].pieceX, allCubePieces[i].pieceY, allCubePieces[i].pieceZ] = allCubePieces[i];
        }
        bool wasSolvedPreviously = solvedState;
        solvedState = IsSolved();
        if (session && !wasSolvedPreviously && solvedState) {
            // Hope that our timer is in the right state :S
            if(session.sessionData.timerState == Session.TimerState.Timing)
                SoundList.instance.PlaySolveSound();
        }
    }
    /// <summary>
    /// Result of the latest IsSolved check. BuildCube sets it true.
    /// </summary>
    [HideInInspector]
    public bool solvedState;
    /// <summary>
    /// For each of the six outer layers, reads the value each piece shows in that layer's outward
    /// direction, and fails as soon as two differ. When that face's template entry has
    /// superCubeOrientation, every piece on the layer must also have angles within the tolerance of
    /// the first piece's. The value read last is used as the index into cubeTemplate.faces, so it
    /// must be a valid face index.
    /// </summary>
    bool IsSolved() {
        // There's room for speeding up this function, and probably need to be careful about false positives with
        // supercubes

        // An unbuilt cube has no faces to check, so it keeps its last state.
        if (cubeSize == 0) {
            return solvedState;
        }

        // Detect front face
        int faceValue = -1;
        Vector3 superOrientation;
        int hackyCheck = -1;
        int hackySlice = 0;
        // Vector3.one×2000 marks "no reference taken yet": the first piece's angles replace it
        // because their x is not above 1000.
        Vector3 startOrientation = Vector3.one*2000;
        for (int x = 0; x < cubeSize; x++) {
            for (int y = 0; y < cubeSize; y++) {
                faceValue = cubePieces[x, y, hackySlice].GetFaceValue(Vector3.back);
                // −1 marks that no face value has been read yet on this layer, so the first piece
                // sets the value the others must match.
                if (hackyCheck == -1) {
                    hackyCheck = faceValue;
                }
                if (hackyCheck != faceValue) {
                    return false;
                }
            }
        }
        // Any supercube orientation?
        if (cubeTemplate.faces[faceValue].superCubeOrientation) {
            for (int x = 0; x < cubeSize; x++) {
                for (int y = 0; y < cubeSize; y++) {
                    superOrientation = cubePieces[x, y, hackySlice].angles;
                    if(startOrientation.x > 1000) {  
                        startOrientation = superOrientation;
                    }
                    if (!V3NearEnough(startOrientation, superOrientation)) {
                        return false;
                    }
                }
            }
        }
        // Detect back face
        hackyCheck = -1;
        hackySlice = cubeSize - 1;
        startOrientation = Vector3.one * 2000;
        for (int x = 0; x < cubeSize; x++) {
            for (int y = 0; y < cubeSize; y++) {
                faceValue = cubePieces[x, y, hackySlice].GetFaceValue(Vector3.forward);
                if (hackyCheck == -1) {
                    hackyCheck = faceValue;
                }
                if (hackyCheck != faceValue) {
                    return false;
                }
            }
        }
        // Any supercube orientation?
        if (cubeTemplate.faces[faceValue].superCubeOrientation) {
            for (int x = 0; x < cubeSize; x++) {
                for (int y = 0; y < cubeSize; y++) {
                    superOrientation = cubePieces[x, y, hackySlice].angles;
                    if (startOrientation.x > 1000) {
                        startOrientation = superOrientation;
                    }
                    if (!V3NearEnough(startOrientation, superOrientation)) {
                        return false;
                    }
                }
            }
        }
        // Detect left face
        hackyCheck = -1;
        hackySlice = 0;
        startOrientation = Vector3.one * 2000;
        for (int y = 0; y < cubeSize; y++) {
            for (int z = 0; z < cubeSize; z++) {
                faceValue = cubePieces[hackySlice, y, z].GetFaceValue(Vector3.left);
                if (hackyCheck == -1) {
                    hackyCheck = faceValue;
                }
                if (hackyCheck != faceValue) {
                    return false;
                }
            }
        }
        // Any supercube orientation?
        if (cubeTemplate.faces[faceValue].superCubeOrientation) {
            for (int y = 0; y < cubeSize; y++) {
                for (int z = 0; z < cubeSize; z++) {
                    superOrientation = cubePieces[hackySlice, y, z].angles;
                    if (startOrientation.x > 1000) {
                        startOrientation = superOrientation;
                    }
                    if (!V3NearEnough(startOrientation, superOrientation)) {
                        return false;
                    }
                }
            }
        }
        // Detect right face
        hackyCheck = -1;
        hackySlice = cubeSize - 1;
        startOrientation = Vector3.one * 2000;
        for (int y = 0; y < cubeSize; y++) {
            for (int z = 0; z < cubeSize; z++) {
                faceValue = cubePieces[hackySlice, y, z].GetFaceValue(Vector3.right);
                if (hackyCheck == -1) {
                    hackyCheck = faceValue;
                }
                if (hackyCheck != faceValue) {
                    return false;
                }
            }
        }
        // Any supercube orientation?
        if (cubeTemplate.faces[faceValue].superCubeOrientation) {
            for (int y = 0; y < cubeSize; y++) {
                for (int z = 0; z < cubeSize; z++) {
                    superOrientation = cubePieces[hackySlice, y, z].angles;
                    if (startOrientation.x > 1000) {
                        startOrientation = superOrientation;
                    }
                    if (!V3NearEnough(startOrientation, superOrientation)) {
                        return false;
                    }
                }
            }
        }

        // Detect bottom face
        hackyCheck = -1;
        hackySlice = 0;
        startOrientation = Vector3.one * 2000;
        for (int x = 0; x < cubeSize; x++) {
            for (int z = 0; z < cubeSize; z++) {
                faceValue = cubePieces[x, hackySlice, z].GetFaceValue(Vector3.down);
                if (hackyCheck == -1) {
                    hackyCheck = faceValue;
                }
                if (hackyCheck != faceValue) {
                    return false;
                }
            }
        }
        // Any supercube orientation?
        if (cubeTemplate.faces[faceValue].superCubeOrientation) {
            for (int x = 0; x < cubeSize; x++) {
                for (int z = 0; z < cubeSize; z++) {
                    superOrientation = cubePieces[x, hackySlice, z].angles;
                    if (startOrientation.x > 1000) {
                        startOrientation = superOrientation;
                    }
                    if (!V3NearEnough(startOrientation, superOrientation)) {
                        return false;
                    }
                }
            }
        }
        // Detect top face
        hackyCheck = -1;
        hackySlice = cubeSize - 1;
        startOrientation = Vector3.one * 2000;
        for (int x = 0; x < cubeSize; x++) {
            for (int z = 0; z < cubeSize; z++) {
                faceValue = cubePieces[x, hackySlice, z].GetFaceValue(Vector3.up);
                if (hackyCheck == -1) {
                    hackyCheck = faceValue;
                }
                if (hackyCheck != faceValue) {
                    return false;
                }
            }
        }
        // Any supercube orientation?
        if (cubeTemplate.faces[faceValue].superCubeOrientation) {
            for (int x = 0; x < cubeSize; x++) {
                for (int z = 0; z < cubeSize; z++) {
                    superOrientation = cubePieces[x, hackySlice, z].angles;
                    if (startOrientation.x > 1000) {
                        startOrientation = superOrientation;
                    }
                    if (!V3NearEnough(startOrientation, superOrientation)) {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Compares each component by plain absolute difference, with no wrap-around at 360. (0,90,0)
    /// and (5,95,0) pass at a tolerance of 10, but 355 and 5 differ by 350 and fail.
    /// </summary>
    bool V3NearEnough(Vector3 v1, Vector3 v2) {
        if(Mathf.Abs(v1.x - v2.x) > nearEnoughAnglePrecision) { 
            return false;
        }
        if(Mathf.Abs(v1.y - v2.y) > nearEnoughAnglePrecision) { 
            return false;
        }
        if(Mathf.Abs(v1.z - v2.z) > nearEnoughAnglePrecision) { 
            return false;
        }
        return true;
    }
    /// <summary>
    /// True while a turn or wait is animating or any turn is still queued.
    /// </summary>
    public bool IsTurning () {
        if (turnAnimation.animating || turnQueue.Count > 0) {
            return true;
        }
        return false;
    }
}
