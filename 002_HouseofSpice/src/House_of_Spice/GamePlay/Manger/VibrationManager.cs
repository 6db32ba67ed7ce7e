/*
 * Runs timed rumble on one game pad. SetVibration starts both motors, each with its own duration
 * in milliseconds, and Update counts those durations down. When one timer runs out, that motor
 * stops and the other continues at half strength; when both have run out, the pad is stopped. A
 * lock keeps the stored strengths and timers consistent if SetVibration and Update run on
 * different threads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace House_of_Spice.GamePlay
{
    public class VibrationManager
    {
        PlayerIndex myPlayerIndex;

        float leftMotor;
        float rightMotor;

        int leftTime;
        int rightTime;

        object lockObject;

        public VibrationManager(PlayerIndex playerIndex)
        {
            myPlayerIndex = playerIndex;

            lockObject = new object();

            leftMotor = 0.0f;
            rightMotor = 0.0f;

            leftTime = 0;
            rightTime = 0;
        }

        /// <summary>
        /// Clears only the stored values; the pad itself stops on a later Update, once the zeroed
        /// timers go negative.
        /// </summary>
        public void resetVibration()
        {
            leftMotor = 0.0f;
            rightMotor = 0.0f;

            leftTime = 0;
            rightTime = 0;
        }

        /// <summary>
        /// Stops all four pads at once without touching any instance's timers.
        /// </summary>
        static public void StopAllVibration()
        {
            GamePad.SetVibration(PlayerIndex.One, 0.0f, 0.0f);
            GamePad.SetVibration(PlayerIndex.Two, 0.0f, 0.0f);
            GamePad.SetVibration(PlayerIndex.Three, 0.0f, 0.0f);
            GamePad.SetVibration(PlayerIndex.Four, 0.0f, 0.0f);
        }

        public void SetVibration(float left, float right, int leftTime, int rightTime)
        {
            lock (lockObject)
            {
                this.leftMotor = left;
                this.rightMotor = right;

                this.leftTime = leftTime;
                this.rightTime = rightTime;

                GamePad.SetVibration(myPlayerIndex, leftMotor, rightMotor);
            }
        }

        public void Update(GameTime gameTime)
        {
            lock (lockObject)
            {
                // Uses real elapsed time, not game time. For example, SetVibration(1, 0.8, 200,
                // 500) runs both motors, sends (0, 0.4) after 200 ms, and sends (0, 0) after 500
                // ms.
                leftTime -= gameTime.ElapsedRealTime.Milliseconds;
                rightTime -= gameTime.ElapsedRealTime.Milliseconds;

                // After both timers expire, they drop below zero again on every frame with elapsed
                // time, so the stop is resent on each Update.
                if (leftTime < 0 && rightTime < 0)
                {
                    leftTime = 0;
                    rightTime = 0;
                    GamePad.SetVibration(myPlayerIndex, 0.0f, 0.0f);
                }
                else if (leftTime < 0)
                {
                    leftTime = 0;
                    leftMotor = 0.0f;
                    GamePad.SetVibration(myPlayerIndex, 0.0f, rightMotor/2.0f);
                }
                else if (rightTime < 0)
                {
                    rightTime = 0;
                    rightMotor = 0.0f;
                    GamePad.SetVibration(myPlayerIndex, leftMotor/2.0f, 0.0f);
                }
            }
        }

        public void Draw(GameTime gameTime)
        { 
        }
    }
}
