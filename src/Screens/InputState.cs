/*
 * Keeps two snapshots of the keyboard and each of four gamepads so presses can be told from holds.
 * Update shifts the current snapshots into the last ones and reads fresh ones, and the menu
 * properties report a key or button that is down now but was up at the previous Update. Update
 * must run once per frame before screens read these properties; a press then counts as new for
 * exactly one update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Doodleman.Screens
{
    /// <summary>
    /// The keyboard and the four gamepads, as they are this update and were the last, with the
    /// menu actions read from them.
    /// </summary>
    public class InputState
    {
        /// <summary>
        /// Number of gamepad slots polled, PlayerIndex One to Four; the keyboard arrays share this
        /// length.
        /// </summary>
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];

        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        public bool MenuUp
        {
            get { return IsNewKeyPress(Keys.Up) || IsNewButtonPress(Buttons.DPadUp) || IsNewButtonPress(Buttons.LeftThumbstickUp); }
        }

        public bool MenuDown
        {
            get { return IsNewKeyPress(Keys.Down) || IsNewButtonPress(Buttons.DPadDown) || IsNewButtonPress(Buttons.LeftThumbstickDown); }
        }

        public bool MenuSelect
        {
            get { return IsNewKeyPress(Keys.Space) || IsNewKeyPress(Keys.Enter) || IsNewButtonPress(Buttons.A) || IsNewButtonPress(Buttons.Start); }
        }

        /// <summary>
        /// Escape and Back are also in PauseGame, and Start is also in MenuSelect, so one press can
        /// satisfy two of these properties.
        /// </summary>
        public bool MenuCancel
        {
            get { return IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.B) || IsNewButtonPress(Buttons.Back); }
        }

        public bool PauseGame
        {
            get { return IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.Back) || IsNewButtonPress(Buttons.Start); }
        }

        /// <summary>
        /// How many of the four gamepads are connected.
        /// </summary>
        public int ConnectedControllers
        {
            get
            {
                int count = 0;
                for (int i = 0; i < MaxInputs; i++)
                    if (CurrentGamePadStates[i].IsConnected)
                        count++;
                return count;
            }
        }

        /// <summary>
        /// Copies before reading, so Last holds the previous update's state; calling Update twice
        /// between reads would lose a press, since Last would then equal Current.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // There is one keyboard, so every player reads the same one.
                CurrentKeyboardStates[i] = Keyboard.GetState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        /// <summary>
        /// The four keyboard snapshots are copies of the same keyboard, so checking all four gives
        /// the same answer as checking the first.
        /// </summary>
        public bool IsNewKeyPress(Keys key)
        {
            for (int i = 0; i < MaxInputs; i++)
                if (CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key))
                    return true;
            return false;
        }

        /// <summary>
        /// Pressed this update on any gamepad.
        /// </summary>
        public bool IsNewButtonPress(Buttons button)
        {
            for (int i = 0; i < MaxInputs; i++)
                if (IsNewButtonPress(button, (PlayerIndex)i))
                    return true;
            return false;
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            return CurrentGamePadStates[(int)playerIndex].IsButtonDown(button) && LastGamePadStates[(int)playerIndex].IsButtonUp(button);
        }

        /// <summary>
        /// Held down on any gamepad.
        /// </summary>
        public bool IsButtonPress(Buttons button)
        {
            for (int i = 0; i < MaxInputs; i++)
                if (CurrentGamePadStates[i].IsButtonDown(button))
                    return true;
            return false;
        }

        /// <summary>
        /// Per-pad form of the A and Start part of MenuSelect; keyboard keys are not counted.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex playerIndex)
        {
            return IsNewButtonPress(Buttons.A, playerIndex) || IsNewButtonPress(Buttons.Start, playerIndex);
        }

        /// <summary>
        /// The first connected gamepad not among the taken indices, else the first index not taken.
        /// </summary>
        public PlayerIndex GetOtherIndex(params PlayerIndex[] taken)
        {
            // Pass 0 accepts only connected pads, pass 1 any free slot. With One taken and pads
            // One and Three connected, pass 0 skips One (taken) and Two (disconnected) and returns
            // Three. With all four taken, the loops fall through to One.
            for (int pass = 0; pass < 2; pass++)
                for (int i = 0; i < MaxInputs; i++)
                    if (System.Array.IndexOf(taken, (PlayerIndex)i) < 0 && (pass == 1 || CurrentGamePadStates[i].IsConnected))
                        return (PlayerIndex)i;
            return PlayerIndex.One;
        }
    }
}
