/*
 * Position, direction, texture and one Vector3 entry matching the stage's walkway list type.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Head_Shot_2
{
    class person
    {
        public Vector2 Position;
        public Vector2 Direction;
        public Vector3 Walkway;
        public Texture2D Image;
    }
}
