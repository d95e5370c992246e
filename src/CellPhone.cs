namespace Head_Shot_2
{
    class CellPhone
    {
        /// <summary>
        /// Y eases toward Target_Y to slide the phone pop-up in or out.
        /// </summary>
        public bool Target_Aquired;
        public bool Show;
        public float Y;
        public float Target_Y;
    }
}
