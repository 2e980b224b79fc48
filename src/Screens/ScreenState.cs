using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Doodleman.Framework;

namespace Doodleman.Screens
{
    /// <summary>
    /// Represents the state of a game screen. This is used to track, which
    /// game screens should receive input, draw, and so on.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
