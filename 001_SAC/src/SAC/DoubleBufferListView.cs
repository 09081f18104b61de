/*
 * A ListView that paints through an off-screen buffer so its redraws do not flicker.
 */
using System.Windows.Forms;

namespace SAC
{
    /// <summary>
    /// 消除闪烁的模板
    /// </summary>
    public class DoubleBufferListView : ListView
    {
        public DoubleBufferListView()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            UpdateStyles();
        }
    }
}
