/*
 * A Windows Forms panel that draws a Sudoku grid and turns mouse and key input into puzzle edits,
 * in play mode and in design mode. It keeps the given puzzle, a working clone of it that holds the
 * user's entries, and one candidate bit array per cell. Mouse events go either to the panel's own
 * handlers or to a DialerHelper pad; when the pad is open, its MouseMove and MouseDown events are
 * wired back into OnMouseMove and OnMouseDown. Pen and pencil edits end in ProcessNumberInput,
 * which validates the entry, updates candidates and raises the change events. Two timers run
 * alongside: one blinks conflicting cells and then erases a wrong entry, the other steps the
 * dialer's opening animation. DoPaint redraws everything in layers, from block backgrounds up to
 * the dialer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Media;
using Syrobex.iSuDoKu.ElementType;
using Syrobex.iSuDoKu.Paint;
using Syrobex.iSuDoKu.Techniques;
using Syrobex.iSuDoKu.Utilities;


namespace Syrobex.iSuDoKu.Controls
{
	/// <summary>
	/// Summary description for SuDoKuPanel.
	/// </summary>
	public sealed partial class SuDoKuPanel : NoFlickerPanel
	{
		/// <summary>
		/// Recomputed by PaintHelper.OnSizeChangeCalculateFrame on every resize and empty until the
		/// first one. Every cell, row, column and block rectangle is derived from this rectangle
		/// together with _cellSize.
		/// </summary>
		private Rectangle _rectPuzzle = new Rectangle(0, 0, 0, 0);						/* rectangle including whole puzzle */
		/// <summary>
		/// Pixel side of one square cell, set together with _rectPuzzle. The dialer pad, the fonts
		/// and the grid lines are all sized from it.
		/// </summary>
		private uint _cellSize = 0;														/* size of each cell of puzzle */
		/// <summary>
		/// Cell coordinates of the cell under the mouse, as returned by
		/// PaintHelper.GetPointInPuzzleOnMousePos. (-1,-1) is the "outside the grid" sentinel that
		/// MouseInsidePuzzle tests for.
		/// </summary>
		private Point _ptInPuzzle = new Point(-1, -1);                                  /* mouse position in idx of puzzle */
		/// <summary>
		/// Linear cell index of the entry currently shown as wrong, taken from the first conflict
		/// entry. DoPaint draws that digit with the error brush. The error timer erases the cell
		/// and sets this back to -1.
		/// </summary>
		private int _errorPosition = -1;                                                /* position of error on puzzle */
        /// <summary>
        /// The fonts are prepared by PrepareFonts on resize and released in dispose().
        /// </summary>
        private Font _fontPen = null;                                                   /* font of pen number */
        private Font _fontPencil = null;                                                /* font of pencil numbers */
		private Font _fontIndices = null;												/* font of indices */
		private Font _fontDesign = null;												/* font of numbers in design mode */

		/// <summary>
		/// The given puzzle. Cells that hold a value here can't be edited in play mode, and DoPaint
		/// draws them with the initial colour. Setting it through the property clones it into
		/// _currentPuzzle.
		/// </summary>
		private PuzzleState _originalPuzzle = null;										/* original puzzle */
		/// <summary>
		/// Owned by this panel: it is disposed when it is replaced through the property, by
		/// SetCurrentPuzzle and in dispose().
		/// </summary>
		private PuzzleState _currentPuzzle = null;										/* current puzzle */
		/// <summary>
		/// One bit array per cell, where bit n-1 set means candidate n is pencilled in. ResetParams
		/// discards the array if its length no longer matches the current puzzle's cell count.
		/// </summary>
		private FastBitArray[] _possibleCandidates = null;								/* possible candidates */
		/// <summary>
		/// The number chosen outside the panel. Keyboard input and dialer-less mouse clicks write
		/// it, and the value and candidate filters highlight it. 0 means erase in pen mode, or
		/// remove the candidate under the pointer in pencil mode.
		/// </summary>
		private int _currentNumber = 0;													/* current number for value filtering */
		/// <summary>
		/// Holds boxed int cell positions filled by PuzzleState.ValidatePuzzle. Only the first
		/// entry becomes the error position; all entries blink.
		/// </summary>
		private ArrayList _conflictList = new ArrayList();								/* conflict list */
		/// <summary>
		/// While true, mouse clicks and key input in play mode only beep. It is set by a failed
		/// validation, where the error timer clears it again, and when the puzzle is solved.
		/// </summary>
		private bool _lock = false;														/* locked when conflict or solved */
		/// <summary>
		/// Exists only while Preferences.ShowErrorInput is on; OnPreferences creates or disposes
		/// it.
		/// </summary>
		private System.Windows.Forms.Timer _timer = null;								/* timer to remove error */
		/// <summary>
		/// Ticks since the current error was detected. DoPaint hides conflicting digits on odd
		/// counts, and reaching _maxCounts erases the wrong digit.
		/// </summary>
		private int _tickCounts = 0;													/* counts for timer */
		/// <summary>
		/// With a 50 ms first tick and 300 ms later ticks, the fifth tick comes about 50 + 4*300 =
		/// 1250 ms after the error.
		/// </summary>
		private int _maxCounts = 5;                                                     /* max counts for timer */
		/// <summary>
		/// Exists only while a dialer type is selected; OnPreferences creates or disposes it.
		/// </summary>
		private System.Windows.Forms.Timer _aniTimer = null;							/* timer to show dialer animation */
		/// <summary>
		/// The 1-based candidate digit under the mouse in design mode, or -1 when the pointer is
		/// not over an allowed candidate of an empty cell.
		/// </summary>
		private int _numberDesign = -1;													/* pointing number in design mode */

        // Define a delegate type for reporting back to client when the user finishes a puzzle
        public delegate void OnUserFinished(bool userFinished);
		/// <summary>
		/// Multicast: subscribers are combined and removed through the UserFinished event
		/// accessors.
		/// </summary>
		private OnUserFinished _onUserFinished = null;									/* event to notify user finished the puzzle */

		// Define a delegate type for reporting back to client when something changes on puzzle
		public delegate void OnPuzzleChanging();
		/// <summary>
		/// Invoked just before ProcessNumberInput modifies a cell value or a candidate bit.
		/// </summary>
		private OnPuzzleChanging _onPuzzleChanging = null;								/* event to notify something changing on puzzle */
		/// <summary>
		/// The numbers array lists the digits involved: one digit for pen and single-candidate
		/// edits, or the full 1-based candidate list after a dialer edit.
		/// </summary>
		public delegate void OnPuzzleChanged(int[] arryaNumbers, uint pos, CandidateChanges changes, bool removedOnError);
		/// <summary>
		/// Invoked after a successful edit, and by the error timer when it erases a wrong digit.
		/// </summary>
		private OnPuzzleChanged _onPuzzleChanged = null;								/* event to notify something changed on puzzle */
		public delegate void OnDesignPuzzleChanged();
		/// <summary>
		/// Invoked after a left or right click changes a cell in design mode.
		/// </summary>
		private OnDesignPuzzleChanged _onDesignPuzzleChanged = null;                    /* event to notify design puzzle changed */
		/// <summary>
		/// Created lazily by CreateDialerPad and disposed by ClearDialerPad. Its MouseMove,
		/// MouseDown and NumberChanged events are handled by this panel.
		/// </summary>
		private DialerHelper	_dialerHelper = null;									/* event to notify showing dialer */
        /// <summary>
        /// While true, the next mouse down in play mode only clears the flag and produces no input.
        /// </summary>
        private bool			_menuOpen = false;                                      /* menu open flag */
        /// <summary>
        /// Cleared whenever a click is forwarded to an open dialer. This panel only ever clears it;
        /// the public property exposes it.
        /// </summary>
        private bool			_menuCanOpen = true;                                    /* menu can open flag */

		/* constructor and destructor */
		public SuDoKuPanel()
		{
			// If InitializeComponent or OnPreferences throws, the base control is disposed before
			// the exception propagates, so a half-built panel gives back what the base class
			// allocated.
			try
			{
				// This call is required by the Windows.Forms Form Designer.
				InitializeComponent();

				#region init
				// Creates the error timer and animation timer that the current preferences call
				// for.
				OnPreferences();

				#endregion
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/* public methods */ 
		public void ResetParams()
		{
			// Re-syncs the timers with the preferences first, then clears the lock, conflicts and
			// error marker so a new or reloaded puzzle starts unlocked and unflagged.
			OnPreferences();

			_lock = false;
			_conflictList.Clear();
			_errorPosition = -1;
			// _currentPuzzle can be null
			if ( _currentPuzzle != null )
			{
				// A cell-count mismatch means the puzzle size changed, for example a different
				// grid size was loaded. The old array is then discarded and replaced below.
				if ( _possibleCandidates != null && _possibleCandidates.Length != _currentPuzzle.CellNumber )
					_possibleCandidates = null;
				// When the size still matches, the same array objects are reused with every bit
				// cleared. Otherwise a new array is cloned from
				// PuzzleState.initialPossibleCandidates.
				if ( _possibleCandidates != null ) 
				{
					for ( int i = 0; i < _currentPuzzle.CellNumber; ++i )
						_possibleCandidates[i].SetAll(false);
				}
				else
					_possibleCandidates = (FastBitArray[])PuzzleState.initialPossibleCandidates.Clone();
			}
			else
			{
				// With no puzzle there is nothing for candidates to describe, so the array is
				// dropped.
				if ( _possibleCandidates != null )
					_possibleCandidates = null;
			}
		}
		/// <summary>
		/// The tick handler is attached only on the first call, so repeated calls never double the
		/// animation speed. The 10 ms first interval is raised to 20 ms by AniTimerEventProcessor
		/// on its first tick.
		/// </summary>
		public void InitializeAniTimer()
		{
			if ( _aniTimer == null )
			{
				_aniTimer = new System.Windows.Forms.Timer();
				_aniTimer.Tick += new EventHandler(AniTimerEventProcessor);
			}
			_aniTimer.Interval = 10;
		}
		/// <summary>
		/// Does nothing when error display is off, which leaves _timer null. ValidateAndShowError
		/// only starts the timer under the same preference.
		/// </summary>
		public void InitializeTimer()
		{
			// initial timer
			if ( Preferences.ShowErrorInput == true )
			{
				if ( _timer == null )
				{
					_timer = new System.Windows.Forms.Timer();
					_timer.Tick += new EventHandler(TimerEventProcessor);
				}
				// The short first interval makes the first blink appear almost at once;
				// TimerEventProcessor then slows the interval to 300 ms.
				_timer.Interval = 50;
			}
		}
		/* private methods */
		private void dispose()
		{
			// ResetParams runs first because it calls OnPreferences, which may create timers.
			// Disposing the timers afterwards ensures none created that way survive.
			ResetParams();
			if ( _timer != null )
			{
				_timer.Dispose();
				_timer = null;
			}
			if ( _aniTimer != null )
			{
				_aniTimer.Dispose();
				_aniTimer = null;
			}
			if ( _fontPen != null )
			{
				_fontPen.Dispose();
				_fontPen = null;
			}
			if ( _fontPencil != null )
			{
				_fontPencil.Dispose();
				_fontPencil = null;
			}
			if ( _fontIndices != null )
			{
				_fontIndices.Dispose();
				_fontIndices = null;
			}
			if ( _fontDesign != null )
			{
				_fontDesign.Dispose();
				_fontDesign = null;
			}
			if ( _currentPuzzle != null )
			{
				// Only the working copy is disposed. _originalPuzzle belongs to whoever assigned
				// it.
				_currentPuzzle.Dispose();
				_currentPuzzle = null;
			}
			if ( _possibleCandidates != null )
			{
				_possibleCandidates = null;
			}
			// Disposes the dialer pad together with the Graphics-based resources it was created
			// with.
			ClearDialerPad();
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// SuDoKuPanel
			// 
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SuDoKuPanel_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SuDoKuPanel_MouseMove);
			this.Resize += new System.EventHandler(this.SuDoKuPanel_Resize);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SuDoKuPanel_Paint);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Passing true includes the mouse-driven row, column and cell highlights.
		/// </summary>
		private void SuDoKuPanel_Paint(object sender, PaintEventArgs e)
		{
            DoPaint(e.Graphics, true);              // Paint current puzzle
		}

		private void SuDoKuPanel_Resize(object sender, EventArgs e)
		{
			// Geometry is recomputed first because the dialer pad and the fonts below are both
			// sized from the new _cellSize.
			PaintHelper.OnSizeChangeCalculateFrame(this.ClientRectangle, ref _rectPuzzle, ref _cellSize);		// compute rectangle and cell size     
			// Without a dialer type no pad is created or resized.
			if ( Preferences.DialerType != DialerTypes.None )
                CreateDialerPad(true);                                      // create dialer pad
			PrepareFonts();													// initial fonts
			this.Invalidate();												// invalidate to show puzzle according new size
			// Update forces the invalidated area to repaint at once instead of waiting for the
			// message queue.
			this.Update();
		}

		/// <summary>
		/// In play mode an open dialer takes mouse moves. Otherwise, and always in design mode, the
		/// panel tracks the hovered cell itself. Moves in any other CreateMode are ignored.
		/// </summary>
		private void SuDoKuPanel_MouseMove(object sender, MouseEventArgs e)
		{
            DialerHelper dh;

			if ( Preferences.CreateMode == CreateMode.PuzzlePlayMode )
			{
				if ( Preferences.DialerType == DialerTypes.None )
					OnMouseMove(sender, e);
				else
				{
					// The field is read once into a local so that the null check and the calls use
					// the same instance.
					dh = _dialerHelper;
					if ( dh != null && dh.DialerOn == true )
						dh.OnMouseMove(sender, e);
					else
						OnMouseMove(sender, e);
				}
			}
			else if ( Preferences.CreateMode == CreateMode.DesignMode )
				OnMouseMove(sender, e);
		}

		/// <summary>
		/// Compares against the (-1,-1) sentinel that OnMouseMove stores when the pointer leaves
		/// the grid.
		/// </summary>
		private bool MouseInsidePuzzle(Point ptInPuzzle)
		{
			return ptInPuzzle != new Point(-1, -1);
		}

		/// <summary>
		/// Repaints the whole panel so that the dialer and any changed candidate display are
		/// redrawn together.
		/// </summary>
		private void OnDialerNumberChanged(object sender, EventArgs e)
		{
			this.Invalidate();
			this.Update();
		}

#region properties
		/// <summary>
		/// Assigning replaces the working copy with a fresh clone and resets candidates, lock and
		/// errors. Assigning null disposes the working copy and leaves the panel empty.
		/// </summary>
		[Browsable(false)] 
		public PuzzleState OriginalPuzzle
		{
			get
			{
				return _originalPuzzle;
			}
			set
			{
				_originalPuzzle = value;
				SetCurrentPuzzle();
			}
		}
		/// <summary>
		/// The getter clones the original on demand, so it can still return null when no original
		/// was set.
		/// </summary>
		[Browsable(false)] 
		public PuzzleState CurrentPuzzle
		{
			get
			{
				if ( _currentPuzzle == null )
				{
					SetCurrentPuzzle();
				}
				return _currentPuzzle;
			}
			// The setter disposes the previous working copy, takes ownership of the new one and
			// resets the candidate array to match its size.
			set
			{
				if ( _currentPuzzle != null )
				{
					_currentPuzzle.Dispose();
				}
				_currentPuzzle = value;
				ResetParams();
			}
		}
		/// <summary>
		/// The array is stored as given, not copied, so the caller and the panel share the same bit
		/// arrays afterwards.
		/// </summary>
		[Browsable(false)] 
		public FastBitArray[] PossibleCandidates
		{
			get
			{
				return _possibleCandidates;
			}
			set
			{
				if ( _possibleCandidates != null )
				{
					_possibleCandidates = null;
				}
				_possibleCandidates = value;
			}
		}
		/// <summary>
		/// Setting this doesn't repaint. Callers invalidate the panel themselves when the filter
		/// highlight must follow.
		/// </summary>
		[Browsable(false)] 
		public int CurrentNumber
		{
			get
			{
				return _currentNumber;
			}
			set
			{
				_currentNumber = value;
			}
		}
		/// <summary>
		/// Cleared by the next mouse down in play mode, which is otherwise swallowed.
		/// </summary>
		[Browsable(false)] 
		public bool MenuOpen
		{
			get
			{
				return _menuOpen;
			}
			set
			{
				_menuOpen = value;
			}
		}
		[Browsable(false)] 
		public bool MenuCanOpen
		{
			get
			{
				return _menuCanOpen;
			}
			set
			{
				_menuCanOpen = value;
			}
		}
		/// <summary>
		/// Read-only: it only changes through the resize handler.
		/// </summary>
		[Browsable(false)] 
		public Rectangle PuzzleRectangle
		{
			get
			{
				return _rectPuzzle;
			}
		}
		[Browsable(false)] 
		public uint CellSize
		{
			get
			{
				return _cellSize;
			}
		}
#endregion
		
		// Something changed with the mouse button
		private void SuDoKuPanel_MouseDown(object sender, MouseEventArgs e)
		{
			// Play mode: an open menu swallows the click, a lock beeps, and without a dialer the
			// click goes to OnMouseDown. With a dialer, a click on an editable cell presets the
			// pad and starts its opening animation, while a click on an open pad is forwarded to
			// it. Design mode: a left click writes the hovered candidate digit, a right click
			// clears a filled cell.
			DialerHelper dh;

			if ( Preferences.CreateMode == CreateMode.PuzzlePlayMode )
			{
				if ( _menuOpen == true )
					_menuOpen = false;
				else if ( _lock == true )
					System.Media.SystemSounds.Beep.Play();				// can not update due to conflict or finish
				else if ( Preferences.DialerType == DialerTypes.None )
					OnMouseDown(sender, e);
				else
				{
					dh = _dialerHelper;
					// While the pad is locked, clicks are ignored.
					if ( dh.DialerLocked == false )
					{
						if ( dh.DialerOn == false )
						{
							// Opening the pad needs a loaded puzzle and a pointer inside the grid.
							if ( _originalPuzzle != null && MouseInsidePuzzle(_ptInPuzzle) == true && _currentPuzzle != null )
							{
								// Given cells never open the dialer.
								if ( _originalPuzzle[_ptInPuzzle].HasValue == false )
								{
									// presetting number for dialer
									if ( e.Button == MouseButtons.Left )
									{
										// With right-button pencilling, the left button always
										// means pen, so the pad is preset with the cell's current
										// value.
										if ( Preferences.RightButtonForPencil == true )
										{
											Preferences.InputMode = InputMode.PenMode;
											_dialerHelper.SelectedNumber = (int)_currentPuzzle[_ptInPuzzle];
										}
										else if ( Preferences.InputMode == InputMode.PenMode )
											_dialerHelper.SelectedNumber = (int)_currentPuzzle[_ptInPuzzle];
										else
											_dialerHelper.SelectedCandidates = _possibleCandidates[ (int)PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, _ptInPuzzle)];
									}
									else if ( e.Button == MouseButtons.Right )
									{
										// Without right-button pencilling, a right click in play
										// mode with a dialer does nothing.
										if ( Preferences.RightButtonForPencil == false )
											return;
										Preferences.InputMode = InputMode.PencilMode;
										// The pad is preset with the cell's current candidate
										// bits; the position is the same linear index
										// ProcessNumberInput uses.
										_dialerHelper.SelectedCandidates = _possibleCandidates[ (int)PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, _ptInPuzzle)];
									}
									// The cell's rectangle tells the dialer where its animation
									// starts.
									Rectangle rectCell = PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, _ptInPuzzle);
									dh.BeforeShowAnimation(_ptInPuzzle, rectCell);		// preparing for animation
									// TickCounts is reset after Start. This is harmless because
									// the Windows Forms timer only ticks from the message loop,
									// after this handler returns.
									_aniTimer.Start();									// start play animation
									dh.TickCounts = 0;
								}
							}
						}
						else
						{
							// A click on an open pad is handed to the dialer, which reports back
							// through its MouseDown event into OnMouseDown.
							dh.DialerIn = false;
							_menuCanOpen = false;
							dh.OnMouseDown(sender, e);
						}
					}
				}
			}
			else if ( Preferences.CreateMode == CreateMode.DesignMode )
			{
				if ( e.Button == MouseButtons.Left )
				{
					// _numberDesign is positive only when OnMouseMove found an allowed candidate
					// under the pointer, so only digits the candidates permit can be placed.
					if ( _numberDesign > 0 && MouseInsidePuzzle(_ptInPuzzle) )
					{
						// The int is narrowed to byte before conversion; design digits are small
						// positive candidate numbers.
						_currentPuzzle[_ptInPuzzle] = (SuDoKuByte)(byte)_numberDesign;
						// Candidates are recomputed from the whole puzzle, so the next hover check
						// in OnMouseMove already sees the new constraints.
						Solver.UpdateCurrentPossibleCandidates(_currentPuzzle, ref _possibleCandidates);
						_onDesignPuzzleChanged();

						this.Invalidate();
					}
				}
				else if ( e.Button == MouseButtons.Right )
				{
					if ( MouseInsidePuzzle(_ptInPuzzle) )
					{
						// Right-clicking an empty cell changes nothing and raises no event.
						if ( _currentPuzzle[_ptInPuzzle].HasValue ) 
						{
							// Value 0 is written to empty the cell.
							_currentPuzzle[_ptInPuzzle] = new SuDoKuByte(0);
							Solver.UpdateCurrentPossibleCandidates(_currentPuzzle, ref _possibleCandidates);
							_onDesignPuzzleChanged();

							this.Invalidate();
						}
					}
				}
			}
		}
		/// <summary>
		/// Each tick counts toward _maxCounts. In between it repaints the conflicting cells, and
		/// DoPaint hides them on odd counts, so they blink: count 1 hidden, 2 shown, 3 hidden, 4
		/// shown. On count 5 the timer stops, input unlocks and the wrong digit is erased.
		/// </summary>
		private void TimerEventProcessor(Object sender, EventArgs e)
		{
			// Only the first interval after Start is 50 ms; every later tick is 300 ms apart.
			_timer.Interval = 300;
			if ( ++_tickCounts == _maxCounts )
			{
				_timer.Stop();
				_lock = false;

				// delete wrong user input
				int checkPos = _errorPosition;
				// The wrong digit is saved before clearing so its candidates can be restored and
				// the event can report it.
				int userInput = (int)_currentPuzzle[checkPos];
				_currentPuzzle[checkPos] = new SuDoKuByte(0);
                // Treated as an erase, so with automatic candidates the erased digit's candidates
                // come back in its row, column and box.
                OnCellChanged(true, (uint)_errorPosition, (uint)userInput);

				Point ptError = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, (uint)_errorPosition);
				Rectangle rectUpdate = PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, ptError);
				// Only the erased cell is repainted here.
				this.Invalidate(rectUpdate);
				int[] aryNumbers = new int[] {userInput};
				// Reports the erased digit as a one-number change with removedOnError set, so
				// listeners can tell it apart from a user erase.
				_onPuzzleChanged(aryNumbers, (uint)_errorPosition, CandidateChanges.AddOne, true);
				// Reset last, because the code above still needs the position.
				_errorPosition = -1;
            }
			else
			{
				// The rectangles of all conflicting cells are unioned into one region, which is
				// invalidated and painted at once.
				Region region = new Region();
				for (int i = 0; i < _conflictList.Count; ++i) 
				{
					uint pos = (uint)((int)_conflictList[i]);
					Point ptConflict = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, pos);
					Rectangle rect = PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, ptConflict);
					region.Union(rect);
				}
				this.Invalidate(region);
				this.Update();
				// The Region is disposed here because it is created new on every blinking tick.
				if ( region != null )
				{
					region.Dispose();
					region = null;
				}
            }
		}
		/// <summary>
		/// Advances the dialer animation one step per tick and repaints. When the step count
		/// reaches TotalSteps, or animation is switched off (which ends it on the first tick), it
		/// pins the count to the last step, stops the timer and unlocks the pad for clicks.
		/// </summary>
		private void AniTimerEventProcessor(Object sender, EventArgs e)
		{
			// Later ticks run at 20 ms after the 10 ms first interval set in InitializeAniTimer.
			_aniTimer.Interval = 20;

			DialerHelper dh;
			dh = _dialerHelper;
			if ( ++dh.TickCounts == _dialerHelper.TotalSteps || Preferences.UseDialerAnimation == false )
			{
				dh.TickCounts = dh.TotalSteps;
				_aniTimer.Stop();
				_dialerHelper.DialerLocked = false;
			}
			this.Invalidate();
		}
		// mouse has moved over the panel
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			bool		ptIsChanged = false;				// position in puzzle changed
			bool		numberIsChanged = false;			// pointing number in design mode changed
			// The sender is cast to Panel and used for the invalidation below.
			Panel panel = (Panel)sender;

			// calculate: mouse position in puzzle?
			if ( !_rectPuzzle.Contains(e.Location) )				// mouse outside puzzle
			{
				if ( MouseInsidePuzzle(_ptInPuzzle) ) 				// true->false: just change output
				{
					_ptInPuzzle = new Point(-1, -1);
					ptIsChanged = true;
				}
			}
			else if ( !MouseInsidePuzzle(_ptInPuzzle) ) 			// mouse inside puzzle, false->true
			{
				// The cell coordinates come from the pixel location, _rectPuzzle and _cellSize.
				_ptInPuzzle = PaintHelper.GetPointInPuzzleOnMousePos(_rectPuzzle, _cellSize, e.Location);
				ptIsChanged = true;
			}
			else													// mouse inside puzzle, true->true
			{
				Point ptPuzzle = PaintHelper.GetPointInPuzzleOnMousePos(_rectPuzzle, _cellSize, e.Location);
				// Moving within the same cell changes nothing, so no repaint is triggered.
				if ( _ptInPuzzle != ptPuzzle )
				{
					_ptInPuzzle = ptPuzzle;
					ptIsChanged = true;
				}
			}
			// In design mode the candidate digit under the pointer is resolved, for highlighting
			// and later placement by a left click.
			if ( Preferences.CreateMode == CreateMode.DesignMode )
			{
				if ( MouseInsidePuzzle(_ptInPuzzle) && _currentPuzzle[_ptInPuzzle].HasValue == false )
				{
					int preValue = _numberDesign;
					// Each empty cell is split into candidate sub-areas. If the pointer is over
					// digit 5's area, the result is 5 and bit 4 is checked below.
					_numberDesign = PaintHelper.GetPencilNumberInRectangle(	PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, _ptInPuzzle), 
																			e.Location);
					int pos = (int)PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, _ptInPuzzle);
					// A digit that isn't an allowed candidate is not offered, so _numberDesign
					// drops to -1 and a left click places nothing.
					if ( _possibleCandidates[pos].Get(_numberDesign-1) == false )
					{
						_numberDesign = -1;
						numberIsChanged = true;
					}
					else if ( _numberDesign != preValue )
						numberIsChanged = true;
				}
				else
					_numberDesign = -1;
			}

			if ( ptIsChanged || numberIsChanged )
			{ 
				// Without cross or cell highlighting there is nothing hover-dependent to redraw,
				// so the repaint is skipped.
				if ( Preferences.ShowCrossUnits == true || Preferences.ShowCellOnMouseMove == true )
					panel.Invalidate(_rectPuzzle);			// reduce flicker
			}
		}

		/// <summary>
		/// Without a dialer, it writes _currentNumber at the hovered cell: left selects pen mode
		/// and right selects pencil mode when right-button pencilling is on, and otherwise left
		/// uses the current input mode. With a dialer, it is reached through the pad's MouseDown
		/// event and applies the pad's result to the pad's own cell, then closes the pad.
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			if ( Preferences.DialerType == DialerTypes.None ) 
			{
				// not show dialog so just process the mouse
				if ( e.Button == MouseButtons.Left )
				{
					if ( Preferences.RightButtonForPencil == true ) 
						Preferences.InputMode = InputMode.PenMode;
					// When right-button pencilling is off, the left button uses whatever InputMode
					// is already selected.
					ProcessNumberInput(_currentNumber, _ptInPuzzle);
				}
				else if ( e.Button == MouseButtons.Right )
				{
					if ( Preferences.RightButtonForPencil == true ) 
					{
						Preferences.InputMode = InputMode.PencilMode;
						ProcessNumberInput(_currentNumber, _ptInPuzzle);
					}
				}
			}
			else
			{
				// handle conflict first
				DialerHelper dh = _dialerHelper;
				// Changed means the candidates were edited on the pad. Done applies either the
				// chosen pen number or, on a left click, the candidate set. Any other status only
				// closes the pad.
				switch ( dh.Status )
				{
				case DialerNumberStatus.Changed:										// changed in pencil mode
				{
					Point ptInPuzzle = dh.CellPoint;
					uint pos = PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, ptInPuzzle);
					// The cell's candidate set is replaced with the pad's selection.
					this._possibleCandidates[pos] = this._dialerHelper.SelectedCandidates; 
					FastBitArray possibles = _dialerHelper.SelectedCandidates;
					// Set bits are turned into ascending 1-based digits. For bits 0, 3 and 8,
					// CountSet is 3, giving {1, 4, 9}. With no bits set, the array is empty and
					// the loop doesn't run.
					int[] tmpAryInt = new int[possibles.CountSet];
					for (int index = 0, count = 0; index < tmpAryInt.Length; ++count)
					{
						FastBitArray tmpPossibles = _dialerHelper.SelectedCandidates;
						if ( tmpPossibles.Get(count) == true ) 
							tmpAryInt[index++] = count+1;
					}
					// Reported as a whole-set change for the pad's cell. removedOnError is false
					// because no validation is involved.
					_onPuzzleChanged(tmpAryInt, pos, CandidateChanges.Changed, false);
				}
				break;
				case DialerNumberStatus.Done:
				{
					// In pen mode the pad already holds the number, so it goes through the same
					// path as keyboard input, including validation, candidate updates and the
					// finish check.
					if ( Preferences.InputMode == InputMode.PenMode )
					{
						// in pen mode, preset in dialerhelper is number already
						dh = _dialerHelper;
						Point ptInPuzzle = dh.CellPoint;
						int number = dh.SelectedNumber;
						ProcessNumberInput(number, ptInPuzzle);
					}
					else if ( e.Button == MouseButtons.Left )
					{
						// Candidates are stored only for a left click; other buttons just close
						// the pad.
						Point ptInPuzzle = _dialerHelper.CellPoint;
						uint pos = PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, ptInPuzzle);
						_possibleCandidates[pos] = _dialerHelper.SelectedCandidates;
						FastBitArray possibles = _dialerHelper.SelectedCandidates;
						int[] tmpAryInt = new int[possibles.CountSet];
						for (int index = 0, count = 0; index < tmpAryInt.Length; ++count)
						{
							FastBitArray tmpPossibles = _dialerHelper.SelectedCandidates;
							if ( tmpPossibles.Get(count) == true )
								tmpAryInt[index++] = count+1;
						}
						_onPuzzleChanged(tmpAryInt, pos, CandidateChanges.Changed, false);
					}
				}
				break;
				}
				// The pad is closed after every click that reaches this point, whatever its
				// status.
				_dialerHelper.OnDialerClosed();
				this.Invalidate();
			}
		}
        /// <summary>
        /// SuDoKuPanel: ProcessKeyDown
        /// </summary>
        public void ProcessKeyDown()
		{
			// Keyboard input writes _currentNumber into the hovered cell the same way a
			// dialer-less click does, and beeps instead while input is locked.
			if ( _lock == true )
				System.Media.SystemSounds.Beep.Play();				// can not update due to conflict or finish
			else
			{
				ProcessNumberInput(_currentNumber, _ptInPuzzle);
				this.Invalidate();
			}
		}
		/// <summary>
		/// Validates the cell just written. On a conflict it locks input, marks the first
		/// conflicting position as the error and starts the blink timer. With error display off the
		/// conflict list stays empty, so HasError is false and every entry is accepted.
		/// </summary>
		private void ValidateAndShowError(Point ptInPuzzle)
		{
			// clear conflict list
			_conflictList.Clear();
			if ( Preferences.ShowErrorInput == true )
			{
				if ( PuzzleState.ValidatePuzzle(_currentPuzzle, ptInPuzzle, null, _conflictList) == false )
				{
					// Locking blocks further input until TimerEventProcessor erases the wrong
					// digit and unlocks.
					_lock = true;
					_errorPosition = (int)_conflictList[0];
					_timer.Start();
					// The count is reset so the blink sequence starts again from its first tick,
					// even if an earlier one was running.
					_tickCounts = 0;
				}
			}
		}

		/* public methods */
		public void CreateDialerPad(bool cellSizeChanged)
		{
			// The pad is created once, from the current cell size and a Graphics object for this
			// control. Its mouse and number events are wired into the panel's own handlers.
			if ( _dialerHelper == null )
			{
				_dialerHelper = new DialerHelper(_cellSize, this.CreateGraphics());
				// register events
				_dialerHelper.MouseMove += new MouseEventHandler(OnMouseMove);
				_dialerHelper.MouseDown += new MouseEventHandler(OnMouseDown);
				_dialerHelper.NumberChanged += new EventHandler(OnDialerNumberChanged);
			}
			if ( _dialerHelper != null )
			{
				// Without a size change only the pad's button layout is recalculated. After a
				// resize its cell rectangle is rebuilt from the new geometry at its current cell
				// point.
				if ( cellSizeChanged == false )
					_dialerHelper.RecalcButtonParams();
				else
				{
					Point pt = _dialerHelper.CellPoint;
					Rectangle rectCell = PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, pt);
					_dialerHelper.CellRectangle = rectCell;
					_dialerHelper.OnCellSizeChanged(_cellSize);
				}
			}
		}

		/// <summary>
		/// Setting the field to null lets the next CreateDialerPad build a fresh pad.
		/// </summary>
		public void ClearDialerPad()
		{
			if ( _dialerHelper != null )
				_dialerHelper.Dispose();
			_dialerHelper = null;
		}

		/// <summary>
		/// Closes the pad only if it is showing, so calling this repeatedly is harmless.
		/// </summary>
		public void HideDialerPad()
		{
			if ( _dialerHelper != null && _dialerHelper.DialerOn == true )
			{
				_dialerHelper.OnDialerClosed();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Once solved, input locks permanently (until reset), leftover conflicts are cleared so
		/// nothing blinks, and subscribers receive true.
		/// </summary>
		private void CheckFinished()
		{
			if ( this.Finished == true )
			{
				_lock = true;
				if ( _conflictList != null )
					_conflictList.Clear();
				// notify client
				if ( _onUserFinished != null ) 
					_onUserFinished(true);
			}
		}
		/// <summary>
		/// Read straight after ValidateAndShowError to decide whether a new digit should update
		/// candidates and raise PuzzleChanged.
		/// </summary>
		[Browsable(false)] 
		private bool HasError
		{
			get
			{
				return _conflictList.Count == 0 ? false : true;
			}
		}
		/// <summary>
		/// Replaces the working copy with a clone of the original. The reference check keeps the
		/// original from being disposed if it was ever used as the working copy. With no original,
		/// the working copy is disposed. Either way candidates and error state are reset to match.
		/// </summary>
		private void SetCurrentPuzzle()
		{
			if ( _originalPuzzle != null )
			{
				PuzzleState oldPuzzle = _currentPuzzle;
				_currentPuzzle = (PuzzleState)_originalPuzzle.Clone();
				if ( oldPuzzle != null && !object.ReferenceEquals(oldPuzzle, _originalPuzzle) )
					oldPuzzle.Dispose();
			}
			else
			{
				if ( _currentPuzzle != null )
				{
					_currentPuzzle.Dispose();
					_currentPuzzle = null;
				}
			}
			ResetParams();
		}

		/// <summary>
		/// Brings the timers in line with the preferences: the error timer exists only with error
		/// display on, and the animation timer only with a dialer type. Existing timers are kept,
		/// not recreated.
		/// </summary>
		public void OnPreferences()
		{
			if ( Preferences.ShowErrorInput == true )
			{
				if ( _timer == null )
					InitializeTimer();
			}
			else
			{
				if ( _timer != null )
				{
					_timer.Dispose();
					_timer = null;
				}
			}

			if ( Preferences.DialerType != DialerTypes.None)
			{
				if ( _aniTimer == null )
					InitializeAniTimer();
			}
			else
			{
				if ( _aniTimer != null )
				{
					_aniTimer.Dispose();
					_aniTimer = null;
				}
			}

		}

		/// <summary>
		/// When the puzzle is solved, setting the lock also clears leftover conflicts, so DoPaint
		/// draws every digit normally.
		/// </summary>
		public bool Lock
		{
			get
			{
				return _lock;
			}
			set
			{
				_lock = value;
				if ( this.Finished == true )
				{
					// clear conflict
					if ( _conflictList != null )
						_conflictList.Clear();
				}
			}
		}

		/// <summary>
		/// Explicit accessors store subscribers in the private delegate field that the panel
		/// invokes directly.
		/// </summary>
		public event OnUserFinished UserFinished
		{
			add
			{
				_onUserFinished = (OnUserFinished)Delegate.Combine(_onUserFinished, value);
			}
			remove
			{
				_onUserFinished = (OnUserFinished)Delegate.Remove(_onUserFinished, value);
			}
		}

		/// <summary>
		/// The delegate is copied to a local first, so an unsubscribe between the null check and
		/// the call can't leave a null invocation.
		/// </summary>
		public void raise_UserFinished(bool userFinished)
		{
			OnUserFinished tmpEvent = _onUserFinished;
			if ( tmpEvent != null )
				tmpEvent(userFinished);
		}

		public event OnPuzzleChanging PuzzleChanging
		{
			add
			{
				_onPuzzleChanging = (OnPuzzleChanging)Delegate.Combine(_onPuzzleChanging, value);
			}
			remove
			{
				_onPuzzleChanging = (OnPuzzleChanging)Delegate.Remove(_onPuzzleChanging, value);
			}
		}

		public void raise_PuzzleChanging()
		{
			OnPuzzleChanging tmpEvent = _onPuzzleChanging;
			if ( tmpEvent != null )
				tmpEvent();
		}

		public event OnPuzzleChanged PuzzleChanged
		{
			add
			{
				_onPuzzleChanged = (OnPuzzleChanged)Delegate.Combine(_onPuzzleChanged, value);
			}
			remove
			{
				_onPuzzleChanged = (OnPuzzleChanged)Delegate.Remove(_onPuzzleChanged, value);
			}
		}

		public void raise_PuzzleChanged(int[] arrayNumbers, uint pos, CandidateChanges changes, bool removedOnError)
		{
			OnPuzzleChanged tmpEvent = _onPuzzleChanged;
			if ( tmpEvent != null )
				tmpEvent(arrayNumbers, pos, changes, removedOnError);
		}

		public event OnDesignPuzzleChanged DesignPuzzleChanged
		{
			add
			{
				_onDesignPuzzleChanged = (OnDesignPuzzleChanged)Delegate.Combine(_onDesignPuzzleChanged, value);
			}
			remove
			{
				_onDesignPuzzleChanged = (OnDesignPuzzleChanged)Delegate.Remove(_onDesignPuzzleChanged, value);
			}
		}

		public void raise_DesignPuzzleChanged()
		{
			OnDesignPuzzleChanged tmpEvent = _onDesignPuzzleChanged;
			if ( tmpEvent != null )
				tmpEvent();
		}

		/// <summary>
		/// False when there is no working puzzle; otherwise it reflects the puzzle's own solved
		/// status.
		/// </summary>
		[Browsable(false)] 
		public bool Finished
		{
			get
			{
				if ( _currentPuzzle != null && _currentPuzzle.Status == PuzzleStatus.Solved )
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// Needs a working puzzle. For a 9x9 grid with 30 filled cells it returns 81 - 30 = 51.
		/// </summary>
		[Browsable(false)] 
		public uint UnfilledCellNumber
		{
			get
			{
				return (uint)(_currentPuzzle.CellNumber - _currentPuzzle.FilledCells);
			}
		}
		// Called when the value has changed in the specified cell.
		private void OnCellChanged(bool numberErased, uint pos, uint value)
		{
			// Does nothing unless automatic candidate updates are enabled. A placed digit is
			// removed as a candidate from its row, column and box, and its own cell loses all
			// candidates. An erased digit is handed back to those units, where the constraint
			// rules allow it.
			if ( Preferences.AutoUpdateCandidates == true )
			{
                int cells = 0;
				if ( numberErased == false )
				{
					// eliminate candidates in column, row and box
					BeginnerTechnique.EliminateCandidateFromColumnRowAndBlock( _currentPuzzle, _possibleCandidates, ref cells, pos);

					// clear cells[pos]
					_possibleCandidates[pos].SetAll(false);
				}
				else 
				{
					// value erased, add candidates into column, row and box base on constraint rules
                    BeginnerTechnique.AddCandidatesInColumnRowAndBlock( _currentPuzzle, _possibleCandidates, pos, (int)value);
				}
			}
		}
		// process number input from numeric pad, dialer or mouse clicking
		private void ProcessNumberInput(int number, Point ptInPuzzle)
		{
			// 1. validate if mouse inside puzzle
			if ( MouseInsidePuzzle(ptInPuzzle) == true && _currentPuzzle != null )
			{
				// 2. calculate position in cell array
				int idx = (int)PuzzleState.OnPointCalcPos(_currentPuzzle.PuzzleSize, ptInPuzzle);

				// 3. this position is normal empty cell without value
				if ( _originalPuzzle[ptInPuzzle].HasValue == false )
				{
                    // Holds the digit being overwritten, so its candidates can be restored in the
                    // peers.
                    int userInput = 0;
					// True when a pen entry overwrites a digit that is already there, not an empty
					// cell.
					bool replaced = false;                                              // the puzzle will be changed

                    // new number inserted or normal number removed
                    CandidateChanges changes = number != 0 ? CandidateChanges.AddOne : CandidateChanges.Removed;
					// The change kind is fixed before number may be reassigned below. A pen or
					// pencil call with 0 therefore reports Removed, and any other number reports
					// AddOne.
					if ( Preferences.InputMode == InputMode.PenMode )
					{
						if ( number != 0 )
						{
							// If this pos is filled, and it's already correct, then do nothing.
							if ( _currentPuzzle[idx].HasValue == true && _currentPuzzle[idx].Value == number )
								return;
							// insert number which claimed by user
							_onPuzzleChanging();
							// If this cell has current number, inform relatives that their candidate lists are about to change.
							if ( _currentPuzzle[idx].HasValue == true )
								replaced = true;
							// The old digit is captured before the write below overwrites it.
							if ( replaced == true )
							    userInput = (int)_currentPuzzle[idx];
							// The int is narrowed to byte before conversion to SuDoKuByte.
							_currentPuzzle[idx] = (SuDoKuByte)(byte)number;
							// Whenever a cell gets filled, the user can no longer consider 
							// whether it may contain candidates, so clear all of those flags.
							_possibleCandidates[idx].SetAll(false);
							// Validation runs after the write, so the new digit is part of the
							// checked puzzle.
							ValidateAndShowError(ptInPuzzle);
							// A conflicting digit leaves candidates untouched; the error timer
							// later erases it through OnCellChanged.
							if ( replaced == false )
							{
								if ( HasError == false )
									OnCellChanged(false, (uint)idx, (uint)number);
							}
							else
							{
								// On a replacement the old digit's candidates always come back.
								// The new digit eliminates candidates only if it is valid. For
								// example, 3 replaced by a valid 7 restores 3s in the peers and
								// then strikes 7s.
								if ( HasError == false )
								{
									OnCellChanged(true, (uint)idx, (uint)userInput);
									OnCellChanged(false, (uint)idx, (uint)number);
								}
								else
								{
							        OnCellChanged(true, (uint)idx, (uint)userInput);
								}
							}
						}
						else
						{
							// Erasing an already empty cell is a no-op and raises no events.
							if ( _currentPuzzle[idx].HasValue == false )
								return;
							// remove number which claimed by user
							_onPuzzleChanging();
							// The erased digit is kept so that the candidate restore and the event
							// can both report it.
							number = (int)_currentPuzzle[idx];
							_currentPuzzle[idx] = new SuDoKuByte(0);
							OnCellChanged(true, (uint)idx, (uint)number);
						}
						// A conflicting entry is not reported now; the error timer reports its
						// removal later with removedOnError set.
						if ( HasError == false )
						{
							int[] tmpAryInt = new int[] {number};
							_onPuzzleChanged(tmpAryInt, (uint)idx, changes, HasError);
						}
						// Runs after every pen edit, so a final correct digit locks the board and
						// notifies subscribers.
						CheckFinished();				// checking...
					}
					else if ( Preferences.InputMode == InputMode.PencilMode )
					{
						// Only non-recorded cell should be checked for a candidate to be turned on of off
						if ( _currentPuzzle[ptInPuzzle].HasValue == false ) // only for non-recorded cell
						{
							// check current status in pencil mode
							if ( number != 0 ) 
							{
								// If the user is manipulating the candidate list of a recorded cell, this message should not be
								// triggered to spare the user the unexpected "Puzzle will be changed" warning.
								if ( _currentPuzzle[idx].HasValue == true ) 
									return;
								// turn on candidates in pencil mode
								int num = number-1;
								// Turning on a candidate that is already set is a no-op and raises
								// no events.
								if ( _possibleCandidates[idx][num] == true ) 
									return;
								_onPuzzleChanging();
								this._possibleCandidates[idx].Set(num, true);
							}
							else
							{
								// With number 0 in pencil mode, the candidate to remove is taken
								// from the pointer's current position within the cell, not from a
								// chosen number.
								Point ptTmp;
								Point pt = Control.MousePosition;
								ptTmp = this.PointToClient(pt);
								number = PaintHelper.GetPencilNumberInRectangle(_rectPuzzle, _cellSize, idx, ptTmp);
								// If the user is manipulating the candidate list of a recorded filled cell, this message should
								// not be triggered to spare the user the unexpected "Puzzle will be changed" warning.
								if ( _currentPuzzle[idx].HasValue == true || _possibleCandidates[idx][number-1] == false )
									return;
								_onPuzzleChanging();
								_possibleCandidates[idx].Set(number-1, false);
							}
							// The event carries the single candidate digit that was added or
							// removed.
							int[] tmpAryInt = new int[] {number};
							_onPuzzleChanged(tmpAryInt, (uint)idx, changes, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws an X across the middle half of the cell. Each side shrinks by a quarter, so in a
		/// 40 px cell the cross spans the central 20 x 20 px.
		/// </summary>
		private void DrawCellKilled(Graphics g, Pen pen, uint pos)
		{
			Rectangle rect;
			Rectangle rectArea =  PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, pos));
			rect = rectArea;
			rect.Inflate(rectArea.Width / -4, rectArea.Height / -4);
			g.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Bottom);
			g.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Top);
		}
		/// <summary>
		/// Fills a whole row, column or box. Non-affected units use the technique-unit colour;
		/// affected units take a colour per unit type, chosen by solving mode. The brush is created
		/// and disposed on each call.
		/// </summary>
		private void DrawPuzzleUnit(Graphics g, UnitNumberPair unPair, bool affectedUnit)
		{
			SolidBrush brush = null;
			if ( affectedUnit == false ) 
				brush = new SolidBrush(Preferences.UnitOfTechniqueColor);
			else
			{
				if ( Preferences.Mode == SolvingMode.CandidatesMode )
				{
					switch ( unPair.puzzleUnit )
					{
					case PuzzleUnit.Row:		brush = new SolidBrush(Preferences.RelatedRowColor);			break;
					case PuzzleUnit.Column:		brush = new SolidBrush(Preferences.RelatedColumnColor);			break;
					case PuzzleUnit.Box:		brush = new SolidBrush(Preferences.RelatedBlockColor);			break;
					}
				}
				else
				{
					switch ( unPair.puzzleUnit )
					{
					case PuzzleUnit.Row:		brush = new SolidBrush(Preferences.CellKillingLineColorRow);	break;
					case PuzzleUnit.Column:		brush = new SolidBrush(Preferences.CellKillingLineColorColumn);	break;
					case PuzzleUnit.Box:		brush = new SolidBrush(Preferences.CellKillingLineColorBlock);	break;
					}
				}
			}
			switch ( unPair.puzzleUnit )
			{
			case PuzzleUnit.Row:		
			{
				Rectangle r = PaintHelper.GetRowRectangleOnRowNumber(_rectPuzzle, _cellSize, unPair.unitNumber);
				g.FillRectangle(brush, r);
			}
			break;
			case PuzzleUnit.Column:
			{
				Rectangle r = PaintHelper.GetColumnRectangleOnColumnNumber(_rectPuzzle, _cellSize, unPair.unitNumber);
				g.FillRectangle(brush, r);
			}
			break;
			case PuzzleUnit.Box:
			{
				Rectangle r = PaintHelper.GetBlockRectangleOnBlockNumber(_currentPuzzle, _rectPuzzle, _cellSize, unPair.unitNumber);
				g.FillRectangle(brush, r);
			}
			break;
			}
			if ( brush != null )
				brush.Dispose();
		}
		/// <summary>
		/// Writes "value?" centred in each listed cell, with a font scaled so that the text height
		/// is 70% of the cell. If 10 pt bold "8?" measures 16 px and cells are 40 px, the target is
		/// 28 px, the ratio is 1.75 and the font becomes 17.5 pt.
		/// </summary>
		private void DrawBlurryString(Graphics g, int value, List<uint> blurry)
		{
			Font tmpFont = new Font("Times New Roman", 10, FontStyle.Bold);
			SizeF sizePencil = g.MeasureString("8?", tmpFont);
			double newPencilSize = (double)_cellSize * 0.7f;
			float heightRatio = (float)(newPencilSize / sizePencil.Height);
			Font scaledFont = new Font(tmpFont.Name, (float)(tmpFont.SizeInPoints*(double)heightRatio), tmpFont.Style);
			tmpFont.Dispose();
			tmpFont = scaledFont;

			string num = string.Format("{0}?", value);
			SolidBrush pencilBrush = new SolidBrush(Preferences.PencilColor);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			for ( int index = 0; index < blurry.Count; ++index ) 
			{
				RectangleF rectPencil = (RectangleF)PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, blurry[index]);
				g.DrawString(num, tmpFont, pencilBrush, rectPencil, format);
			}

			if ( format != null )
				format.Dispose();
			if ( pencilBrush != null )
				pencilBrush.Dispose();
			if ( tmpFont != null )
				tmpFont.Dispose();
		}
		/// <summary>
		/// The value filter tints every cell that holds _currentNumber. The candidate filter,
		/// skipped for 0, tints every cell whose pencilled set contains it. Both use the same
		/// brush.
		/// </summary>
		private void DrawFiltering(Graphics g)
		{
			int count;
			SolidBrush brush = new SolidBrush(Preferences.FilterColor);

			if ( Preferences.ValueFilter == true )
			{
				for ( count = 0; count < _currentPuzzle.CellNumber; ++count ) 
				{
					if ( _currentPuzzle[count].HasValue == true && _currentPuzzle[count].Value == _currentNumber ) 
					{
						Rectangle rect =  PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, (uint)count));
						g.FillRectangle(brush, rect);
					}
				}
			}
			if ( Preferences.CandidatesFilter == true && _currentNumber != 0 )
			{
				for ( count = 0; count < _possibleCandidates.Length; ++count )
				{
					if ( _possibleCandidates[count].CountSet != 0 && _possibleCandidates[count].Get(_currentNumber - 1) == true ) 
					{
						Rectangle rect =  PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, (uint)count));
						g.FillRectangle(brush, rect);
					}
				}
			}
			if ( brush != null )
				brush.Dispose();
		}
		/// <summary>
		/// Paints in layers, each drawn over the previous one: block backgrounds, hover highlights,
		/// filters and technique hints (play mode only), frame and grid lines, indices, digits and
		/// candidates, and finally the dialer. The all flag controls only the hover highlights.
		/// </summary>
		public void DoPaint(Graphics g, bool all)
		{
			/* 0. initial */
			int getCellWidthHeight;
			PuzzleBoxSizes puzzleRC;									// structure to keep box width and height
			getCellWidthHeight = (int)Preferences.PuzzleSize;
			// Box width and height in cells for the current side length. A 9x9 puzzle with 3x3
			// boxes gives Width 3 and Height 3.
			puzzleRC = (PuzzleBoxSizes)PuzzleState.allPossibleBoxSizes[getCellWidthHeight];
			Rectangle blockRect = new Rectangle();
			blockRect.Width = (int)_cellSize * puzzleRC.Width;
			blockRect.Height = (int)_cellSize * puzzleRC.Height;

			int count;																	// index
			count = 0;
			int index = 0, box = 0;
			// paint blocks
			SolidBrush brushBlock1 = new SolidBrush(Preferences.BlockColor1);
			SolidBrush brushBlock2 = new SolidBrush(Preferences.BlockColor2);
			// Walks the boxes left to right, top to bottom. For 9x9 with 3x3 boxes, index runs 0,
			// 3, 6, 9…, giving column offsets 0, 3, 6 and row offsets 0, 3, 6 cells. The colour
			// index alternates per box.
			for ( int i = 0; i < puzzleRC.Height * puzzleRC.Width; ++i ) 
			{
				blockRect.X = _rectPuzzle.X + (int)_cellSize * (index % getCellWidthHeight);
				blockRect.Y = _rectPuzzle.Y + (int)_cellSize * (index / getCellWidthHeight) * puzzleRC.Height;

				SolidBrush brush;
				if ( count % 2 == 0 ) 
					brush = brushBlock1;
				else
					brush = brushBlock2;
				g.FillRectangle(brush, blockRect);
				++count; 
				// There are Height boxes across a box row, so this detects the end of a row of
				// boxes. With an even count, an extra step flips the parity so colours stay
				// checkerboarded. With 3 boxes the rows already go 1,2,1 / 2,1,2 / 1,2,1.
				if ( (i+1) % puzzleRC.Height == 0 )				// adjust color index by currentBoxWidth and currentBoxHeight
				{
					if ( puzzleRC.Height % 2 == 0 )
						++count;
				}

				index+= puzzleRC.Width;
			}
			if ( brushBlock2 != null )
				brushBlock2.Dispose();
			if ( brushBlock1 != null )
				brushBlock1.Dispose();
			
			/* 1. show row/column crosses and cell focused on by mouse */
			if ( MouseInsidePuzzle(_ptInPuzzle) && all )
			{
				// The row and column cross is left out while the dialer is open, so it doesn't
				// compete with the pad.
				if ( Preferences.ShowCrossUnits == true )
				{
					if ( _dialerHelper == null || _dialerHelper.DialerOn == false ) 
					{
						SolidBrush brush = new SolidBrush(Preferences.UnitHighlightColor);
						Rectangle rect = PaintHelper.GetRowRectangleOnPos(_rectPuzzle, _cellSize, _ptInPuzzle);
						g.FillRectangle(brush, rect);
						rect = PaintHelper.GetColumnRectangleOnPos(_rectPuzzle, _cellSize, _ptInPuzzle);
						g.FillRectangle(brush, rect);
						if ( brush != null )
							brush.Dispose();
					}
				}
				if ( Preferences.ShowCellOnMouseMove == true )
				{
					if ( _dialerHelper == null || _dialerHelper.DialerOn == false ) 
					{
						SolidBrush brush = new SolidBrush(Preferences.SelectedGridColor);
						Rectangle rect =  PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, _ptInPuzzle);
						g.FillRectangle(brush, rect);
						if ( brush != null )
							brush.Dispose();
					}
				}
			}
			/* 2. check and show conflicted numbers */
			PuzzleState puzzle = this._currentPuzzle;
			// The fields are copied once so that the whole paint pass uses consistent references.
			FastBitArray[] possibleCandidates = this._possibleCandidates;
			bool finished = Finished;
			// Filters and technique hints appear only in play mode with a puzzle loaded.
			if ( puzzle != null && Preferences.CreateMode == CreateMode.PuzzlePlayMode ) 
			{
				/* 2. Display the value and candidate filtering that the user has requested. */
				DrawFiltering(g);

				switch ( Preferences.Mode )
				{
					case SolvingMode.CandidatesMode:
					{
						// Draws the current candidates-mode hint in this order: affected units,
						// related units, affected cells, then the technique's own cells on top.
						if ( MessageActionAnalyzer.CLogicAction != null && MessageActionAnalyzer.CLogicAction.IsEmpty == false )
						{
							CandidatesLogicAction action = MessageActionAnalyzer.CLogicAction;
							if ( action.AffectedUnits.Count > 0 )
							{
								for ( index = 0; index < action.AffectedUnits.Count; ++index ) 
								{
									UnitNumberPair unPair = (UnitNumberPair)action.AffectedUnits[index];
									DrawPuzzleUnit(g, unPair, true);
								}
							}
							if ( action.RelatedUnits.Count > 0 )
							{
							    for ( index = 0; index < action.RelatedUnits.Count; ++index ) 
								{
									UnitNumberPair unPair = (UnitNumberPair)action.RelatedUnits[index];
									DrawPuzzleUnit(g, unPair, false);
								}
							}
							if ( action.AffectedCells != null )
							{
								SolidBrush brush = new SolidBrush(Preferences.AffectedCellsColor);
								for ( index = 0; index < action.AffectedCells.Count; ++index ) 
								{
									// Cell positions are read through their text form and parsed
									// to int.
									Rectangle rect =  PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, (uint)int.Parse(action.AffectedCells[index].ToString()));
									g.FillRectangle(brush, rect);
								}
								if ( brush != null )
									brush.Dispose();
							}
							if ( action.Cells != null )
							{
								SolidBrush brush = new SolidBrush(Preferences.CellOfTechniqueColor);
								for ( index = 0; index < action.Cells.Count; ++index ) 
								{
									Rectangle rect =  PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, (uint)(int)action.Cells[index]);
									g.FillRectangle(brush, rect);
								}
								if ( brush != null )
									brush.Dispose();
							}
						}
					}
					break;
					case SolvingMode.VerificationMode:
					{
						// Draws the current verification-mode hint. A plain hint with no related
						// actions highlights the target cell's box, row and column. A hint with
						// related actions highlights the rows and columns of the first and last
						// affected cells instead.
						if ( MessageActionAnalyzer.DLogicAction != null && MessageActionAnalyzer.DLogicAction.IsEmpty == false )
						{
							DirectLogicAction action = MessageActionAnalyzer.DLogicAction;
							List<uint> allPos = null;

							if ( action.AffectedCells != null ) 
							{
								if ( action.RelatedActionsList == null )
								{
									UnitNumberPair unPair = new UnitNumberPair();
									unPair.puzzleUnit = PuzzleUnit.Box;
									unPair.unitNumber = puzzle.GetBoxNumber(action.Position);
									DrawPuzzleUnit(g, unPair, true);
									unPair.puzzleUnit = PuzzleUnit.Row;
									unPair.unitNumber = (int)puzzle.GetRow(action.Position);
									DrawPuzzleUnit(g, unPair, true);
									unPair.puzzleUnit = PuzzleUnit.Column;
									unPair.unitNumber = (int)puzzle.GetColumn(action.Position);
									DrawPuzzleUnit(g, unPair, true);
								}
								SolidBrush brushAffect = new SolidBrush(Preferences.DirectAffectedCellsColor);
								if ( action.RelatedActionsList != null )
								{
									for ( index = 0; index < action.AffectedCells.Count; ++index )
									{
										// The affected positions are collected so the first and
										// last can be addressed, and so they can be reused for the
										// "n?" marks below.
										int pos = int.Parse(action.AffectedCells[index].ToString());
										if ( allPos == null ) 
											allPos = new List<uint>();
										allPos.Add((uint)pos);
									}
									UnitNumberPair unPair = new UnitNumberPair();
									unPair.puzzleUnit = PuzzleUnit.Row;
									unPair.unitNumber = (int)puzzle.GetRow(allPos[0]);
									DrawPuzzleUnit(g, unPair, true);
									unPair.puzzleUnit = PuzzleUnit.Column;
									unPair.unitNumber = (int)puzzle.GetColumn(allPos[0]);
									DrawPuzzleUnit(g, unPair, true);
									unPair.puzzleUnit = PuzzleUnit.Row;
									unPair.unitNumber = (int)puzzle.GetRow(allPos[allPos.Count-1]);
									DrawPuzzleUnit(g, unPair, true);
									unPair.puzzleUnit = PuzzleUnit.Column;
									unPair.unitNumber = (int)puzzle.GetColumn(allPos[allPos.Count-1]);
									DrawPuzzleUnit(g, unPair, true);
									for ( index = 0; index < action.AffectedCells.Count; ++index )
									{
										Rectangle rect;
										rect =  PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, allPos[index]);
										g.FillRectangle(brushAffect, rect);
									}
								}
								else
								{
									for ( index = 0; index < action.AffectedCells.Count; ++index )
									{
										Rectangle rect;
										rect = PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, (uint)int.Parse(action.AffectedCells[index].ToString()));
										g.FillRectangle(brushAffect, rect);
									}
								}
								if ( brushAffect != null )
									brushAffect.Dispose();
							}
							// Each related action's unit is highlighted first. Then its
							// eliminating cells: several such cells with no affected cells tint
							// their whole box, while a single cell, or any hint with affected
							// cells, tints each cell.
							if ( action.RelatedActionsList != null && action.RelatedActionsList.Count != 0 ) 
							{
								for ( index = 0; index < action.RelatedActionsList.Count; ++index )
								{
									RelatedActions ra = action.RelatedActionsList[index];
									DrawPuzzleUnit(g, ra.UNPair, true);
								}
								for ( index = 0; index < action.RelatedActionsList.Count; ++index )
								{
									RelatedActions ra = action.RelatedActionsList[index];
									if ( ra.CellsKilling != null && ra.CellsKilling.Count != 0 )
									{
										// 3 or more cells in row/column/block => 2 cells => 1 cell.
										if ( ra.CellsKilling.Count > 1 && action.AffectedCells == null ) 
										{
											SolidBrush brushLine = new SolidBrush(Preferences.CellKillingLineColorBlock);
											Rectangle rect = PaintHelper.GetBlockRectangleOnBlockNumber(puzzle, _rectPuzzle, _cellSize, _currentPuzzle.GetBoxNumber(ra.CellsKilling[0]));
											g.FillRectangle(brushLine, rect);
											if ( brushLine != null )
												brushLine.Dispose();
										}
										if ( ra.CellsKilling.Count == 1 ||  action.AffectedCells != null )  
										{
											SolidBrush brushKilling = new SolidBrush(Preferences.CellKillingColor);
											for ( int killingIndex = 0; killingIndex < ra.CellsKilling.Count; ++killingIndex ) 
											{
												Rectangle rect =  PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, ra.CellsKilling[killingIndex]);
												g.FillRectangle(brushKilling, rect);
											}
											if ( brushKilling != null )
												brushKilling.Dispose();
										}
									}
								}
                                // Without affected cells, related units are highlighted again and
                                // multi-cell eliminations get "value?" marks. Otherwise the
                                // collected affected positions get them.
                                if (action.AffectedCells == null)
                                {
                                    if ( action.RelatedUnits != null && action.RelatedUnits.Count != 0 ) 
									{
										for ( index = 0; index < action.RelatedUnits.Count; ++index ) 
										{
											UnitNumberPair unPair = (UnitNumberPair)action.RelatedUnits[index];
											DrawPuzzleUnit(g, unPair, true);
										}
									}
									for ( index = 0; index < action.RelatedActionsList.Count; ++index )
									{
										RelatedActions ra = action.RelatedActionsList[index];
										if ( ra.CellsKilling != null && ra.CellsKilling.Count != 0 && ra.CellsKilling.Count > 1 ) 
										{
											DrawBlurryString(g, action.Value, ra.CellsKilling);
										}
									}
								}
								else 
								{
									if ( allPos != null )
									{
										DrawBlurryString(g, action.Value, allPos);
									}
								}
							}
							// The technique's own unit is drawn as a non-affected unit.
							DrawPuzzleUnit(g, action.UNPair, false);
							if ( action.RelatedActionsList != null && action.RelatedActionsList.Count != 0 ) 
							{
								for ( index = 0; index < action.RelatedActionsList.Count; ++index )
								{
									RelatedActions ra = action.RelatedActionsList[index];
									// Cells ruled out by a related action are crossed with a 3 px
									// pen through DrawCellKilled.
									if ( ra.CellsKilled != null && ra.CellsKilled.Count != 0 ) 
									{
										Pen penLine = new Pen(Preferences.CellKilledColor, 3);
										for (int killingIndex = 0; killingIndex < ra.CellsKilled.Count; ++killingIndex) 
										{
											DrawCellKilled(g, penLine, ra.CellsKilled[killingIndex]);
										}
										if ( penLine != null )
											penLine.Dispose();
									}
								}
							}
							// The target cell is filled last among the hints, so it stays visible
							// on top of every unit tint.
							SolidBrush brushPosition = new SolidBrush(Preferences.CellOfTechniqueColor);
							Rectangle rectPosition =  PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, action.Position);
							g.FillRectangle(brushPosition, rectPosition);
							if ( brushPosition != null )
								brushPosition.Dispose();
							if ( allPos != null )
								allPos = null;
						}
					}
					break;
				}
			}

			/* 3. draw frame */
            using ( Pen framePen = new Pen(Preferences.FrameColor, 2) )
                g.DrawRectangle(framePen, _rectPuzzle);				// draw frame
            // index and count are reused as the x and y of the next interior grid line, starting
            // one cell in from the frame.
            index = _rectPuzzle.X + (int)_cellSize;
            count = _rectPuzzle.Y + (int)_cellSize;

			int maxWidth = _rectPuzzle.X + (_rectPuzzle.Width);
			int maxHeight = _rectPuzzle.Y + (_rectPuzzle.Height);

			Pen blackFameLinePen = new Pen(Preferences.FrameColor,1);
			int lines = getCellWidthHeight-1;
			// Guards the do-while, which would otherwise run at least once. For a side of N it
			// draws N-1 horizontal and N-1 vertical lines, for example 8 of each for 9x9.
			if ( lines > 0 ) 
			{
				uint i = (uint)lines;
				do 
				{
					g.DrawLine(blackFameLinePen, _rectPuzzle.X, count, maxWidth, count);
					g.DrawLine(blackFameLinePen, index, _rectPuzzle.Y, index, (maxHeight));
					uint w = _cellSize;
					index += (int)w;
					count += (int)w;
					i--;
				} while (i > 0);
			}
			if ( blackFameLinePen != null )
				blackFameLinePen.Dispose();

			// One centred format serves the indices, digits and candidates below.
			StringFormat fmt = new StringFormat();												// initial string format
			fmt.Alignment = StringAlignment.Center;
			fmt.LineAlignment = StringAlignment.Center;

			/* 4. draw column and row indices */
            if ( Preferences.ShowColumnRowIndices == true )									// draw indices
            {
				// Column numbers 1..N sit in a cell-sized box above the frame. Row letters from
				// 'A' (character code 65) sit to its left, one cell outside _rectPuzzle.
				SolidBrush brushIndex = new SolidBrush(Preferences.IndexColor);				// index color
				Rectangle rect = new Rectangle();
				rect.X = _rectPuzzle.X;
				rect.Y = _rectPuzzle.Y - (int)_cellSize;
				rect.Width = (int)_cellSize;
				rect.Height = (int)_cellSize;
				for ( int i = 1; i <= getCellWidthHeight; ++i )
				{
					RectangleF rectNumber = (RectangleF)rect;
					g.DrawString(i.ToString(), this._fontIndices, brushIndex, rectNumber, fmt);
					rect.X += (int)_cellSize;
				}
				rect.X = _rectPuzzle.X - (int)_cellSize;
				rect.Y = _rectPuzzle.Y;
				for ( int i = 0; i < getCellWidthHeight; ++i )
				{
					RectangleF rectCharacter = (RectangleF)rect;
					g.DrawString(((char)(i + 65)).ToString(), this._fontIndices, brushIndex, rectCharacter, fmt);
					rect.Y += (int)_cellSize;
				}
				if ( brushIndex != null )
					brushIndex.Dispose();
			}

			/* 5. draw digits, possible candidates and error cell if need */
			if ( puzzle != null )
			{
				// With digits hidden, only the first conflicting cell is tinted, in the branch
				// below.
				if ( Preferences.ShowDigits == true )
				{
					SolidBrush brushError = null, brushRecord;
					// User-entered digits use the pen colour, givens the initial colour, and the
					// error position the error colour.
					SolidBrush brushPencil = new SolidBrush(Preferences.PenColor);
					if ( Preferences.ShowErrorInput == true ) 
						brushError = new SolidBrush(Preferences.ErrorColor);
					brushRecord = new SolidBrush(Preferences.InitialColor);

					for ( count = 0; count < puzzle.CellNumber;  ++count )
					{
						if ( puzzle[count].HasValue == true )
						{
							// paint digits
							SolidBrush tryColor;
							if ( _errorPosition == count && Preferences.ShowErrorInput == true ) 
								tryColor = brushError;	
							else
								tryColor = _originalPuzzle[count].HasValue == true ? brushRecord : brushPencil;
                            // While input is locked, conflicting digits are skipped on odd tick
                            // counts. Together with TimerEventProcessor this makes them blink:
                            // tick 1 hidden, tick 2 shown. A solved board has no conflicts left,
                            // so every digit draws.
                            if (_lock == true)
                            {
                                bool predict = false;
								for ( index = 0; index < _conflictList.Count; ++index ) 
								{
									if ( count == (int)_conflictList[index] ) 
									{
										predict = true;
										break;
									}
								}
                                if (predict == true)
                                {
									if ( _tickCounts % 2 != 0 )
										continue;		// quick error if done conflict
                                    RectangleF rect = (RectangleF)PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, (uint)count);
                                    g.DrawString(puzzle[count].Value.ToString(), this._fontPen, tryColor, rect, fmt);
                                }
								else
								{
                                    RectangleF rect = (RectangleF)PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, (uint)count);
                                    g.DrawString(puzzle[count].Value.ToString(), this._fontPen, tryColor, rect, fmt);
								}
                            }
                            else
                            {
                                RectangleF rect = (RectangleF)PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, (uint)count);
                                g.DrawString(puzzle[count].Value.ToString(), this._fontPen, tryColor, rect, fmt);
                            }
						}
					}
					if ( brushPencil != null )
						brushPencil.Dispose();
					if ( brushRecord != null )
						brushRecord.Dispose();

					// paint possible candidates
					SolidBrush candidateBrush = new SolidBrush(Preferences.PencilColor);
					SolidBrush brushDesign = null;
					int posx = -1, posz = -1;
					// In design mode the hovered candidate digit is redrawn in the error colour at
					// its sub-position, to show what a left click would place.
					if ( Preferences.CreateMode == CreateMode.DesignMode )
					{
						brushDesign = new SolidBrush(Preferences.ErrorColor);
						if ( _numberDesign > 0 )
						{
							posx = (int)PuzzleState.OnPointCalcPos(Preferences.PuzzleSize, _ptInPuzzle);
							posz = _numberDesign - 1;
						}
					}
					if ( possibleCandidates != null && finished == false ) 
					{
						for ( int i = 0; i < possibleCandidates.Length; i++ )
						{
							if ( puzzle[i].HasValue == false ) 
							{
								if ( possibleCandidates[i].CountSet != 0 )
								{
									// show possible candidates
									for ( index = 0; index < possibleCandidates[i].Length; ++index ) 
									{
										if ( possibleCandidates[i][index] == true ) 
										{
											RectangleF rect = (RectangleF)PaintHelper.GetPencilPositionInRectangle(PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, (uint)i), index+1);
											g.DrawString((index+1).ToString(), this._fontPencil, candidateBrush, rect, fmt);
										}
									}
								}
							}
						}
						if ( Preferences.CreateMode == CreateMode.DesignMode && posx != -1 && posz != -1 )
						{
							// showing pointing number in printing position
							if ( possibleCandidates[posx][posz] == true )
							{
								RectangleF rect = (RectangleF)PaintHelper.GetPencilPositionInRectangle(PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, (uint)posx), posz+1);
								g.DrawString((posz+1).ToString(), this._fontPencil, brushDesign, rect, fmt);
							}
						}
					}
					if ( brushDesign != null )
						brushDesign.Dispose();
					if ( candidateBrush != null )
						candidateBrush.Dispose();
					if ( brushError != null )
						brushError.Dispose();
				}
				else if ( Preferences.ShowErrorInput == true && _conflictList.Count != 0 )
				{
					// With digits hidden, the first conflicting cell is filled with the error
					// colour instead.
					SolidBrush brushError = new SolidBrush(Preferences.ErrorColor);
					int cm = (int)_conflictList[0];
					Rectangle rect =  PaintHelper.GetCellRectangleOnPos(_rectPuzzle, _cellSize, (uint)cm);
					g.FillRectangle(brushError, rect);
					if ( brushError != null )
						brushError.Dispose();
				}
			}

			if ( fmt != null ) 
				fmt.Dispose();

			/* 7. draw dialer */
			DialerHelper dialerHelper = _dialerHelper;
			// The dialer is painted last so it stays on top of the grid.
			if ( dialerHelper != null )
				dialerHelper.PaintDialer(g);
		}


		/// <summary>
		/// Managed cleanup runs only when disposing. The finally block makes sure base disposal
		/// happens even if releasing timers, fonts or the puzzle throws.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				try
				{
					dispose();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}
	}
}
