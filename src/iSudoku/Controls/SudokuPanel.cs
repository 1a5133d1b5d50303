/*
 * Hosts an interactive puzzle board on a flicker-free panel: it paints the shaded boxes, the grid,
 * the labels, the digits, the pencil marks and the hint highlights, and it turns mouse and key
 * input into cell edits. _currentPuzzle is a clone of _originalPuzzle, and _possibleCandidates
 * keeps one bit set of pencil marks per cell; both are rebuilt through SetCurrentPuzzle and
 * ResetParams. Input flows through MouseMove, which tracks the hovered cell in _ptInPuzzle, then
 * through MouseDown or ProcessKeyDown into ProcessNumberInput, which edits the puzzle, validates
 * it, updates the marks through OnCellChanged and raises the change callbacks. A conflicting pen
 * entry locks input, blinks through _timer and is erased on the last tick. When a dialer type is
 * set, _dialerHelper pops up over a cell, animates through _aniTimer and routes its own clicks
 * back into OnMouseDown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku.Controls
{
	/// <summary>
	/// Summary description for SudokuPanel.
	/// </summary>
	public sealed partial class SudokuPanel : NoFlickerPanel
	{
		/// <summary>
		/// Area of the grid in client coordinates, recalculated on every resize together with
		/// _cellSize; all cell, row, column and box rectangles are derived from these two values.
		/// </summary>
		private Rectangle _rectPuzzle;
		private uint _cellSize;
		/// <summary>
		/// Column/row of the hovered cell; (-1, -1) is the sentinel for "outside the grid" that
		/// MouseInsidePuzzle tests.
		/// </summary>
		private Point _ptInPuzzle;
		/// <summary>
		/// Cell index of the digit drawn in the error colour and erased when the blink ends; -1
		/// means there is none.
		/// </summary>
		private int _errorPosition;
		private Font _fontPen = null;
		private Font _fontPencil = null;
		private Font _fontIndices = null;
		private Font _fontDesign = null;
		private PuzzleState _originalPuzzle;	// will be set by assignment, easy to be null
		private PuzzleState _currentPuzzle;		// could be null
		/// <summary>
		/// One bit set per cell, where bit d - 1 set means digit d is pencilled in; the array
		/// length has to match the current puzzle's cell count, which ResetParams enforces.
		/// </summary>
		private FastBitArray[] _possibleCandidates;
		private int _currentNumber;
		/// <summary>
		/// Boxed int cell positions filled by PuzzleState.ValidatePuzzle; the first entry becomes
		/// _errorPosition.
		/// </summary>
		private ArrayList _conflictList;
		/// <summary>
		/// While true, clicks and keys only beep; it is set by a validation failure or by solving,
		/// and cleared when the blink ends or by ResetParams.
		/// </summary>
		private bool _lock;
		private System.Windows.Forms.Timer _timer;
		/// <summary>
		/// Ticks of the error blink so far; DoPaint draws conflicting digits only on even counts,
		/// and at _maxCounts the erroneous digit is removed.
		/// </summary>
		private int _tickCounts;
		private const int _maxCounts = 5;
		private System.Windows.Forms.Timer _aniTimer;
		/// <summary>
		/// Digit under the cursor in design mode, chosen from the pencil sub-areas of an empty
		/// cell; it is positive only when that digit is still a candidate, otherwise -1.
		/// </summary>
		private int _numberDesign;
		public delegate void OnUserFinished(bool userFinished);
		public delegate void OnPuzzleChanging();
		public delegate void OnPuzzleChanged(int[] arryaNumbers, uint pos, CandidateChanges changes, bool removedOnError);
		public delegate void OnDesignPuzzleChanged();
		private OnUserFinished _onUserFinished;
		private OnPuzzleChanging _onPuzzleChanging;
		private OnPuzzleChanged _onPuzzleChanged;
		private OnDesignPuzzleChanged _onDesignPuzzleChanged;

		private DialerHelper _dialerHelper = null;
		/// <summary>
		/// Set from outside while a menu is open, so that the next click closes it instead of
		/// editing a cell.
		/// </summary>
		private bool _menuOpen = false;
		private bool _menuCanOpen = true;

		/// <summary>
		/// Sets the sentinels (-1 positions, no puzzle, no candidates) before OnPreferences, so the
		/// timers match the preferences from the start.
		/// </summary>
		public SudokuPanel() : base()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();

			_rectPuzzle = new Rectangle(0, 0, 0, 0);
			_cellSize = 0;
			_ptInPuzzle = new Point(-1, -1);
			_errorPosition = -1;

			_originalPuzzle = null;
			_currentPuzzle = null;
			_possibleCandidates = null;

			_conflictList = new ArrayList();
			_tickCounts = 0;
			_lock = false;
			_menuOpen = false;
			_menuCanOpen = true;
			_numberDesign = -1;

			OnPreferences();
		}

		/// <summary>
		/// Brings the panel back to an unlocked, error-free state for the current puzzle and
		/// reapplies the timer preferences. The candidate array is kept only when its length equals
		/// the cell count; otherwise it is recreated from PuzzleState.initialPossibleCandidates. A
		/// kept array has all its bits cleared, and with no puzzle it is dropped.
		/// </summary>
		public void ResetParams()
		{
			OnPreferences();

			_lock = false;
			_conflictList.Clear();
			_errorPosition = -1;
			if (_currentPuzzle != null)
			{
				// A size change, such as switching between board sizes, leaves an array of the
				// wrong length; dropping it here forces the clone below.
				if (_possibleCandidates != null && _possibleCandidates.Length != (int)_currentPuzzle.CellNumber)
					_possibleCandidates = null;

				if (_possibleCandidates == null)
					_possibleCandidates = (FastBitArray[])PuzzleState.initialPossibleCandidates.Clone();
				else
				{
					for (int i = 0; i < _currentPuzzle.CellNumber; ++i)
						_possibleCandidates[i].SetAll(false);
				}
			}
			else if (_possibleCandidates != null)
				_possibleCandidates = null;
		}

		/// <summary>
		/// Creates the dialer animation timer once and sets its first delay; AniTimerEventProcessor
		/// then slows the interval to 20 ms for the rest of the animation.
		/// </summary>
		public void InitializeAniTimer()
		{
			if (_aniTimer == null)
			{
				_aniTimer = new System.Windows.Forms.Timer();
				_aniTimer.Tick += new EventHandler(this.AniTimerEventProcessor);
			}
			_aniTimer.Interval = 10;
		}

		/// <summary>
		/// Creates the blink timer only when error display is on. The 50 ms interval makes the
		/// first blink come fast, and TimerEventProcessor then raises it to 300 ms.
		/// </summary>
		public void InitializeTimer()
		{
			if (Preferences.ShowErrorInput)
			{
				if (_timer == null)
				{
					_timer = new System.Windows.Forms.Timer();
					_timer.Tick += new EventHandler(this.TimerEventProcessor);
				}
				_timer.Interval = 50;
			}
		}

		/// <summary>
		/// Called from Dispose. ResetParams runs first and may itself recreate timers through
		/// OnPreferences; the fonts, the current puzzle and the dialer are then released and
		/// nulled.
		/// </summary>
		private void ReleaseResources()
		{
			ResetParams();
			if (_timer != null)
			{
				_timer.Dispose();
				_timer = null;
			}
			if (_aniTimer != null)
			{
				_aniTimer.Dispose();
				_aniTimer = null;
			}
			if (_fontPen != null)
			{
				_fontPen.Dispose();
				_fontPen = null;
			}
			if (_fontPencil != null)
			{
				_fontPencil.Dispose();
				_fontPencil = null;
			}
			if (_fontIndices != null)
			{
				_fontIndices.Dispose();
				_fontIndices = null;
			}
			if (_fontDesign != null)
			{
				_fontDesign.Dispose();
				_fontDesign = null;
			}
			if (_currentPuzzle != null)
			{
				_currentPuzzle.Dispose();
				_currentPuzzle = null;
			}
			if (_possibleCandidates != null)
				_possibleCandidates = null;
			ClearDialerPad();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// SudokuPanel
			// 
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SudokuPanel_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SudokuPanel_MouseMove);
			this.Resize += new EventHandler(this.SudokuPanel_Resize);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SudokuPanel_Paint);
			this.ResumeLayout(false);
		}

		private void SudokuPanel_Paint(object sender, PaintEventArgs e)
		{
			// A full paint passes true, so the hover highlights of the row, column and cell are
			// included.
			DoPaint(e.Graphics, true);
		}

		/// <summary>
		/// Recomputes the grid geometry from the client area; everything that depends on the cell
		/// size, the dialer buttons and the fonts, is then rebuilt. Update paints at once instead
		/// of waiting for the message queue.
		/// </summary>
		private void SudokuPanel_Resize(object sender, EventArgs e)
		{
			// Recalculate the rectangle of puzzle and the size of cell
			Syrobex.iSudoku.Paint.PaintHelper.OnSizeChangeCalculateFrame(this.ClientRectangle, ref _rectPuzzle, ref _cellSize);
			if (Preferences.DialerType != DialerType.None)
				CreateDialerPad(true);
			PrepareFonts();
			Invalidate();
			Update();
		}
		
		/// <summary>
		/// Builds the fonts of the digits, the pencil marks, the indices and the design marks from
		/// the cell size, disposing the old ones.
		/// </summary>
		private void PrepareFonts()
		{
			float cell = Math.Max(4f, (float)_cellSize);
			BoxDimension box = (BoxDimension)PuzzleState.allPossibleBoxSizes[(int)Preferences.PuzzleSize];
			Font pen = new Font(FontFamily.GenericSansSerif, cell * 0.6f, FontStyle.Bold, GraphicsUnit.Pixel);
			Font pencil = new Font(FontFamily.GenericSansSerif, cell * 0.75f / Math.Max(box.Width, box.Height), GraphicsUnit.Pixel);
			Font indices = new Font(FontFamily.GenericSansSerif, cell * 0.3f, GraphicsUnit.Pixel);
			Font design = new Font(FontFamily.GenericSansSerif, cell * 0.75f / Math.Max(box.Width, box.Height), FontStyle.Bold, GraphicsUnit.Pixel);
			if (_fontPen != null)
				_fontPen.Dispose();
			if (_fontPencil != null)
				_fontPencil.Dispose();
			if (_fontIndices != null)
				_fontIndices.Dispose();
			if (_fontDesign != null)
				_fontDesign.Dispose();
			_fontPen = pen;
			_fontPencil = pencil;
			_fontIndices = indices;
			_fontDesign = design;
		}

		/// <summary>
		/// In solver mode with an open dialer, movement goes to the dialer; otherwise, and always
		/// in design mode, it updates the hovered cell.
		/// </summary>
		private void SudokuPanel_MouseMove(object sender, MouseEventArgs e)
		{
			if (Preferences.CreateMode == CreateMode.NormalMode)
			{
				if (Preferences.DialerType == DialerType.None)
					OnMouseMove(sender, e);

				else if (_dialerHelper != null && _dialerHelper.DialerOn)
					_dialerHelper.OnMouseMove(sender, e);
				else
					OnMouseMove(sender, e);
			}
			else if(Preferences.CreateMode == CreateMode.DesignMode)
				OnMouseMove(sender, e);
		}

		/// <summary>
		/// True unless the point is the (-1, -1) sentinel; it does not check the point against the
		/// grid bounds.
		/// </summary>
		private bool MouseInsidePuzzle(Point ptInPuzzle)
		{
			return ptInPuzzle != new Point(-1, -1);
		}

		#region Dialer event procedures
		/// <summary>
		/// Raised by the dialer when its selection changes; the whole panel is repainted
		/// synchronously so that the new choice shows at once.
		/// </summary>
		private void OnDialerNumberChanged(object sender, EventArgs e)
		{
			Invalidate();
			Update();
		}
		#endregion

		#region Public interface and properties

		#region Puzzle's state and parameters
		/// <summary>
		/// Assigning the givens also replaces the working copy with a fresh clone and resets
		/// candidates and error state, so any progress is discarded.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public PuzzleState OriginalPuzzle
		{
			get { return _originalPuzzle; }
			set
			{
				_originalPuzzle = value;
				SetCurrentPuzzle();
			}
		}

		[System.ComponentModel.Browsable(false)]
		public PuzzleState CurrentPuzzle
		{
			// Lazily clones the original on first read, so it returns null only when no original
			// puzzle is set.
			get
			{
				if (_currentPuzzle == null)
					SetCurrentPuzzle();
				return _currentPuzzle;
			}
			set
			{
				// The previous working copy is disposed because the panel owns it; a caller must
				// not keep using an old instance after assigning a new one.
				if (_currentPuzzle != null)
					_currentPuzzle.Dispose();
				_currentPuzzle = value;
				ResetParams();
			}
		}

		/// <summary>
		/// Replaces the pencil-mark array wholesale; the new array must have one entry per cell,
		/// because painting and input index it by cell position.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public FastBitArray[] PossibleCandidates
		{
			get { return _possibleCandidates; }
			set
			{
				if (_possibleCandidates != null)
					_possibleCandidates = null;
				_possibleCandidates = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int CurrentNumber
		{
			get { return _currentNumber; }
			set { _currentNumber = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public bool MenuOpen
		{
			get { return _menuOpen; }
			set { _menuOpen = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public bool MenuCanOpen
		{
			get { return _menuCanOpen; }
			set { _menuCanOpen = value; }
		}
		#endregion

		#region Information of puzzle panel
		[System.ComponentModel.Browsable(false)]
		public Rectangle PuzzleRectangle
		{
			get { return _rectPuzzle; }
		}

		[System.ComponentModel.Browsable(false)]
		public uint CellSize
		{
			get { return _cellSize; }
		}
		#endregion

		#region Process and event framework of mouse button down
		/// <summary>
		/// In solver mode a click first consumes an open menu, then beeps while input is locked.
		/// With no dialer it edits directly; with a dialer that is not animating, the first click
		/// opens it over an empty given-free cell and the next click is forwarded to the dialer.
		/// </summary>
		private void SudokuPanel_MouseDown(object sender, MouseEventArgs e)
		{
			if (Preferences.CreateMode == CreateMode.NormalMode)
			{
				if (_menuOpen)
					_menuOpen = false;
				else if (_lock)
					System.Media.SystemSounds.Beep.Play();
				else
				{
					if (Preferences.DialerType == DialerType.None)
						OnMouseDown(sender, e);

					else if (!PrepareDialerPad().DialerLocked)
					{
						// When the dialer is closed, the click only opens it; nothing in the
						// puzzle changes yet.
						if (!_dialerHelper.DialerOn)
						{
							if (_originalPuzzle != null && MouseInsidePuzzle(_ptInPuzzle) && _currentPuzzle != null)
							{
								SudokuByte sudkuByte = _originalPuzzle[_ptInPuzzle];
								// Cells holding a given are never opened for editing.
								if (!sudkuByte.HasValue)	// Cast an empty cell
								{
									if (e.Button == MouseButtons.Left)
									{
										// With RightButtonForPencil, the left button always means
										// pen input, so the dialer starts on the digit already in
										// the cell (0 for empty).
										if (Preferences.RightButtonForPencil)
										{
											Preferences.InputMode = InputMode.PenMode;
											sudkuByte = _currentPuzzle[_ptInPuzzle];
											_dialerHelper.SelectedNumber = ((int)sudkuByte);
										}
										else
										{
											if (Preferences.InputMode == InputMode.PenMode)
											{
												sudkuByte = _currentPuzzle[_ptInPuzzle];
												_dialerHelper.SelectedNumber = ((int)sudkuByte);
											}
											else
											{
												uint pos = PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, _ptInPuzzle);
												_dialerHelper.SelectedCandidates = _possibleCandidates[(int)pos];
											}
										}
									}
									else if (e.Button == MouseButtons.Right)
									{
										// Without RightButtonForPencil the right button is
										// ignored, and the dialer stays closed.
										if (!Preferences.RightButtonForPencil)
											return;
										Preferences.InputMode = InputMode.PencilMode;
										uint pos = PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, _ptInPuzzle);
										_dialerHelper.SelectedCandidates = _possibleCandidates[(int)pos];
									}
									// The opening animation starts from the clicked cell's
									// rectangle; the tick counter is reset so that
									// AniTimerEventProcessor counts up to TotalSteps from zero.
									Rectangle rectCellLocation = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, 
													_cellSize, _ptInPuzzle);
									_dialerHelper.BeforeShowAnimation(_ptInPuzzle, rectCellLocation);
									_aniTimer.Start();
									_dialerHelper.TickCounts = 0;
								}
							}
						}
						else
						{
							// With the dialer already open, the click belongs to it; blocking the
							// menu keeps a context menu from opening on the same click. The
							// dialer's MouseDown event is wired to OnMouseDown in CreateDialerPad.
							_dialerHelper.DialerIn = false;
							_menuCanOpen = false;
							_dialerHelper.OnMouseDown(sender, e);
						}
					}
				}
			}
			else if (Preferences.CreateMode == CreateMode.DesignMode)
			{
				// In design mode a left click writes the hovered digit chosen in OnMouseMove, and
				// a right click clears a filled cell; both recompute every candidate from the grid
				// before notifying listeners.
				if (e.Button == MouseButtons.Left)
				{
					// _numberDesign is positive only when the hovered digit is still a candidate
					// of an empty cell, so no conflicting value can be placed this way.
					if (_numberDesign > 0 && MouseInsidePuzzle(_ptInPuzzle))
					{
						SudokuByte sudkuByte = (SudokuByte)(byte)(_numberDesign);
						_currentPuzzle[_ptInPuzzle] = sudkuByte;
						Solver.UpdateCurrentPossibleCandidates(_currentPuzzle, ref _possibleCandidates);
						_onDesignPuzzleChanged();
						Invalidate();
					}
				}
				else if (e.Button == MouseButtons.Right)
				{
					if (MouseInsidePuzzle(_ptInPuzzle))
					{
						SudokuByte number = _currentPuzzle[_ptInPuzzle];
						if (number.HasValue)	
						{
							SudokuByte sudkuByte = new SudokuByte(0);
							_currentPuzzle[_ptInPuzzle] = sudkuByte;
							Solver.UpdateCurrentPossibleCandidates(_currentPuzzle, ref _possibleCandidates);
							_onDesignPuzzleChanged();
							Invalidate();
						}
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Drives the error blink. Ticks 1 to 4 repaint only the conflicting cells, and DoPaint
		/// shows or hides their digits by tick parity. At tick _maxCounts the digit at
		/// _errorPosition is erased, its candidates are restored, input is unlocked and listeners
		/// get a one-element array with AddOne and removedOnError set.
		/// </summary>
		private void TimerEventProcessor(object sender, EventArgs e)
		{
			// Only the first tick waits 50 ms; every later one waits 300 ms, so a full blink lasts
			// about 50 + 4 × 300 = 1250 ms.
			_timer.Interval = 300;

			if (++_tickCounts == _maxCounts)
			{
				_timer.Stop();
				_lock = false;
				int errorNumber = _errorPosition;
				PuzzleState puzzle = _currentPuzzle;
				// The removed digit is read before the cell is cleared, because OnCellChanged
				// needs it to put that candidate back into the row, column and box.
				int removedNumber = (int)puzzle[errorNumber];
				puzzle[errorNumber] = new SudokuByte(0);
				OnCellChanged(true, (uint)_errorPosition, (uint)removedNumber);

				Point ptInPuzzle = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, (uint)_errorPosition);
				Rectangle rectCellLocation = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, 
												_cellSize, ptInPuzzle);
				Invalidate(rectCellLocation);

				
				// Calls the call back function
				int[] intArray = new int[1];
				intArray[0] = removedNumber;
				_onPuzzleChanged(intArray, (uint)_errorPosition, CandidateChanges.AddOne, true);

				_errorPosition = -1;
				_conflictList.Clear();
			}
			else
			{
				// Invalidating a region made of the conflict cells keeps the repaint to those
				// cells only.
				Region region = new Region();
				for (int i = 0; i < _conflictList.Count; ++i)
				{
					uint iPos = (uint)(int)_conflictList[i];
					Rectangle cellRect = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, 
							_cellSize, PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, iPos));
					region.Union(cellRect);
				}

				Invalidate(region);
				Update();

				if(region != null)
					region.Dispose();
			}

		}

		/// <summary>
		/// Advances the dialer opening animation. Reaching TotalSteps, or having animation switched
		/// off, jumps to the final step, stops the timer and unlocks the dialer so that it takes
		/// clicks.
		/// </summary>
		private void AniTimerEventProcessor(object sender, EventArgs e)
		{
			_aniTimer.Interval = 20;
			if (++_dialerHelper.TickCounts == _dialerHelper.TotalSteps || !Preferences.UseDialerAnimation)
			{
				_dialerHelper.TickCounts = _dialerHelper.TotalSteps;
				_aniTimer.Stop();
				_dialerHelper.DialerLocked = false;
			}
			Invalidate();
		}

        /// <summary>
        /// Maps the cursor to a cell and marks a repaint only when the hovered cell changes
        /// (entering, leaving or moving between cells). In design mode it also picks the pencil
        /// digit under the cursor. Repaints happen only if a hover highlight is enabled.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
		{
			Panel panel = (Panel)sender;
			bool neededUpdate = false;
			// Leaving the grid resets to the sentinel; the cell is only recomputed when the cursor
			// is inside _rectPuzzle.
			if (!_rectPuzzle.Contains(e.Location))
			{
				if (MouseInsidePuzzle(_ptInPuzzle))
				{
					_ptInPuzzle = new Point(-1, -1);
					neededUpdate = true;
				}
			}
			else if (!MouseInsidePuzzle(_ptInPuzzle))
			{
				_ptInPuzzle = Syrobex.iSudoku.Paint.PaintHelper.GetPointInPuzzleOnMousePos(_rectPuzzle, 
													_cellSize, e.Location);
				neededUpdate = true;
			}
			else 
			{
				Point newPtInPuzzle = Syrobex.iSudoku.Paint.PaintHelper.GetPointInPuzzleOnMousePos(_rectPuzzle, _cellSize, e.Location);
				if (_ptInPuzzle != newPtInPuzzle)
				{
					_ptInPuzzle = newPtInPuzzle;
					neededUpdate = true;
				}
			}
			if (Preferences.CreateMode == CreateMode.DesignMode)
			{
				if (MouseInsidePuzzle(_ptInPuzzle))
				{
					SudokuByte number = _currentPuzzle[_ptInPuzzle];
					if (!number.HasValue)
					{
						int oldNumberDesign = _numberDesign;
						Rectangle cellRectangle = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, _ptInPuzzle);
						// The digit comes from which pencil sub-area of the cell the cursor is in;
						// it is used below as a 1-based index into the cell's candidates.
						_numberDesign = Syrobex.iSudoku.Paint.PaintHelper.GetPencilNumberInRectangle(cellRectangle, e.Location);
						int nPos = (int)PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, _ptInPuzzle);
						int nNumberDesign = _numberDesign;
						// A digit that is no longer a candidate cannot be placed, so the hover is
						// cancelled and the highlight removed.
						if (!(_possibleCandidates[nPos][nNumberDesign - 1]))
						{
							_numberDesign = -1;
							neededUpdate = true;
						}
						else
						{
							if (nNumberDesign != oldNumberDesign)
								neededUpdate = true;
						}
					}
					else
						_numberDesign = -1;
				}
				else
					_numberDesign = -1;
			}
			if (neededUpdate)
			{
				if (Preferences.ShowCrossUnits || Preferences.ShowCellOnMouseMove)
					panel.Invalidate(_rectPuzzle);
			}
		}

		/// <summary>
		/// Without a dialer, the left button writes _currentNumber as pen input and the right
		/// button as pencil input (the latter only with RightButtonForPencil). With a dialer, the
		/// result depends on the dialer status, and the dialer is always closed afterwards.
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			if (Preferences.DialerType == DialerType.None)
			{
				if (e.Button == MouseButtons.Left)
				{
					if (Preferences.RightButtonForPencil)
						Preferences.InputMode = InputMode.PenMode;
					ProcessNumberInput(_currentNumber, _ptInPuzzle);
				}
				else if (e.Button == MouseButtons.Right && Preferences.RightButtonForPencil)
				{
					Preferences.InputMode = InputMode.PencilMode;
					ProcessNumberInput(_currentNumber, _ptInPuzzle);
				}
			}
			else
			{
				switch (_dialerHelper.Status)
				{
					case DialerNumberStatus.Done:
						// In pen mode a finished dialer writes its selected digit into the cell it
						// was opened on, not into the hovered cell.
						if (Preferences.InputMode == InputMode.PenMode)
						{
							ProcessNumberInput(_dialerHelper.SelectedNumber, _dialerHelper.CellPoint);
						}
						else
						{
							if (e.Button == MouseButtons.Left)
							{
								uint pos = PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, _dialerHelper.CellPoint);
								_possibleCandidates[(int)pos] = _dialerHelper.SelectedCandidates;
								int numbersSet = 0;
								// The selected bits are turned into 1-based digits; for example,
								// bits 0 and 4 set give {1, 5}, sized by CountSet so that the
								// array is filled exactly.
								int[] arrayNumbers = new int[_dialerHelper.SelectedCandidates.CountSet];
								for (int i = 0; i < _dialerHelper.SelectedCandidates.Length; ++i)
								{
									if (_dialerHelper.SelectedCandidates[i])
										arrayNumbers[numbersSet++] = i + 1;
								}
								_onPuzzleChanged(arrayNumbers, pos, CandidateChanges.Changed, false);
							}
						}
						break;

					// A changed selection always replaces the cell's pencil marks, whatever the
					// button, and reports the full new set.
					case DialerNumberStatus.Changed:
						{
							uint position = PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, _dialerHelper.CellPoint);
							_possibleCandidates[(int)position] = _dialerHelper.SelectedCandidates;

							int numbersSet = 0;
							int[] arrayNumbers = new int[_dialerHelper.SelectedCandidates.CountSet];
							for (int i = 0; i < _dialerHelper.SelectedCandidates.Length; ++i)
							{
								if (_dialerHelper.SelectedCandidates[i])
									arrayNumbers[numbersSet++] = i + 1;
							}
							_onPuzzleChanged(arrayNumbers, position, CandidateChanges.Changed, false);
						}
						break;

					default:
						break;
				}
				// The dialer closes for every status, including a status that made no change.
				_dialerHelper.OnDialerClosed();
				Invalidate();
			}

		}

		/// <summary>
		/// Processes the input of '1' .. '9' or space
		/// </summary>
		public void ProcessKeyDown()
		{
			// Uses _currentNumber, where 0 means erase, at the hovered cell; it is ignored with a
			// beep while input is locked.
			if (_lock)
				System.Media.SystemSounds.Beep.Play();
			else
			{
				// Process the number input indicated by _currentNumber
				ProcessNumberInput(_currentNumber, _ptInPuzzle);
				Invalidate();
			}
		}
		#endregion

		/// <summary>
		/// Runs after a pen digit is written. On a conflict, input is locked, the first conflicting
		/// position is marked for erasure and the blink starts; without error display,
		/// _conflictList is still cleared but nothing is locked.
		/// </summary>
		private void ValidateAndShowError(Point ptInPuzzle)
		{
			_conflictList.Clear();

			if (Preferences.ShowErrorInput && !PuzzleState.ValidatePuzzle(_currentPuzzle, ptInPuzzle, null, _conflictList))
			{
				_lock = true;
				// The cell stored in _errorPosition is the one TimerEventProcessor clears when the
				// blink ends.
				_errorPosition = (int)_conflictList[0];
				_timer.Start();
				_tickCounts = 0;
			}
		}

		#region
		/// <summary>
		/// Creates the dialer pad
		/// </summary>
		/// <param name="cellSizeChanged">
		/// If true, the size of cell is changed,calculates all pad dimensions and rectangles</param>
		public void CreateDialerPad(bool cellSizeChanged)
		{
			// Builds the dialer on first use, drawing with a Graphics from this control, and
			// routes its mouse and number events back into this panel. Later calls either resize
			// it to the new cell size, anchored at the cell it was last opened on, or only
			// recompute its button layout.
			if (_dialerHelper == null)
			{
				// Construct it on OnReSize event
				_dialerHelper = new DialerHelper(_cellSize, this.CreateGraphics());
				_dialerHelper.MouseMove += new MouseEventHandler(this.OnMouseMove);
				_dialerHelper.MouseDown += new MouseEventHandler(this.OnMouseDown);
				_dialerHelper.NumberChanged += new EventHandler(this.OnDialerNumberChanged);
			}

			if (_dialerHelper != null)
			{
				if (!cellSizeChanged)
					_dialerHelper.RecalcButtonParams();
				else
				{
					Rectangle cellRectangle = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, 
						_cellSize, _dialerHelper.CellPoint);
					_dialerHelper.CellRectangle = cellRectangle;
					_dialerHelper.OnCellSizeChanged(_cellSize);
				}
			}
		}

		/// <summary>
		/// The dialer and its animation timer, built again when the dialer was switched on (from
		/// the Tools menu) after they had been dropped.
		/// </summary>
		private DialerHelper PrepareDialerPad()
		{
			if (_dialerHelper == null)
				CreateDialerPad(true);
			if (_aniTimer == null)
				InitializeAniTimer();
			return _dialerHelper;
		}

		/// <summary>
		/// Disposes the dialer; the next CreateDialerPad call builds a new one.
		/// </summary>
		public void ClearDialerPad()
		{
			if (_dialerHelper != null)
				_dialerHelper.Dispose();
			_dialerHelper = null;
		}

		/// <summary>
		/// Closes an open dialer without applying any selection and repaints to remove it.
		/// </summary>
		public void HideDialerPad()
		{
			if (_dialerHelper != null && _dialerHelper.DialerOn)
			{
				_dialerHelper.OnDialerClosed();
				Invalidate();
			}
		}
		#endregion

		/// <summary>
		/// On a solved puzzle, input is locked for good (until a reset) and the conflicts are
		/// cleared so that nothing blinks, before listeners are told.
		/// </summary>
		private void CheckFinished()
		{
			if (Finished)
			{
				_lock = true;
				if (_conflictList != null)
					_conflictList.Clear();

				// Call the callback function
				_onUserFinished?.Invoke(true);
			}
		}

		#region Private or protected properties

		[System.ComponentModel.Browsable(false)]
		private bool HasError
		{
			get { return _conflictList.Count != 0; }
		}

		/// <summary>
		/// Replaces the working puzzle with a clone of the givens, or disposes it when there are
		/// none; ResetParams then matches the candidate array to the new puzzle.
		/// </summary>
		private void SetCurrentPuzzle()
		{
			if (_originalPuzzle != null)
			{
				if (_currentPuzzle != null)
					_currentPuzzle.Dispose();
				_currentPuzzle = (PuzzleState)_originalPuzzle.Clone();
			}
			else
			{
				if (_currentPuzzle != null)
				{
					_currentPuzzle.Dispose();
					_currentPuzzle = null;
				}
			}
			ResetParams();
		}

		/// <summary>
		/// Makes the timers follow the preferences: the blink timer exists only while error display
		/// is on, and the animation timer only while a dialer type is set. Existing timers are
		/// kept, and unneeded ones are disposed.
		/// </summary>
		public void OnPreferences()	// Update the settings
		{
			if (Preferences.ShowErrorInput)
			{
				if (_timer == null)
					InitializeTimer();
			}
			else
			{
				if(_timer != null)
				{
					_timer.Dispose();
					_timer = null;
				}
			}

			if (Preferences.DialerType != DialerType.None)
			{
				if (_aniTimer == null)
					InitializeAniTimer();
			}
			else
			{
				if (_aniTimer != null)
				{
					_aniTimer.Dispose();
					_aniTimer = null;
				}
			}

		}

        /// <summary>
        /// Lets the host lock or unlock input; on a solved puzzle the conflict list is also
        /// cleared, so no stale error highlight remains.
        /// </summary>
        public bool Lock
		{
			get { return _lock; }
			set
			{
				_lock = value;
				if (Finished)
					_conflictList?.Clear();
			}
		}
		#endregion

		#region External event handlers and their callers

		/// <summary>
		/// Explicit accessors store the handlers in private delegate fields, which the input code
		/// calls directly and the raise_ methods call through a null check.
		/// </summary>
		public event OnUserFinished UserFinished
		{
			add { _onUserFinished = (OnUserFinished)Delegate.Combine(_onUserFinished, value); }
			remove { _onUserFinished = (OnUserFinished)Delegate.Remove(_onUserFinished, value); }
		}

        public void raise_UserFinished(bool userFinished)
		{
			// Copying to a local first means a handler removed between the null check and the call
			// cannot turn the field null under the call.
			OnUserFinished userFinishedCopy = _onUserFinished;
			if (userFinishedCopy != null)
				userFinishedCopy(userFinished);
		}

        public event OnPuzzleChanging PuzzleChanging
		{
			add { _onPuzzleChanging = (OnPuzzleChanging)Delegate.Combine(_onPuzzleChanging, value); }
			remove { _onPuzzleChanging = (OnPuzzleChanging)Delegate.Remove(_onPuzzleChanging, value); }
		}

        public void raise_PuzzleChanging()
		{
			OnPuzzleChanging userFinishedCopy = _onPuzzleChanging;
			if (userFinishedCopy != null)
				userFinishedCopy();
		}

        public event OnPuzzleChanged PuzzleChanged
		{
			add { _onPuzzleChanged = (OnPuzzleChanged)Delegate.Combine(_onPuzzleChanged, value); }
			remove { _onPuzzleChanged = (OnPuzzleChanged)Delegate.Remove(_onPuzzleChanged, value); }
		}

        public void raise_PuzzleChanged(int[] arrayNumbers, uint pos, CandidateChanges changes, bool removedOnError)
		{
			OnPuzzleChanged userFinishedCopy = _onPuzzleChanged;
			if (userFinishedCopy != null)
				userFinishedCopy(arrayNumbers, pos, changes, removedOnError);
		}

        public event OnDesignPuzzleChanged DesignPuzzleChanged
		{
			add { _onDesignPuzzleChanged = (OnDesignPuzzleChanged)Delegate.Combine(_onDesignPuzzleChanged, value); }
			remove { _onDesignPuzzleChanged = (OnDesignPuzzleChanged)Delegate.Remove(_onDesignPuzzleChanged, value); }
		}

        public void raise_DesignPuzzleChanged()
		{
			OnDesignPuzzleChanged userFinishedCopy = _onDesignPuzzleChanged;
			if (userFinishedCopy != null)
				userFinishedCopy();
		}
		#endregion

		#region Information functions
		/// <summary>
		/// The new puzzle is finished
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool Finished
		{
			// Solved means that the working copy reports PuzzleStatus.Solved; with no puzzle it is
			// false.
			get { return _currentPuzzle != null && _currentPuzzle.Status == PuzzleStatus.Solved; }
		}

		[System.ComponentModel.Browsable(false)]
		public uint UnfilledCellNumber
		{
			// For example, 81 cells with 30 filled gives 51; it needs a current puzzle.
			get {return (uint)(_currentPuzzle.CellNumber - _currentPuzzle.FilledCells); }
		}

		#endregion

		#region Some processing functions
		/// <summary>
		/// Keeps the pencil marks in step with a pen edit, but only when AutoUpdateCandidates is
		/// on. A placed digit is removed from the marks of its row, column and box and the cell's
		/// own marks are cleared; an erased digit is added back to those units.
		/// </summary>
		private void OnCellChanged(bool numberErased, uint pos, uint value)
		{
			int ExcludedSet = 0;
			if (Preferences.AutoUpdateCandidates)
			{
				if (!numberErased)	// An cell was just filled with a nummber
				{
					Syrobex.iSudoku.Techniques.BeginnerTechnique.EliminateCandidateFromColumnRowAndBlock(
						_currentPuzzle, _possibleCandidates, ref ExcludedSet, pos);
					_possibleCandidates[pos].SetAll(false);		// Clear the possible candidates of this cell
				}
				else					// value was erased from that position
				{
					Syrobex.iSudoku.Techniques.BeginnerTechnique.AddCandidatesInColumnRowAndBlock(
						_currentPuzzle, _possibleCandidates, pos, (int)value);
				}
			}
		}

		/// <summary>
		/// Applies a digit to the cell at ptInPuzzle, where 0 means erase; cells outside the grid
		/// and cells holding a given are ignored. Pen mode writes or clears the value, validates
		/// it, updates neighbouring marks and raises PuzzleChanging before and PuzzleChanged after.
		/// Pencil mode adds the digit as a mark, or for 0 removes the mark under the mouse.
		/// </summary>
		private void ProcessNumberInput(int number, Point ptInPuzzle)
		{
			int iNumber = 0;
			if (MouseInsidePuzzle(ptInPuzzle) && _currentPuzzle != null)
			{
				SudokuByte original = _originalPuzzle[ptInPuzzle];
				if (!original.HasValue)
				{
					int iPos = (int)PuzzleState.OnPointCalcPos(_currentPuzzle.PuzzleSize, ptInPuzzle);
					// A new digit or mark is reported as AddOne, an erase as RemoveOne.
					CandidateChanges changes = (number != 0) ? CandidateChanges.AddOne : CandidateChanges.RemoveOne;

					if (Preferences.InputMode == InputMode.PenMode)
					{
						if (number != 0)
						{
							bool numberChanged = false;
							if (_currentPuzzle[iPos].HasValue && 
								_currentPuzzle[iPos].Value != number)
								numberChanged = true;

							// Writing the same digit again returns early, so no callbacks fire.
							if (numberChanged || !_currentPuzzle[iPos].HasValue)
							{	// Wrong number or empty cell on this position

								// Calls the callback function
								_onPuzzleChanging();

								if (numberChanged)
									iNumber = (int)_currentPuzzle[iPos];

								SudokuByte changingNumber = (SudokuByte)(byte)(number);
								_currentPuzzle[iPos] = changingNumber;
								// A cell with a value shows no pencil marks, so they are cleared
								// before validation.
								_possibleCandidates[iPos].SetAll(false);

								// Validates the puzzle, all numbers in the conflicts area will set ErrorColor
								ValidateAndShowError(ptInPuzzle);
								// When the value is replaced, the old digit's candidates are
								// restored first and the new digit's removed after, in that order,
								// so that the old digit is back before the new one is eliminated.
								if (!numberChanged)
								{
									if (!HasError)
										OnCellChanged(false, (uint)iPos, (uint)number);
								}
								else
								{
									if (!HasError)
									{
										OnCellChanged(true, (uint)iPos, (uint)iNumber);
										OnCellChanged(false, (uint)iPos, (uint)number);
									}
									else	// When there is a number error
									{
										// With a conflict, only the old digit is restored; the new
										// digit is left in place until the blink timer erases it,
										// and that path restores its candidates.
										OnCellChanged(true, (uint)iPos, (uint)iNumber);
									}
								}
							}
							else
								return;
						}
						else
						{
							if (_currentPuzzle[iPos].HasValue)
							{
								// Calls the callback function
								_onPuzzleChanging();

								// For an erase, number becomes the removed digit, so the callback
								// reports it; for example, clearing a 7 reports {7} with RemoveOne.
								number = (int)_currentPuzzle[iPos];
								_currentPuzzle[iPos] = new SudokuByte(0);
								OnCellChanged(true, (uint)iPos, (uint)number);
							}
							else
								return;
						}

						// There is no error based on the rule 
						if (!HasError)
						{
							// Calls the callback function
							int[] intArray = new int[1];
							// Nothing is reported on a conflicting entry; the timer reports the
							// erasure instead.
							intArray[0] = number;
							_onPuzzleChanged(intArray, (uint)iPos, changes, HasError);

						}

						// Only pen input can complete the puzzle, so only this branch checks for a
						// solution.
						CheckFinished();
					}
					else if (Preferences.InputMode == InputMode.PencilMode)
					{
						if (!_currentPuzzle[ptInPuzzle].HasValue)	
						{	
							if (number != 0)
							{
								if (_currentPuzzle[iPos].HasValue)
									return;
								int index = number - 1;
								// Pencil input with a digit only adds marks; a digit already
								// marked returns early, so no callback fires.
								if (_possibleCandidates[iPos][index])
									return;

								// Calls the callback function
								_onPuzzleChanging();
								_possibleCandidates[iPos].Set(index, true);
							}
							else
							{

								// Erasing in pencil mode has no digit of its own, so the mark
								// removed is the one under the current mouse pointer, even when
								// the erase came from the keyboard.
								Point pt = Form.MousePosition;
								Point ptCursor = this.PointToClient(pt);
								number = Syrobex.iSudoku.Paint.PaintHelper.GetPencilNumberInRectangle(_rectPuzzle, _cellSize, iPos, ptCursor);
								if ( _currentPuzzle[iPos].HasValue || !_possibleCandidates[iPos][number - 1])
									return;
								else
								{
									// Calls the callback function
									_onPuzzleChanging();
									_possibleCandidates[iPos].Set(number - 1, false);
								}
							}

							// Calls the callback function
							int[] intArray = new int[1];
							intArray[0] = number;
							// Pencil edits never conflict, so removedOnError is always false here.
							_onPuzzleChanged(intArray, (uint)iPos, changes, false);
						}
					}
				}
				else
					return;
			}
			else
				return;
		}

		#region Some draw functions
		/// <summary>
		/// Draws an X across the cell at pos. The inflate by minus a quarter shrinks the cell to
		/// its middle half; for example, a 40 px cell gives a 20 px square, 10 px in from each
		/// side.
		/// </summary>
		private void DrawCellKilled(Graphics g, Pen pen, uint pos)
		{
			Point ptInPuzzle = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, pos);
			Rectangle cellRectangle = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, ptInPuzzle);
			cellRectangle.Inflate(cellRectangle.Width / -4, cellRectangle.Height / -4);

			g.DrawLine(pen, cellRectangle.Left, cellRectangle.Top, cellRectangle.Right, cellRectangle.Bottom);
			g.DrawLine(pen, cellRectangle.Left, cellRectangle.Bottom, cellRectangle.Right, cellRectangle.Top);
		}

		/// <summary>
		/// Fills a whole row, column or box. Units that are not affected use the technique colour.
		/// Affected units use the related-unit colours in candidates mode, or the killing-line
		/// colours otherwise. A unit kind outside Row, Column and Box gets no brush and no fill.
		/// </summary>
		private void DrawPuzzleUnit(Graphics g, UnitNumberPair unPair, bool affectedUnit)
		{	// Draws specified puzzle unit with color, used for showing the hints

			Rectangle rect;
			SolidBrush brush = null;
			if (!affectedUnit)
			{
				brush = new SolidBrush(Preferences.UnitOfTechniqueColor);
			}
			else if (Preferences.Mode == SolvingMode.CandidatesMode)
			{
				switch (unPair.puzzleUnit)
				{
					case PuzzleUnit.Row:
						brush = new SolidBrush(Preferences.RelatedRowColor);
						break;
					case PuzzleUnit.Column:
						brush = new SolidBrush(Preferences.RelatedColumnColor);
						break;
					case PuzzleUnit.Box:
						brush = new SolidBrush(Preferences.RelatedBlockColor);
						break;
					default:
						break;
				}
			}
			else
			{
				switch (unPair.puzzleUnit)
				{
					case PuzzleUnit.Row:
						brush = new SolidBrush(Preferences.CellKillingLineColorRow);
						break;
					case PuzzleUnit.Column:
						brush = new SolidBrush(Preferences.CellKillingLineColorColumn);
						break;
					case PuzzleUnit.Box:
						brush = new SolidBrush(Preferences.CellKillingLineColorBlock);
						break;
					default:
						break;
				}
			}


			// Box rectangles need the puzzle to locate the box; rows and columns need only the
			// grid geometry.
			switch (unPair.puzzleUnit)
			{
				case PuzzleUnit.Row:
					rect = Syrobex.iSudoku.Paint.PaintHelper.GetRowRectangleOnRowNumber(_rectPuzzle, _cellSize, unPair.unitNumber);
					g.FillRectangle(brush,rect);
					break;

				case PuzzleUnit.Column:
					rect = Syrobex.iSudoku.Paint.PaintHelper.GetColumnRectangleOnColumnNumber(_rectPuzzle, _cellSize, unPair.unitNumber);
					g.FillRectangle(brush,rect);
						break;

				case PuzzleUnit.Box:
					rect = Syrobex.iSudoku.Paint.PaintHelper.GetBlockRectangleOnBlockNumber(_currentPuzzle, _rectPuzzle, _cellSize, unPair.unitNumber);
					g.FillRectangle(brush, rect);
					break;
			}
			brush?.Dispose();
		}

		/// <summary>
		/// Writes "value?" centred in each cell of the list, with the font scaled so that the text
		/// fills about 70% of the cell height.
		/// </summary>
		private void DrawBlurryString(Graphics g, int value, List<uint> blurry)
		{
			System.Drawing.Font font = new Font("Times New Roman", 10f, FontStyle.Bold);
			// The reference text is measured at 10 pt, and the point size is scaled by wanted
			// height over measured height; for example, a 40 px cell wants 28 px, and a 16 px
			// measured height gives 10 × 1.75 = 17.5 pt.
			SizeF stringSize = g.MeasureString("8?", font);
			double heightWanted = (float)_cellSize * 0.7f;
			float fontSizeInPixels = (float)(heightWanted / stringSize.Height);
			Font measureFont = font;
			font = new Font(measureFont.Name, (float)(measureFont.SizeInPoints * fontSizeInPixels), measureFont.Style);
			measureFont.Dispose();
			string valueString = string.Format("{0}?", value);
			Brush brush = new SolidBrush(Preferences.PencilColor);
			StringFormat halfHeight = new StringFormat();
			halfHeight.Alignment = StringAlignment.Center;
			halfHeight.LineAlignment = StringAlignment.Center;

			for (int i = 0; i < blurry.Count; i++)
			{
				var rect = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, blurry[i]);
				g.DrawString(valueString, font, brush, (RectangleF)rect, halfHeight);
			}

			halfHeight?.Dispose();
			brush?.Dispose();
			font?.Dispose();
		}


		/// <summary>
		/// Shades cells matching _currentNumber: with the value filter, cells holding that digit;
		/// with the candidates filter, cells that have it pencilled in.
		/// </summary>
		private void DrawFiltering(Graphics g)
		{
			int i;
			SolidBrush brush = new SolidBrush(Preferences.FilterColor);
			if (Preferences.ValueFilter)
			{
				for (i = 0; i < _currentPuzzle.CellNumber; ++i)
				{
					if (_currentPuzzle[i].HasValue && _currentPuzzle[i].Value
						== _currentNumber)
					{
						Point pos = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, (uint)i);
						Rectangle cellRect = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, pos);
						g.FillRectangle(brush,cellRect);
					}
				}
			}
			if (Preferences.CandidatesFilter)
			{
				// Zero has no candidate bit, because the index would be -1, so the candidates
				// filter is skipped when no number is selected.
				if (_currentNumber != 0)
				{
					for (i = 0; i < _possibleCandidates.Length; ++i)
					{
						if (_possibleCandidates[i].CountSet != 0 && 
							_possibleCandidates[i].Get(_currentNumber - 1))
						{
							Point pos = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, (uint)i);
							Rectangle cellRect = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, pos);
							g.FillRectangle(brush, cellRect);
						}
					}
				}
			}
			brush?.Dispose();
		}
		#endregion

		// Paint the whole puzzle panel
        public void DoPaint(Graphics g, bool all)
		{
			// Paints in layers, each over the last: box shading, hover highlights, hint
			// highlights, frame, grid lines, labels, digits and pencil marks, then the dialer on
			// top. Passing all = false leaves out the hover row, column and cell.
			SolidBrush brush;

			#region Draws block background

			// s is used as the grid side in cells; the box size for that side gives the block
			// width in cells and the block height in cells.
			int s = ((int)Preferences.PuzzleSize), blockMarker = 0, index = 0, blockIndex = 0,
				height = (((BoxDimension)PuzzleState.allPossibleBoxSizes[s]).Height);
			Rectangle blockRect = new Rectangle();
			blockRect.Width = (int)_cellSize * (((BoxDimension)PuzzleState.allPossibleBoxSizes[s]).Width);
			blockRect.Height = (int)_cellSize * height;

			SolidBrush blockBrush1 = new SolidBrush(Preferences.BlockColor1),
					   blockBrush2 = new SolidBrush(Preferences.BlockColor2);

			// One rectangle per box, stepping index by the box width across rows of cells. With a
			// side of 9 and 3×3 boxes, index runs 0, 3, 6, 9… and gives box origins at cells
			// (0,0), (3,0), (6,0), (0,3)….
			for (int i = 0, j = (((BoxDimension)PuzzleState.allPossibleBoxSizes[s]).Width) * height; i < j; ++i)
			{
				blockRect.X = _rectPuzzle.X + (int)_cellSize * (index % s);
				blockRect.Y = _rectPuzzle.Y + (int)_cellSize * (index / s) * height;

				if (blockMarker % 2 == 0)
					brush = blockBrush1;
				else
					brush = blockBrush2;

				g.FillRectangle(brush,blockRect);

				++blockMarker;
				// The colours alternate from box to box. When a row of boxes holds an even count,
				// the extra step makes the next row start on the other colour. With a side of 6
				// and 3×2 boxes, rows read colour 1, colour 2, then colour 2, colour 1, giving a
				// checkerboard.
				if ((blockIndex + 1) % height == 0 && height % 2 == 0)
						++blockMarker;

				index += (((BoxDimension)PuzzleState.allPossibleBoxSizes[s]).Width);
				++blockIndex;
			}

			blockBrush2?.Dispose();
			blockBrush1?.Dispose();
			#endregion

			#region Draws units background if cursor is inside puzzle range
			// The hover highlights are hidden while the dialer is open, so they do not show
			// through it.
			if (MouseInsidePuzzle(_ptInPuzzle) && all)
			{
				if (Preferences.ShowCrossUnits)
				{
					if (_dialerHelper == null || !_dialerHelper.DialerOn)
					{
						brush = new SolidBrush(Preferences.UnitHighlightColor);
						Rectangle rowRect = Syrobex.iSudoku.Paint.PaintHelper.GetRowRectangleOnPos(_rectPuzzle, _cellSize, _ptInPuzzle);
						g.FillRectangle(brush, rowRect);

						Rectangle columnRect = Syrobex.iSudoku.Paint.PaintHelper.GetColumnRectangleOnPos(_rectPuzzle, _cellSize, _ptInPuzzle);
						g.FillRectangle(brush, columnRect);
						brush?.Dispose();
					}
				}

				if (Preferences.ShowCellOnMouseMove)
				{
					if (_dialerHelper == null || !_dialerHelper.DialerOn)
					{
						brush = new SolidBrush(Preferences.SelectedGridColor);
						Rectangle cellRect = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, _ptInPuzzle);
						g.FillRectangle(brush, cellRect);
						brush?.Dispose();
					}
				}
			}
			#endregion

			#region Draws highlight on focus cell or unit

			PuzzleState puzzle = _currentPuzzle;
			FastBitArray[] candidates = _possibleCandidates;
			bool finished = Finished;

			if (puzzle != null && Preferences.CreateMode == CreateMode.NormalMode)
			{
				DrawFiltering(g);

				if (Preferences.Mode == SolvingMode.CandidatesMode)
				{
					// Candidates-mode hints come from the shared
					// MessageActionAnalyzer.CLogicAction; an empty action draws nothing.
					if (Utilities.MessageActionAnalyzer.CLogicAction != null && !Utilities.MessageActionAnalyzer.CLogicAction.IsEmpty)
					{
						var action = Syrobex.iSudoku.Utilities.MessageActionAnalyzer.CLogicAction;
						if (Preferences.CurHintOption.Solution)
						{
							if (action.AffectedUnits.Count != 0)
							{
								for (int i = 0; i < action.AffectedUnits.Count; ++i)
									DrawPuzzleUnit(g, action.AffectedUnits[i], true);
							}
						}
						// Technique-level hints show the related units only when
						// HighlightUnitOnShowTech is set; full solution hints always show them.
						if (Preferences.CurHintOption.Solution || 
							Preferences.CurHintOption.Technique && Preferences.HighlightUnitOnShowTech)
						{
							if (action.RelatedUnits.Count != 0)
							{
								for (int i = 0; i < action.RelatedUnits.Count; ++i)
									DrawPuzzleUnit(g, action.RelatedUnits[i], false);
							}
						}
						if (Preferences.CurHintOption.Solution && action.AffectedCells != null)
						{
							brush = new SolidBrush(Preferences.AffectedCellsColor);
							for (int i = 0; i < action.AffectedCells.Count; ++i)
							{
								// Cell entries are converted by parsing their text form, so each
								// one must print as an integer position.
								Rectangle affectedCell = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, 
									(uint)int.Parse(action.AffectedCells[i].ToString()));
								g.FillRectangle(brush, affectedCell);
							}
							brush?.Dispose();
						}
						if (action.Cells != null)
						{
							brush = new SolidBrush(Preferences.CellOfTechniqueColor);
							for (int i = 0; i < action.Cells.Count; ++i)
							{
								Rectangle cell = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize,
									(uint)(int)action.Cells[i]);
								g.FillRectangle(brush, cell);
							}
							brush?.Dispose();
						}
					}
				}
				else if (Preferences.Mode == SolvingMode.DirectMode)
				{
					// Direct-logic hints come from MessageActionAnalyzer.DLogicAction. The
					// action's own cell is shaded last, so it stays visible over every unit fill
					// drawn before it.
					if (Utilities.MessageActionAnalyzer.DLogicAction != null && !Utilities.MessageActionAnalyzer.DLogicAction.IsEmpty)
					{
						DirectLogicAction action = Utilities.MessageActionAnalyzer.DLogicAction;
						List<uint> affectedCells = null;
						if (Preferences.CurHintOption.Solution)
						{
							if (action.AffectedCells != null)
							{
								// Without related actions, the solution highlights the box, row
								// and column around the action's position.
								if (action.RelatedActionsList == null)
								{
									UnitNumberPair rowColBlock;
									rowColBlock.puzzleUnit = PuzzleUnit.Box;
									rowColBlock.unitNumber = puzzle.GetBoxNumber(action.Position);
									DrawPuzzleUnit(g, rowColBlock, true);

									rowColBlock.puzzleUnit = PuzzleUnit.Row;
									rowColBlock.unitNumber = (int)puzzle.GetRow(action.Position);
									DrawPuzzleUnit(g, rowColBlock, true);

									rowColBlock.puzzleUnit = PuzzleUnit.Column;
									rowColBlock.unitNumber = (int)puzzle.GetColumn(action.Position);
									DrawPuzzleUnit(g, rowColBlock, true);
								}

								brush = new SolidBrush(Preferences.DirectAffectedCellsColor);
								// With related actions, the rows and columns of the first and last
								// affected cells are highlighted; affectedCells is built here only
								// and later gets the "value?" labels.
								if (action.RelatedActionsList != null)
								{
									for (int i = 0; i < action.AffectedCells.Count; ++i)
									{
										if (affectedCells == null)
											affectedCells = new List<uint>();
										affectedCells.Add((uint)int.Parse(action.AffectedCells[i].ToString()));
									}

									UnitNumberPair rowColBlock;
									rowColBlock.puzzleUnit = PuzzleUnit.Row;
									rowColBlock.unitNumber = (int)puzzle.GetRow(affectedCells[0]);
									DrawPuzzleUnit(g, rowColBlock, true);

									rowColBlock.puzzleUnit = PuzzleUnit.Column;
									rowColBlock.unitNumber = (int)puzzle.GetColumn(affectedCells[0]);
									DrawPuzzleUnit(g, rowColBlock, true);

									rowColBlock.puzzleUnit = PuzzleUnit.Row;
									rowColBlock.unitNumber = (int)puzzle.GetRow(affectedCells[affectedCells.Count - 1]);
									DrawPuzzleUnit(g, rowColBlock, true);

									rowColBlock.puzzleUnit = PuzzleUnit.Column;
									rowColBlock.unitNumber = (int)puzzle.GetColumn(affectedCells[affectedCells.Count - 1]);
									DrawPuzzleUnit(g, rowColBlock, true);

									for (int i = 0; i < action.AffectedCells.Count; ++i)
									{
										Rectangle affectedCell = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(
											_rectPuzzle, _cellSize, affectedCells[i]);
										g.FillRectangle(brush, affectedCell);
									}
								}
								else
								{
									for (int i = 0; i < action.AffectedCells.Count; ++i)
									{
										Rectangle affectedCell = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize,
											(uint)(int.Parse(action.AffectedCells[i].ToString())));
										g.FillRectangle(brush, affectedCell);
									}
								}
								brush?.Dispose();
							}

							if (action.RelatedActionsList != null && action.RelatedActionsList.Count != 0)
							{
								for (int i = 0; i < action.RelatedActionsList.Count; ++i)
								{
									RelatedActions raction = action.RelatedActionsList[i];
									DrawPuzzleUnit(g, raction.UNPair, true);
								}

								for (int i = 0; i < action.RelatedActionsList.Count; ++i)
								{
									RelatedActions raction = action.RelatedActionsList[i];
									if (raction.CellsKilling != null && raction.CellsKilling.Count != 0)
									{
										// Several killing cells with no affected cells shade the
										// whole box of the first killing cell. A single killing
										// cell, or any hint with affected cells, shades each
										// killing cell instead.
										if (raction.CellsKilling.Count > 1 && action.AffectedCells == null)
										{
											brush = new SolidBrush(Preferences.CellKillingLineColorBlock);
											Rectangle KillingLineInBlock = Syrobex.iSudoku.Paint.PaintHelper.GetBlockRectangleOnBlockNumber(puzzle, _rectPuzzle,
												_cellSize, _currentPuzzle.GetBoxNumber(raction.CellsKilling[0]));
											g.FillRectangle(brush, KillingLineInBlock);
											brush?.Dispose();
										}
										if (raction.CellsKilling.Count == 1 || action.AffectedCells != null)
										{
											brush = new SolidBrush(Preferences.CellKillingColor);
											for (int j = 0; j < raction.CellsKilling.Count; ++j)
											{
												Rectangle cellRectangle = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(
													_rectPuzzle, _cellSize, raction.CellsKilling[j]);
												g.FillRectangle(brush, cellRectangle);
											}
											brush?.Dispose();
										}
									}
								}

								// Without affected cells, the "value?" labels go into every
								// killing list that has more than one cell; otherwise they go into
								// the affected cells collected above.
								if (action.AffectedCells == null)
								{
									if (action.RelatedUnits != null && action.RelatedUnits.Count != 0)
									{
										for (int i = 0; i < action.RelatedUnits.Count; ++i)
										{
											UnitNumberPair unPair = action.RelatedUnits[i];
											DrawPuzzleUnit(g, unPair, true);
										}
									}
									for (int i = 0; i < action.RelatedActionsList.Count; ++i)
									{
										var raction = action.RelatedActionsList[i];
										if (raction.CellsKilling != null && raction.CellsKilling.Count != 0)
										{
											if (raction.CellsKilling.Count > 1)
											{
												DrawBlurryString(g, action.Value, raction.CellsKilling);
											}
										}
									}
								}
								else if (affectedCells != null)
								{
									DrawBlurryString(g, action.Value, affectedCells);
								}
							}
						}

						// The unit the hint is about is drawn in the plain technique colour under
						// the same condition as the candidates-mode related units.
						if (Preferences.CurHintOption.Solution || 
							Preferences.CurHintOption.Technique && Preferences.HighlightUnitOnShowTech)
						{
							UnitNumberPair rowColBlock = action.UNPair;
							DrawPuzzleUnit(g, rowColBlock, false); // The needed unit
						}

						// Cross out the cells whose candidates are eliminated
						if (Preferences.CurHintOption.Solution)
						{
							if (action.RelatedActionsList != null && action.RelatedActionsList.Count != 0)
							{
								for (int i = 0; i < action.RelatedActionsList.Count; ++i)
								{
									RelatedActions raction = action.RelatedActionsList[i];
									if (raction.CellsKilled != null && raction.CellsKilled.Count != 0)
									{
										Pen pen = new Pen(Preferences.CellKilledColor, 3f);	
										for (int j = 0; j < raction.CellsKilled.Count; ++j)
											DrawCellKilled(g, pen, raction.CellsKilled[j]);
										pen?.Dispose();
									}
								}
							}

							if (affectedCells is IDisposable disposable)
								disposable?.Dispose();
						}

						brush = new SolidBrush(Preferences.CellOfTechniqueColor);
						Rectangle cell = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize,
							action.Position);
						g.FillRectangle(brush, cell);
						brush?.Dispose();
					}
				}
            }

			#endregion

			#region Draw boundary frame
			// The 3 px frame is drawn after all fills, so no highlight covers it.
			Pen pen1 = new Pen(Preferences.FrameColor, 3f);
			g.DrawRectangle(pen1, _rectPuzzle);
			pen1?.Dispose();
			#endregion

			#region Draws the grids
			// The line positions start one cell in from the top-left and advance one cell per
			// step; the outer edges are left to the frame.
			int widthPoint1 = _rectPuzzle.X + (int)_cellSize,
				heightPoint1 = _rectPuzzle.Y + (int)_cellSize,
				widthPoint2 = _rectPuzzle.X + _rectPuzzle.Width,
				heightPoint2 = _rectPuzzle.Y + _rectPuzzle.Height;
			Pen thinPen = new Pen(Preferences.FrameColor);	// Set the width of border to 1 pixel
			Pen thickPen = new Pen(Preferences.FrameColor, 2);
			var ps = (BoxDimension)PuzzleState.allPossibleBoxSizes[(int)Preferences.PuzzleSize];
			for (int i = 1, count = s - 1; i <= count; ++i)
			{
				Pen pen;
				if (i % ps.Height == 0)
					pen = thickPen;
				else
					pen = thinPen;

				g.DrawLine(pen, _rectPuzzle.X, heightPoint1, widthPoint2, heightPoint1);

				if (i % ps.Width == 0)
					pen = thickPen;
				else 
					pen = thinPen;

				g.DrawLine(pen, widthPoint1, _rectPuzzle.Y, widthPoint1, heightPoint2);

				widthPoint1 += (int)_cellSize;
				heightPoint1 += (int)_cellSize;
			}
			thinPen?.Dispose();
			thickPen?.Dispose();
			#endregion

			//Draws the indices width - 1 .. 9, height - A .. I
			StringFormat halfHeight = new StringFormat();
			halfHeight.Alignment = StringAlignment.Center;
			halfHeight.LineAlignment = StringAlignment.Center;

			#region Draws the indices of column and row
			// The labels sit one cell outside the grid, so they depend on the layout leaving a
			// cell-wide margin above and to the left. Columns are numbered 1..s across the top,
			// and rows are lettered down the left.
			if (Preferences.ShowColumnRowIndices)
			{
				brush = new SolidBrush(Preferences.IndexColor);
				Rectangle rectPos = new Rectangle();
				rectPos.X = _rectPuzzle.X;
				rectPos.Y = _rectPuzzle.Y - (int)_cellSize;
				rectPos.Width = (int)_cellSize;
				rectPos.Height = (int)_cellSize;

				for (int i = 1; i <= s; ++i)
				{
					RectangleF rect1 = rectPos;
					g.DrawString(i.ToString(), _fontIndices, brush ,rect1, halfHeight);
					rectPos.X += (int)_cellSize;
				}

				rectPos.X = _rectPuzzle.X - (int)_cellSize;
				rectPos.Y = _rectPuzzle.Y;

				for (int i = 0; i < s; ++i)
				{
					RectangleF rect1 = rectPos;
					char ch = (char)(i + 65);
					g.DrawString(ch.ToString(), _fontIndices, brush, rect1, halfHeight);
					rectPos.Y += (int)_cellSize;
				}
				brush?.Dispose();
			}
			#endregion

			#region Draws the digits
			if (puzzle != null)
			{
				if (Preferences.ShowDigits)
				{
					SolidBrush errorBrush, initialBrush, penBrush;
					SolidBrush designBrush = null;
					if (Preferences.ShowErrorInput)
						errorBrush = new SolidBrush(Preferences.ErrorColor);
					else
						errorBrush = null;
					initialBrush = new SolidBrush(Preferences.InitialColor);
					penBrush = new SolidBrush(Preferences.PenColor);

					// Digit colour: the pending error cell uses the error colour, givens use the
					// initial colour and the player's entries use the pen colour.
					for (int i = 0; i < puzzle.CellNumber; ++i)
					{
						if (puzzle[i].HasValue)
						{
							Brush curBrush = null;

							if (_errorPosition == i && Preferences.ShowErrorInput)
								curBrush = errorBrush;
							else
							{
								if (_originalPuzzle[i].HasValue)
									curBrush = initialBrush;
								else 
									curBrush = penBrush;
							}

							// While locked, conflicting digits show only when _tickCounts is even,
							// which makes them blink as TimerEventProcessor repaints them.
							if (_lock)
							{
								bool isErrorCell = false;
								for (int j = 0; j < _conflictList.Count; ++j)
								{
									if (i == (int)_conflictList[j])
										isErrorCell = true;
								}

								if (isErrorCell)
								{
									// Let error warning cell blinking
									if (_tickCounts % 2 == 0)
									{
										RectangleF rect = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle,
											_cellSize, (uint)i);
										g.DrawString(puzzle[i].Value.ToString(), _fontPen, curBrush, rect, halfHeight);
									}
								}
								else
								{
									RectangleF rect = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(
										_rectPuzzle, _cellSize, (uint)i);
									g.DrawString(puzzle[i].Value.ToString(), _fontPen, curBrush, rect, halfHeight);
								}

							}
							else
							{
								RectangleF rect = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(
									_rectPuzzle, _cellSize, (uint)i);
								g.DrawString(puzzle[i].Value.ToString(), _fontPen, (Brush)curBrush, rect, halfHeight);
							}
						}
					}

					penBrush?.Dispose();
					initialBrush?.Dispose();
					SolidBrush pencilBrush = new SolidBrush(Preferences.PencilColor);
					int redNumber = -1, redCell = -1;
					// In design mode the hovered design digit is remembered, so it can be drawn
					// again in the error colour over its pencil mark.
					if (Preferences.CreateMode == CreateMode.DesignMode)
					{
						designBrush = new SolidBrush(Preferences.ErrorColor);
						if (_numberDesign > 0)
						{
							redCell = (int)PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, _ptInPuzzle);
							redNumber = _numberDesign - 1;
						}
					}
					// Pencil marks are drawn only in empty cells and not at all once the puzzle is
					// solved; each digit d goes in its own sub-position d of the cell.
					if (candidates != null && !finished)
					{
						for (int i = 0; i < candidates.Length; ++i)
						{
							if (!puzzle[i].HasValue && candidates[i].CountSet != 0)
							{
								for (int j = 0; j < candidates[i].Length; ++j)
								{
									if (candidates[i][j])
									{
										var rect = Syrobex.iSudoku.Paint.PaintHelper.GetPencilPositionInRectangle(
											Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, (uint)i),
											j + 1);
										g.DrawString((j + 1).ToString(), _fontPencil, pencilBrush, rect, halfHeight);
									}
								}
							}
						}

						// The design digit is redrawn only while it is still a candidate, matching
						// the check in OnMouseMove.
						if (Preferences.CreateMode == CreateMode.DesignMode && redNumber != -1 && 
							redCell != -1 && candidates[redCell][redNumber])
						{
							var rect = Syrobex.iSudoku.Paint.PaintHelper.GetPencilPositionInRectangle(
								Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, (uint)redCell),
								redNumber + 1);
							g.DrawString((redNumber + 1).ToString(), _fontPencil, designBrush, rect, halfHeight);
						}
					}
					designBrush?.Dispose();
					pencilBrush?.Dispose();
					errorBrush?.Dispose();
				}
				else	// Show red cell for wrong input
				{
					// With digits hidden, a conflict shows as a filled error-colour block on the
					// first conflicting cell instead of a blinking digit.
					if (Preferences.ShowErrorInput && _conflictList.Count != 0)
					{
						using (var erorrBrush = new SolidBrush(Preferences.ErrorColor))
						{
							int errorPosition = (int)_conflictList[0];
							Rectangle rect = Syrobex.iSudoku.Paint.PaintHelper.GetCellRectangleOnPos(_rectPuzzle,
								_cellSize, (uint)errorPosition);
							g.FillRectangle(erorrBrush, rect);
						}
					}
				}
			}
			#endregion

			#region Draws the dialer pad
			// The dialer paints last, so it covers the grid beneath it.
			halfHeight?.Dispose();
			if (_dialerHelper != null)
				_dialerHelper.PaintDialer(g);
			#endregion
		}
		#endregion

        /// <summary>
        /// On explicit disposal, the panel's own resources are released first; the finally block
        /// makes sure the base panel is disposed even if that release throws.
        /// </summary>
        protected sealed override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else base.Dispose(false);
        }
    }
}
