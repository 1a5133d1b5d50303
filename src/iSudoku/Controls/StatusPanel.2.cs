/*
 * Draws a translucent status strip with a thin top line and a centred message. In design mode it
 * also lays out the OK and Cancel buttons it holds at its bottom right. Resize copies the client
 * area into _rect and repositions the buttons, while setting StatusText invalidates the panel.
 * Each Paint then rescales the shared _font from its current size so the text fits _rect. The font
 * therefore carries state from one paint to the next, and text is only sized usefully once the
 * first Resize has set _rect.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Syrobex.iSuDoKu.Utilities;

namespace Syrobex.iSuDoKu.Controls
{
	/// <summary>
	/// Panel showing the status text and, in design mode, the OK and Cancel buttons.
	/// </summary>
	public sealed class StatusPanel: ScalePanel
	{
		#region fields
		private string _statusText = null;
		private Font _font = null;
		/// <summary>
		/// Client area captured on Resize; it stays 0x0 until the first Resize, and painting and
		/// font sizing use it rather than ClientRectangle.
		/// </summary>
		Rectangle _rect;
		#endregion

		#region ctor and dtor
		public StatusPanel()
		{
			// Set only after setup completes, so the finally block disposes a half-built panel if
			// InitializeComponent or a field assignment throws.
			bool fSuccess = false;

			try
			{
				InitializeComponent();

				// init logical fields
				_statusText = "";
				_rect = new Rectangle(0, 0, 0, 0);
				_autoLayout = false;
				
				fSuccess = true;
			}
			finally
			{
				if (!fSuccess)
				{
					Dispose();
				}
			}
		}

		private void CleanUp()
		{
			if (_font != null)
			{
				_font.Dispose();
				_font = null;
			}
		}
		#endregion

		#region InitializeComponent
		private void InitializeComponent()
		{
			this.SuspendLayout();

			// 
			// StatusPanel
			// 
			this.Resize += new EventHandler(this.StatusPanel_Resize);
			this.Paint += new PaintEventHandler(this.StatusPanel_Paint);

			this.ResumeLayout(false);
		}
		#endregion

		public string StatusText
		{
			get { return _statusText; }
			set
			{
				_statusText = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Keeps the current size and style but switches to the face from ResourceHelper; if no
		/// font exists yet nothing happens, and PrepareFonts builds one on the next paint.
		/// </summary>
		public void OnCultureChangeResetFont()
		{
			if (_font != null)
			{
				Font fontTmp = _font;
				_font = new Font(ResourceHelper.GeneralFontName2Text, fontTmp.Size,
									 fontTmp.Style);
				fontTmp.Dispose();
			}
		}

		#region private methods
		/// <summary>
		/// Scales _font so the text fills a share of the strip height and fits the width less 10
		/// pixels on each side. Example: _rect 400x40 becomes 380x40; one line allows 40*0.4=16 px
		/// of height; if the string measures 200x16 at 10pt, the ratios are 380/200=1.9 and
		/// 16/16=1, and the smaller one keeps 10pt. Because it measures with the current font and
		/// scales from it, repeated paints settle at the fitting size.
		/// </summary>
		private void PrepareFonts(Graphics g)
		{
			if (_font == null)
			{
				_font = new Font(ResourceHelper.GeneralFontName2Text, 10, FontStyle.Bold);
			}

			float textHeightRatio;
			if (_statusText.Contains(Environment.NewLine))
			{
				textHeightRatio = 20f / 28;	// 2 lines of text
			}
			else
			{
				textHeightRatio = 0.4f;		// 1 line of text
			}

			// calculated scale factor
			Rectangle rect = _rect;
			rect.Inflate(-10, 0);

			SizeF sizeNeeded = g.MeasureString(_statusText, _font);
			// Despite their names, width holds the allowed text height and height holds the
			// available width.
			double width = (double)rect.Height * textHeightRatio;
			double height = (float)rect.Width;
			float quotientWidth = (float)(height / sizeNeeded.Width);
			float quotientHeight = (float)(width / sizeNeeded.Height);
			float minQuotient = Math.Min(quotientWidth, quotientHeight);

			// calculate new Font size and create it
			float sizeInPoints = (float)(_font.SizeInPoints * (double)minQuotient);
			// Keeps the text readable when _rect is tiny or still empty, where the ratio would
			// shrink toward 0.
			if (sizeInPoints < 8)
			{
				sizeInPoints = 8;
			}
			Font fontOld = _font;
			_font = new Font(fontOld.Name, sizeInPoints, fontOld.Style);
			fontOld.Dispose();
		}
		#endregion

		#region eventhandler
		private void StatusPanel_Resize(Object sender, EventArgs e)
		{
			_rect = ClientRectangle;
			CalcButtonRectangle();
		}

		/// <summary>
		/// Calculate side-by-side rectangles for the 2 buttons (OK and Cancel)
		/// depending on the size of the parent panel and aligned at the bottom
		/// right.
		/// </summary>
		private void CalcButtonRectangle()
		{
			// do nothing, if not in design mode
			if (Preferences.CreateMode == CreateMode.DesignMode)
			{
// ReSharper disable LocalVariableHidesMember
				foreach (Control c in this.Controls)
				{
// ReSharper restore LocalVariableHidesMember
					TextStatefulButton button = c as TextStatefulButton;
					if (button != null)
					{
						// we only have two: btnOK and btnCancel
						if (button.Name == "btnOK")
						{
							// size for both buttons is the same, use height of parent
							// button width is 3/4 and button height 2/3 of parent height
							Size buttonSize =
								new Size(Bounds.Height * 3 / 4, Bounds.Height * 2 / 3);
							// Both buttons share one size taken from the panel height. Example:
							// height 40 gives 30x26; in a 400-wide client OK sits at x=340 and
							// Cancel at x=370, both at y=14, so they touch with Cancel flush
							// right.
							button.Size = buttonSize;
							Rectangle bounds = ClientRectangle;
							Rectangle clientRect = ClientRectangle;
							int width = buttonSize.Width * 2;
							Point point =
								new Point(clientRect.Right - width, bounds.Bottom -
								  buttonSize.Height);
							button.Location = point;
						}
						else if (button.Name == "btnCancel")
						{
							// size for both buttons is the same, use height of parent
							Size buttonSize =
								new Size(Bounds.Height * 3 / 4, Bounds.Height * 2 / 3);
							button.Size = buttonSize;
							Rectangle bounds = ClientRectangle;
							Rectangle clientRect = ClientRectangle;
							Point point =
								new Point(clientRect.Right - buttonSize.Width,
											bounds.Bottom - buttonSize.Height);
							button.Location = point;
						}
					}
				}
			}
		}

		/// <summary>
		/// Show the two buttons OK und CANCEL. To be used in game design mode
		/// only!
		/// </summary>
		public void EnableButtons()
		{
// ReSharper disable LocalVariableHidesMember
			foreach (Control c in this.Controls)
			{
// ReSharper restore LocalVariableHidesMember
				TextStatefulButton button = c as TextStatefulButton;
				if (button != null)
				{
					// Buttons are hidden outside design mode, and only in design mode are they
					// positioned again.
					button.Visible = (Preferences.CreateMode == CreateMode.DesignMode);
				}
			}

			if (Preferences.CreateMode == CreateMode.DesignMode)
			{
				CalcButtonRectangle();
			}
		}

		private void StatusPanel_Paint(Object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			SolidBrush brush = new SolidBrush(Color.FromArgb(100, 255, 255, 0));
			g.FillRectangle(brush, _rect);
			brush.Dispose();

			Pen pen = new Pen(Color.FromArgb(60, Color.Purple), 1);
			g.DrawLine(pen, _rect.X, _rect.Y, _rect.Right, _rect.Y);
			pen.Dispose();

			// StatusText must not be null: only "" skips drawing, and PrepareFonts calls Contains
			// on the text.
			if (_statusText != "")
			{
				PrepareFonts(g);

				// text area with the status text, moved down by 5% of the height
				Rectangle textRect = _rect;
				// The rectangle keeps its full height, so centring places the text slightly below
				// the middle.
				textRect.Y += _rect.Height / 20;

				StringFormat stringFormat = new StringFormat();
				stringFormat.Alignment = StringAlignment.Center;
				stringFormat.LineAlignment = StringAlignment.Center;

				SolidBrush fontBrush = new SolidBrush(Color.Black);
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				RectangleF rect = textRect;
				g.DrawString(_statusText, _font, fontBrush, rect, stringFormat);
				fontBrush.Dispose();
				stringFormat.Dispose();
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// The font is only released on an explicit Dispose; on a finalizer run it is left
			// alone.
			if (disposing)
			{
				try
				{
					CleanUp();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
