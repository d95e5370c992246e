/*
 * Holds input flags, zoom timing and movement settings as public fields; the nonzero defaults are
 * a duration cap of 50, speeds 5 and 10, and a zoom timer cap of 20.
 */
using Microsoft.Xna.Framework;

namespace Head_Shot_2
{
    class InputState
    {
        public bool A_Pressed;
        public bool B_Pressed;
        public int Duration_Max = 50;
        public bool Is_Zoomed = false;
        public int Move_Speed;
        public int Image = 0;
        public int Move_Duration;
        public int Move_Amount;
        public int Speed_Dpad = 5;
        public int Speed_LS = 10;
        public float Zoom_Timer;
        public float Zoom_Timer_Max = 20;
        public float Scale;
        public float Width;
    }
}
