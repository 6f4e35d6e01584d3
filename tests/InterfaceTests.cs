/*
 * Checks the error display, ImageList lookups and loading, settings passed between PlayerPrefs,
 * CubingSettings and the settings screen, and the platform check. PlayerPrefs and CubingSettings
 * are static and shared by every test, so the settings test clears and resets what it wrote at its
 * end.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Messages, images, settings and the platform check.
/// </summary>
public class InterfaceTests {
    [Fact]
    public void ErrorsShowOneALineAndExpireOldestFirst() {
        TestScene.Start();
        ErrorDisplay.ShowError("first");
        ErrorDisplay.ShowError("second");
        Engine.PlayFrame(Program.frameTime);
        Assert.True(ErrorDisplay.instance.errorText.enabled);
        // Each error is one line ending in a newline; after about 2.1 seconds the first has
        // expired and the second stays, and two seconds later the text is hidden.
        Assert.Equal("first\nsecond\n", ErrorDisplay.instance.errorText.text);
        Program.PlayFrames(2.1f);
        Assert.Equal("second\n", ErrorDisplay.instance.errorText.text);
        Assert.True(ErrorDisplay.instance.errorText.enabled);
        Program.PlayFrames(2);
        Assert.False(ErrorDisplay.instance.errorText.enabled);
    }

    [Fact]
    public void ImagesAreFoundByNameAndLoadedByKind() {
        TestScene.Start();
        ImageList images = ImageList.instance;
        images.faceImages.Add(new Texture2D(8, 8) { name = "stripes" });
        images.labelImages.Add(new Texture2D(8, 8) { name = "badge" });
        // Lookups search only their own list: a face image name is not found as a label or the
        // reverse, and a missing name gives index -1.
        Assert.Equal(images.faceImages[0], ImageList.GetFaceImage("stripes"));
        Assert.Equal(0, ImageList.GetFaceImageIndex("stripes"));
        Assert.Equal(images.labelImages[0], ImageList.GetLabel("badge"));
        Assert.Null(ImageList.GetFaceImage("badge"));
        Assert.Null(ImageList.GetLabel("stripes"));
        Assert.Equal(-1, ImageList.GetFaceImageIndex("nothing"));

        Texture2D logo = new Texture2D(8, 8) { name = "club_logo" };
        Texture2D marble = new Texture2D(16, 8) { name = "marble" };
        // The logo goes before the existing label and the marble before "stripes", which moves to
        // index 1; the marble becomes the first face sprite and spans its full 16-pixel width.
        images.AppendLoadedTexture(logo);
        images.AppendLoadedTexture(marble);
        Assert.Equal(new[] { logo, images.labelImages[1] }, images.labelImages);
        Assert.Equal(1, ImageList.GetFaceImageIndex("stripes"));
        Assert.Equal(marble, ImageList.faceImageSprites[0].texture);
        Assert.Equal(16, ImageList.faceImageSprites[0].rect.width);
    }

    [Fact]
    public void SettingsLoadIntoTheScreenAndAChangeSaves() {
        TestScene.Start();
        UI_Settings screen = UI_Settings.instance;
        PlayerPrefs.SetFloat("turnSpeed", 7);
        PlayerPrefs.SetInt("timerEnabled", 0);
        PlayerPrefs.SetInt("cubeSoundType", 1);
        PlayerPrefs.SetString("macroAlg3", "R2");
        PlayerPrefs.SetInt("viewReturn", 0);
        // Values written before LoadSettings reach both CubingSettings and the screen controls;
        // the sound type stored as 1 reads back as Standard_90s_Cube, and loading writes no
        // uiScale.
        CubingSettings.LoadSettings();
        Assert.False(CubingSettings.viewReturn || screen.viewReturn.isOn);
        Assert.Equal((7f, false, SoundList.CubeSoundType.Standard_90s_Cube, "R2"),
            (CubingSettings.turnSpeed, CubingSettings.timerEnabled, CubingSettings.cubeSoundType, CubingSettings.alg3));
        Assert.Equal((7f, false, 1, "R2"), (screen.turnSpeed.value, screen.timerEnabled.isOn, screen.cubeSoundType.value, screen.macroAlg3.text));
        Assert.Equal(-1, PlayerPrefs.GetFloat("uiScale", -1));

        // Changing a control saves that setting at once, and after a change uiScale is stored as
        // 1.
        screen.turnVolume.value = 0.25f;
        screen.inspectionTime.value = 8;
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("turnVolume", -1));
        Assert.Equal(8, PlayerPrefs.GetInt("inspectionTime", -1));
        screen.outerSliceTurns.isOn = false;
        Assert.Equal(0, PlayerPrefs.GetInt("outerSliceTurns", -1));
        Assert.Equal(1, PlayerPrefs.GetFloat("uiScale", -1));

        // The store is cleared and each setting touched here is set to a fixed value, so later
        // tests do not see this test's settings.
        PlayerPrefs.DeleteAll();
        CubingSettings.turnSpeed = 5;
        CubingSettings.timerEnabled = true;
        CubingSettings.cubeSoundType = SoundList.CubeSoundType.Crunchy;
        CubingSettings.alg3 = "L' U2 L U L' U L";
        CubingSettings.turnVolume = 1;
        CubingSettings.inspectionTime = 15;
        CubingSettings.viewReturn = true;
        CubingSettings.outerSliceTurns = true;
    }

    [Fact]
    public void DesktopIsNotMobile() {
        Assert.False(GlobalStuff.IsMobileRuntime());
    }
}
