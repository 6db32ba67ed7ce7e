/*
 * Keeps a fixed-size array of CPU particles and draws the live ones as point sprites through a
 * shared effect. A subclass fills the settings in InitializeSettings, which Initialize calls
 * before sizing the array, so Initialize must come before LoadContent, which loads the texture
 * named there. AddParticle appends at index activeCount with randomised velocity, colour,
 * lifetime, spin and size. Update advances the system clock and drops expired particles. Draw
 * hands the clock and settings to the effect; stored positions are never moved on the CPU.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace fernEngine.partical.ms.system
{
    /// <summary>
    /// Particles kept on the CPU: at most MaxParticles alive, each retired after its lifetime.
    /// The effect "Effect/ParticleEffect" gets the settings and the camera when drawn.
    /// </summary>
    public abstract class ParticleSystem
    {
        protected Game game;
        protected ContentManager content;

        ParticleSettings settings = new ParticleSettings();
        Effect particleEffect;
        Texture2D texture;
        VertexDeclaration vertexDeclaration;

        #region Particles

        /// <summary>
        /// Field order matters: the struct goes to the device as it is, and VertexElements gives
        /// each field's byte offset, 48 bytes per particle in all.
        /// </summary>
        struct Particle
        {
            public Vector3 Position;
            public Vector3 Velocity;
            public Color Color;
            public float Time;          // birth, seconds of the system's clock
            public float Lifetime;      // seconds
            public float RotateSpeed;
            public float StartSize;
            public float EndSize;

            // the particle is its own vertex: (Time, Lifetime) and (RotateSpeed, StartSize, EndSize) as texture coordinates
            public static readonly VertexElement[] VertexElements =
            {
                new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
                new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
                new VertexElement(0, 24, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
                new VertexElement(0, 28, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
                new VertexElement(0, 36, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1),
            };
        }

        /// <summary>
        /// Slots 0 to activeCount-1 hold the live particles; the rest are spare.
        /// </summary>
        Particle[] particles;
        int activeCount;
        float currentTime;

        /// <summary>
        /// A single generator is shared by every particle system, since the field is static.
        /// </summary>
        static Random random = new Random();

        public int ActiveParticleCount
        {
            get { return activeCount; }
        }

        #endregion

        #region Initialization

        public void Initialize()
        {
            InitializeSettings(settings);
            // Capacity is fixed here; a later change to MaxParticles has no effect until
            // Initialize runs again.
            particles = new Particle[settings.MaxParticles];
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        public void LoadContent()
        {
            particleEffect = content.Load<Effect>("Effect/ParticleEffect");
            texture = content.Load<Texture2D>(settings.TextureName);
            vertexDeclaration = new VertexDeclaration(game.GraphicsDevice, Particle.VertexElements);
        }

        #endregion

        #region Update

        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            // When the array is full, the new particle is dropped rather than replacing an old
            // one.
            if (activeCount >= particles.Length)
                return;

            // emitter's velocity plus a random horizontal and vertical push
            float horizontalAngle = (float)random.NextDouble() * MathHelper.TwoPi;
            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            // Only the emitter's velocity is scaled; the random push added after it is not.
            velocity *= settings.EmitterVelocitySensitivity;
            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            Particle particle = new Particle();
            particle.Position = position;
            particle.Velocity = velocity;
            particle.Color = Color.Lerp(settings.MinColor, settings.MaxColor, (float)random.NextDouble());
            // This is the birth time on the system clock; Update subtracts it from currentTime to
            // get the particle's age for the expiry test.
            particle.Time = currentTime;
            // Example: Duration 2 s, DurationRandomness 0.5 and a random 0.4 give 2 * (1 + 0.5 *
            // 0.4) = 2.4 s.
            particle.Lifetime = (float)settings.Duration.TotalSeconds * (1 + settings.DurationRandomness * (float)random.NextDouble());
            particle.RotateSpeed = MathHelper.Lerp(settings.MinRotateSpeed, settings.MaxRotateSpeed, (float)random.NextDouble());
            particle.StartSize = MathHelper.Lerp(settings.MinStartSize, settings.MaxStartSize, (float)random.NextDouble());
            particle.EndSize = MathHelper.Lerp(settings.MinEndSize, settings.MaxEndSize, (float)random.NextDouble());
            particles[activeCount++] = particle;
        }

        // advance the clock and retire the particles past their lifetime
        public void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            int i = 0;
            while (i < activeCount)
            {
                // Removal swaps the last live particle into slot i and shrinks the count, so order
                // is not kept. i stays put so the moved particle is tested too. Example: with
                // three live and slot 0 expired, slot 0 gets slot 2's particle, the count becomes
                // 2, and slot 0 is checked again.
                if (currentTime - particles[i].Time > particles[i].Lifetime)
                    particles[i] = particles[--activeCount];
                else
                    i++;
            }
        }

        #endregion

        #region Draw

        public void SetCamera(Matrix view, Matrix projection)
        {
            particleEffect.Parameters["View"].SetValue(view);
            particleEffect.Parameters["Projection"].SetValue(projection);
        }

        // the effect is shared through the content manager: set all of it each draw
        public void Draw(GameTime gameTime)
        {
            EffectParameterCollection parameters = particleEffect.Parameters;
            // Parameters are set before the empty check, so the effect holds this system's values
            // even when nothing is drawn.
            parameters["ViewportHeight"].SetValue((float)game.GraphicsDevice.Viewport.Height);
            parameters["CurrentTime"].SetValue(currentTime);
            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            parameters["Texture"].SetValue(texture);

            if (activeCount == 0)
                return;

            // the live particles go to the device as point sprites
            GraphicsDevice device = game.GraphicsDevice;
            device.VertexDeclaration = vertexDeclaration;
            device.RenderState.PointSpriteEnable = true;

            particleEffect.Begin();
            foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // Each live particle is one point, so the primitive count for the point list
                // equals activeCount.
                device.DrawUserPrimitives(PrimitiveType.PointList, particles, 0, activeCount);
                pass.End();
            }
            particleEffect.End();

            // Point sprites are switched off again so later draws see the usual state.
            device.RenderState.PointSpriteEnable = false;
        }

        #endregion
    }
}
