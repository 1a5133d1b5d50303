/*
 * A Panel that paints through an off-screen buffer and repaints completely when resized, so
 * content drawn in its Paint handler does not flicker. If setting the styles throws, the
 * half-built control is disposed before the exception leaves the constructor.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Syrobex.iSudoku.Controls
{
    /// <summary>
    /// A Panel with Paint stuff
    /// </summary>
    public class NoFlickerPanel : Panel
    {
        #region Constructors

        public NoFlickerPanel()
        {
            bool initialized = false;
            try
            {
                // AllPaintingInWmPaint with UserPaint skips the separate background-erase step,
                // and DoubleBuffer composes each paint off screen.
                this.SetStyle(ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true);
                initialized = true;
            }
            finally
            {
                if (!initialized)
                	base.Dispose(true);
            }
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
        }

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

        #endregion
    }
}
