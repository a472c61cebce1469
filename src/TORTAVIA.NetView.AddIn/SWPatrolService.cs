/*
 * Process-wide holder for one ScreenWall, set and read through a static property with no other
 * logic.
 */
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    public class SWPatrolService
    {
        static ScreenWall m_ScreenWall;

        public static ScreenWall ScreenWall
        {
            get
            {
                return m_ScreenWall;
            }
            set
            {
                m_ScreenWall = value;
            }
        }
    }
}
