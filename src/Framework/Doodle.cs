/*
 * Base for one-off screen effects: subclasses override Update, HandleInput and Draw and control
 * Done, which starts true; the base methods do nothing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Doodleman.Framework
{
    class Doodle
    {
        public bool Done
        {
            get { return done; }
            set { done = value; }
        }
        private bool done = true;

        public Doodle()
        {

        }

        public virtual void Update()
        {

        }

        public virtual void HandleInput(IList<Player> players, IList<Enemy> enemies)
        {

        }

        public virtual void Draw()
        {

        }
    }
}
