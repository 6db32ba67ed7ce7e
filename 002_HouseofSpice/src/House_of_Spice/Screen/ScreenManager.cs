/*
 * Owns every menu and gameplay screen and forwards Update and Draw to the one selected by
 * Game1.gameCurState, an int compared against the GameState values. It also runs the audio manager
 * on its own thread. Each Update stores the frame's GameTime and signals an event that wakes that
 * thread for one audio update. Static position, source and origin values let any screen draw a
 * sprite region through DrawCommonSprite. UnloadContent releases the gameplay screen and then
 * tears the audio thread down.
 */
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace House_of_Spice.Screen
{
    public class ScreenManager
    {
        protected Game game;

        /// <summary>
        /// StorageManager reads this to choose which signed-in gamer's save files to use.
        /// </summary>
        static public PlayerIndex pressStartPlayer; // player ID that press start

        // all game screen
        protected PressStartScreen pressStartScreen;
        protected LogoScreen logoScreen;
        protected MainMenuScreen mainMenuScreen;
        protected CreditScreen creditScreen;
        protected OptionScreen optionScreen;
        protected LevelSelectScreen levelScreen;
        protected PlayerSelectScreen playerSelectScreen;

        public GamePlayScreen gamePlayScreen;

        /// <summary>
        /// Shared by every DrawCommonSprite call, so they hold the values of the last call;
        /// screenColor is opaque white, so sprites draw untinted.
        /// </summary>
        public static Color screenColor;
        public static Vector2 screenPos;
        public static Vector2 screenOrigin;
        public static Rectangle screenRec;

        static public Sound.AudioManager audioManager;

        private Thread audioThread;
        private AutoResetEvent audioUpdateStart;
        private AutoResetEvent audioUpdateStop;
        private GameTime gamePlayGameTime;

        private bool _stopThreads;

        public ScreenManager(Game game)
        {
            this.game = game;

            InitData();
        }

        protected void InitData()
        {
            // Stored in a static field, so every screen reaches the same audio manager through
            // ScreenManager.
            audioManager = new Sound.AudioManager(game);

            logoScreen = new LogoScreen(game);
            pressStartScreen = new PressStartScreen(game);
            mainMenuScreen = new MainMenuScreen(game);
            creditScreen = new CreditScreen(game);
            optionScreen = new OptionScreen(game);
            levelScreen = new LevelSelectScreen(game);
            playerSelectScreen = new PlayerSelectScreen(game);
            gamePlayScreen = new GamePlayScreen(game);

            screenColor = new Color(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
            screenPos = Vector2.Zero;
            screenOrigin = Vector2.Zero;
            screenRec = Rectangle.Empty;

            _stopThreads = false;
            // An AutoResetEvent releases one wait per Set and then resets, so several Sets before
            // the thread wakes still produce only one audio update.
            audioUpdateStart = new AutoResetEvent(false);
            audioUpdateStop = new AutoResetEvent(false);
            // The thread starts now but blocks on the start event until the first Update signals
            // it.
            audioThread = new Thread(UpdateAudio);
            audioThread.Start();
        }

        public void Update(GameTime gameTime)
        {
            // The time must be stored before Set, because the audio thread reads this field as
            // soon as it wakes.
            gamePlayGameTime = gameTime;
            audioUpdateStart.Set();
            // A state that matches no case updates nothing this frame.
            switch (Game1.gameCurState)
            {
                case (int)Game1.GameState.logoScreen:
                    logoScreen.Update(gameTime); 
                    break;
                case (int)Game1.GameState.pressStartScreen:
                    pressStartScreen.Update(gameTime); 
                    break;
                case (int)Game1.GameState.mainMenuScreen:
                    mainMenuScreen.Update(gameTime);               
                    break;
                case (int)Game1.GameState.levelSelectScreen:
                    levelScreen.Update(gameTime);                 
                    break;
                case (int)Game1.GameState.playerSelectScreen:
                   playerSelectScreen.Update(gameTime);            
                    break;
                case (int)Game1.GameState.gamePlayScreen:
                    gamePlayScreen.Update(gameTime); 
                    break;
                case (int)Game1.GameState.optionScreen:
                    optionScreen.Update(gameTime);
                    break;
                case (int)Game1.GameState.creditScreen:
                    creditScreen.Update(gameTime); 
                    break;
            }
        }

        void UpdateAudio()
        {
            // Pins the audio loop to hardware thread 5 through SetProcessorAffinity.
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 5 });

            while (!_stopThreads)
            {
                // Blocks until Update signals, then runs one audio update with the most recently
                // stored GameTime.
                audioUpdateStart.WaitOne();
                audioManager.Update(gamePlayGameTime);
            }

        }

        public void UnloadContent()
        {
            // Gameplay content is released first; then the event handles are closed and the audio
            // thread is aborted.
            gamePlayScreen.UnloadContent();

            #region kill thread
            if (audioThread != null)
            {
                audioUpdateStart.Close();
                audioUpdateStop.Close();
                audioThread.Abort();
            }
            #endregion
        }

        /// <summary>
        /// Draws the source rectangle (recX, recY, recWidth, recHight) of texture at (posX, posY),
        /// rotated by rot about (oriX, oriY) and scaled uniformly, at layer depth 1.
        /// </summary>
        static public void DrawCommonSprite(SpriteBatch sprite, Texture2D texture, float posX, float posY, int recX, int recY, int recWidth, int recHight,
                                          float oriX, float oriY, float scale, float rot)
        {
            screenPos.X = posX;
            screenPos.Y = posY;

            screenRec.X = recX;
            screenRec.Y = recY;
            screenRec.Width = recWidth;
            screenRec.Height = recHight;

            screenOrigin.X = oriX;
            screenOrigin.Y = oriY;

            sprite.Draw(texture, screenPos, screenRec, screenColor,
                                    rot, screenOrigin, scale, SpriteEffects.None, 1);
        }

        public void Draw(GameTime gameTime)
        {
            // Uses the same state switch as Update, so only the active screen draws.
            switch (Game1.gameCurState)
            {
                case (int)Game1.GameState.logoScreen:
                    logoScreen.Draw(gameTime);
                    break;
                case (int)Game1.GameState.pressStartScreen:
                    pressStartScreen.Draw(gameTime);
                    break;
                case (int)Game1.GameState.mainMenuScreen:
                    mainMenuScreen.Draw(gameTime);
                    break;
                case (int)Game1.GameState.levelSelectScreen:
                    levelScreen.Draw(gameTime);
                    break;
                case (int)Game1.GameState.playerSelectScreen:
                    playerSelectScreen.Draw(gameTime);
                    break;
                case (int)Game1.GameState.gamePlayScreen:
                    gamePlayScreen.Draw(gameTime);
                    break;
                case (int)Game1.GameState.optionScreen:
                    optionScreen.Draw(gameTime);
                    break;
                case (int)Game1.GameState.creditScreen:
                    creditScreen.Draw(gameTime);
                    break;
            }
        }
    }
}
