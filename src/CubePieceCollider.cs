/*
 * Lets a collider object point back to the cube piece it belongs to.
 */
using UnityEngine;

public class CubePieceCollider : MonoBehaviour {
    public CubePiece cubePiece;

}
