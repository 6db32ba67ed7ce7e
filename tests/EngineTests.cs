using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using fernEngine.camera;
using fernEngine.MyEffect;
using fernEngine.partical.ms;
using fernEngine.partical.ms.system;
using fernEngine.physics;
using fernEngine.physics.skinnedModel;
using fernEngine.utils;
using House_of_Spice.GamePlay.Particle;
using OSDaia.ShareData.Particle;
using Xunit;

public class EngineTests
{
    /// <summary>
    /// GameTime arguments are total real, elapsed real, total game and elapsed game time. 166667
    /// ticks is 16.6667 ms, one frame at 60 Hz, with both totals left at zero.
    /// </summary>
    static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(166667), TimeSpan.Zero, TimeSpan.FromTicks(166667));

    /// <summary>
    /// The default root "EngineContent" holds the engine's test assets. Tests that use the game's
    /// own effects and textures pass "Content".
    /// </summary>
    static Game NewGame(string contentRoot = "EngineContent")
    {
        Game game = new Game();
        // No reference is kept; the manager is only constructed so the game has one before Tick.
        new GraphicsDeviceManager(game);
        game.Content.RootDirectory = contentRoot;
        game.Tick();
        return game;
    }

    /// <summary>
    /// Builds a GameTime whose elapsed real and game time are both the given seconds. One Update
    /// call on a particle system then advances it by exactly that much.
    /// </summary>
    static GameTime Elapsed(double seconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(seconds);
        return new GameTime(TimeSpan.Zero, t, TimeSpan.Zero, t);
    }

    #region Skinned ray-triangle collision

    // the triangle (-1,-1,0) (1,-1,0) (0,1,0) of EngineContent/Models/SkinnedTriangle, moved to x = 5
    class TriangleEnemy : FernAnimModel
    {
        /// <summary>
        /// Builds a skinned enemy around one triangle, using the same model for drawing and for
        /// collision.
        /// </summary>
        public TriangleEnemy(Game game) : base(game)
        {
            model = game.Content.Load<Model>("Models/SkinnedTriangle");
            collisModel = model;
            InitTotalBoundingSphere();
            SkinningData skinningData = (SkinningData)model.Tag;
            animationPlayer = new AnimationPlayer(skinningData);
            animationPlayer.StartClip(skinningData.AnimationClips["Take 001"]);
            // A zero-length update poses the bones at the clip's start before any ray test reads
            // them.
            animationPlayer.Update(TimeSpan.Zero, true, Matrix.Identity);
            world = Matrix.CreateTranslation(5, 0, 0);
        }

        public ModelMesh Mesh { get { return model.Meshes[0]; } }
    }

    [Fact]
    public void RayHitsSkinnedTriangle()
    {
        TriangleEnemy enemy = new TriangleEnemy(NewGame());
        float distance = 0;
        // The ray starts 10 units in front of the moved triangle's centre (5,0,0) and points along
        // -Z. It should hit the plane z = 0 after 10 units, which the next line checks to 3
        // decimals.
        Assert.True(enemy.ModelRayTriangleCollision(new Ray(new Vector3(5, 0, 10), Vector3.Forward), ref distance));
        Assert.Equal(10f, distance, 3);
    }

    [Fact]
    public void RayInsideSphereMissesTriangle()
    {
        TriangleEnemy enemy = new TriangleEnemy(NewGame());
        float distance = 0;
        bool notCollis = false;
        // In the triangle's own frame the ray passes (0.9, 0.9). At y = 0.9 the triangle only
        // spans x from -0.05 to 0.05, so no triangle is hit. The test expects false and notCollis
        // set to true.
        Assert.False(enemy.ModelRayTriangleCollision(new Ray(new Vector3(5.9f, 0.9f, 10), Vector3.Forward), ref distance, 100, ref notCollis));
        Assert.True(notCollis);
    }

    [Fact]
    public void TriangleBehindRayIsNoHit()
    {
        TriangleEnemy enemy = new TriangleEnemy(NewGame());
        float distance = 0;
        // The ray starts at z = -10 and runs further along -Z, so the triangle at z = 0 lies
        // behind its origin and must not count as a hit.
        Assert.False(enemy.MeshRayTriangleCollision(enemy.Mesh, new Ray(new Vector3(5, 0, -10), Vector3.Forward), ref distance));
    }

    #endregion

    #region XNAUtils

    [Fact]
    public void SphereTransformScalesRadiusAndMovesCentre()
    {
        Matrix transform = Matrix.CreateScale(2) * Matrix.CreateTranslation(1, 2, 3);
        BoundingSphere result = new BoundingSphere();
        // Scale 2 then translate: the centre (1,0,0) becomes (2,0,0) + (1,2,3) = (3,2,3), and the
        // radius 1.5 becomes 3.
        XNAUtils.TransformBoundingSphere2(new BoundingSphere(new Vector3(1, 0, 0), 1.5f), ref transform, ref result);
        Assert.Equal(new Vector3(3, 2, 3), result.Center);
        Assert.Equal(3f, result.Radius, 4);
    }

    [Fact]
    public void BoxTransformBoundsRotatedCorners()
    {
        // XNAUtils.Init is called before TransformBoundingBox, as the test requires.
        XNAUtils.Init();
        // A quarter turn about Y maps (x, y, z) to (z, y, -x). x in [0,1] becomes z in [-1,0], and
        // z in [0,3] becomes x in [0,3], which the translation shifts to [10,13]; y stays in
        // [0,2].
        BoundingBox box = XNAUtils.TransformBoundingBox(new BoundingBox(Vector3.Zero, new Vector3(1, 2, 3)),
            Matrix.CreateRotationY(MathHelper.PiOver2) * Matrix.CreateTranslation(10, 0, 0));
        Assert.Equal(10f, box.Min.X, 4); Assert.Equal(0f, box.Min.Y, 4); Assert.Equal(-1f, box.Min.Z, 4);
        Assert.Equal(13f, box.Max.X, 4); Assert.Equal(2f, box.Max.Y, 4); Assert.Equal(0f, box.Max.Z, 4);
    }

    #endregion

    #region AnimationPlayer local clips

    // one bone; keyframe i at i seconds moves the bone to x = i
    static AnimationPlayer FivePosePlayer()
    {
        // Five keyframes on bone 0 at 0 to 4 s, each translating the bone to x equal to its index,
        // inside a 5 s clip.
        List<Keyframe> keys = new List<Keyframe>();
        for (int i = 0; i < 5; i++)
            keys.Add(new Keyframe(0, TimeSpan.FromSeconds(i), Matrix.CreateTranslation(i, 0, 0)));
        AnimationClip clip = new AnimationClip(TimeSpan.FromSeconds(5), keys);
        // Identity bind pose and inverse bind pose and a single root bone (parent -1), so the skin
        // transform read back carries the keyframe's translation unchanged, as the tests expect.
        SkinningData data = new SkinningData(new Dictionary<string, AnimationClip> { { "Take 001", clip } },
            new List<Matrix> { Matrix.Identity }, new List<Matrix> { Matrix.Identity }, new List<int> { -1 });
        AnimationPlayer player = new AnimationPlayer(data);
        player.StartClip(clip);
        return player;
    }

    /// <summary>
    /// Advances the player by the given seconds relative to its current time, then returns bone 0's
    /// x. Consecutive calls therefore add up.
    /// </summary>
    static float BoneX(AnimationPlayer player, double seconds)
    {
        player.Update(TimeSpan.FromSeconds(seconds), true, Matrix.Identity);
        return player.GetSkinTransforms()[0].Translation.X;
    }

    [Fact]
    public void LoopingLocalClipWrapsInsideItsKeys()
    {
        AnimationPlayer player = FivePosePlayer();
        player.LoadLocalClip(1, 3, true);
        // The pose is that of the latest key at or before the current time, without blending. Time
        // 0 of the local clip shows key 1, and 1.5 s later in the clip still shows key 1.
        Assert.Equal(1f, BoneX(player, 0));
        Assert.Equal(2f, BoneX(player, 1));
        Assert.Equal(3f, BoneX(player, 1));
        Assert.Equal(1f, BoneX(player, 0.5));   // 3.5 s wraps to 1.5 s: key 4 never plays
        Assert.Equal(2f, BoneX(player, 1));
    }

    [Fact]
    public void HoldingLocalClipKeepsItsLastPose()
    {
        AnimationPlayer player = FivePosePlayer();
        player.LoadLocalClip(1, 3, false);
        // Ten seconds past the start still shows key 3, and further time keeps it there instead of
        // wrapping.
        Assert.Equal(3f, BoneX(player, 10));
        Assert.Equal(3f, BoneX(player, 1));
    }

    #endregion

    #region Particles

    class TestParticles : ParticleSystem
    {
        readonly int max;
        /// <summary>
        /// max must be assigned before Initialize, because Initialize calls InitializeSettings,
        /// which reads it.
        /// </summary>
        public TestParticles(int max) { this.max = max; Initialize(); }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.MaxParticles = max;
            settings.Duration = TimeSpan.FromSeconds(1);
            settings.DurationRandomness = 1;
        }
    }

    [Fact]
    public void ParticlesExpireAfterTheirLifetime()
    {
        TestParticles system = new TestParticles(3);
        system.AddParticle(Vector3.Zero, Vector3.Zero);
        system.AddParticle(Vector3.One, Vector3.Zero);
        // Both particles are younger than the 1 s Duration, so both are still counted.
        system.Update(Elapsed(0.9));
        Assert.Equal(2, system.ActiveParticleCount);
        system.Update(Elapsed(1.2));              // past Duration * (1 + DurationRandomness)
        Assert.Equal(0, system.ActiveParticleCount);
    }

    [Fact]
    public void FullSystemTakesNoMore()
    {
        TestParticles system = new TestParticles(3);
        for (int i = 0; i < 5; i++)
            system.AddParticle(Vector3.Zero, Vector3.Zero);
        // Five adds into a system sized for three leave the active count at its maximum.
        Assert.Equal(3, system.ActiveParticleCount);
    }

    [Fact]
    public void EmitterAddsParticlesAtItsRate()
    {
        TestParticles system = new TestParticles(10);
        Vector3 position = Vector3.Zero;
        // Emits 2 particles per second. The position is moved one unit each frame and passed by
        // ref, so the emitter sees a moving source.
        ParticleEmitter emitter = new ParticleEmitter(system, 2, position);
        for (int i = 0; i < 140; i++)               // 2.33 s at 2 per second
        {
            position.X += 1;
            emitter.Update(frame, ref position);
        }
        // 140 frames of 16.6667 ms each make 2.333 s of emission.
        Assert.Equal(4, system.ActiveParticleCount);
    }

    [Fact]
    public void LiveParticlesGoToTheDeviceAsPointSprites()
    {
        Game game = NewGame("Content");
        // Uses the game's "Content" root, so the real smoke texture and particle effect are
        // loaded.
        CustomEffect01 smoke = new CustomEffect01(game, game.Content, new ParticleData { texture = "smoke", max = 4, duration = 1 });
        smoke.SetCamera(Matrix.Identity, Matrix.Identity);
        smoke.Draw(frame);
        // With no live particles, Draw sets no vertex declaration on the device.
        Assert.Null(game.GraphicsDevice.VertexDeclaration);          // nothing alive, nothing drawn
        smoke.AddParticle(Vector3.Zero, Vector3.Up);
        smoke.Draw(frame);                                          // the stand-in refuses a draw without a declaration
        Assert.NotNull(game.GraphicsDevice.VertexDeclaration);
        // The test expects point sprites to be switched off again once Draw returns.
        Assert.False(game.GraphicsDevice.RenderState.PointSpriteEnable);
    }

    #endregion

    #region Glow and debug text, through the game's content

    [Fact]
    public void GlowCombinesTheBlurIntoItsOwnTarget()
    {
        Game game = NewGame("Content");
        GraphicsDevice device = game.GraphicsDevice;
        int width = device.PresentationParameters.BackBufferWidth, height = device.PresentationParameters.BackBufferHeight;
        // The viewport is set to half the back buffer before the glow is created, and the glow's
        // targets take that size.
        device.Viewport = new Viewport { Width = width / 2, Height = height / 2, MaxDepth = 1 };   // glow targets at half size
        GlowEffect glow = new GlowEffect(game);
        glow.Initialize();
        glow.LoadContent(game.Content);
        ResolveTexture2D scene = new ResolveTexture2D(device, width, height, 1, SurfaceFormat.Color);
        RenderTarget2D blurred = new RenderTarget2D(device, width / 2, height / 2, 1, SurfaceFormat.Color);

        // Combines the scene with the blurred target, using a glow factor of 2.
        Texture2D result = glow.GenGlowResult(new SpriteBatch(device), 2, scene, blurred);

        Assert.NotSame(scene, result);
        Assert.NotSame(blurred.GetTexture(), result);
        Assert.Equal(width / 2, result.Width);
        // The factor passed to GenGlowResult reaches the Combine effect's glowFactor parameter.
        Assert.Equal(2f, game.Content.Load<Effect>("Effect/Combine").Parameters["glowFactor"].GetValueSingle());
        // The blurred texture is left bound to texture slot 1 after combining.
        Assert.Same(blurred.GetTexture(), device.Textures[1]);
        Assert.Equal(width, device.Viewport.Width);                 // back on the back buffer
    }

    [Fact]
    public void DebugMessageDrawsEveryAddedLine()
    {
        Game game = NewGame("Content");
        DebugMessage debug = new DebugMessage(game.Content, new SpriteBatch(game.GraphicsDevice), game.GraphicsDevice);
        // message is static and shared with every other user, so it is cleared first. The expected
        // string below shows that each Add appends its text and a newline, and that adding to null
        // starts from empty.
        DebugMessage.message = null;
        DebugMessage.Add("enemies 3");
        DebugMessage.Add("shots 12");
        Assert.Equal("enemies 3\nshots 12\n", DebugMessage.message);
        debug.DrawMessage();
        // A second draw checks that the first left its sprite batch ended, so a new Begin does not
        // fail.
        debug.DrawMessage();                                        // its Begin and End pair up
    }

    #endregion

    [Fact]
    public void BlurWeightsSumToOne()
    {
        Game game = NewGame();
        BloomEffect bloom = new BloomEffect(game);
        bloom.LoadContent(game.Content);
        // Sets the horizontal pass for a 640-pixel-wide target. The 15 weights read back should
        // sum to 1, so the blur neither brightens nor darkens.
        bloom.SetBlurEffectParameters(1f / 640, 0);
        float[] weights = bloom.gaussianBlurEffect.Parameters["SampleWeights"].GetValueSingleArray(15);
        float sum = 0;
        foreach (float w in weights)
            sum += w;
        Assert.Equal(1f, sum, 4);
    }

    class LookCamera : Camera
    {
        /// <summary>
        /// Fills the camera's fields directly, then lets UpdateCameraSight derive its sight from
        /// them. A 45° field of view, near plane 1 and far plane 1000.
        /// </summary>
        public LookCamera(Game game, Vector3 position, Vector3 forward)
        {
            cameraPosition = position;
            view = Matrix.CreateLookAt(position, position + forward, Vector3.Up);
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, game.GraphicsDevice.Viewport.AspectRatio, 1, 1000);
            UpdateCameraSight();
        }
    }

    [Fact]
    public void PickRayThroughScreenCentreRunsForward()
    {
        Game game = NewGame();
        Vector3 forward = Vector3.Normalize(new Vector3(1, -0.5f, -2));
        LookCamera camera = new LookCamera(game, new Vector3(10, 20, 30), forward);
        Viewport viewport = game.GraphicsDevice.Viewport;
        Vector2 cursor = new Vector2(viewport.Width / 2f, viewport.Height / 2f);
        Ray ray = new Ray();
        Vector3 near = Vector3.Zero, far = Vector3.Zero;
        CameraHelper.GetRayPointInModel(game.GraphicsDevice, camera, ref ray, ref near, ref far, ref cursor);
        // A dot product above 0.9999 between unit vectors means the angles differ by less than
        // about 0.81°.
        Assert.True(Vector3.Dot(ray.Direction, forward) > 0.9999f);
        // Unprojecting the screen centre onto the near plane at distance 1 puts the ray's origin
        // about 1 unit ahead of the camera, inside the 1.5 tolerance.
        Assert.True(Vector3.Distance(ray.Position, camera.cameraPosition) < 1.5f);
    }
}
