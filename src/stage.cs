/*
 * Describes a level: its number, position, back and front textures, and a list of Vector3 walkway
 * entries.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Head_Shot_2
{
    class stage
    {
        public int Level;
        public Vector2 Position;
        public Texture2D Image_Back;
        public Texture2D Image_Front;
        public List<Vector3> Walkway;
    }
}
