/*
 * Plain data holder: two flags plus a current and target vertical position.
 */
namespace Head_Shot_2
{
    class CellPhone
    {
        public bool Target_Aquired;
        public bool Show;
        public float Y;
        public float Target_Y;
    }
}
