/*
 * Draws an integer right-aligned at a given point, using digit glyphs cut from one sprite sheet.
 * Digits are taken from the lowest upward, and each one is drawn a step further left. Drawing
 * stops as soon as no higher digits remain, so no leading zeros appear, and values above 9999 show
 * only their last four digits.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace House_of_Spice.GamePlay
{
    public class NumberManager
    {
        public Texture2D numberTxt;
        public SpriteBatch sprite;

        Rectangle numRec;

        Vector2 oriPos;
        Vector2 myPos;

        int x;

        Color myColor;

        public NumberManager(ContentManager content, SpriteBatch sprite)
        {
            numberTxt = content.Load<Texture2D>("HUD\\number");
            this.sprite = sprite;
            // Each glyph cell is 60 wide and 58 tall; X selects the digit and Y selects the row.
            numRec = new Rectangle(0, 0, 60, 58);

            // The origin sits near the cell centre, so rightPos marks the middle of the last
            // digit.
            oriPos = new Vector2(30, 30);
            myPos = Vector2.Zero;

            myColor = Color.White;
        }

        #region Draw Number in GamePlay Screen
        public void DrawGameScore(ref Vector2 rightPos, short YLine, float scale, int Value)// the value is up to 9999 only
        {
            DrawGameScore(ref rightPos, YLine, scale, Value, Color.White);       
        }
        #endregion

        #region Draw Number in GamePlay Screen With Color
        public void DrawGameScore(ref Vector2 rightPos, short YLine, float scale, int Value, Color myColor)// the value is up to 9999 only
        {
            myPos.X = rightPos.X;
            myPos.Y = rightPos.Y;


            // YLine picks a row of glyphs in the sheet, with rows 56 pixels apart.
            numRec.Y =  YLine * 56;

            // For example, 305 draws 5 from X 300, then 0 from X 0 one step left, then 3 from X
            // 180; 305 / 1000 is 0, so it stops there.
            x = Value % 10;
            numRec.X = 60 * x;

            sprite.Draw(numberTxt, myPos, numRec, myColor,
                                    0, oriPos, scale, SpriteEffects.None, 1);

            if (Value/10 == 0)
                return;

            x = Value % 100 / 10;
            numRec.X = 60 * x;

            // Digits are spaced 45 pixels times scale, closer than the 60-pixel cell width.
            myPos.X -= 45 * scale;
            sprite.Draw(numberTxt, myPos, numRec, myColor,
                                    0, oriPos, scale, SpriteEffects.None, 1);

            if (Value / 100 == 0)
                return;
            x = Value % 1000 / 100;
            numRec.X = 60 * x;

            myPos.X -= 45 * scale;
            sprite.Draw(numberTxt, myPos, numRec, myColor,
                                    0, oriPos, scale, SpriteEffects.None, 1);

             if (Value / 1000 == 0)
                return;
             x = Value % 10000 / 1000;
             numRec.X = 60 * x;

             myPos.X -= 45 * scale;
             sprite.Draw(numberTxt, myPos, numRec, myColor,
                                     0, oriPos, scale, SpriteEffects.None, 1); 

        }
        #endregion
    }
}
