/*
 * Drives the scene built by TestScene frame by frame and checks how the cube's orientation, the
 * idle demo, the camera and the shadow respond. Input is faked through Sinput axes, and screen
 * size, global state and view settings are set directly between frames. Settling is judged by the
 * angle to the nearest resting orientation.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The cube's view, the idle demo, the camera and the shadow.
/// </summary>
public class ViewTests {
    /// <summary>
    /// Smallest angle in degrees to any resting orientation. The 360 start exceeds any
    /// Quaternion.Angle result, so it is returned only when there are no rests.
    /// </summary>
    static float AngleToNearestRest(MagicCube cube) {
        float nearest = 360;
        foreach (Transform rest in cube.restingOrientations) {
            nearest = Math.Min(nearest, Quaternion.Angle(cube.transform.rotation, rest.rotation));
        }
        return nearest;
    }

    [Fact]
    public void MouseDragTurnsTheCubeAndTheSessionKeepsTheAngle() {
        MagicCube cube = TestScene.Start();
        Session.activeSession.viewDragging = true;
        Sinput.SetAxis("Look Horizontal", 5, false);
        for (int i = 0; i < 10; i++) {
            Engine.PlayFrame(Program.frameTime);
        }
        Sinput.SetAxis("Look Horizontal", 0, false);
        // An axis value of 5 held for ten frames is expected to give about 50 degrees, compared
        // after rounding to one decimal place.
        Assert.Equal(50, Quaternion.Angle(Quaternion.identity, cube.transform.rotation), 1);
        Assert.Equal(cube.cubeAngle, Session.activeSession.sessionData.cubeAngle);

        Session.activeSession.viewDragging = false;
        Program.PlayFrames(2);
        Assert.True(AngleToNearestRest(cube) < 0.5f);
        // Over 45 degrees rules out the cube snapping back to its starting orientation after the
        // 50-degree drag.
        Assert.True(Quaternion.Angle(Quaternion.identity, cube.transform.rotation) > 45);
    }

    [Fact]
    public void StickFlickSettlesOnARestingOrientation() {
        MagicCube cube = TestScene.Start();
        // Here a single frame at 0.5 is expected to reach the same 50 degrees that the mouse drag
        // took ten frames at 5 to reach.
        Sinput.SetAxis("Look Horizontal", 0.5f, true);
        Engine.PlayFrame(Program.frameTime);
        Sinput.SetAxis("Look Horizontal", 0, true);
        Assert.Equal(50, Quaternion.Angle(Quaternion.identity, cube.transform.rotation), 1);
        Program.PlayFrames(2);
        Sinput.SetAxis("Look Horizontal", 0, false);
        Assert.True(AngleToNearestRest(cube) < 0.5f);
    }

    [Fact]
    public void DemoModeSpins() {
        MagicCube cube = TestScene.Start(3, GlobalState.MainMenu);
        Program.PlayFrames(2);
        Assert.True(cube.demoMode);
        Assert.Equal(20, cube.cubeAngle.y, 0);
    }

    [Fact]
    public void DemoPlaysAfterThreeIdleSeconds() {
        foreach (GlobalState busy in new[] { GlobalState.CubeEdit, GlobalState.Cubing, GlobalState.SessionSelect }) {
            MagicCube held = TestScene.Start(3, busy);
            Program.PlayFrames(4);
            Assert.False(held.IsTurning());
        }
        MagicCube cube = TestScene.Start(3, GlobalState.MainMenu);
        UnityEngine.Object.FindObjectOfType<DemoCuber>().algorithms = new[] { "R  U WAIT " };
        // No turn has started at 2.8, and one has by 3.2, which brackets the three-second idle
        // delay.
        Program.PlayFrames(2.8f);
        Assert.False(cube.IsTurning());
        Program.PlayFrames(0.4f);
        Assert.True(cube.IsTurning());
        Program.PlayFrames(4);
        Assert.True(cube.IsTurning());
    }

    [Fact]
    public void CameraEasesToTheRestingViewScaledByCubeSize() {
        MagicCube cube = TestScene.Start(4);
        Transform camera = Camera.main.transform;
        Program.PlayFrames(6);
        Quaternion view = Quaternion.Euler(CubingSettings.restingViewAngle.x, CubingSettings.restingViewAngle.y, 0);
        // For size 4, the camera is expected 12 units back along the resting view direction.
        Assert.True((camera.position - view * new Vector3(0, 0, -12)).magnitude < 0.01f);
        Assert.True(Quaternion.Angle(view, camera.rotation) < 0.01f);

        // A portrait screen must push the camera farther out, and the settings screen must put it
        // at 16 units.
        Screen.width = 1080;
        Screen.height = 1920;
        Engine.PlayFrame(Program.frameTime);
        Assert.InRange(camera.position.magnitude, 12.01f, 13);
        GlobalStuff.state = GlobalState.SettingsScreen;
        Engine.PlayFrame(Program.frameTime);
        Assert.Equal(16, camera.position.magnitude, 3);
    }

    [Fact]
    public void FocusPutsTheWholeCubeInView() {
        MagicCube cube = TestScene.Start(3);
        CubingSettings.restingViewAngle = Vector2.zero;
        Engine.PlayFrame(Program.frameTime);
        CubingSettings.restingViewAngle = new Vector2(25, -30);
        Camera camera = Camera.main;
        camera.GetComponent<CubeCam>().FocusCameraOnGameObjectsPerfectly();
        float halfHeight = (float)Math.Tan(camera.fieldOfView / 2 * Mathf.Deg2Rad);
        for (int i = 0; i < 8; i++) {
            // Bits 0, 1 and 2 of i each pick -0.5 or 0.5 on one axis, scaled to the size-3 cube,
            // so i = 5 gives (1.5, -1.5, 1.5).
            Vector3 corner = new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f) * 3;
            Vector3 seen = camera.transform.InverseTransformPoint(corner);
            // Dividing by depth gives the tangent of the corner's view angle, which must stay
            // within half the field of view. The lower bound 0 also needs each corner in front of
            // the camera.
            Assert.InRange(Math.Abs(seen.y) / seen.z, 0, halfHeight);
            Assert.InRange(Math.Abs(seen.x) / seen.z, 0, halfHeight * camera.aspect);
        }
    }

    [Fact]
    public void ShadowFollowsOnlyASizeChange() {
        MagicCube cube = TestScene.Start(3);
        Transform shadow = UnityEngine.Object.FindObjectOfType<CubeShadow>().transform;
        // Expected values follow size as y = -0.83 * size and scale = 2 * size, so size 3 gives
        // -2.49 and 6, and size 5 gives -4.15 and 10.
        Assert.Equal(new Vector3(0, -2.49f, 0), shadow.position);
        Assert.Equal(Vector3.one * 6, shadow.localScale);
        shadow.position = Vector3.zero;
        // A moved shadow stays put, so it is placed by the rebuild after a size change, not every
        // frame.
        Engine.PlayFrame(Program.frameTime);
        Assert.Equal(Vector3.zero, shadow.position);

        cube.cubeTemplate.size = 5;
        TestScene.Rebuild(cube);
        Assert.Equal(new Vector3(0, -4.15f, 0), shadow.position);
        Assert.Equal(Vector3.one * 10, shadow.localScale);
    }
}
