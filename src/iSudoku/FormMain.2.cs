/*
 * Holds the main window's game state: the current puzzle, its undo and redo history, the
 * elapsed-time and hint counters, the solver settings and the many menu, toolbar and button
 * controls. The constructor builds the controls, loads saved window information, fills in default
 * solver options if none were set, gives the puzzle to the board panel and runs one layout pass.
 * If any of these steps throws, the partly built form is disposed. ReleaseResources is the
 * matching teardown: it writes preferences first and then disposes the components, history stacks,
 * puzzle, message and button groups.
 */
namespace Syrobex.iSuDoKu
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Media;
	using System.Windows.Forms;
	using System.Threading;
	using System.Resources;
	
	using Syrobex.iSuDoKu;
	using Syrobex.iSuDoKu.ElementType;
	using Syrobex.iSuDoKu.Collections;
	using Syrobex.iSuDoKu.Controls;
	using Syrobex.iSuDoKu.Utilities;

	public partial class FormMain : System.Windows.Forms.Form
	{
		#region Variables

		#region Puzzle
		/// <summary>
		/// The puzzle currently being played, which the constructor hands to pnlSuDoKu as its
		/// OriginalPuzzle.
		/// </summary>
		private PuzzleState _puzzleState;
		private SuDoKuMessage _message;

		// stack of past game states for undoing
		private PuzzleStateStack _undoStack;
		private PuzzleStateStack _redoStack;
		#endregion

		/// <summary>
		/// Buttons kept in groups so they can be handled together; ReleaseResources disposes a
		/// group only if its object implements IDisposable.
		/// </summary>
		private ArrayList _controlButtons;
		private ArrayList _numberButtons;
		private ArrayList _inputButtons;
		private ArrayList _toolButtons;
		private ArrayList _hintButtons;

		// elapsed game time
		private uint _timerCount;

		// indictes that the form has already been activated
		private bool _activated;

		/// <summary>
		/// Stays null until the constructor's startup calls run; defaults are supplied only if none
		/// of them set it.
		/// </summary>
		private SolverOptions _solverOptions;

		private uint _hintCounts;

		// temporary variables
		private int curNumber;

		private StepInformation _stepInfo;

		// A flag to mark if any help has been applied, E.g. Undo/Hint/Solve
		private bool _helped;

		// A flag to mark if the puzzle has been modified from last solution.
		// It's used to indicate whether need to check and notify users that the puzzle has obtained an invalid modification
		private bool _modified;

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip1;
		private Syrobex.iSuDoKu.Controls.SuDoKuPanel pnlSuDoKu;
		private Syrobex.iSuDoKu.Controls.ScalePanel pnlAssist;
		private ToolStripMenuItem puzzleToolStripMenuItem;
		private ToolStripMenuItem newToolStripMenuItem;
		private ToolStripMenuItem openToolStripMenuItem;
		private ToolStripMenuItem saveToolStripMenuItem;
		private ToolStripMenuItem setDifficultyToolStripMenuItem;
		private ToolStripMenuItem veryEasyToolStripMenuItem;
		private ToolStripMenuItem easyToolStripMenuItem;
		private ToolStripMenuItem normalToolStripMenuItem;
		private ToolStripMenuItem hardToolStripMenuItem;
		private ToolStripMenuItem veryHardToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem3;
		private ToolStripSeparator toolStripMenuItem2;
		private ToolStripMenuItem restartPuzzleToolStripMenuItem;
		private ToolStripMenuItem toolsStripMenuItem;
		private ToolStripSeparator toolStripMenuItem5;
		private ToolStripMenuItem exitToolStripMenuItem;
		private System.ComponentModel.IContainer components;
		private ToolStripMenuItem solvePuzzleStripMenuItem;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btn1;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btn2;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btn3;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btn4;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btn5;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btn6;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btn7;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btn8;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btn9;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btn0;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btnPencil;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton btnPen;
		private ToolStripButton toolbtnNew;
		private ToolStripButton toolbtnLoad;
		private ToolStripButton toolbtnSave;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripDropDownButton toolDDBtnDifficulty;
		private ToolStripMenuItem veryEasyToolStripMenuItem1;
		private ToolStripMenuItem easyToolStripMenuItem1;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton toolbtnOptions;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripButton toolbtnHelp;
		private ToolStripMenuItem mediumToolStripMenuItem1;
		private ToolStripMenuItem hardToolStripMenuItem1;
		private ToolStripMenuItem veryHardToolStripMenuItem1;
		private System.Windows.Forms.Timer timerPuzzle;
		private System.Windows.Forms.Timer timerMessage;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripMenuItem optionsToolStripMenuItem;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripMenuItem helpTopicsToolStripMenuItem;
		private ToolStripMenuItem enterRegistrationCodeToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem4;
		private ToolStripMenuItem aboutToolStripMenuItem;
		private ToolStrip toolStrip1;
		private ToolStripMenuItem webSiteToolStripMenuItem;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton configButton;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton candidateButton;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton solveButton;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton hintButton;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton redoButton;
		private Syrobex.iSuDoKu.Controls.TextStatefulButton undoButton;
		private Syrobex.iSuDoKu.Controls.StatusPanel pnlHint;
		private System.Windows.Forms.ToolTip toolTip1;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem autoUpdateCandidatesToolStripMenuItem;
		private ToolStripMenuItem clearAllCandidatesRToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem7;
		private ToolStripMenuItem restartPuzzleToolStripMenuItem1;
		private ToolStripMenuItem solvePuzzleToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem8;
		private ToolStripMenuItem puzzleInfoToolStripMenuItem;
		private ToolStripButton toolbtnRestart;
		private ToolStripMenuItem languageToolStripMenuItem;
		private ToolStripMenuItem englishToolStripMenuItem;
		private ToolStripMenuItem simplifiedChineseToolStripMenuItem;
		private ToolStripMenuItem traditionalChineseToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem6;
		private ToolStripMenuItem inputToolStripMenuItem;
		private ToolStripMenuItem useRButtonToInputCandidatesToolStripMenuItem;
		private ToolStripMenuItem allowKeyboardInputToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem10;
		private ToolStripMenuItem useDialerPadToolStripMenuItem;
		private ToolStripMenuItem noAnimationToolStripMenuItem;
		private ToolStripMenuItem fadeEffectToolStripMenuItem;
		private ToolStripMenuItem radiateToolStripMenuItem;
		private ToolStripMenuItem spinToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem9;
		private ToolStripMenuItem allowMultiNumberInputToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem11;
		private ToolStripSeparator toolStripMenuItem12;
		private ToolStripMenuItem doNotUseDialerPadToolStripMenuItem;
		private ToolStripMenuItem filterOnValueToolStripMenuItem;
		private ToolStripMenuItem filterOnCandidatesToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem13;
		private ToolStripMenuItem propertiesToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem15;
		private ToolStripMenuItem autoupdateCandidatesToolStripMenuItem1;
		private ToolStripMenuItem clearAllCandidatesToolStripMenuItem;
		private ToolStripMenuItem highlightAllValuesToolStripMenuItem;
		private ToolStripMenuItem highlightAllCandidatesToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem14;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ToolStripMenuItem copyAsImageToolStripMenuItem;
		private ToolStripMenuItem pasteToolStripMenuItem;
		private ToolStripMenuItem savePuzzleAsImageToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem16;
		private ToolStripMenuItem designPuzzleToolStripMenuItem;
		private ToolStripSeparator toolStripMenuItem17;
		private TextStatefulButton btnOK;
		private TextStatefulButton btnCancel;
		private OptionsDialog optionsDialog;

		/// <summary>
		/// Statements run in a fixed order: controls must exist before window information and
		/// control setup, and the solver options and puzzle must be in place before the layout and
		/// title updates.
		/// </summary>
		public FormMain()
		{
			// Set to true only after the last startup statement, so the finally block can tell
			// whether construction finished.
			bool initialized = false;

			// There is no catch, so an exception still reaches the caller after the finally block
			// disposes the form.
			try
			{
				InitializeComponent();

				OnOpenLoadWindowInfo();

				InitializeControls();

				// Builds defaults only when the earlier calls left the options null, so values set
				// there are kept.
				if( this._solverOptions == null )
				{
					this._solverOptions = new SolverOptions();
					// The solver stops once it has found a single solution.
					this._solverOptions.MaximumSolutionsToFind  = new SuDoKuInt( 1 );
					this._solverOptions.CandidatesTechniques    = Solver.AllAvailableCandidatesTechniques;
					// With brute force off, the solver is limited to the candidate techniques
					// listed in AllAvailableCandidatesTechniques.
					this._solverOptions.AllowBruteForce         = false;
					this._solverOptions.SaveMessages            = true;
				}

				// Gives the board the current puzzle state and asks for a repaint so the board
				// shows it.
				this.pnlSuDoKu.OriginalPuzzle = this._puzzleState;
				this.pnlSuDoKu.Invalidate();

				// Double buffering draws the form off screen first, which cuts flicker during the
				// frequent repaints.
				this.DoubleBuffered = true;

				// Calls the resize handler directly, with empty event arguments, so the layout is
				// worked out once for the starting window size.
				FormMain_Resize( this, System.EventArgs.Empty );

				// Passing null to SetTitleText sets the title with no puzzle-specific text, and
				// the hint panel starts in the EmptyPuzzle state.
				SetTitleText( null );
				this.UpdateHintPanelText( HintType.EmptyPuzzle );
				
				// Starts the number at 1 rather than at the field's default of 0.
				curNumber = 1;

				InitializeStepInfo();
				
				// A flag to mark if any help has been applied, E.g. Undo/Hint/Solve
				_helped = false;
				
				// A flag to mark if the puzzle has been modified from last solution.
				// It's used to indicate whether need to check and notify users that the puzzle has obtained an invalid modification
				_modified = false;

				// Reached only if no statement above threw.
				initialized = true;
			}
			finally
			{
				// Construction failed partway, so the resources already created are released
				// before the exception moves on.
				if( ! initialized )
				{
					// Calls the base Form's Dispose(true) directly, skipping any override in this
					// class.
					base.Dispose( true );
				}
			}
		}

		#region Basic
		/// <summary>
		/// Teardown counterpart to the constructor. Each step checks its field for null first, so
		/// it also works on a form whose fields were only partly set.
		/// </summary>
		private void ReleaseResources()
		{
			// Preferences are saved before anything is disposed, while the form's state can still
			// be read.
			Syrobex.iSuDoKu.Utilities.RegistryHelper.WritePreferences();

			if( ( object )this.components != null )
			{
				this.components.Dispose( );
			}

			// A history stack is emptied first and then disposed, but only when the stack type
			// implements IDisposable.
			if( ( this._undoStack != null ) )
			{
				this._undoStack.Clear();

				if( ( this._undoStack is System.IDisposable ) )
					( this._undoStack as System.IDisposable ).Dispose();
			}

			if( ( this._redoStack != null ) )
			{
				this._redoStack.Clear();

				if( ( this._redoStack is System.IDisposable ) )
					( this._redoStack as System.IDisposable ).Dispose();
			}

			// The puzzle state is cast to IDisposable and disposed without a type check.
			if( this._puzzleState != null )
			{
				( this._puzzleState as System.IDisposable ).Dispose( );
				// Setting the field to null means a second call skips this block.
				this._puzzleState = null;
			}

			if( this._message != null )
			{
				(this._message as System.IDisposable ).Dispose();
			}

			// The button groups are disposed as objects only when their type implements
			// IDisposable; the buttons inside them are not visited one by one here.
			if( this._controlButtons != null )
			{
				if( ( this._controlButtons is System.IDisposable ) )
					( this._controlButtons as System.IDisposable ).Dispose();
			}

			if( this._numberButtons != null )
			{
				if( ( this._numberButtons is System.IDisposable ) )
					( this._numberButtons as System.IDisposable ).Dispose();
			}

			if( this._inputButtons != null )
			{
				if( ( this._inputButtons is System.IDisposable ) )
					( this._inputButtons as System.IDisposable ).Dispose();
			}

			if( this._hintButtons != null )
			{
				if( ( this._hintButtons is System.IDisposable ) )
					( this._hintButtons as System.IDisposable ).Dispose();
			}

			if( this._toolButtons != null )
			{
				if( ( this._toolButtons is System.IDisposable ) )
					( this._toolButtons as System.IDisposable ).Dispose();
			}
		}
		#endregion
	}
}
