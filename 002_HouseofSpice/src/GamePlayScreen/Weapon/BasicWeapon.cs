/*
 * Base class for weapons: the constructor stores the game, the gameplay content manager and the
 * vibration manager for subclasses, and Update and Draw are empty virtual methods, so a weapon
 * that overrides neither draws and updates nothing.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using House_of_Spice.GamePlay.Data;
using fernEngine.utils;
using House_of_Spice.GamePlay.Enemy;
using fernEngine.camera;
using House_of_Spice.MyGamePad;
using Microsoft.Xna.Framework.GamerServices;

namespace House_of_Spice.GamePlay.Weapon
{
    public class BasicWeapon
    {
        protected Game game = null;
        protected ContentManager gamePlayContent;

        protected VibrationManager vibration;

        public BasicWeapon(Game game, ContentManager gamePlayContent, VibrationManager vibration)
        {
            this.game = game;
            this.gamePlayContent = gamePlayContent;
            this.vibration = vibration;
        }

        public virtual void Update(Camera camera, GameTime gameTime)
        { }

        public virtual void Draw(Camera camera, GameTime gameTime)
        { }
         
    }
}
