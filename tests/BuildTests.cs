/*
 * Checks how a cube is built from its template by reading the built scene back. Pieces are the
 * cube's direct children that carry a CubePiece, and models are each piece's children named after
 * a prefab plus "(Clone)". Most tests start a scene, change the template or ImageList, rebuild the
 * cube, and then count or compare pieces, models, material colours and textures.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Building a cube from its template: pieces, models, materials, images and labels.
/// </summary>
public class BuildTests {
    /// <summary>
    /// Walks the cube's transform, which yields a snapshot of its direct children only, and keeps
    /// those with a CubePiece; deeper descendants are never visited.
    /// </summary>
    static List<CubePiece> Pieces(MagicCube cube) {
        List<CubePiece> pieces = new List<CubePiece>();
        foreach (Transform child in cube.transform) {
            if (child.GetComponent<CubePiece>() != null) {
                pieces.Add(child.GetComponent<CubePiece>());
            }
        }
        return pieces;
    }

    /// <summary>
    /// Flattens every piece's child transforms and keeps the ones whose name is the given name plus
    /// "(Clone)", so "stickerPrefab" matches "stickerPrefab(Clone)"; models nested more than one
    /// level down are not seen.
    /// </summary>
    static IEnumerable<Transform> Models(MagicCube cube, string name) {
        return Pieces(cube).SelectMany(p => p.transform.Cast<Transform>()).Where(m => m.gameObject.name == name + "(Clone)");
    }

    /// <summary>
    /// Sets faceImageSpritesIncluded to a single sprite over the first texture in the list passed
    /// in, which is the new one only when that list was empty.
    /// </summary>
    static void AddImage(List<Texture2D> images, string name) {
        images.Add(new Texture2D(300, 300) { name = name });
        ImageList.instance.faceImageSpritesIncluded = new Sprite[] { Sprite.Create(images[0], new Rect(0, 0, 300, 300), Vector2.zero) };
    }

    [Fact]
    public void CubeHasOnlyItsOuterPieces() {
        MagicCube cube = TestScene.Start(4);
        List<CubePiece> pieces = Pieces(cube);
        // A 4x4x4 grid has 64 places, and the hidden 2x2x2 core is left out, giving 56: 8 corners,
        // 24 edges (2 on each of 12 edges) and 24 face centres (4 on each of 6 faces).
        Assert.Equal(4 * 4 * 4 - 2 * 2 * 2, pieces.Count);
        Assert.Equal(8, pieces.Count(p => p.pieceType == PieceType.Corner));
        Assert.Equal(24, pieces.Count(p => p.pieceType == PieceType.Edge));
        Assert.Equal(24, pieces.Count(p => p.pieceType == PieceType.Face));
        // Each piece's collider transform must hang from the same parent as the piece.
        Assert.All(pieces, p => Assert.Equal(p.transform.parent, p.colliderTransform.parent));
    }

    [Fact]
    public void StickersCarryTheFaceColours() {
        MagicCube cube = TestScene.Start();
        // Groups sticker models by material colour; the first six template faces must each appear,
        // with nine stickers apiece, while corner bodies stay black.
        var colours = Models(cube, "stickerPrefab").GroupBy(s => s.GetComponent<Renderer>().material.color).ToList();
        Assert.Equal(cube.cubeTemplate.faces.Take(6).Select(f => f.color).ToHashSet(), colours.Select(g => g.Key).ToHashSet());
        Assert.All(colours, g => Assert.Equal(9, g.Count()));
        Assert.All(Models(cube, "cornerPrefab"), m => Assert.Equal(Color.black, m.GetComponent<Renderer>().material.color));
    }

    [Fact]
    public void SplitFaceImageGivesEachStickerItsTile() {
        MagicCube cube = TestScene.Start();
        AddImage(ImageList.instance.faceImages, "grid");
        cube.cubeTemplate.faces[0].image = "grid";
        TestScene.Rebuild(cube);
        // Only stickers whose material got a main texture count; splitting the image over nine
        // stickers gives nine distinct offsets, each with a horizontal scale of one third.
        Material[] tiles = Models(cube, "stickerPrefab").Select(s => s.GetComponent<Renderer>().material)
            .Where(m => m.GetTexture("_MainTex") != null).ToArray();
        Assert.Equal(9, tiles.Length);
        Assert.Equal(9, tiles.Select(m => m.GetTextureOffset("_MainTex")).Distinct().Count());
        Assert.All(tiles, m => Assert.Equal(1f / 3, m.GetTextureScale("_MainTex").x));
    }

    [Fact]
    public void LabelLandsOnTheCentreOnly() {
        MagicCube cube = TestScene.Start();
        AddImage(ImageList.instance.labelImages, "logo");
        cube.cubeTemplate.faces[1].labelImage = "logo";
        TestScene.Rebuild(cube);
        // Exactly one label model is built, and its piece sits at local (0, 0, -1), the centre of
        // the face set through faces[1].
        Transform label = Assert.Single(Models(cube, "labelPrefab"));
        Assert.Equal(new Vector3(0, 0, -1), label.parent.localPosition);
        Assert.Equal(ImageList.instance.labelImages[0], label.GetComponent<Renderer>().material.GetTexture("_MainTex"));
    }

    /// <summary>
    /// Each row lists, sorted ordinally, the model names on the corner at (1, 1, -1) for one style
    /// mix; for example, Stickerless leaves only the corner body and OnlyStickers leaves only its
    /// three stickers.
    /// </summary>
    [Theory]
    [InlineData(CubeStyle.Standard, StickerStyle.Stickered, false, "cornerPrefab stickerPrefab stickerPrefab stickerPrefab")]
    [InlineData(CubeStyle.Sharp, StickerStyle.Stickered, false, "cornerPrefab_Simple stickerPrefab_Simple stickerPrefab_Simple stickerPrefab_Simple")]
    [InlineData(CubeStyle.Segmented, StickerStyle.Stickered, false, "cornerPrefab_segmented_LU cornerPrefab_segmented_RD cornerPrefab_segmented_RU stickerPrefab stickerPrefab stickerPrefab")]
    [InlineData(CubeStyle.Standard, StickerStyle.Stickerless, false, "cornerPrefab")]
    [InlineData(CubeStyle.Standard, StickerStyle.OnlyStickers, false, "stickerPrefab stickerPrefab stickerPrefab")]
    [InlineData(CubeStyle.Standard, StickerStyle.Stickered, true, "cornerPrefab_curved stickerPrefab_cornerCurved_LU stickerPrefab_cornerCurved_RD stickerPrefab_cornerCurved_RU")]
    public void EachStylePicksItsModels(CubeStyle cubeStyle, StickerStyle stickerStyle, bool roundedCorners, string models) {
        MagicCube cube = TestScene.Start();
        cube.cubeTemplate.cubeStyle = cubeStyle;
        cube.cubeTemplate.stickerStyle = stickerStyle;
        cube.cubeTemplate.roundedCorners = roundedCorners;
        TestScene.Rebuild(cube);
        CubePiece upFrontRight = Pieces(cube).Single(p => p.transform.localPosition == new Vector3(1, 1, -1));
        // The clone suffix is stripped and names are sorted with ordinal comparison, so the
        // expected strings do not depend on culture.
        IEnumerable<string> names = upFrontRight.transform.Cast<Transform>().Select(m => m.gameObject.name.Replace("(Clone)", ""));
        Assert.Equal(models, string.Join(" ", names.OrderBy(n => n, System.StringComparer.Ordinal)));
    }

    [Fact]
    public void UnbuildCubeEmptiesTheCube() {
        MagicCube cube = TestScene.Start();
        cube.UnbuildCube();
        // A frame is played before checking, because objects handed to Destroy go away only at the
        // end of a frame.
        Engine.PlayFrame(Program.frameTime);
        Assert.Empty(cube.transform);
        Assert.Equal(0, cube.cubeSize);
        Assert.False(cube.IsTurning());
        // ResetCube on an unbuilt cube must not build pieces again.
        cube.ResetCube();
        Assert.Empty(cube.transform);
    }

    [Fact]
    public void NewInstanceCopiesThePresetWithoutSharingIt() {
        CubeObject preset = Scene.Preset();
        preset.size = 5;
        preset.cubeStyle = CubeStyle.Sharp;
        CubeObject copy = CubeObject.GetNewInstance(preset);
        // The name stays "Standard" while size and style follow the edited preset, and all seven
        // faces are copied.
        Assert.Equal(("Standard", 5, CubeStyle.Sharp, 7), (copy.cubeName, copy.size, copy.cubeStyle, copy.faces.Length));
        Assert.Equal(preset.faces[2].color, copy.faces[2].color);
        // Recolouring the copy's face must leave the preset's face as it was, so faces are copied
        // rather than shared.
        copy.faces[2].color = Color.black;
        Assert.NotEqual(Color.black, preset.faces[2].color);
    }
}
