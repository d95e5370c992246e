/*
 * Pairs a position with a direction vector; the type has no methods.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Head_Shot_2
{
    class blood
    {
        public Vector2 Position;
        public Vector2 Direction;
    }
}
