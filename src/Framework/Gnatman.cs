/*
 * A tiny, fast, weak enemy; LastHealth is reset to the new health of 2 so the first Update does
 * not treat the drop from 5 as a hit.
 */
using Doodleman.Framework;
using Doodleman.Screens;

namespace Doodleman.Framework
{
    class Gnatman : Enemy
    {
        public Gnatman(ScreenManager manager)
            : base(manager)
        {
            Health = 2;
            LastHealth = Health;
            Power = 1;
            Speed = 10;
            BodySize = 5;
            FallRate = .1f;
            Head = manager.GnatmanHead;
        }
    }
}
