// Stand-in for XNA 3.1 (see README): Game, GameTime, GameComponent, services. Fixed 1/60 s step; no window.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        static readonly TimeSpan Step = TimeSpan.FromTicks(166667);
        TimeSpan total;
        bool initialized, exiting, disposed;

        public Game() { Content = new ContentManager(Services); }

        public GameComponentCollection Components { get; } = new GameComponentCollection();
        public GameServiceContainer Services { get; } = new GameServiceContainer();
        public ContentManager Content { get; set; }
        public GraphicsDevice GraphicsDevice => (Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService)?.GraphicsDevice;

        /// <summary>
        /// Each pass of the loop runs exactly one Update and one Draw. When behind, it runs frames
        /// back to back with no sleep, where XNA's fixed step would call Update again and skip
        /// Draw.
        /// </summary>
        public void Run()
        {
            GamePad.StartStdinPump();
            var clock = Stopwatch.StartNew();
            for (long frame = 1; !exiting; frame++)
            {
                Tick();
                TimeSpan wait = TimeSpan.FromTicks(frame * Step.Ticks) - clock.Elapsed;
                if (wait > TimeSpan.Zero) Thread.Sleep(wait);
            }
        }

        public void Tick()
        {
            if (!initialized)
            {
                initialized = true;
                // With no graphics service registered, a GraphicsDeviceManager is made here. XNA
                // fails at startup instead.
                object service = Services.GetService(typeof(IGraphicsDeviceService)) ?? new GraphicsDeviceManager(this);
                if (service is GraphicsDeviceManager manager && manager.GraphicsDevice == null) manager.ApplyChanges();
                Initialize();
            }
            GamePad.NextFrame();
            total += Step;
            // Real time is given the fixed game step, not time measured by the clock as in XNA.
            var gameTime = new GameTime(total, Step, total, Step);
            Update(gameTime);
            Draw(gameTime);
        }

        public void Exit() => exiting = true;

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            if (initialized) UnloadContent();
            Content.Unload();
        }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components) component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components) component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime) { }
    }

    public class GameTime
    {
        public GameTime() { }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime;
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get; }
        public TimeSpan ElapsedRealTime { get; }
        public TimeSpan TotalGameTime { get; }
        public TimeSpan ElapsedGameTime { get; }
    }

    public class GameComponent
    {
        public GameComponent(Game game) { Game = game; }

        public Game Game { get; }
        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public sealed class GameComponentCollection : Collection<GameComponent> { }

    public class GameServiceContainer : IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// Unlike XNA, nothing checks that the provider is an instance of the given type.
        /// </summary>
        public void AddService(Type type, object provider) => services.Add(type, provider);
        public object GetService(Type type) => services.TryGetValue(type, out object provider) ? provider : null;
    }
}
