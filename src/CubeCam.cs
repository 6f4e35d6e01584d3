using System;
using UnityEngine;

public class CubeCam : MonoBehaviour
{
	public Transform targetTransform;

	private Transform helper;

	private Camera cam;

	/// <summary>
	/// Starts at a value no real screen size can match, so the first focus call always resets the
	/// aspect.
	/// </summary>
	private int lastScreenWidth = -3;

	private int lastScreenHeight = -3;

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
		// Scaling the parent by cube size scales the 3 or 4 unit resting distance with the puzzle.
		targetTransform.parent.localScale = Vector3.one * (float)Session.activeSession.cube.cubeSize;
		targetTransform.parent.eulerAngles = new Vector3(CubingSettings.restingViewAngle.x, CubingSettings.restingViewAngle.y, 0f);
		// Eases about a third of the remaining gap per second; the settings screen snaps instead.
		base.transform.position = Vector3.Lerp(base.transform.position, targetTransform.position, Time.deltaTime * 3f);
		base.transform.rotation = targetTransform.rotation;
		if (GlobalStuff.state == GlobalState.SettingsScreen)
		{
			base.transform.position = targetTransform.position;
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
		float num = cam.fieldOfView / 2f;
		// Horizontal half-FOV from the vertical FOV and aspect, e.g. 60° at 16:9 gives about
		// 45.7°.
		float num2 = 57.29578f * (2f * Mathf.Atan(Mathf.Tan(cam.fieldOfView * ((float)Math.PI / 180f) / 2f) * cam.aspect)) / 2f;
		float num3 = 0f;
		float size = Session.activeSession.cube.cubeTemplate.size;
		Vector3 localPos = new Vector3(-0.5f, -0.5f, 0.5f) * size;
		Vector3 localPos2 = new Vector3(0.5f, -0.5f, 0.5f) * size;
		Vector3 localPos3 = new Vector3(-0.5f, 0.5f, 0.5f) * size;
		Vector3 localPos4 = new Vector3(0.5f, 0.5f, 0.5f) * size;
		Vector3 localPos5 = new Vector3(-0.5f, -0.5f, -0.5f) * size;
		Vector3 localPos6 = new Vector3(0.5f, -0.5f, -0.5f) * size;
		Vector3 localPos7 = new Vector3(-0.5f, 0.5f, -0.5f) * size;
		Vector3 localPos8 = new Vector3(0.5f, 0.5f, -0.5f) * size;
		num3 = CalcDist(helper.InverseTransformPoint(localPos), num, num2, num3);
		num3 = CalcDist(helper.InverseTransformPoint(localPos2), num, num2, num3);
		num3 = CalcDist(helper.InverseTransformPoint(localPos3), num, num2, num3);
		num3 = CalcDist(helper.InverseTransformPoint(localPos4), num, num2, num3);
		num3 = CalcDist(helper.InverseTransformPoint(localPos5), num, num2, num3);
		num3 = CalcDist(helper.InverseTransformPoint(localPos6), num, num2, num3);
		num3 = CalcDist(helper.InverseTransformPoint(localPos7), num, num2, num3);
		num3 = CalcDist(helper.InverseTransformPoint(localPos8), num, num2, num3);
		// Never closer than minDist plus 0.2.
		num3 = Mathf.Max(minDist + 0.2f, num3);
		// Offset fades in between minDist and twice minDist, e.g. minDist 0.4 and distance 0.6
		// gives half the offset.
		currentOffset = Vector3.Lerp(Vector3.zero, offset, Mathf.Clamp(Mathf.InverseLerp(minDist, minDist * 2f, num3), 0f, 1f));
		cam.transform.position = Session.activeSession.cube.transform.position + currentOffset - base.transform.forward * num3;
	}

	private float CalcDist(Vector3 localPos, float halfVertFOV, float halfHorizFOV, float greatestDist)
	{
		// Splits the point into its vertical (YZ) and horizontal (XY) planes, fitting each against
		// its own half-FOV.
		Vector3 normalized = new Vector3(0f, localPos.y, localPos.z).normalized;
		Vector3 normalized2 = new Vector3(localPos.x, localPos.y, 0f).normalized;
		float magnitude = new Vector3(0f, localPos.y, localPos.z).magnitude;
		float magnitude2 = new Vector3(localPos.x, localPos.y, 0f).magnitude;
		float camAng = Vector3.Angle(normalized, -base.transform.forward);
		float camAng2 = Vector3.Angle(normalized2, -base.transform.forward);
		magnitude += radiusExtend.y;
		magnitude2 += radiusExtend.x;
		greatestDist = Mathf.Max(greatestDist, Dist2(halfVertFOV, camAng, magnitude));
		greatestDist = Mathf.Max(greatestDist, Dist2(halfHorizFOV, camAng2, magnitude2));
		return greatestDist;
	}

	private float Dist2(float halfFOV, float camAng, float edgeLen)
	{
		// Law of sines, with distance opposite the remaining angle, e.g. half-FOV 30°, angle 90°,
		// length 1 gives 1.73.
		float num = 180f - (camAng + halfFOV);
		halfFOV *= (float)Math.PI / 180f;
		num *= (float)Math.PI / 180f;
		return edgeLen / Mathf.Sin(halfFOV) * Mathf.Sin(num);
	}
}
