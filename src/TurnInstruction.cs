/// <summary>
/// Holds one parsed move: raw notation pieces, signed turn count, layer range along one axis, and
/// any pause.
/// </summary>
public class TurnInstruction {
	public CubeAxis turnAxis;
	public string turnType;

	public string sliceCountString;
	public string turnAngleString;
	public string sliceWidthString;

	public int turnAngle;
	public int sliceStartIndex;
	public int sliceEndIndex;

	public bool isWait;
	public float waitTime;

	public bool silent;
}
public enum CubeAxis { Null, X, Y, Z }
