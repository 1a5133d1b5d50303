/*
 * Draws and hit-tests a ring of round numbered buttons that fans out from a grid cell, so the user
 * can pick a number or toggle candidates. RecalcButtonParams sizes the buttons from the cell size
 * and rescales the font. It then precomputes, for every button, a track of offsets with one entry
 * per animation step; the last entry is the button's resting place on the ring.
 * CalcButtonFinalRegions turns those resting places into elliptical regions for hit testing.
 * BeforeShowAnimation places the dialer on a cell, PaintDialer draws the frame chosen by
 * TickCounts, and OnDialerClosed resets the flags. The mouse handlers update SelectedNumber,
 * SelectedCandidates and Status, and pass other presses on through MouseMove and MouseDown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Syrobex.iSudoku.ElementType;

namespace Syrobex.iSudoku.Utilities
{
	class DialerHelper : IDisposable
	{
		#region Fields

		private Font _font = null;
		/// <summary>
		/// One button per puzzle number; stays null until RecalcButtonParams runs with a nonzero
		/// cell size.
		/// </summary>
		private DialerButton[] _dialerButtons = null;
		private bool _dialerOn = false;
		private bool _dialerLocked = false;
		private bool _dialerIn = false;
		private Point _cellPoint = new Point();
		/// <summary>
		/// Zero makes RecalcButtonParams return early, so no buttons or regions exist yet.
		/// </summary>
		private uint _cellSize = 0;
		private Rectangle _cellRect = new Rectangle();
		/// <summary>
		/// Square anchored at the origin; its width sets both the button diameter and the ring
		/// distance in CalcButtonTracks.
		/// </summary>
		private Rectangle _buttonRect = new Rectangle();
		/// <summary>
		/// One-based number chosen in pen mode; 0 means no number.
		/// </summary>
		private int _selectedNumber = 0;
		/// <summary>
		/// Bit i belongs to button i, whose label is the number i + 1.
		/// </summary>
		private FastBitArray _selectedCandidates = new FastBitArray(
				(byte)Preferences.PuzzleSize);
		/// <summary>
		/// One-based animation frame; PaintDialer draws nothing when it is 0 or less.
		/// </summary>
		private int _tickCounts = 0;
		/// <summary>
		/// Length of every button's track array; the last index is the resting frame.
		/// </summary>
		private int _totalSteps = 0;
		/// <summary>
		/// Used only for measuring text in AdjustFont; ClearAll disposes it, so the helper owns the
		/// Graphics it is given.
		/// </summary>
		private Graphics _g = null;
		private bool _clicked = false;
		private DialerNumberStatus _status = DialerNumberStatus.Unknown;

		#endregion

		#region Constructor

		/// <summary>
		/// SetTotalSteps must run before InitializeAll, because the track arrays are allocated with
		/// _totalSteps entries; with a cell size of 0, no buttons are built until OnCellSizeChanged
		/// supplies a size.
		/// </summary>
		public DialerHelper(uint cellSize, Graphics g)
		{
			_cellSize = cellSize;
			_g = g;
			SetTotalSteps();
			InitializeAll();
		}

		private void ev ()
		{
			ClearAll();
		}

		#endregion

		#region Events

		public event MouseEventHandler MouseMove;

		public event MouseEventHandler MouseDown;

		public event EventHandler NumberChanged;

		#endregion

		#region Properties

		public bool DialerOn
		{
			get { return _dialerOn; }
			set { _dialerOn = value; }
		}

		public bool DialerLocked
		{
			get { return _dialerLocked; }
			set { _dialerLocked = value; }
		}

		public bool DialerIn
		{
			get { return _dialerIn; }
			set { _dialerIn = value; }
		}

		public Point CellPoint
		{
			get { return _cellPoint; }
			set { _cellPoint = value; }
		}

		public FastBitArray SelectedCandidates
		{
			get { return _selectedCandidates; }
			set { _selectedCandidates = value; }
		}

		public int SelectedNumber
		{
			get { return _selectedNumber; }
			set { _selectedNumber = value; }
		}

		public Rectangle CellRectangle
		{
			get { return _cellRect; }
			set { _cellRect = value; }
		}

		/// <summary>
		/// PaintDialer reads this as a frame between 1 and TotalSteps; a larger value indexes past
		/// the track arrays and, in fade mode, gives an alpha above 255.
		/// </summary>
		public int TickCounts
		{
			get { return _tickCounts; }
			set { _tickCounts = value; }
		}

		public int TotalSteps
		{
			get { return _totalSteps; }
			set { _totalSteps = value; }
		}

		public DialerNumberStatus Status
		{
			get { return _status; }
			set { _status = value; }
		}

		#endregion

		#region Initializing

		/// <summary>
		/// The 5-point font is only a base that AdjustFont rescales. A button array of the wrong
		/// length, or an empty one, is dropped so that RecalcButtonParams builds a fresh one.
		/// </summary>
		private void InitializeAll()
		{
			if (_font == null)
			{
				_font = new Font("Times New Roman", 5, FontStyle.Bold);
			}

			if (_dialerButtons != null)
			{
				if (_dialerButtons.Length == 0)
				{
					_dialerButtons = null;
				}
				else if (_dialerButtons.Length != (int)Preferences.PuzzleSize)
				{
					ClearButtons();
				}
			}

			RecalcButtonParams();
		}

		/// <summary>
		/// Centers the button square in the cell and adds each button's last track offset. For
		/// example, a 40x40 cell at (100,100) with 30-pixel buttons gives (105,105) before the
		/// offset. The mouse handlers test these regions, so they must be rebuilt whenever the cell
		/// or the tracks change.
		/// </summary>
		public void CalcButtonFinalRegions()
		{
			// 計算按鈕中心座標與目前SUBCELL的偏移量
			int y = (_cellRect.Height - _buttonRect.Height) / 2;
			int x = (_cellRect.Width - _buttonRect.Width) / 2;
			Point p0 = new Point(_cellRect.Left + x, _cellRect.Top + y);
			Point p = p0;

			// 計算按鈕最終位置的Region : 本來就是一個橢圓
			Rectangle rcb = _buttonRect;
			rcb.Offset(p);
			Rectangle rc = new Rectangle();

			for (int i = 0; i < _dialerButtons.Length; i++)
			{
				if (_dialerButtons[i].Region != null)
				{
					_dialerButtons[i].Region.Dispose();
				}

				rc = rcb;
				// The last track entry is the resting position for every animation type.
				rc.Offset(_dialerButtons[i].ArrayPreCalcPos[_totalSteps-1]);
				GraphicsPath gPath = new GraphicsPath();
				gPath.AddEllipse(rc);
				_dialerButtons[i].Region = new Region(gPath);
				gPath.Dispose();
			}
		}

		/// <summary>
		/// Clear all resources
		/// </summary>
		private void ClearAll()
		{
			if (_font != null)
			{
				_font.Dispose();
				_font = null;
			}

			if (_dialerButtons != null)
			{
				ClearButtons();
			}

			if (_g != null)
			{
				_g.Dispose();
				_g = null;
			}
		}

		/// <summary>
		/// Disposes each button and drops the array, so the next RecalcButtonParams recreates it at
		/// the current puzzle size.
		/// </summary>
		private void ClearButtons()
		{
			for (int i = 0; i < _dialerButtons.Length; i++)
			{
				if (_dialerButtons[i].ArrayPreCalcPos != null)
				{
					_dialerButtons[i].ArrayPreCalcPos = null;
					_dialerButtons[i].ArrayPreCalcPos = null;
				}
				_dialerButtons[i].Dispose();
				_dialerButtons[i] = null;
			}
			_dialerButtons = null;
		}

		private void SetSelection()
		{
			if (_dialerButtons != null && _dialerButtons.Length != 0)
			{
				for (int i = 0; i < _dialerButtons.Length; i++)
				{
					_dialerButtons[i].Selected = _selectedCandidates.Get(i);
				}
			}
		}

		/// <summary>
		/// Animation types not listed in the switch leave _totalSteps unchanged. A running
		/// animation (tick above 0) jumps to its last frame, which keeps the tick inside the new
		/// track length.
		/// </summary>
		private void SetTotalSteps()
		{
			if (!Preferences.UseDialerAnimation)
			{
				_totalSteps = 2;
			}
			else
			{
				switch (Preferences.DialerAnimationType)
				{
					case DialerAnimationType.FadeInFadeOut:
						_totalSteps = 12;
						break;
					case DialerAnimationType.Spoke:
						_totalSteps = 6;
						break;
					case DialerAnimationType.Spiral:
						_totalSteps = 8;
						break;
				}
			}
			if (_tickCounts > 0)
			{
				_tickCounts = _totalSteps;
			}
		}

		/// <summary>
		/// Clears the flags that BeforeShowAnimation sets.
		/// </summary>
		public void OnDialerClosed()
		{
			_dialerOn = false;
			_clicked = false;
			_dialerIn = false;
			_dialerLocked = false;
			// A later click on no button must not replay this result.
			_status = DialerNumberStatus.Unknown;
		}

		/// <summary>
		/// Worked example: 9 buttons with a 40-pixel cell give about 177.7 / 5.858 = 30.3, so the
		/// buttons are 30 pixels wide. The result is positive only when the count exceeds pi. The
		/// font is rescaled afterwards because its size follows the button width.
		/// </summary>
		private void CalcButtonRectangle(int totalCounts)
		{
			Rectangle rc;
			int length;
			double numI = (System.Math.Sqrt(2) * _cellSize * System.Math.PI)
						/ ((double)(totalCounts - System.Math.PI));
			length = (int)(numI); // Assume floor is better
			rc = new Rectangle(0, 0, length, length);
			_buttonRect = rc;
			AdjustFont();
		}

		public void OnCellSizeChanged(uint cellSize)
		{
			_cellSize = cellSize;
			RecalcButtonParams();
		}

		/// <summary>
		/// The order matters: the rectangle comes before the tracks because CalcButtonTracks reads
		/// _buttonRect.Width, and the regions come last because they read the final track entries.
		/// </summary>
		public void RecalcButtonParams()
		{
			// Calculate the size of the buttons
			if (_cellSize == 0) return;
			SetTotalSteps();

			if (_dialerButtons == null) // not created yet
			{
				// Create the DialerButtons
				_dialerButtons = new DialerButton[(int)Preferences.PuzzleSize];

				// Calculate the size of the buttons
				CalcButtonRectangle(_dialerButtons.Length);
				DialerButton dialerButton = null;
				for (int i = 0; i < _dialerButtons.Length; i++)
				{
					// Create the button
					dialerButton = new DialerButton();

					// Set the button value
					if (i < 9)
					{
						dialerButton.Value = (i + 1).ToString();
					}
					else
					{
						// Indices from 9 upward get letters: 9 + 56 = 65 gives 'A', and 10 gives
						// 'B'.
						dialerButton.Value = String.Format("{0}", (char)(i + 56));
					}

					// Set the button state
					dialerButton.Selected = _selectedCandidates.Get(i);

					// Create the button track array
					Point[] arrayTracks = new Point[_totalSteps];
					dialerButton.ArrayPreCalcPos = arrayTracks;

					// Calculate the track array
					CalcButtonTracks(arrayTracks, i, _dialerButtons.Length);

					// Add it to the DialerButtons
					_dialerButtons[i] = dialerButton;
				}
			}
			else // Is there a need for recalculation?
			{
				// Recalculate the size of the buttons
				CalcButtonRectangle(_dialerButtons.Length);
				DialerButton dialerButton = _dialerButtons[0];
				// All track arrays are allocated together with the same length, so the first
				// button's array stands for all of them.
				if (dialerButton.ArrayPreCalcPos != null
					&& dialerButton.ArrayPreCalcPos.Length != _totalSteps)
				{
					// Create the button track array
					for (int i = 0; i < _dialerButtons.Length; i++)
					{
						_dialerButtons[i].ArrayPreCalcPos = null;
						_dialerButtons[i].ArrayPreCalcPos
							= new Point[_totalSteps];
					}
				}

				// Calculate the track array
				for (int i = 0; i < _dialerButtons.Length; i++)
				{
					CalcButtonTracks(_dialerButtons[i].ArrayPreCalcPos,
							i, _dialerButtons.Length);
				}
			}
			CalcButtonFinalRegions();
		}

		/// <summary>
		/// Angles run clockwise from straight up, because x = sin * d and y = -cos * d while screen
		/// y grows downward; index 0 rests directly above the cell, and 9 buttons sit 40 degrees
		/// apart. With a 30-pixel button and a 40-pixel cell, the distance is 0.707 * 70, or about
		/// 49.5.
		/// </summary>
		private void CalcButtonTracks(Point[] arrayTracks, int index, int totalCounts)
		{
			// Calculate the angle
			float angle = (float)((index * 2) * System.Math.PI
							/ (double)totalCounts);

			// Calculate the distance
			float distance = (float)System.Math.Sqrt(2)
							* 1 / 2
							* (_buttonRect.Width + _cellSize);

			// Every frame except the last stays at (0,0), so the buttons appear at the center and
			// then jump to the ring.
			if (!Preferences.UseDialerAnimation)
			{
				for (int i = 0; i < arrayTracks.Length; i++)
				{
					if (i != arrayTracks.Length - 1)
					{
						arrayTracks[i] = new Point(0, 0);
					}
					else
					{
						float x = (float)((float)System.Math.Sin(angle)
									* (distance));
						float y = (float)((float)System.Math.Cos(angle)
									* (-distance));
						arrayTracks[i] = new Point((int)x, (int)y);
					}
				}
			}
			else if (Preferences.DialerAnimationType == DialerAnimationType.Spoke)
			{
				// Moves along a straight spoke in equal increments. With 6 steps there are 5
				// increments, so index 0 goes 0, -9.9 and so on to -49.5, which truncates to -49.
				float dy = (float)(System.Math.Cos(angle) * distance);
				float dx = (float)(System.Math.Sin(angle) * distance);
				float dxDiv = dx / (float)(arrayTracks.Length - 1);
				float dyDiv = dy / (float)(arrayTracks.Length - 1);

				float x = 0, y = 0;
				for (int i = 0; i < arrayTracks.Length; i++)
				{
					arrayTracks[i] = new Point((int)x, (int)y);
					x = x + dxDiv;
					y = y - dyDiv;
				}
			}
			else if (Preferences.DialerAnimationType == DialerAnimationType.Spiral)
			{
				// Follows a half circle of radius d/2 around the midpoint of the spoke. It starts
				// at the cell center (da = angle + pi) and ends at the resting point (da = angle +
				// 2 pi), turning pi/(steps-1) per frame, which is pi/7 for 8 steps.
				double d = distance;
				Point pTarget = new Point((int)((double)(float)System.Math.Sin(angle)
					* d * 1/2), (int)((double)(float)System.Math.Cos(angle)
					* (-distance) * 1/2));
				Point pBase = pTarget;
				float r = (float)System.Math.PI;
				float dr = (float)(r / (arrayTracks.Length - 1));
				float da = (float)(angle + System.Math.PI);
				for (int i = 0; i < arrayTracks.Length; i++)
				{
					int y = (int)(System.Math.Cos(da) * (d/2));
					int x = (int)(System.Math.Sin(da) * (-d/2));
					arrayTracks[i] = new Point(pBase.X - x, pBase.Y - y);
					da = da + dr;
				}
			}
			else // Overflow
			{
				// Uses the same layout as no animation; the fade animation lands here and only
				// ever draws the last entry.
				float x = (float)((float)System.Math.Sin(angle) * (distance));
				float y = (float)((float)System.Math.Cos(angle) * (-distance));
				for (int i = 0; i < arrayTracks.Length; i++)
				{
					if (i != arrayTracks.Length - 1)
					{
						arrayTracks[i] = new Point(0, 0);
					}
					else
					{
						arrayTracks[i] = new Point((int)x, (int)y);
					}
				}
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Draws only while the dialer is on, the buttons exist and the tick is positive.
		/// </summary>
		public void PaintDialer(Graphics g)
		{
			// Nothing to paint
			if (_dialerButtons == null || _dialerButtons.Length == 0 || !_dialerOn)
			{
				return;
			}

			if (_tickCounts <= 0)
			{
				return;
			}

			// The caller's smoothing mode is restored at the end.
			SmoothingMode oldSmoothingMode = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			// Prepare text format
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;

			// Decide if running in pen mode.
			bool penMode = (Preferences.InputMode == InputMode.PenMode)
				? true
				: false;

			// Prepare brushes
			SolidBrush swap = new SolidBrush(
				penMode ? Preferences.DialerColor2 : Preferences.DialerColor4);
			SolidBrush brush2 = null;
			SolidBrush shadowBrush = null;

			// Calculate and store pos of button
			int y = (_cellRect.Height - _buttonRect.Height) / 2;
			int x = (_cellRect.Width - _buttonRect.Width) / 2;
			Point pCenter = new Point(_cellRect.Left + x, _cellRect.Top + y);
			Point p = pCenter;
			Rectangle rc = _buttonRect;
			rc.Offset(p);
			Rectangle rcDrop = new Rectangle();

			if (Preferences.UseDialerAnimation
				&& Preferences.DialerAnimationType == DialerAnimationType.FadeInFadeOut)
			{
				int recountedSteps = _totalSteps;
				// With 12 steps, eachStep is 21, so tick 12 gives alpha 255 and tick 1 gives -11 *
				// 21 + 255 = 24.
				int eachStep = (255 / _totalSteps);

				int valA = (_tickCounts - _totalSteps) * eachStep + 255;
				Color begClr, endClr, txtClr;
				if (!penMode)
				{
					begClr = Color.FromArgb(
						valA,
						Preferences.DialerColor3.R,
						Preferences.DialerColor3.G,
						Preferences.DialerColor3.B);
					endClr = Color.FromArgb(
						valA,
						Preferences.DialerColor4.R,
						Preferences.DialerColor4.G,
						Preferences.DialerColor4.B);
					txtClr = Color.FromArgb(
						valA,
						Preferences.DialerTextColor2.R,
						Preferences.DialerTextColor2.G,
						Preferences.DialerTextColor2.B);
				}
				else
				{
					begClr = Color.FromArgb(
						valA,
						Preferences.DialerColor1.R,
						Preferences.DialerColor1.G,
						Preferences.DialerColor1.B);
					endClr = Color.FromArgb(
						valA,
						Preferences.DialerColor2.R,
						Preferences.DialerColor2.G,
						Preferences.DialerColor2.B);
					txtClr = Color.FromArgb(
						valA,
						Preferences.DialerTextColor1.R,
						Preferences.DialerTextColor1.G,
						Preferences.DialerTextColor1.B);
				}
				shadowBrush
					= new SolidBrush(Preferences.DialerShadowColor);

				for (int i = 0; i < _dialerButtons.Length; i++)
				{
					// Calc the rect
					rcDrop = rc;
					// The fade always draws at the resting position; only the alpha changes
					// between frames.
					Point pt = _dialerButtons[i].ArrayPreCalcPos[recountedSteps - 1];
					rcDrop.Offset(pt);

					// Selected buttons are filled with the solid swap brush at the shadow offset,
					// and their text is drawn there too.
					rcDrop.Offset(2, 2);
					// Check if the button is selected.
					if ((InputMode.PenMode == Preferences.InputMode
						&& _selectedNumber == i + 1)
						|| (InputMode.PencilMode == Preferences.InputMode
						&& _selectedCandidates[i]))
					{
						g.FillEllipse(swap, rcDrop);
					}
					else
					{
						// The shadow appears only on the fully opaque frame.
						if (_tickCounts == _totalSteps)
						{
							g.FillEllipse(shadowBrush, rcDrop);
						}
						rcDrop.Offset(-2, -2);

						LinearGradientBrush brush0
							= new LinearGradientBrush(rcDrop, begClr, endClr, 45);
						g.FillEllipse(brush0, rcDrop);
						brush0.Dispose();
					}

					brush2 = new SolidBrush(txtClr);

					// Draw the text
					RectangleF rect1 = rcDrop;
					g.DrawString(
						_dialerButtons[i].Value, this._font, brush2, rect1, sf);
					brush2.Dispose();
				}
			}
			else
			{
				brush2 = new SolidBrush(penMode
						? Preferences.DialerTextColor1
						: Preferences.DialerTextColor2);

				// The shadow brush is needed only on the final frame.
				if (_tickCounts == _totalSteps)
				{
					shadowBrush = new SolidBrush(Preferences.DialerShadowColor);
				}
                for (int i = 0; i < _dialerButtons.Length; i++)
				{
					// Calc the rect
					rcDrop = rc;
					// The zero-based track index for one-based tick t is t - 1.
					Point pt = _dialerButtons[i].ArrayPreCalcPos[_tickCounts - 1];
					rcDrop.Offset(pt);
					if (_tickCounts == _totalSteps)
					{
						rcDrop.Offset(2, 2);
						// Check if the button is selected.
						if ((InputMode.PenMode == Preferences.InputMode
							&& _selectedNumber == i + 1)
							|| (InputMode.PencilMode == Preferences.InputMode
							&& _selectedCandidates[i]))
						{
							g.FillEllipse(swap, rcDrop);
						}
						else
						{
							g.FillEllipse(shadowBrush, rcDrop);
							rcDrop.Offset(-2, -2);

							LinearGradientBrush brush0
								= new LinearGradientBrush(rcDrop,
								penMode ? Preferences.DialerColor1 : Preferences.DialerColor3,
								penMode ? Preferences.DialerColor2 : Preferences.DialerColor4,
								45);
							g.FillEllipse(brush0, rcDrop);
							brush0.Dispose();
						}
					}
					else
					{
						// Frames before the last are flat swap-brush fills, with no shadow or
						// gradient.
						g.FillEllipse(swap, rcDrop);
					}

					// Draw the text
					RectangleF rect1 = rcDrop;
					g.DrawString(
						_dialerButtons[i].Value, this._font, brush2, rect1, sf);
				}
			}

			if (swap != null)
			{
				swap.Dispose();
				swap = null;
			}

			if (sf != null)
			{
				sf.Dispose();
				sf = null;
			}

			if (brush2 != null)
			{
				brush2.Dispose();
				brush2 = null;
			}

			if (shadowBrush != null)
			{
				shadowBrush.Dispose();
				shadowBrush = null;
			}

			g.SmoothingMode = oldSmoothingMode;
		}

		public void SetAllButtonTracks()
		{
		}

		/// <summary>
		/// Make the size of the button fit of the button rectangle.
		/// If the font is too big, it could be troublesome in drawing.
		/// </summary>
		public void AdjustFont()
		{
			// Scales the font by the button width divided by the measured height of "8". For
			// example, a width of 30 and a height of 8 give a factor of 3.75, turning 5 points
			// into 18.75. Because the measurement uses the current font, repeated calls keep the
			// text height near the button width instead of compounding. Without a Graphics, the
			// font is left as it is.
			if (_g != null)
			{
				SizeF textSize = _g.MeasureString("8", _font);

				uint temp = (uint)(_buttonRect.Width);
				float ptSize = (float)((float)(temp) / (float)(textSize.Height));

				Font oldFont = _font;
				_font = new Font(_font.Name,
						(float)((float)(_font.SizeInPoints) * ptSize),
						_font.Style);
				oldFont.Dispose();
			}
		}

		/// <summary>
		/// Must run before painting a cell, because PaintDialer and the hit regions are positioned
		/// from _cellRect; TickCounts is left to the caller.
		/// </summary>
		public void BeforeShowAnimation(
				Point cellpoint, Rectangle cellRectangle)
		{
			_cellPoint = cellpoint;
			_cellRect = cellRectangle;
			_dialerOn = true;
			_dialerLocked = true;
			_dialerIn = true;
			CalcButtonFinalRegions();
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Tests the resting regions even while the animation is running. MouseMove is invoked
		/// without a null check, so it needs a subscriber.
		/// </summary>
		public void OnMouseMove(object sender, MouseEventArgs e)
		{
			bool hitTest = false;
			for (int i = 0; i < _dialerButtons.Length; i++)
			{
				if (_dialerButtons[i].Region == null)
					continue;

				Point pMouse = e.Location;
				if (_dialerButtons[i].Region.IsVisible(pMouse))
				{
					hitTest = true;
					break;
				}
			}

			if (!hitTest)
			{
				// Call outter method so as to refresh the dialer.
				this.MouseMove(sender, e);
			}
		}

		/// <summary>
		/// Only the first button hit is handled. The outer MouseDown, which needs a subscriber, is
		/// skipped only for a pencil-mode left click on a button while multi-input is allowed.
		/// </summary>
		public void OnMouseDown(object sender, MouseEventArgs e)
		{
			bool hitTest = false;
			for (int i = 0; i < _dialerButtons.Length; i++)
			{
				if (_dialerButtons[i].Region == null)
					continue;

				Point pMouse = e.Location;
				if (_dialerButtons[i].Region.IsVisible(pMouse))
				{
					if (Preferences.AllowMultiInputDialer)
					{
						// Handle multi-input feature
						if (e.Button == MouseButtons.Left)
						{
							if (InputMode.PenMode == Preferences.InputMode)
							{
								// Clicking the number already selected clears it; for example,
								// with 5 selected, clicking button index 4 sets the number to 0.
								int nReg = (int)(i + 1);
								if (_selectedNumber == nReg)
								{
									_selectedNumber = 0;
								}
								else
								{
									_selectedNumber = nReg;
								}
								_status = DialerNumberStatus.Done;
							}
							else
							{
								_status = DialerNumberStatus.Changed;

								// Simply flips bit i.
								int select = (!_selectedCandidates.Get(i)) ? 1 : 0;
								_selectedCandidates.Set(i, ((byte)select == 1));

								// Invoked without a null check, so NumberChanged needs a
								// subscriber.
								this.NumberChanged(this, EventArgs.Empty);

								hitTest = true;
							}
						}
						else if (e.Button == MouseButtons.Right)
						{
							_status = DialerNumberStatus.Cancelled;
						}
					}
					else
					{
						if (e.Button == MouseButtons.Left)
						{
							if (InputMode.PenMode == Preferences.InputMode)
							{
								int nReg = (int)(i + 1);
								if (_selectedNumber == nReg)
								{
									_selectedNumber = 0;
								}
								else
								{
									_selectedNumber = nReg;
								}
							}
							else
							{
								int select = (!_selectedCandidates.Get(i)) ? 1 : 0;
								_selectedCandidates.Set(i, ((byte)select == 1));
							}
							_status = DialerNumberStatus.Done;
						}
						else if (e.Button == MouseButtons.Right)
						{
							_status = DialerNumberStatus.Cancelled;
						}
					}
					break;
				}
				else
				{
					// A right click that misses an earlier button already yields Cancelled; a left
					// click that hits no button leaves Status unchanged.
					if (e.Button == MouseButtons.Right)
					{
						_status = DialerNumberStatus.Cancelled;
					}
				}
			}

			if (!hitTest)
			{
				// Call outter method so as to refresh the dialer.
				this.MouseDown(sender, e);
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// ClearAll disposes the font, the buttons and the Graphics passed to the constructor.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// free managed resources
				this.ClearAll();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
