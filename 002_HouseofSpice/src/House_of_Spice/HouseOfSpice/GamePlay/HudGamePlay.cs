/*
 * Keeps and draws the in-game HUD: score, left and right ammunition, lives, a red hit overlay and
 * a pulsing reload prompt. Much of its state is static, so gameplay code can change it without an
 * instance: AddPoint raises the score, setting isHit costs a life, and setting leftReload or
 * rightReload starts a refill animation. Update turns those flags into timed effects, marks the
 * stage clear one second after the camera path's total time, and switches to game over when lives
 * reach zero. Draw renders everything with Game1's shared SpriteBatch. SaveTotalScore and
 * IsNewHiScore compare the score with the stored best for the level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using House_of_Spice.Storage;
using Microsoft.Xna.Framework.Media;
using House_of_Spice.Screen;



namespace House_of_Spice.GamePlay
{
    public class HudGamePlay
    {
        //===============Score
        static int totalScore = 0;
        /// <summary>
        /// Draw scale of the score digits. AddPoint sets it to 1.0 and Draw shrinks it by 0.02 per
        /// frame back to 0.7, so each gain briefly enlarges the score for about 15 frames.
        /// </summary>
        static float singleNumScale = 0;
        Vector2 gameScorePos = new Vector2(1150, 80);
        //===============Pause Menu
        Rectangle rectangleRec = new Rectangle(1412, 116, 292, 84);
        /// <summary>
        /// Source rectangles of the bullet icon in the menu texture. Update shortens the heights of
        /// BulletRec and BulletRightRec during a reload, and BulletBaseRec keeps the full 199-pixel
        /// height they grow back to.
        /// </summary>
        Rectangle BulletRec = new Rectangle(106, 48, 120, 199);
        Rectangle BulletRightRec = new Rectangle(106, 48, 120, 199);
        Rectangle BulletBaseRec = new Rectangle(106, 48, 120, 199);
        /// <summary>
        /// Scale of the reload prompt, which menuscaleAdd bounces between 0.5 and 0.65 while a gun
        /// is empty.
        /// </summary>
        float menuScale;
        float menuscaleAdd;
        Vector2 leftReloadPos = new Vector2(200, 630);
        Vector2 origRectanglePos = new Vector2(146, 42);

        Vector2 LeftBullPos = new Vector2(110, 615);
        /// <summary>
        /// Remaining left-gun rounds. Draw shows one icon per full 10 rounds, and shows the reload
        /// prompt when the count is exactly 0.
        /// </summary>
        public static int LeftBullet = 60;

        Vector2 rightReloadPos = new Vector2(1085, 630);
        Vector2 RightBullPos = new Vector2(1170, 615);
        public static int rightBullet = 60;
        /// <summary>
        /// Remaining lives. Restart sets 5 or 6 depending on the level, and each hit lowers it by
        /// one but never below 0.
        /// </summary>
        public static int life = 5;
        Vector2 lifePos = new Vector2(90, 60);
        /// <summary>
        /// Source rectangle of the life icon, picked by level in the constructor; for a LevelID
        /// outside 0 to 3 it stays empty.
        /// </summary>
        Rectangle leftRec = Rectangle.Empty;
        Vector2 origVec = Vector2.Zero;
        /// <summary>
        /// Loop counter shared by the three icon loops in Draw.
        /// </summary>
        int i = 0;
        /// <summary>
        /// Tint of the full-screen blood overlay. Only its alpha changes: it is set to 255 on a hit
        /// and faded in Update.
        /// </summary>
        Color bloodColor = new Color(255, 255, 255, 255);
        Rectangle bloodRec = new Rectangle(0, 0, 1280, 720);
        /// <summary>
        /// Set by other code when the player is hit. Update clears it only when the overlay fade
        /// ends, so hits during the fade are not counted.
        /// </summary>
        public static bool isHit;
        bool isHurt;
        Game game;
        ContentManager gamePlayContent;
        Texture2D textMenu, bloodText;
        NumberManager numberManager;
        /// <summary>
        /// Milliseconds since Restart, compared with FlyingCamEditor.totalTime to end the stage.
        /// </summary>
        int timeCout = 0;

        //=============Reload
        public static bool leftReload = false;
        /// <summary>
        /// Set by other code to request a reload. Update clears each flag when its refill animation
        /// finishes.
        /// </summary>
        public static bool rightReload = false;

        /// <summary>
        /// True while a refill animation runs, so a request that is already being served does not
        /// restart it.
        /// </summary>
        bool leftReloading = false;
        bool rightReloading = false;
        /// <summary>
        /// Pixels still missing from the bullet icons. It is 199 when a reload starts and drops by
        /// 3 per frame.
        /// </summary>
        int leftBulletHeight;

        int rightBulletHeight;
        /// <summary>
        /// Loads the HUD textures, picks the life icon for the current level and clears reload and
        /// score state before Restart sets lives and ammo. The game must be a Game1 so its
        /// SpriteBatch can be used.
        /// </summary>
        public HudGamePlay(Game game, ContentManager gamePlayContent)
        {
            this.game = game;
            this.gamePlayContent = gamePlayContent;
            textMenu = gamePlayContent.Load<Texture2D>(@"HUD\text_menu icon2");
            bloodText = gamePlayContent.Load<Texture2D>(@"HUD\Blood");
            numberManager = new NumberManager(gamePlayContent, ((Game1)game).spriteBatch);

            isHit = false;

            if (GamePlayManager.LevelID == 0)
            {
                leftRec = new Rectangle(1207, 9, 144, 272);
            }
            else if (GamePlayManager.LevelID == 3)
            {
                leftRec = new Rectangle(924, 8, 141, 269);
            }
            else if (GamePlayManager.LevelID == 1)
            {
                leftRec = new Rectangle(361, 11, 137, 268);
            }
            else if (GamePlayManager.LevelID == 2)
            {
                leftRec = new Rectangle(641, 10, 141, 268);
            }

            leftReload = false;
            rightReload = false;
            leftReloading = false;
            rightReloading = false;

            leftBulletHeight = 0;
            rightBulletHeight = 0;
            totalScore = 0;
            Restart();       

        }
        /// <summary>
        /// Adds to the shared score and starts the score-enlarge effect in Draw.
        /// </summary>
        public static void AddPoint(int point)
        {

            totalScore += point;
            singleNumScale = 1.0f;
        }
        /// <summary>
        /// Stores the score as the current level's best only when it is strictly higher, then saves
        /// the table even if nothing changed or LevelID is outside 0 to 3. Call IsNewHiScore first:
        /// after this runs, the stored best equals the score and the strict check returns false.
        /// </summary>
        public static void SaveTotalScore()
        {
            if (GamePlayManager.LevelID == 0)
            {
                if (totalScore > StorageManager.myHiscore.level1)
                {
                    StorageManager.myHiscore.level1 = totalScore;

                }

            }
            else if (GamePlayManager.LevelID == 1)
            {
                if (totalScore > StorageManager.myHiscore.level2)
                {
                    StorageManager.myHiscore.level2 = totalScore;

                }
            }
            else if (GamePlayManager.LevelID == 2)
            {
                if (totalScore > StorageManager.myHiscore.level3)
                {
                    StorageManager.myHiscore.level3 = totalScore;

                }
            }
            else if (GamePlayManager.LevelID == 3)
            {
                if (totalScore > StorageManager.myHiscore.level4)
                {
                    StorageManager.myHiscore.level4 = totalScore;

                }
            }
            StorageManager.SaveHiscore();
        }
        /// <summary>
        /// True only when the score beats the stored best for LevelID 0 to 3; an equal score or any
        /// other level gives false.
        /// </summary>
        public static bool IsNewHiScore()
        {
            if (GamePlayManager.LevelID == 0)
            {
                if (totalScore > StorageManager.myHiscore.level1)
                {
                    return true;

                }

            }
            else if (GamePlayManager.LevelID == 1)
            {
                if (totalScore > StorageManager.myHiscore.level2)
                {
                    return true;
                }
            }
            else if (GamePlayManager.LevelID == 2)
            {
                if (totalScore > StorageManager.myHiscore.level3)
                {

                    return true;
                }
            }
            else if (GamePlayManager.LevelID == 3)
            {
                if (totalScore > StorageManager.myHiscore.level4)
                {

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Resets lives, ammo, score, timer and effects. Levels 1 and 2 start with 6 lives and all
        /// others with 5. Setting the overlay alpha to 0 hides any blood left from before.
        /// </summary>
        public void Restart()
        {
            if (GamePlayManager.LevelID == 1 || GamePlayManager.LevelID == 2)
            {
                life = 6;
            }
            else
            {
                life = 5;
            }

            rightBullet = 60;
            LeftBullet = 60;
            totalScore = 0;
            timeCout = 0;

            singleNumScale = .7f;
            menuScale = 0.5f;
            menuscaleAdd = 0.005f;

            isHurt = false;
            isHit = false;
            bloodColor.A = 0;

        }
        public void Update(GameTime gameTime)
        {
            // ElapsedGameTime.Milliseconds is the millisecond part of the frame time, which covers
            // normal frame lengths.
            timeCout += gameTime.ElapsedGameTime.Milliseconds;
            // The stage ends one second after the camera path's total time: with 30000 ms it
            // clears on the first frame past 31000 ms.
            if (timeCout > FlyingCamEditor.totalTime + 1000)
                GamePlayManager.isStageClear = true;


            if (isHit)
            {
                // A hit is handled once: isHurt blocks repeats until the fade finishes.
                if (!isHurt)
                {
                    isHurt = true;

                    bloodColor.A = 255;
                    if (life > 0)
                        life--;

                    // At zero lives the music stops, the game-over cue plays and the gameplay
                    // screen moves to playToOver.
                    if (life == 0)
                    {
                        
                        MediaPlayer.Stop();
                        ScreenManager.audioManager.Play2DCueGamePlay("Game_Over");     
                        GamePlayScreen.gamePlayStage = GamePlayStage.playToOver;
                    }
                }
            }


            if (isHurt)
            {

                // From 255 the alpha falls 253, 251, … down to 3, so the overlay lasts about 126
                // frames and the byte never wraps below 0.
                bloodColor.A -= 2;
                if (bloodColor.A <= 3)
                {
                    isHurt = false;
                    isHit = false;
                }
            }



            if (leftReload)
            {

                // First frame of a reload: the magazine refills at once and the icons restart from
                // zero height.
                if (!leftReloading)
                {
                    leftReloading = true;
                    LeftBullet = 60;
                    leftBulletHeight = 199;
                }
            }
            if (leftReloading)
            {
                // Cutting the missing height by 3 grows the icons 3 pixels per frame. From 199 it
                // goes below 0 after 67 steps, and the reload ends.
                leftBulletHeight -= 3;
                if (leftBulletHeight < 0)
                {
                    leftBulletHeight = 0;
                    leftReload = false;
                    leftReloading = false;
                }
            }
            // For example, 199 - 196 gives 3 pixels of icon on the first reload frame, and the
            // full 199 once the reload is done.
            BulletRec.Height = BulletBaseRec.Height - leftBulletHeight;


            if (rightReload)
            {

                if (!rightReloading)
                {
                    rightReloading = true;
                    rightBullet = 60;
                    rightBulletHeight = 199;
                }

            }
            if (rightReloading)
            {
                rightBulletHeight -= 3;
                if (rightBulletHeight < 0)
                {
                    rightBulletHeight = 0;
                    rightReload = false;
                    rightReloading = false;
                }
            }
            BulletRightRec.Height = BulletBaseRec.Height - rightBulletHeight;
        }// end update

        /// <summary>
        /// Draws score, ammo icons, lives, blood overlay and reload prompts in one SpriteBatch
        /// pass. It also advances the score shrink and the prompt pulse, so those run at draw rate.
        /// </summary>
        public void Draw(GameTime gameTime)
        {


            SpriteBatch spriteBatch = ((Game1)game).spriteBatch;

            spriteBatch.Begin();

            
            
            
            
            if (singleNumScale > 0.7f)
            {
                singleNumScale -= .02f;
            }
            numberManager.DrawGameScore(ref gameScorePos, 0, singleNumScale, totalScore);


            // One icon per full 10 rounds, by integer division: 60 gives 6 icons, 59 gives 5 and 9
            // gives none. X is set after each draw, stepping 33 pixels from 110; the right loop
            // steps leftward from 1140.
            for (i = 0; i < LeftBullet / 10; i++)
            {
                spriteBatch.Draw(textMenu, LeftBullPos, BulletRec, Color.White,
                    0f, origVec, .3f, SpriteEffects.None, 1.0f);
                LeftBullPos.X = 110 + i * 33;
            }
            for (i = 0; i < rightBullet / 10; i++)
            {
                spriteBatch.Draw(textMenu, RightBullPos, BulletRightRec, Color.White,
                    0f, origVec, .3f, SpriteEffects.None, 1.0f);
                RightBullPos.X = 1140 - i * 33;
            }

            // Life icons step 45 pixels from X 110 in the same way.
            for (i = 0; i < life; i++)
            {
                spriteBatch.Draw(textMenu, lifePos, leftRec, Color.White,
                    0f, origVec, .25f, SpriteEffects.None, 1.0f);
                lifePos.X = 110 + i * 45;
            }



            if (isHurt)
            {
                spriteBatch.Draw(bloodText, Vector2.Zero, bloodRec,
                    bloodColor, 0f, origVec, 1, SpriteEffects.None, 1.0f);
            }

            // The prompt shows only at exactly 0 rounds. Its scale rises by 0.005 per frame to
            // 0.65, then falls to 0.5 and turns again.
            if (LeftBullet == 0 || rightBullet == 0)
            {

                menuScale += menuscaleAdd;
                if (menuScale > 0.65f)
                {
                    menuScale = 0.65f;
                    menuscaleAdd *= -1;
                }
                else if (menuScale < 0.5f)
                {
                    menuScale = 0.5f;
                    menuscaleAdd *= -1;
                }

                if (LeftBullet == 0)
                {
                    spriteBatch.Draw(textMenu, leftReloadPos, rectangleRec, Color.White,
                        0f, origRectanglePos, menuScale, SpriteEffects.None, 1.0f);
                }
                if (rightBullet == 0)
                {
                    spriteBatch.Draw(textMenu, rightReloadPos, rectangleRec, Color.White,
                    0f, origRectanglePos, menuScale, SpriteEffects.None, 1.0f);
                }

            }
            


            spriteBatch.End();


        }// end draw
    }// end class
}// end namespace
