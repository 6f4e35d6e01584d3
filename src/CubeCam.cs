/*
 * Keeps the camera framing the active cube. Each LateUpdate sets the target's distance by screen
 * orientation, scales and tilts the target's parent to the cube size and resting view angle, eases
 * the camera toward the target and copies its rotation. FocusCameraOnGameObjectsPerfectly instead
 * places the camera at once, using CalcDist and DistToFit to find the largest distance any cube
 * corner needs to fit the field of view. Start must run first, since it caches the Camera.
 */
using UnityEngine;

public class CubeCam : MonoBehaviour
{
	public Transform targetTransform;

	private Transform helper;

	private Camera cam;

	/// <summary>
	/// Starts at -3 so the first focus call always sees a changed screen size and resets the
	/// aspect.
	/// </summary>
	private int lastScreenWidth = -3;

	private int lastScreenHeight = -3;

	/// <summary>
	/// Padding added to each corner's horizontal (x) and vertical (y) length in CalcDist, leaving a
	/// margin around the fit.
	/// </summary>
	public Vector2 radiusExtend = new Vector2(0f, 0.3f);

	public Vector2 radiusExtendmMulti = new Vector2(2.5f, 2f);

	public float minDist = 0.4f;

	public Vector3 offset = Vector3.forward * -0.2f;

	private Vector3 currentOffset;

	private void Start()
	{
		cam = GetComponent<Camera>();
		currentOffset = offset;
	}

	private void LateUpdate()
	{
		if (Screen.width > Screen.height)
		{
			targetTransform.localPosition = -Vector3.forward * 3f;
		}
		else
		{
			targetTransform.localPosition = -Vector3.forward * 4f;
		}
		targetTransform.parent.localScale = Vector3.one * Session.activeSession.cube.cubeSize;
		targetTransform.parent.eulerAngles = new Vector3(CubingSettings.restingViewAngle.x, CubingSettings.restingViewAngle.y, 0f);
		// Covers a fraction deltaTime*3 of the remaining gap each frame, so the camera glides
		// toward the target; the settings screen snaps it instead.
		transform.position = Vector3.Lerp(transform.position, targetTransform.position, Time.deltaTime * 3f);
		transform.rotation = targetTransform.rotation;
		if (GlobalStuff.state == GlobalState.SettingsScreen)
		{
			transform.position = targetTransform.position;
		}
	}

	public void FocusCameraOnGameObjectsPerfectly()
	{
		if (helper == null)
		{
			helper = new GameObject().transform;
			helper.gameObject.name = "SinMachine_Helper";
		}
		helper.position = Session.activeSession.cube.transform.position;
		helper.eulerAngles = Vector3.zero;
		if (lastScreenWidth != Screen.width || lastScreenHeight != Screen.height)
		{
			cam.ResetAspect();
			lastScreenWidth = Screen.width;
			lastScreenHeight = Screen.height;
		}
		float halfVertFOV = cam.fieldOfView / 2f;
		// Derives the horizontal half-angle from the vertical one: with 60° vertical and aspect
		// 16/9, tan 30° × 1.78 ≈ 1.03, giving about 45.7°.
		float halfHorizFOV = Mathf.Rad2Deg * (2f * Mathf.Atan(Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad / 2f) * cam.aspect)) / 2f;
		float distance = 0f;
		float size = Session.activeSession.cube.cubeTemplate.size;
		Vector3 corner1 = new Vector3(-0.5f, -0.5f, 0.5f) * size;
		Vector3 corner2 = new Vector3(0.5f, -0.5f, 0.5f) * size;
		Vector3 corner3 = new Vector3(-0.5f, 0.5f, 0.5f) * size;
		Vector3 corner4 = new Vector3(0.5f, 0.5f, 0.5f) * size;
		Vector3 corner5 = new Vector3(-0.5f, -0.5f, -0.5f) * size;
		Vector3 corner6 = new Vector3(0.5f, -0.5f, -0.5f) * size;
		Vector3 corner7 = new Vector3(-0.5f, 0.5f, -0.5f) * size;
		Vector3 corner8 = new Vector3(0.5f, 0.5f, -0.5f) * size;
		distance = CalcDist(helper.InverseTransformPoint(corner1), halfVertFOV, halfHorizFOV, distance);
		distance = CalcDist(helper.InverseTransformPoint(corner2), halfVertFOV, halfHorizFOV, distance);
		distance = CalcDist(helper.InverseTransformPoint(corner3), halfVertFOV, halfHorizFOV, distance);
		distance = CalcDist(helper.InverseTransformPoint(corner4), halfVertFOV, halfHorizFOV, distance);
		distance = CalcDist(helper.InverseTransformPoint(corner5), halfVertFOV, halfHorizFOV, distance);
		distance = CalcDist(helper.InverseTransformPoint(corner6), halfVertFOV, halfHorizFOV, distance);
		distance = CalcDist(helper.InverseTransformPoint(corner7), halfVertFOV, halfHorizFOV, distance);
		distance = CalcDist(helper.InverseTransformPoint(corner8), halfVertFOV, halfHorizFOV, distance);
		// Floors the distance at minDist + 0.2, which is 0.6 with defaults.
		distance = Mathf.Max(minDist + 0.2f, distance);
		// Scales the offset by where distance lies between minDist and twice it; with defaults,
		// distance 0.6 gives t = 0.5 and an offset of (0, 0, -0.1).
		currentOffset = Vector3.Lerp(Vector3.zero, offset, Mathf.Clamp(Mathf.InverseLerp(minDist, minDist * 2f, distance), 0f, 1f));
		cam.transform.position = Session.activeSession.cube.transform.position + currentOffset - transform.forward * distance;
	}

	private float CalcDist(Vector3 localPos, float halfVertFOV, float halfHorizFOV, float greatestDist)
	{
		// Splits the point into vertical (YZ) and horizontal (XY) projections, each measured
		// against the camera's backward direction.
		Vector3 vertDir = new Vector3(0f, localPos.y, localPos.z).normalized;
		Vector3 horizDir = new Vector3(localPos.x, localPos.y, 0f).normalized;
		float vertLen = new Vector3(0f, localPos.y, localPos.z).magnitude;
		float horizLen = new Vector3(localPos.x, localPos.y, 0f).magnitude;
		float vertAngle = Vector3.Angle(vertDir, -transform.forward);
		float horizAngle = Vector3.Angle(horizDir, -transform.forward);
		vertLen += radiusExtend.y;
		horizLen += radiusExtend.x;
		greatestDist = Mathf.Max(greatestDist, DistToFit(halfVertFOV, vertAngle, vertLen));
		greatestDist = Mathf.Max(greatestDist, DistToFit(halfHorizFOV, horizAngle, horizLen));
		return greatestDist;
	}

	private float DistToFit(float halfFOV, float camAng, float edgeLen)
	{
		// Law of sines, with halfFOV at the camera and camAng at the centre, so distance =
		// edgeLen·sin(remaining)/sin(halfFOV); halfFOV 30, camAng 90, edgeLen 1 gives 1.73.
		float remainingAngle = 180f - (camAng + halfFOV);
		halfFOV *= Mathf.Deg2Rad;
		remainingAngle *= Mathf.Deg2Rad;
		return edgeLen / Mathf.Sin(halfFOV) * Mathf.Sin(remainingAngle);
	}
}
