// Part of the XNA 3.1 stand-in (see README.md). Real work: pad state. GamePad.GetState gives the state last
// set for that pad through the host hook GamePad.SetState; a pad never set is disconnected.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1, DPadDown = 2, DPadLeft = 4, DPadRight = 8, Start = 16, Back = 32,
        LeftStick = 64, RightStick = 128, LeftShoulder = 256, RightShoulder = 512, BigButton = 2048,
        A = 4096, B = 8192, X = 16384, Y = 32768,
    }

    public struct GamePadButtons
    {
        internal Buttons buttons;
        public GamePadButtons(Buttons buttons) { this.buttons = buttons; }
        private ButtonState Of(Buttons button) { return (buttons & button) == button ? ButtonState.Pressed : ButtonState.Released; }
        public ButtonState A { get { return Of(Buttons.A); } }
        public ButtonState B { get { return Of(Buttons.B); } }
        public ButtonState X { get { return Of(Buttons.X); } }
        public ButtonState Y { get { return Of(Buttons.Y); } }
        public ButtonState Start { get { return Of(Buttons.Start); } }
        public ButtonState Back { get { return Of(Buttons.Back); } }
        public ButtonState LeftShoulder { get { return Of(Buttons.LeftShoulder); } }
        public ButtonState RightShoulder { get { return Of(Buttons.RightShoulder); } }
    }

    public struct GamePadThumbSticks
    {
        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick) { Left = leftThumbstick; Right = rightThumbstick; }
        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }
    }

    public struct GamePadTriggers
    {
        public GamePadTriggers(float leftTrigger, float rightTrigger) { Left = leftTrigger; Right = rightTrigger; }
        public float Left { get; private set; }
        public float Right { get; private set; }
    }

    public struct GamePadState
    {
        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
            : this()
        {
            Buttons all = 0;
            foreach (Buttons button in buttons) all |= button;
            Buttons = new GamePadButtons(all);
            ThumbSticks = new GamePadThumbSticks(leftThumbStick, rightThumbStick);
            Triggers = new GamePadTriggers(leftTrigger, rightTrigger);
            IsConnected = true;
        }

        public GamePadButtons Buttons { get; private set; }
        public GamePadThumbSticks ThumbSticks { get; private set; }
        public GamePadTriggers Triggers { get; private set; }
        public bool IsConnected { get; private set; }

        public bool IsButtonDown(Buttons button) { return (Buttons.buttons & button) == button; }
        public bool IsButtonUp(Buttons button) { return !IsButtonDown(button); }

        public static bool operator ==(GamePadState left, GamePadState right)
        {
            return left.Buttons.buttons == right.Buttons.buttons && left.ThumbSticks.Left == right.ThumbSticks.Left
                && left.ThumbSticks.Right == right.ThumbSticks.Right && left.Triggers.Left == right.Triggers.Left
                && left.Triggers.Right == right.Triggers.Right && left.IsConnected == right.IsConnected;
        }

        public static bool operator !=(GamePadState left, GamePadState right) { return !(left == right); }
        public override bool Equals(object obj) { return obj is GamePadState && this == (GamePadState)obj; }
        public override int GetHashCode() { return HashCode.Combine(Buttons.buttons, ThumbSticks.Left, Triggers.Left, IsConnected); }
    }

    public static class GamePad
    {
        private static readonly Dictionary<PlayerIndex, GamePadState> states = new Dictionary<PlayerIndex, GamePadState>();

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            GamePadState state;
            // The stored state comes back exactly as it was set, with no dead zone applied to its
            // sticks, whereas XNA's GetState reads the pad and applies the independent-axes dead
            // zone by default.
            lock (states) return states.TryGetValue(playerIndex, out state) ? state : new GamePadState();
        }

        /// <summary>The host's hook: the state that GetState gives for the pad from now on.</summary>
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            lock (states) states[playerIndex] = state;
        }
    }
}
