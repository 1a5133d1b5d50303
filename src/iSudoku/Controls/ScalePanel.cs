/*
 * A panel that keeps the layout of its children when it is resized. ConfigureByContainedControls
 * records the design bounds of the panel and of every child; while _autoLayout is set, each resize
 * scales the children from those bounds by the smaller of the width and height ratios, so they
 * keep their shape, and centres the scaled layout in the panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Syrobex.iSudoku.Controls
{
    /// <summary>
    /// A panel that scales its contained controls with its own size
    /// </summary>
    public class ScalePanel : Panel
    {
        /// <summary>
        /// When false, OnResize leaves the children where they are.
        /// </summary>
        protected bool _autoLayout = true;
        private Dictionary<Control, Rectangle> _initialChildBounds = new Dictionary<Control, Rectangle>();

        /// <summary>
        /// Bounds of the panel when ConfigureByContainedControls ran; empty before that.
        /// </summary>
        public Rectangle InitialBounds { get; private set; }

        public void ConfigureByContainedControls()
        {
            InitialBounds = this.Bounds;
            _initialChildBounds.Clear();
            foreach (Control control in this.Controls)
                _initialChildBounds[control] = control.Bounds;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (!_autoLayout || InitialBounds.Width == 0 || InitialBounds.Height == 0)
                return;

            // For example, a 200x394 design shown at 300x700 scales by 1.5 and starts 48 px down.
            float scale = Math.Min((float)Width / InitialBounds.Width, (float)Height / InitialBounds.Height);
            int x = (int)((Width - InitialBounds.Width * scale) / 2);
            int y = (int)((Height - InitialBounds.Height * scale) / 2);
            foreach (KeyValuePair<Control, Rectangle> pair in _initialChildBounds)
            {
                Rectangle r = pair.Value;
                pair.Key.Bounds = new Rectangle(x + (int)(r.X * scale), y + (int)(r.Y * scale),
                    (int)(r.Width * scale), (int)(r.Height * scale));
            }
        }
    }
}
