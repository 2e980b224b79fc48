/*
 * Holds a gamepad Buttons value together with a guide string as a mutable struct; when unset, the
 * button has its default value and the string is null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Doodleman.Screens
{
    public struct ButtonGuide
    {
        private Buttons button;
        public Buttons Button
        {
            get { return button; }
            set { button = value; }
        }

        private string guide;
        public string Guide
        {
            get { return guide; }
            set { guide = value; }
        }
    }
}
