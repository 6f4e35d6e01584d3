/*
 * Holds a per-instance minimum size setting, 2 by default.
 */
using UnityEngine;

public class CubeMoveButton : MonoBehaviour
{
	public int minSize = 2;
}
