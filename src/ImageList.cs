/*
 * Holds face and label textures on a scene object that is located lazily on first access. Init
 * copies the included sprites into a static list that matches faceImages by index. Lookups scan by
 * texture name and return the first match. AppendLoadedTexture puts new textures at the front,
 * sending any name containing logo to the labels.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageList : MonoBehaviour
{
    private static ImageList _instance;
    public static ImageList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ImageList>();
                // _instance is already set here, so Init's use of instance does not search again.
                Init();
            }

            return _instance;
        }
    }

    public List<Texture2D> faceImages;
    public Sprite[] faceImageSpritesIncluded;
    public List<Texture2D> labelImages;
    public static List<Sprite> faceImageSprites;

    private static bool initialised = false;

    public static void Init ()
    {
        if(initialised)
            return;

        initialised = true;

        faceImageSprites = new List<Sprite>();
        // Assumes faceImageSpritesIncluded has at least as many entries as faceImages. Extra
        // sprites are ignored.
        for (int x = 0; x < instance.faceImages.Count; x++)
            faceImageSprites.Add(instance.faceImageSpritesIncluded[x]);

    }

    public static Texture GetLabel (string labelname)
    {
        for (int x = 0; x < instance.labelImages.Count; x++)
        {
            if (instance.labelImages[x].name == labelname)
                return instance.labelImages[x];
        }
        // Returns null when no label has that exact name.
        return null;
    }

    public static Texture GetFaceImage(string imageName)
    {
        for (int x = 0; x < instance.faceImages.Count; x++)
        {
            if (instance.faceImages[x].name == imageName)
                return instance.faceImages[x];
        }
        return null;
    }

    public static int GetFaceImageIndex(string imageName)
    {
        for (int x = 0; x < instance.faceImages.Count; x++)
        {
            if (instance.faceImages[x].name == imageName)
                return x;
        }
        // Returns -1 when no face image matches, which callers must handle before indexing
        // faceImageSprites.
        return -1;
    }

    public void AppendLoadedTexture (Texture2D tex)
    {
        // The match is case-sensitive and can be anywhere in the name, so both logo and mylogo go
        // to the labels.
        if (tex.name.Contains("logo"))
        {
            labelImages.Insert(0,tex);
            return;
        }

        // Inserting at index 0 in both lists keeps each texture's index the same as its sprite's.
        // faceImageSprites must already exist, which Init ensures.
        faceImages.Insert (0, tex);
        // The pivot of new Vector2() is the sprite's bottom-left corner.
        faceImageSprites.Insert(0, Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2()));
    }

    public void RebuildMaterialList()
    {
    }



}
