/*
 * Plain data for a moving sprite: wait count, heading, position and texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Head_Shot_2
{
    class Vehicle
    {
        public int Wait;
        public float Direction;
        public Vector2 Position;
        public Texture2D Image;
    }
}
