/*
 * Owns the left and right SpiceGun objects and the VibrationManager paired with each. The
 * constructor reads the shared GamePlayManager mode. In single mode both guns and both vibration
 * managers bind to the one chosen controller. In coop mode the left gun follows leftPlayer and the
 * right gun follows rightPlayer. Each gun then gets a cursor color and a PlayerDataXML entry keyed
 * on its own controller index. Update, UpdateReloaf and Draw pass each frame to both guns, left
 * first, and DrawPointer draws the cursors in a SpriteBatch pass of its own.
 */
using fernEngine.camera;
using House_of_Spice.GamePlay.Weapon;
using House_of_Spice.MyGamePad;
using House_of_Spice.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace House_of_Spice.GamePlay
{
    public class PlayerWeapon
    {
        /// <summary>
        /// The guns are assigned only when the mode is single or coop, and the color and data setup
        /// at the end of the constructor reads both of them.
        /// </summary>
        public SpiceGun leftGun, rightGun;
        private Game game;

        private ContentManager gamePlayContent;
        /// <summary>
        /// Draw origin inside the cursor source rectangle, in texture pixels; SpriteBatch places
        /// this point at curSor. It is assigned only in single mode, so in coop mode it keeps its
        /// default of zero and cursors are placed by their top-left corner.
        /// </summary>
        private Vector2 curOrigin;
        private Texture2D curSurTex;
        /// <summary>
        /// One VibrationManager per gun; each is handed to its gun and also ticked in Update. In
        /// single mode both target the same controller.
        /// </summary>
        public VibrationManager vibrationLeft, vibrationRight;

        public PlayerWeapon(Game game, ContentManager gamePlayContent)
        {
            // The cursor texture is loaded before the mode branch, so DrawPointer has it in either
            // mode.
            curSurTex = gamePlayContent.Load<Texture2D>("HUD\\All_White");
            this.game = game;
            this.gamePlayContent = gamePlayContent;
            if (GamePlayManager.gamePlayMode == GamePlayMode.single)
            {
                PlayerIndex playerIndex;
                // Single mode uses whichever side was chosen: leftPlayer if isSetLeftPlayer is
                // set, otherwise rightPlayer.
                if (GamePlayManager.isSetLeftPlayer)
                {
                    playerIndex = GamePlayManager.leftPlayer;
                }
                else
                {
                    playerIndex = GamePlayManager.rightPlayer;
                }

                vibrationLeft = new VibrationManager(playerIndex);
                vibrationRight = new VibrationManager(playerIndex);

                leftGun = new SpiceGun(game, gamePlayContent, playerIndex, WeaponInHand.left, vibrationLeft);

                rightGun = new SpiceGun(game, gamePlayContent, playerIndex, WeaponInHand.right, vibrationRight);

                // Both cursors start at the screen center; on a 1280x720 screen that is (640,
                // 360).
                leftGun.curSor = new Vector2(GamePlayManager.screenWidth/2, GamePlayManager.screenHeight/2);
                rightGun.curSor = new Vector2(GamePlayManager.screenWidth/2, GamePlayManager.screenHeight/2);
                curOrigin = new Vector2(21f, 28f);
            }
            else if (GamePlayManager.gamePlayMode == GamePlayMode.coop)
            {
                vibrationLeft = new VibrationManager(GamePlayManager.leftPlayer);
                vibrationRight = new VibrationManager(GamePlayManager.rightPlayer);

                leftGun = new SpiceGun(game, gamePlayContent, GamePlayManager.leftPlayer, WeaponInHand.left,
                    vibrationLeft);
                rightGun = new SpiceGun(game, gamePlayContent, GamePlayManager.rightPlayer, WeaponInHand.right,
                    vibrationRight);

                // Coop cursors start at one third and two thirds of the width, on the vertical
                // middle; for a width of 1280 that is x ≈ 426.7 and x ≈ 853.3.
                leftGun.curSor = new Vector2(GamePlayManager.screenWidth/3f,
                    (float) (GamePlayManager.screenHeight/2));
                rightGun.curSor = new Vector2(GamePlayManager.screenWidth/3f*2f,
                    (float) (GamePlayManager.screenHeight/2));
            }

            // Color and data follow each gun's playerIndex, so in single mode both guns get the
            // same color and the same PlayerDataXML.
            leftGun.myColor = InitColor(leftGun.playerIndex);
            rightGun.myColor = InitColor(rightGun.playerIndex);

            leftGun.playerData = InitPlayerData(leftGun.playerIndex);
            rightGun.playerData = InitPlayerData(rightGun.playerIndex);
        }

        /// <summary>
        /// Maps a controller index to a fixed RGB cursor tint. Four, and any value not matched
        /// above, falls through to the last color.
        /// </summary>
        private Color InitColor(PlayerIndex playerIndex)
        {
            if (playerIndex == PlayerIndex.One)
                return new Color((byte) 0, (byte) 128, (byte) 255);

            if (playerIndex == PlayerIndex.Two)
                return new Color((byte) 255, (byte) 0, (byte) 128);

            if (playerIndex == PlayerIndex.Three)
                return new Color((byte) 186, (byte) 255, (byte) 0);

            return new Color((byte) 128, (byte) 0, (byte) 127);
        }

        /// <summary>
        /// Returns the stored config entry for the controller, from One to player1 through Four to
        /// player4, with player4 as the fallback.
        /// </summary>
        private PlayerDataXML InitPlayerData(PlayerIndex playerIndex)
        {
            if (playerIndex == PlayerIndex.One)
                return StorageManager.myConfig.player1;

            if (playerIndex == PlayerIndex.Two)
                return StorageManager.myConfig.player2;

            if (playerIndex == PlayerIndex.Three)
                return StorageManager.myConfig.player3;

            return StorageManager.myConfig.player4;

        }

        public void Update(GameTime gameTime, Camera camera)
        {
            leftGun.Update(camera, gameTime);
            rightGun.Update(camera, gameTime);

            vibrationLeft.Update(gameTime);
            vibrationRight.Update(gameTime);

        }

        /// <summary>
        /// Reload pass: forwards only to each gun's UpdateReload and does not tick the vibration
        /// managers.
        /// </summary>
        public void UpdateReloaf(GameTime gameTime, Camera camera)
        {
            leftGun.UpdateReload(camera, gameTime);
            rightGun.UpdateReload(camera, gameTime);
        }

        public void Draw(GameTime gameTime, Camera camera)
        {
            leftGun.Draw(camera, gameTime);
            rightGun.Draw(camera, gameTime);
        }

        /// <summary>
        /// Opens and closes its own Begin/End pair on the Game1 sprite batch, so it must be called
        /// outside any other Begin/End pair on that batch.
        /// </summary>
        public void DrawPointer(GameTime gameTime, Camera camera)
        {
            SpriteBatch spriteBatch = ((Game1) game).spriteBatch;
            spriteBatch.Begin();
            // Single mode draws only leftGun's cursor. Coop mode draws right and then left, so
            // where the two overlap the left cursor ends up on top.
            if (GamePlayManager.gamePlayMode == GamePlayMode.single)
            {
                spriteBatch.Draw(curSurTex, leftGun.curSor, leftGun.cursorRec, leftGun.myColor, 0.0f, curOrigin, 1.0f,
                    SpriteEffects.None, 1.0f);
            }
            if (GamePlayManager.gamePlayMode == GamePlayMode.coop)
            {
                spriteBatch.Draw(curSurTex, rightGun.curSor, rightGun.cursorRec, rightGun.myColor, 0.0f, curOrigin,
                    1.0f, SpriteEffects.None, 1.0f);
                spriteBatch.Draw(curSurTex, leftGun.curSor, leftGun.cursorRec, leftGun.myColor, 0.0f, curOrigin, 1.0f,
                    SpriteEffects.None, 1.0f);
            }
            spriteBatch.End();
        }
    }
}
