/*
 * A push button that can stay checked. It paints a shadow in ShadowColor, its back image at the
 * given Brightness, then its overlay image or, without one, its text (fitted to the button when
 * AutosizeFont is set). A checked button is drawn pressed onto its shadow and framed in
 * ShadowColor; a disabled one is washed out. A click checks it when AllowChecking is set, and
 * unchecks a checked one only when AllowNonprogrammaticUnchecking is set, before Click is raised;
 * CheckedChanged is raised on every change of Checked, from a click or from code.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Syrobex.iSudoku.Paint;

namespace Syrobex.iSudoku.Controls
{
    /// <summary>
    /// A button with a checked state, a back image and an overlay image or text
    /// </summary>
    public class TextStatefulButton : Control
    {
        private bool _checked = false;
        private int _brightness = 100;
        private Image _backImage = null;
        /// <summary>
        /// _backImage with _brightness applied, rebuilt when either changes.
        /// </summary>
        private Bitmap _shownBackImage = null;
        private Image _overlayImage = null;

        public TextStatefulButton()
        {
            // Mono accepts BackColor Transparent only with SupportsTransparentBackColor.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw |
                ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        #region Properties and events

        /// <summary>
        /// When set, the image or text moves with the pressed face of a checked button.
        /// </summary>
        public bool AdjustTextPlacementWhenChecked { get; set; }
        public bool AllowChecking { get; set; }
        public bool AllowNonprogrammaticUnchecking { get; set; }
        public bool AutosizeFont { get; set; }
        public bool Round { get; set; }
        public Color ShadowColor { get; set; }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                Invalidate();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool Focusable
        {
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        /// <summary>
        /// 0 to 100: 100 draws the back image as it is, 0 at half its brightness.
        /// </summary>
        public int Brightness
        {
            get { return _brightness; }
            set
            {
                _brightness = value;
                PrepareBackImage();
            }
        }

        public Image BackImage
        {
            get { return _backImage; }
            set
            {
                _backImage = value;
                PrepareBackImage();
            }
        }

        public Image OverlayImage
        {
            get { return _overlayImage; }
            set
            {
                _overlayImage = value;
                Invalidate();
            }
        }

        public event EventHandler CheckedChanged;

        #endregion

        private void PrepareBackImage()
        {
            if (_shownBackImage != null)
                _shownBackImage.Dispose();
            _shownBackImage = null;
            if (_backImage != null)
            {
                _shownBackImage = new Bitmap(_backImage);
                float rate = (_brightness - 100) / 200f;
                for (int x = 0; x < _shownBackImage.Width; ++x)
                    for (int y = 0; y < _shownBackImage.Height; ++y)
                        _shownBackImage.SetPixel(x, y, PaintHelper.AdjustColor(_shownBackImage.GetPixel(x, y), rate));
            }
            Invalidate();
        }

        /// <summary>
        /// The outline of the button face at rect: a rounded rectangle when Round is set.
        /// </summary>
        private GraphicsPath CreateShape(Rectangle rect)
        {
            GraphicsPath path;
            if (Round)
                path = PaintHelper.CreateRoundedRectangle(rect.Width, rect.Height, Math.Min(rect.Width, rect.Height) / 3);
            else
            {
                path = new GraphicsPath();
                path.AddRectangle(new Rectangle(0, 0, rect.Width, rect.Height));
            }
            using (Matrix offset = new Matrix(1, 0, 0, 1, rect.X, rect.Y))
                path.Transform(offset);
            return path;
        }

        protected override void OnClick(EventArgs e)
        {
            // The new state is in place before the Click handlers read it.
            if (_checked ? AllowNonprogrammaticUnchecking : AllowChecking)
                Checked = !_checked;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // The face leaves 2 px at the right and bottom for the shadow; a checked face is
            // pressed down onto it.
            Rectangle face = new Rectangle(0, 0, Width - 3, Height - 3);
            if (face.Width <= 0 || face.Height <= 0)
                return;
            Rectangle pressed = face;
            pressed.Offset(2, 2);
            Rectangle content = (_checked && AdjustTextPlacementWhenChecked) ? pressed : face;
            if (_checked)
                face = pressed;

            using (GraphicsPath shadowPath = CreateShape(pressed))
            using (GraphicsPath facePath = CreateShape(face))
            {
                if (!_checked)
                {
                    using (SolidBrush shadowBrush = new SolidBrush(ShadowColor))
                        g.FillPath(shadowBrush, shadowPath);
                }

                if (_shownBackImage != null)
                {
                    g.SetClip(facePath);
                    g.DrawImage(_shownBackImage, face);
                    g.ResetClip();
                }

                if (_overlayImage != null)
                {
                    // The overlay keeps its shape, in a square of three quarters of the face.
                    int side = Math.Min(content.Width, content.Height) * 3 / 4;
                    g.DrawImage(_overlayImage, content.X + (content.Width - side) / 2, content.Y + (content.Height - side) / 2, side, side);
                }
                else if (!string.IsNullOrEmpty(Text))
                {
                    Font font = Font;
                    if (AutosizeFont)
                    {
                        float size = PaintHelper.GetMaximumEMSize(Text, g, Font.FontFamily, Font.Style, content.Width * 0.8f, content.Height * 0.8f);
                        if (size > 0)
                            font = new Font(Font.FontFamily, size, Font.Style);
                    }
                    using (StringFormat format = new StringFormat())
                    using (SolidBrush textBrush = new SolidBrush(ForeColor))
                    {
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Center;
                        g.DrawString(Text, font, textBrush, content, format);
                    }
                    if (font != Font)
                        font.Dispose();
                }

                if (_checked)
                {
                    using (Pen framePen = new Pen(ShadowColor, 2))
                        g.DrawPath(framePen, facePath);
                }
                if (!Enabled)
                {
                    using (SolidBrush washBrush = new SolidBrush(Color.FromArgb(140, Color.White)))
                        g.FillPath(washBrush, facePath);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _shownBackImage != null)
            {
                _shownBackImage.Dispose();
                _shownBackImage = null;
            }
            base.Dispose(disposing);
        }
    }
}
