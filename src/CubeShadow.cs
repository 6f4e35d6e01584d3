/*
 * Moves and scales the shadow under the cube after each frame's updates, but only when the cube's
 * size has changed since the last check.
 */
using UnityEngine;
using UnityEngine.UI;

public class CubeShadow : MonoBehaviour {
    int lastSize=0;

    public MagicCube cube;

    void LateUpdate() {
        if (lastSize==cube.cubeSize)
            return;

        lastSize = cube.cubeSize;
        transform.position = -Vector3.up*(cube.cubeSize * .83f);
        transform.localScale = Vector3.one * cube.cubeSize * 2;

    }
}
