/*
 * Holds a cube preset asset, made from the Unity asset menu, with its look settings and one colour
 * and image entry per face. GetNewInstance builds a separate runtime copy of a preset, so the
 * copy's face data can be edited without changing the preset's face objects.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Cube", menuName = "Cubes/Cube", order = 0)]
public class CubeObject : ScriptableObject {
	
	public string cubeName = "Name Here";
	public CubeStyle cubeStyle;
	public bool roundedFaces = false;
	public bool roundedEdges = false;
	public bool roundedCorners = false;
	public int size = 3;
	public StickerStyle stickerStyle;
	public Color blockColour = Color.black;
	
	/// <summary>
	/// Starts with seven entries; GetNewInstance sizes the copy to whatever length the source array
	/// has.
	/// </summary>
	public CubeFaceData[] faces = new CubeFaceData[6+1];
	
	public static CubeObject GetNewInstance (CubeObject sourcePreset) {
		CubeObject c = CreateInstance<CubeObject>();
		// Copies the source asset's object name, not its cubeName field.
		c.cubeName = sourcePreset.name;
		c.cubeStyle = sourcePreset.cubeStyle;
		c.roundedFaces = sourcePreset.roundedFaces;
		c.roundedEdges = sourcePreset.roundedEdges;
		c.roundedCorners = sourcePreset.roundedCorners;
		c.stickerStyle = sourcePreset.stickerStyle;
		c.size = sourcePreset.size;
		c.blockColour = sourcePreset.blockColour;
		
		c.faces = new CubeFaceData[sourcePreset.faces.Length];
		for(int i = 0; i < sourcePreset.faces.Length; i++) {
			// Each face is a new object, so the copy shares no face objects with the preset; a
			// null source entry throws here.
			CubeFaceData curFace = new CubeFaceData();
			curFace.color = sourcePreset.faces[i].color;
			curFace.image = sourcePreset.faces[i].image;
			curFace.tiledImage = sourcePreset.faces[i].tiledImage;
			curFace.superCubeOrientation = sourcePreset.faces[i].superCubeOrientation;
			curFace.labelImage = sourcePreset.faces[i].labelImage;
			c.faces[i] = curFace;
		}
		
		return c;
	}
}

[System.Serializable]
public class CubeFaceData {
	public bool tiledImage = false;
	public bool superCubeOrientation = false;
	public Color color = Color.white;
	public string image = "";
	public string labelImage = "";
}
public enum CubeStyle { Standard, Sharp, Segmented }
public enum StickerStyle { Stickered, Stickerless, OnlyStickers }
