/*
 * Runs the camera and rendering code without a player: a scripted flying-camera path, the water
 * plane's mirrored reflection view, the camera's view frustum and instanced shadow drawing. Each
 * test builds its own inputs, such as waypoint lists, a temporary content folder with a minimal
 * model, or a Game with a GraphicsDeviceManager. It then reads the resulting public state back.
 * Update calls all take the shared 16 ms frame, so elapsed time is counted in frames.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using House_of_Spice.cam;
using House_of_Spice.GamePlay;
using House_of_Spice.GamePlay.Data;
using House_of_Spice.GamePlay.Level;
using Microsoft.Xna.Framework.Graphics;
using OSDaia;
using OSDaia.ShareData.Level;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Elapsed time is 16 ms per call, so 30 updates cover 480 ms and 70 cover 1120 ms.
    /// </summary>
    static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16), TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

    /// <summary>
    /// Each waypoint sits at height 0 and aims 10 units toward -z, so the expected camera direction
    /// is always Vector3.Forward; time and type describe the stretch that ends at this point.
    /// </summary>
    static FlyingCamData Point(float x, float z, float time, MovingCamType type)
    {
        return new FlyingCamData { position = new Vector3(x, 0, z), target = new Vector3(x, 0, z - 10), time = time, movingCamType = type };
    }

    /// <summary>
    /// The check is strict Euclidean distance under the tolerance, and the failure message shows
    /// both vectors.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void CameraPathFollowsLinearAndSmoothStretches()
    {
        // The static collector must be set before the editor is built, because totalTime is
        // checked right after construction as the sum 0 + 960 + 320 + 640.
        DataManager.flyingCamDataCollector = new FlyingCamDataCollector
        {
            flyingCamList = new[]
            {
                Point(0, 0, 0, MovingCamType.linear),
                Point(100, 0, 960, MovingCamType.linear),
                Point(100, -100, 320, MovingCamType.smooth),
                Point(100, -200, 640, MovingCamType.linear),
            }
        };
        myCamera camera = new myCamera(null, Vector3.Zero, Vector3.Forward, Vector3.Up);
        FlyingCamEditor editor = new FlyingCamEditor(null, camera);
        Assert.Equal(1920f, FlyingCamEditor.totalTime);

        for (int i = 0; i < 30; i++) editor.Update(frame);      // 480 ms: half of the linear stretch
        AssertNear(new Vector3(50, 0, 0), camera.cameraPosition);
        AssertNear(Vector3.Forward, camera.GetCameraDirection);
        // 100000f / 960 is 100 units per 960 ms expressed per second, about 104.17.
        AssertNear(new Vector3(100000f / 960, 0, 0), camera.camVelocity, 1e-2f);   // 100 units in 960 ms

        // This is 960 ms of the linear stretch plus 160 of the 320 ms smooth one. With the four
        // waypoints as p0..p3, (112.5, 0, -56.25) - (6.25, 0, -12.5) gives (106.25, 0, -43.75).
        for (int i = 0; i < 40; i++) editor.Update(frame);      // 1120 ms: half of the smooth stretch
        // Catmull-Rom at 0.5: 0.5625 (p1 + p2) - 0.0625 (p0 + p3)
        AssertNear(new Vector3(106.25f, 0, -43.75f), camera.cameraPosition);

        // Restart is expected to put the camera back on the first waypoint at once.
        editor.Restart();
        AssertNear(Vector3.Zero, camera.cameraPosition);
    }

    [Fact]
    public void ReflectionCameraIsMirroredInTheWaterPlane()
    {
        // A unique temporary content root holds one water model with a single identity root bone
        // and no meshes.
        string root = Path.Combine(Path.GetTempPath(), "hos-water-" + Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(root, "Models", "Level", "Water"));
        File.WriteAllText(Path.Combine(root, "Models", "Level", "Water", "water.xml"),
            "<XnaContent><Asset Type=\"Microsoft.Xna.Framework.Graphics.Model\"><Bones><Item><Name>root</Name><Parent>-1</Parent>" +
            "<Transform>1 0 0 0 0 1 0 0 0 0 1 0 0 0 0 1</Transform></Item></Bones><Meshes></Meshes></Asset></XnaContent>");
        // Applying the device manager creates a graphics device, and the content root points at
        // the temporary folder so the water model loads from there.
        Game game = new Game();
        new GraphicsDeviceManager(game).ApplyChanges();
        game.Content.RootDirectory = root;

        FernWater water = new FernWater(game, null, new WaterEffectData { waterHeight = 10, waterSize = 100 });
        myCamera camera = new myCamera(game, new Vector3(5, 30, 20), new Vector3(5, 0, 0), Vector3.Up);
        camera.CreateProjection(1000);
        // Mirroring in y = 10 maps the eye (5, 30, 20) to (5, 2*10 - 30, 20) = (5, -10, 20) and
        // the target (5, 0, 0) to (5, 20, 0).
        water.Update(camera, frame);

        // the reflection camera sits at the eye mirrored in y = 10 and looks at the mirrored target
        AssertNear(new Vector3(5, -10, 20), Matrix.Invert(water.reflectionViewMatrix).Translation);
        // In view space the mirrored target must lie straight ahead on the -z axis.
        Vector3 target = Vector3.Transform(new Vector3(5, 20, 0), water.reflectionViewMatrix);
        AssertNear(new Vector3(0, 0, -target.Length()), target);
        // waterBf is expected to hold the mirrored target but not the real one.
        Assert.Equal(ContainmentType.Contains, water.waterBf.Contains(new Vector3(5, 20, 0)));
        Assert.Equal(ContainmentType.Disjoint, water.waterBf.Contains(new Vector3(5, 0, 0)));
        Directory.Delete(root, true);
    }

    [Fact]
    public void CameraFrustumHoldsPointsInFrontOnly()
    {
        myCamera camera = new myCamera(null, new Vector3(0, 10, 0), new Vector3(0, 10, -100), Vector3.Up);
        camera.CreateProjection(500);
        Assert.Equal(ContainmentType.Contains, camera.cameraSight.Contains(new Vector3(0, 10, -50)));
        Assert.Equal(ContainmentType.Disjoint, camera.cameraSight.Contains(new Vector3(0, 10, 50)));
        AssertNear(Vector3.Forward, camera.GetCameraDirection);
        AssertNear(Vector3.Up, camera.GetCameraUp);
    }

    [Fact]
    public void InstancedShadowsAreCastFromTheLight()
    {
        // Unlike the water test, this one loads real content from the Content folder.
        Game game = new Game();
        new GraphicsDeviceManager(game).ApplyChanges();
        game.Content.RootDirectory = "Content";
        InstancedModel palms = game.Content.Load<InstancedModel>("Models/Level/Env/Instance/palm01-i");
        palms.Initialize(game.GraphicsDevice);
        // The light looks straight down, so Forward serves as its up vector; Up would be parallel
        // to the view direction and give a degenerate matrix.
        Matrix light = Matrix.CreateLookAt(new Vector3(0, 100, 0), Vector3.Zero, Vector3.Forward);
        // With the last argument true, the first mesh's effect is expected to switch to the
        // ShadowMap technique and take the light matrix unchanged.
        palms.DrawInstances(new[] { Matrix.Identity }, light, true);
        Effect effect = palms.model.Meshes[0].Effects[0];
        Assert.Equal("ShadowMap", effect.CurrentTechnique.Name);
        Assert.Equal(light, effect.Parameters["LightViewProj"].GetValueMatrix());
    }
}
