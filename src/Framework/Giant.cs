using Doodleman.Screens;

namespace Doodleman.Framework
{
    /// <summary>
    /// A slow, large, hard-hitting enemy. LastHealth stays at the base's 5; the rise to 50 is no
    /// drop, so the first Update shows no hit.
    /// </summary>
    class Giant : Enemy
    {
        public Giant(ScreenManager manager)
            : base(manager)
        {
            Speed = .5f;
            Head = manager.GiantHead;
            BodySize = 50;
            Power = 10;
            Health = 50;
        }
    }
}
