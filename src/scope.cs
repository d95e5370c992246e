using Microsoft.Xna.Framework;

namespace Head_Shot_2
{
    class scope
    {
        public int Width = 250;
        /// <summary>
        /// Counters run down from these caps; Drop is the killer image's sinking step.
        /// </summary>
        public float Death_Counter_Max = 20;
        public float Killer_Counter_Max = 120;
        public int Target;
        public float Death_Counter;
        public float Killer_Counter;
        public float Drop;
        public Vector2 Position;
        public ShotResult Shot;
    }
    public class score
    {
        public string Name;
        public int Score;
        public int Level;
    }
}
