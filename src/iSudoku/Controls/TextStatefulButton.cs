// SKELETON: to be written (issue 3)
namespace Syrobex.iSudoku.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class TextStatefulButton : Control
    {
        public TextStatefulButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public bool AdjustTextPlacementWhenChecked { get; set; }
        public bool AllowChecking { get; set; }
        public bool AllowNonprogrammaticUnchecking { get; set; }
        public bool AutosizeFont { get; set; }
        public bool Checked { get; set; }
        public bool Focusable { get; set; }
        public bool Round { get; set; }
        public Color ShadowColor { get; set; }
        public int Brightness { get; set; }
        public Image BackImage { get; set; }
        public Image OverlayImage { get; set; }
        public event EventHandler CheckedChanged;
    }
}
