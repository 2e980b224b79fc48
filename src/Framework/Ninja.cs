/*
 * Configures an enemy variant by setting its speed, power, fall rate and head sprite on top of the
 * shared Enemy behaviour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using Doodleman.Screens;

namespace Doodleman.Framework
{
    class Ninja : Enemy
    {

        public Ninja(ScreenManager manager)
            : base(manager)
        {
            #region Enemy Stuff
            Speed = 5;
            Power = 1;
            FallRate = 0.15f;
            Head = manager.NinjaHead;
            #endregion
        }
    }
}
