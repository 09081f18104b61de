/*
 * Plain data holder pairing an event's group, time and text strings with background and text
 * colors.
 */
using System.Windows.Forms;
namespace SAC
{
    public class EventPack
    {
        public System.Drawing.Color m_BackgroundColor;
        public System.Drawing.Color m_TextColor;
        public string m_Group;
        public string m_Time;
        public string m_Event;
    }
}
