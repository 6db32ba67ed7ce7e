using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System;
using fernEngine.utils;
using House_of_Spice.Screen;
using House_of_Spice.MyGamePad;

namespace House_of_Spice
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;
        public static Random random;
        public ScreenManager screenManager;

        public static int gameCurState;
        public static bool gameStateFirstTimeEnter;

        #region Game States
        // values of gameCurState, one for each screen
        public enum GameState
        {
            logoScreen = 1,
            pressStartScreen = 2,
            mainMenuScreen = 3,
            levelSelectScreen = 4,
            playerSelectScreen = 5,
            gamePlayScreen = 6,
            optionScreen = 7,
            creditScreen = 8,
        }

        // int constants the screens assign to gameCurState
        public static class gameType
        {
            public const int ScreenMenu = (int)GameState.mainMenuScreen;
        }
        #endregion

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferMultiSampling = true;
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredDepthStencilFormat = XNAUtils.SelectStencilMode();
            graphics.ApplyChanges();
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));    
            gameCurState = 1;
            gameStateFirstTimeEnter = true;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            random = new Random();
            screenManager = new ScreenManager(this);
            GamePadManager.InitData();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            screenManager.UnloadContent();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            screenManager.Update(gameTime);
            base.Update(gameTime);
            GamePadManager.SaveOldState();
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.White);
            base.Draw(gameTime);
            screenManager.Draw(gameTime);

            FernRenderState.SetDefault3D(GraphicsDevice);
        }
    }
}
