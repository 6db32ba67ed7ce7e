/*
 * Reads gamepad input for four controllers and turns polled states into edge events. InitData must
 * run first to allocate allPlayer and oldKeyState. SaveOldState snapshots all four pads, and each
 * edge test compares a fresh GamePad.GetState read against that snapshot, so a press is reported
 * only on the first poll after the snapshot in which it shows. Most tests come in two forms: one
 * scans all four controllers and returns on the first match, the other checks a single
 * PlayerIndex. Methods ending in 2 skip the snapshot and report a held state.
 */
using House_of_Spice.GamePlay;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace House_of_Spice.MyGamePad
{
    public class GamePadManager
    {
        /// <summary>
        /// Holds each pad's state from the last SaveOldState, in slots 0 to 3 for One to Four.
        /// Until the first snapshot each entry is a default GamePadState with every button Released
        /// and the sticks at zero, so a button already held at that point counts as a new press.
        /// </summary>
        public static GamePadState[] oldKeyState;
        /// <summary>
        /// The four controller indices that the any-player tests scan, in this order.
        /// </summary>
        public static PlayerIndex[] allPlayer;

        /// <summary>
        /// Polls a fresh state on every call and returns XNA's IsConnected flag for that pad.
        /// </summary>
        public static bool testControllerConnection(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).IsConnected)
                return true;

            return false;
        }

        /// <summary>
        /// Must run before SaveOldState or any edge test, because those index into these static
        /// arrays, which stay null until this runs.
        /// </summary>
        public static void InitData()
        {
            allPlayer = new PlayerIndex[4];
            allPlayer[0] = PlayerIndex.One;
            allPlayer[1] = PlayerIndex.Two;
            allPlayer[2] = PlayerIndex.Three;
            allPlayer[3] = PlayerIndex.Four;

            oldKeyState = new GamePadState[4];
        }

        /// <summary>
        /// Call once per frame, after that frame's edge tests. If it runs just before them, the
        /// current and old states will usually match and no edge fires. If it never runs, a held
        /// button keeps reporting true.
        /// </summary>
        public static void SaveOldState()
        {
            oldKeyState[0] = GamePad.GetState(PlayerIndex.One);
            oldKeyState[1] = GamePad.GetState(PlayerIndex.Two);
            oldKeyState[2] = GamePad.GetState(PlayerIndex.Three);
            oldKeyState[3] = GamePad.GetState(PlayerIndex.Four);
        }

        /// <summary>
        /// Maps One to Four onto slots 0 to 3 of oldKeyState; any other value gets slot 0.
        /// </summary>
        private static short GetIndexOfPlayerIndex(PlayerIndex playerIndex)
        {
            if (playerIndex == PlayerIndex.One)
                return 0;
            if (playerIndex == PlayerIndex.Two)
                return 1;
            if (playerIndex == PlayerIndex.Three)
                return 2;
            if (playerIndex == PlayerIndex.Four)
                return 3;

            return 0;
        }

        /// <summary>
        /// True if some pad has Start Pressed now but not in its snapshot. It stops at the first
        /// such pad in One to Four order, so later pads are not polled.
        /// </summary>
        public static bool IsPressStart()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).Buttons.Start == ButtonState.Pressed &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].Buttons.Start != ButtonState.Pressed)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The same edge test as above, for one pad only.
        /// </summary>
        public static bool IsPressStart(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Pressed &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].Buttons.Start != ButtonState.Pressed)
                return true;
            return false;
        }

        /// <summary>
        /// The D-pad tests follow the Start pattern: Pressed now and not Pressed in the snapshot,
        /// checked across all pads or for one.
        /// </summary>
        public static bool IsDPadPressUp()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).DPad.Up == ButtonState.Pressed &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].DPad.Up != ButtonState.Pressed)
                    return true;
            }
            return false;
        }

        public static bool IsDPadPressUp(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).DPad.Up == ButtonState.Pressed &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].DPad.Up != ButtonState.Pressed)
                return true;
            return false;
        }

        /// <summary>
        /// Vertical stick edges use the sign of Y. For example, Y moving from 0 to 0.2 fires once;
        /// holding 0.2 on the next frame does not fire, because the snapshot now holds 0.2. Any
        /// upward push, however small, counts.
        /// </summary>
        public static bool IsLeftStickUp()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).ThumbSticks.Left.Y > 0 &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].ThumbSticks.Left.Y <= 0)
                    return true;
            }
            return false;
        }

        public static bool IsLeftStickUp(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).ThumbSticks.Left.Y > 0 &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].ThumbSticks.Left.Y <= 0)
                return true;
            return false;
        }

        public static bool IsDPadPressDown()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).DPad.Down == ButtonState.Pressed &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].DPad.Down != ButtonState.Pressed)
                    return true;
            }
            return false;
        }

        public static bool IsDPadPressDown(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).DPad.Down == ButtonState.Pressed &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].DPad.Down != ButtonState.Pressed)
                return true;
            return false;
        }

        /// <summary>
        /// Mirror of the up test: fires when Y drops below zero from a snapshot value of zero or
        /// above.
        /// </summary>
        public static bool IsLeftStickDown()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).ThumbSticks.Left.Y < 0 &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].ThumbSticks.Left.Y >= 0)
                    return true;
            }
            return false;
        }

        public static bool IsLeftStickDown(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).ThumbSticks.Left.Y < 0 &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].ThumbSticks.Left.Y >= 0)
                return true;
            return false;
        }

        public static bool IsDPadPressLeft()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).DPad.Left == ButtonState.Pressed &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].DPad.Left != ButtonState.Pressed)
                    return true;
            }
            return false;
        }

        public static bool IsDPadPressLeft(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).DPad.Left == ButtonState.Pressed &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].DPad.Left != ButtonState.Pressed)
                return true;
            return false;
        }

        /// <summary>
        /// Horizontal tests use a threshold of 0.5 instead of zero. X moving from -0.3 to -0.6
        /// fires, while -0.3 to -0.45 does not, and exactly -0.5 counts as not pushed.
        /// </summary>
        public static bool IsLeftStickLeft()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).ThumbSticks.Left.X < -0.5f &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].ThumbSticks.Left.X >= -0.5f)
                    return true;
            }
            return false;
        }

        public static bool IsLeftStickLeft(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).ThumbSticks.Left.X < -0.5f &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].ThumbSticks.Left.X >= -0.5f)
                return true;
            return false;
        }

        public static bool IsDPadPressRight()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).DPad.Right == ButtonState.Pressed &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].DPad.Right != ButtonState.Pressed)
                    return true;
            }
            return false;
        }

        public static bool IsDPadPressRight(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).DPad.Right == ButtonState.Pressed &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].DPad.Right != ButtonState.Pressed)
                return true;
            return false;
        }

        /// <summary>
        /// Mirror of the left test, with the threshold at +0.5.
        /// </summary>
        public static bool IsLeftStickRight()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).ThumbSticks.Left.X > 0.5f &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].ThumbSticks.Left.X <= 0.5f)
                    return true;
            }
            return false;
        }

        public static bool IsLeftStickRight(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).ThumbSticks.Left.X > 0.5f &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].ThumbSticks.Left.X <= 0.5f)
                return true;
            return false;
        }

        public static bool IsPressA()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).Buttons.A == ButtonState.Pressed &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].Buttons.A != ButtonState.Pressed)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Per-pad edge form; IsPressA2 below is the level form and fires on every poll while A is
        /// held.
        /// </summary>
        public static bool IsPressA(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Buttons.A == ButtonState.Pressed &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].Buttons.A != ButtonState.Pressed)
                return true;
            return false;
        }

        /// <summary>
        /// Level test that does not read oldKeyState, so it stays true on every poll while A is
        /// down and works even before InitData.
        /// </summary>
        public static bool IsPressA2(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Buttons.A == ButtonState.Pressed)
                return true;
            return false;
        }

        public static bool IsPressB()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).Buttons.B == ButtonState.Pressed &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].Buttons.B != ButtonState.Pressed)
                    return true;
            }
            return false;
        }

        public static bool IsPressB(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Buttons.B == ButtonState.Pressed &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].Buttons.B != ButtonState.Pressed)
                return true;
            return false;
        }

        public static bool IsPressB2(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Buttons.B == ButtonState.Pressed)
                return true;
            return false;
        }

        public static bool IsPressY()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).Buttons.Y == ButtonState.Pressed &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].Buttons.Y != ButtonState.Pressed)
                    return true;
            }
            return false;
        }

        public static bool IsPressY(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Buttons.Y == ButtonState.Pressed &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].Buttons.Y != ButtonState.Pressed)
                return true;
            return false;
        }

        public static bool IsPressY2(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Buttons.Y == ButtonState.Pressed)
                return true;
            return false;
        }

        public static bool IsPressX()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).Buttons.X == ButtonState.Pressed &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].Buttons.X != ButtonState.Pressed)
                    return true;
            }
            return false;
        }

        public static bool IsPressX(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Buttons.X == ButtonState.Pressed &&
                oldKeyState[GetIndexOfPlayerIndex(playerIndex)].Buttons.X != ButtonState.Pressed)
                return true;
            return false;
        }

        public static bool IsPressX2(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Buttons.X == ButtonState.Pressed)
                return true;
            return false;
        }

        /// <summary>
        /// True for any nonzero pull on the right trigger, read as a level rather than an edge; the
        /// left-trigger test below works the same way.
        /// </summary>
        public static bool IsPressRT2(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Triggers.Right > 0)
                return true;
            return false;
        }

        public static bool IsPressLT2(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Triggers.Left > 0)
                return true;
            return false;
        }

        /// <summary>
        /// The shoulder buttons have only an any-player edge test and a per-pad level test (LB2 and
        /// RB2); there is no per-pad edge form.
        /// </summary>
        public static bool IsPressLB()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).Buttons.LeftShoulder == ButtonState.Pressed &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].Buttons.LeftShoulder != ButtonState.Pressed)
                    return true;
            }
            return false;
        }

        public static bool IsPressLB2(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Buttons.LeftShoulder == ButtonState.Pressed)
                return true;
            return false;
        }

        public static bool IsPressRB()
        {
            foreach (PlayerIndex index in allPlayer)
            {
                if (GamePad.GetState(index).Buttons.RightShoulder == ButtonState.Pressed &&
                    oldKeyState[GetIndexOfPlayerIndex(index)].Buttons.RightShoulder != ButtonState.Pressed)
                    return true;
            }
            return false;
        }

        public static bool IsPressRB2(PlayerIndex playerIndex)
        {
            if (GamePad.GetState(playerIndex).Buttons.RightShoulder == ButtonState.Pressed)
                return true;
            return false;
        }

        /// <summary>
        /// Raw left-stick X for one pad, in XNA's range of -1 to 1, with no threshold and no
        /// snapshot involved.
        /// </summary>
        public static float getThumbStickLeftStickMoveX(PlayerIndex playerIndex)
        {
            return GamePad.GetState(playerIndex).ThumbSticks.Left.X;
        }

        /// <summary>
        /// Raw left-stick Y for one pad, read the same way; positive values mean the stick is
        /// pushed up, matching the sign test in IsLeftStickUp.
        /// </summary>
        public static float getThumbStickLeftStickMoveY(PlayerIndex playerIndex)
        {
            return GamePad.GetState(playerIndex).ThumbSticks.Left.Y;
        }
    }
}
