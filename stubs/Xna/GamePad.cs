// Stand-in for XNA 3.1 (see README): four connected pads driven by text lines, one line a frame (stdin or GamePad.Feed).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    public static class GamePad
    {
        // Bit order of the button tokens; LT/RT set the triggers.
        static readonly string[] Tokens = { "A", "B", "X", "Y", "Start", "Back", "LB", "RB", "Up", "Down", "Left", "Right", "LT", "RT" };
        static readonly ConcurrentQueue<string> fed = new ConcurrentQueue<string>(), typed = new ConcurrentQueue<string>();
        static volatile GamePadState[] states = Parse("", out _);
        static int holdFrames;
        static Thread pump;

        /// <summary>
        /// States change only once a frame, in Tick, and all four pads always report connected. XNA
        /// polls the hardware, and a missing pad reads as not connected.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex) => states[(int)playerIndex];
        /// <summary>
        /// Vibration is ignored and true is always returned. XNA returns false when the pad is not
        /// connected.
        /// </summary>
        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) => true;

        // Test hook: queue pad lines, one a frame, ahead of standard input.
        public static void Feed(params string[] lines)
        {
            foreach (string line in lines) fed.Enqueue(line);
        }

        internal static void NextFrame()
        {
            if (holdFrames > 0) { holdFrames--; return; }
            if (!fed.TryDequeue(out string line) && !typed.TryDequeue(out line)) line = "";
            states = Parse(line, out holdFrames);
        }

        internal static void StartStdinPump()
        {
            lock (fed)
            {
                if (pump != null) return;
                pump = new Thread(() => { for (string line; (line = Console.In.ReadLine()) != null;) typed.Enqueue(line); }) { IsBackground = true };
                pump.Start();
            }
        }

        // "A 2:Start Stick=0.5,-1 LT *3": tokens for player one, N:TOKEN for player N, a last *N holds the line N frames.
        static GamePadState[] Parse(string line, out int hold)
        {
            hold = 0;
            var buttons = new int[4];
            var sticks = new Vector2[4];
            string[] tokens = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < tokens.Length; i++)
            {
                string token = tokens[i];
                int player = 0;
                if (i == tokens.Length - 1 && token.StartsWith("*") && int.TryParse(token.Substring(1), out int frames))
                {
                    hold = Math.Max(frames, 1) - 1;
                    break;
                }
                int colon = token.IndexOf(':');
                if (colon > 0 && int.TryParse(token.Substring(0, colon), out player) && player >= 1 && player <= 4)
                {
                    player--;
                    token = token.Substring(colon + 1);
                }
                else player = 0;
                int bit = Array.FindIndex(Tokens, t => t.Equals(token, StringComparison.OrdinalIgnoreCase));
                string[] xy = token.StartsWith("Stick=", StringComparison.OrdinalIgnoreCase) ? token.Substring(6).Split(',') : null;
                if (bit >= 0) buttons[player] |= 1 << bit;
                else if (xy?.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                    sticks[player] = new Vector2(MathHelper.Clamp(x, -1, 1), MathHelper.Clamp(y, -1, 1));
                else Console.Error.WriteLine("pad: unknown token " + tokens[i]);
            }
            var result = new GamePadState[4];
            for (int p = 0; p < 4; p++) result[p] = new GamePadState(buttons[p], sticks[p]);
            return result;
        }
    }

    public struct GamePadState
    {
        internal GamePadState(int bits, Vector2 leftStick)
        {
            IsConnected = true;
            Buttons = new GamePadButtons(bits);
            DPad = new GamePadDPad(bits >> 8);
            ThumbSticks = new GamePadThumbSticks(leftStick);
            // The triggers read only 0 or 1 and the right stick is always zero, where a real pad
            // gives values in between.
            Triggers = new GamePadTriggers((bits >> 12 & 1) * 1f, (bits >> 13 & 1) * 1f);
        }

        public bool IsConnected { get; }
        public GamePadButtons Buttons { get; }
        public GamePadDPad DPad { get; }
        public GamePadThumbSticks ThumbSticks { get; }
        public GamePadTriggers Triggers { get; }
    }

    public struct GamePadButtons
    {
        readonly int bits;

        internal GamePadButtons(int bits) { this.bits = bits; }

        public ButtonState A => State(0);
        public ButtonState B => State(1);
        public ButtonState X => State(2);
        public ButtonState Y => State(3);
        public ButtonState Start => State(4);
        public ButtonState Back => State(5);
        public ButtonState LeftShoulder => State(6);
        /// <summary>
        /// LeftStick, RightStick and BigButton from XNA's GamePadButtons have no counterpart here.
        /// </summary>
        public ButtonState RightShoulder => State(7);

        ButtonState State(int bit) => (bits >> bit & 1) != 0 ? ButtonState.Pressed : ButtonState.Released;
    }

    public struct GamePadDPad
    {
        readonly int bits;

        internal GamePadDPad(int bits) { this.bits = bits; }

        public ButtonState Up => State(0);
        public ButtonState Down => State(1);
        public ButtonState Left => State(2);
        public ButtonState Right => State(3);

        ButtonState State(int bit) => (bits >> bit & 1) != 0 ? ButtonState.Pressed : ButtonState.Released;
    }

    public struct GamePadThumbSticks
    {
        internal GamePadThumbSticks(Vector2 left) { Left = left; Right = Vector2.Zero; }

        public Vector2 Left { get; }
        public Vector2 Right { get; }
    }

    public struct GamePadTriggers
    {
        internal GamePadTriggers(float left, float right) { Left = left; Right = right; }

        public float Left { get; }
        public float Right { get; }
    }
}
