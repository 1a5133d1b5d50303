/*
 * Keeps the application's user settings in static fields behind static properties of one sealed
 * class, so any code can read or change them without an instance. The static constructor sets
 * defaults through ApplyDefaultParameters and then calls RegistryHelper.ReadPreferences. The
 * ApplyDefault… methods reset single groups of settings, such as the puzzle, colors, display,
 * messages or file and copy options. The nested CurrentHintOption struct combines a click count
 * with the HintOptions mode to decide which of three hint parts (highlight, technique, solution)
 * are switched on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku
{
	/// <summary>
	/// All members are static, so the first use of any of them triggers the static constructor.
	/// That one run sets the defaults and then reads the registry before the caller gets a value.
	/// </summary>
	public sealed class Preferences
	{
		#region CurrentHintOption

		/// <summary>
		/// A mutable struct. Calling its methods through the static field Preferences.CurHintOption
		/// changes that field in place. Calling them on a local copy leaves the shared state
		/// unchanged.
		/// </summary>
		public struct CurrentHintOption
		{
			public bool Highlight;
			public bool Technique;
			public bool Solution;
			/// <summary>
			/// Stays at 0 after a reset. AddClickCount cycles it through 1..3 for Option1 and 1..2
			/// for Option2 and Option3. It is not advanced for Option4.
			/// </summary>
			public int ClickCount;
			/// <summary>
			/// Clears the three flags first so every field is assigned, then derives them from
			/// clickCount and the current hint mode.
			/// </summary>
			public CurrentHintOption(int clickCount)
			{
				this.Highlight = false;
				this.Technique = false;
				this.Solution = false;
				this.ClickCount = clickCount;
				OnClickCountCalcBooleans();
			}
			/// <summary>
			/// A count of 0 matches no "1" or "2" branch, so after a reset every mode ends up
			/// showing only the solution.
			/// </summary>
			public void ResetClickCount()
			{
				this.ClickCount = 0;
				OnClickCountCalcBooleans();
			}
			/// <summary>
			/// Moves to the last step of the cycle for the current mode, which always turns on
			/// Solution alone. For an enum value not listed here the count stays unchanged.
			/// </summary>
			public void SetMaxClickCount()
			{
				switch (Preferences.HintOptions)
				{
					case HintOptions.Option1_1H2T3S: this.ClickCount = 3; break;
					case HintOptions.Option2_1HT2S: this.ClickCount = 2; break;
					case HintOptions.Option3_1H2S: this.ClickCount = 2; break;
					case HintOptions.Option4_1S: this.ClickCount = 1; break;
				}
				OnClickCountCalcBooleans();
			}
			/// <summary>
			/// Worked trace for Option1: count 0→1 turns on highlight, →2 technique, →3 solution,
			/// then →4 wraps back to 1. Option4 has no case, so its count stays the same and
			/// recalculation still gives Solution.
			/// </summary>
			public void AddClickCount()
			{
				switch (Preferences.HintOptions)
				{
					case HintOptions.Option1_1H2T3S: this.ClickCount++; if (this.ClickCount > 3) this.ClickCount = 1; break;
					case HintOptions.Option2_1HT2S: this.ClickCount++; if (this.ClickCount > 2) this.ClickCount = 1; break;
					case HintOptions.Option3_1H2S: this.ClickCount++; if (this.ClickCount > 2) this.ClickCount = 1; break;
				}
				OnClickCountCalcBooleans();
			}
			/// <summary>
			/// Reads the _hintOptions field directly, which is the same storage as the HintOptions
			/// property. If the mode is none of the four cases, the flags keep their previous
			/// values.
			/// </summary>
			public void OnClickCountCalcBooleans()
			{
				switch (Preferences._hintOptions)
				{
					case HintOptions.Option1_1H2T3S:
						switch (this.ClickCount)
						{
							case 1: Highlight = true; Technique = false; Solution = false; break;
							case 2: Highlight = false; Technique = true; Solution = false; break;
							// Covers 3 and also 0 or any other count, so an unset or out-of-range
							// count still shows the solution.
							default: Highlight = false; Technique = false; Solution = true; break;
						}
						break;
					case HintOptions.Option2_1HT2S:
						// In Option2 the first click shows highlight and technique together. Every
						// other count shows the solution.
						if (this.ClickCount == 1) { Highlight = true; Technique = true; Solution = false; }
						else { Highlight = false; Technique = false; Solution = true; }
						break;
					case HintOptions.Option3_1H2S:
						if (this.ClickCount == 1) { Highlight = true; Technique = false; Solution = false; }
						else { Highlight = false; Technique = false; Solution = true; }
						break;
					case HintOptions.Option4_1S:
						Highlight = false; Technique = false; Solution = true;
						break;
				}
			}
		}

		#endregion // CurrentHintOption

		#region Variables

		/// <summary>
		/// ApplyDefaultParameters does not set this field. Within this class only
		/// ApplyRegistrationParameters and the RegistrationStatus setter assign it.
		/// </summary>
		private static RegistrationStatus _registrationStatus;

		private static uint _puzzleSize;
		private static PuzzleDifficulty _puzzleDifficulty;

		/// <summary>
		/// Defaults to 0×0 at position 0,0 (see ApplyDefaultPuzzleParameters). How a zero size is
		/// treated is left to the code that reads it.
		/// </summary>
		private static Size _windowSize = new Size();
		private static Point _windowPos = new Point();
		private static FormWindowState _windowState;

		private static DialerType _dialerType;
		private static DialerAnimationType _dialerAnimationType;
		private static bool _useDialerAnimation;
		private static int _dialerOpacity;
		private static bool _rightButtonForPencil;
		private static bool _allowMultiInputDialer;
		private static InputMode _inputMode;
		private static bool _allowKeyboardInput;
		private static int _optionsTabIndex;

		private static bool _showTooltips;

		private static string _loadSaveDirectory;
		private static string _imageSaveDirectory;

		private static bool _valueFilter;
		private static bool _candidatesFilter;

		private static uint _maxUndoSteps;

		private static SolvingMode _mode;
		private static CreateMode _createMode;

		private static bool _autoUpdateCandidates;
		private static bool _directMethodClear;
		private static bool _candidatesMethodShow;

		private static HintOptions _hintOptions;
		public static CurrentHintOption CurHintOption = new CurrentHintOption();
		/// <summary>
		/// A public field that is also exposed through HighlightUnitOnShowTech. Writing either one
		/// changes the same value.
		/// </summary>
		public static bool _highlightUnitOnShowTech = true;

		private static PuzzleFormat _fileSaveFormat;
		private static bool _fileSaveOrigPuzzleOnly;
		private static bool _fileSaveImageWithIndices;
		private static PuzzleFormat _copyFormat;
		private static bool _copyOrigPuzzleOnly;
		private static bool _copyImageWithIndices;
		private static bool _synchronizeCopyWithFileSettings;

		// Colors
		private static Color _clrFrame = new Color();
		private static Color _clrInitial = new Color();
		private static Color _clrPen = new Color();
		private static Color _clrPencil = new Color();
		private static Color _clrIndex = new Color();
		private static Color _clrError = new Color();

		private static Color _clrUnitHighlight = new Color();
		private static Color _clrSelGrid = new Color();
		private static Color _clrBlock1 = new Color();
		private static Color _clrBlock2 = new Color();
		private static Color _clrFilter = new Color();

		private static Color _clrCellOfTechnique = new Color();
		private static Color _clrUnitOfTechnique = new Color();

		private static Color _clrRelatedRow = new Color();
		private static Color _clrRelatedColumn = new Color();
		private static Color _clrRelatedBlock = new Color();
		private static Color _clrAffectedCells = new Color();

		private static Color _clrCellKilling = new Color();
		private static Color _clrCellKilled = new Color();
		private static Color _clrBlurryCellKilling = new Color();
		private static Color _clrCellKillingLineRow = new Color();
		private static Color _clrCellKillingLineColumn = new Color();
		private static Color _clrCellKillingLineBox = new Color();

		private static Color _clrDirectAffectedCells = new Color();

		private static Color _clrDialerColor1 = new Color();
		private static Color _clrDialerColor2 = new Color();
		private static Color _clrDialerColor3 = new Color();
		private static Color _clrDialerColor4 = new Color();
		private static Color _clrDialerShadow = new Color();
		private static Color _clrDialerText1 = new Color();
		private static Color _clrDialerText2 = new Color();

		// Display
		private static bool _showCellOnMouseMove;
		private static bool _showCrossUnits;
		private static bool _showColumnRowIndices;
		private static bool _showErrorInput;
		private static bool _showDigits;

		// Language
		private static LanguageName _language;

		// Messages
		private static bool _msgSolveAll;
		private static bool _msgClearAllCandidates;
		private static bool _msgExit;

		#endregion // Variables

		/// <summary>
		/// Runs once, before the first use of any static member. Defaults come first so that
		/// whatever ReadPreferences assigns stays in place. Reversing the two calls would let the
		/// defaults overwrite those values.
		/// </summary>
		static Preferences()
		{
			ApplyDefaultParameters();
			RegistryHelper.ReadPreferences();
		}

		/// <summary>
		/// Resets every group except the registration status. The inline undo, method and message
		/// assignments use the same values as ApplyDefaultUndoRedoParameters,
		/// ApplyDefaultMethodParameters and ApplyDefaultMessageParameters.
		/// </summary>
		public static void ApplyDefaultParameters()
		{
			ApplyDefaultPuzzleParameters();
			_maxUndoSteps = 100;
			ApplyDefaultColorScheme();
			ApplyDefaultDisplayParameters();
			_language = LanguageName.Unknown;
			_autoUpdateCandidates = false;
			_directMethodClear = true;
			_candidatesMethodShow = true;
			_msgSolveAll = true;
			_msgClearAllCandidates = true;
			_msgExit = true;
			ApplyDefaultFileAndCopyParameters();
		}

		/// <summary>
		/// Resets only the language. Unknown is also the value ApplyDefaultParameters uses.
		/// </summary>
		public static void ApplyDefaultLanguageParameters()
		{
			_language = LanguageName.Unknown;
		}

		/// <summary>
		/// Marks the status as Trial. Neither ApplyDefaultParameters nor the static constructor
		/// calls this.
		/// </summary>
		public static void ApplyRegistrationParameters()
		{
			_registrationStatus = RegistrationStatus.Trial;
		}

		/// <summary>
		/// Besides the puzzle settings, this resets window geometry, dialer and input behaviour,
		/// filters, the hint state and both default directories.
		/// </summary>
		public static void ApplyDefaultPuzzleParameters()
		{
			_puzzleSize = 9;
			_puzzleDifficulty = PuzzleDifficulty.Medium;
			_mode = SolvingMode.DirectMode;
			_createMode = CreateMode.NormalMode;
			_windowSize = new Size(0, 0);
			_windowPos = new Point(0, 0);
			_windowState = FormWindowState.Normal;
			_useDialerAnimation = true;
			_dialerType = DialerType.Round;
			_dialerAnimationType = DialerAnimationType.Spiral;
			// Stored as a plain int. The property accepts any value without range checks.
			_dialerOpacity = 80;
			_rightButtonForPencil = true;
			_allowMultiInputDialer = true;
			_inputMode = InputMode.PenMode;
			_allowKeyboardInput = true;
			_optionsTabIndex = 0;
			_valueFilter = true;
			_candidatesFilter = false;
			_showTooltips = true;
			// The mode must be assigned before OnClickCountCalcBooleans, because that method reads
			// _hintOptions. With Option4 and count 0 the result is Solution true and the other two
			// flags false.
			_hintOptions = HintOptions.Option4_1S;
			CurHintOption.ClickCount = 0;
			CurHintOption.OnClickCountCalcBooleans();
			_highlightUnitOnShowTech = true;
			try
			{
				// Takes the root of the working directory. For example, a working directory of
				// D:\Games\iSudoku gives D:\.
				_loadSaveDirectory = System.IO.Directory.GetDirectoryRoot(System.IO.Directory.GetCurrentDirectory());
			}
			catch (Exception)
			{
				// If the lookup throws for any reason, the setting falls back to a fixed drive
				// root so it is never left unassigned.
				_loadSaveDirectory = "C:\\";
			}
			try
			{
				// Worked out separately from _loadSaveDirectory, so each setting can fall back to
				// C:\ on its own.
				_imageSaveDirectory = System.IO.Directory.GetDirectoryRoot(System.IO.Directory.GetCurrentDirectory());
			}
			catch (Exception)
			{
				_imageSaveDirectory = "C:\\";
			}
		}

		/// <summary>
		/// Resets only the three candidate/method flags, to the same values ApplyDefaultParameters
		/// uses.
		/// </summary>
		public static void ApplyDefaultMethodParameters()
		{
			_autoUpdateCandidates = false;
			_directMethodClear = true;
			_candidatesMethodShow = true;
		}

		/// <summary>
		/// Resets only the undo limit, to the same 100 steps ApplyDefaultParameters uses.
		/// </summary>
		public static void ApplyDefaultUndoRedoParameters()
		{
			_maxUndoSteps = 100;
		}

		/// <summary>
		/// Color assignments only. Nothing is redrawn here; the code that reads the properties
		/// decides when new colors appear.
		/// </summary>
		public static void ApplyDefaultColorScheme()
		{
			_clrFrame = Color.FromArgb(96, 96, 96);
			_clrInitial = Color.Black;
			_clrPen = Color.Blue;
			_clrPencil = Color.FromArgb(96, 96, 96);
			// FromArgb(alpha, baseColor) keeps green's RGB and sets alpha to 128, so index text is
			// drawn about half transparent.
			_clrIndex = Color.FromArgb(128, Color.Green);
			_clrError = Color.Red;

			_clrUnitHighlight = Color.FromArgb(128, Color.Pink);

			_clrSelGrid = Color.Yellow;

			_clrBlock1 = Color.White;

			_clrBlock2 = Color.BlanchedAlmond;

			_clrFilter = Color.FromArgb(200, 200, 255);

			_clrCellOfTechnique = Color.OrangeRed;
			_clrUnitOfTechnique = Color.GreenYellow;

			_clrRelatedRow = Color.LightPink;
			_clrRelatedColumn = Color.LightBlue;
			_clrRelatedBlock = Color.Yellow;
			_clrAffectedCells = Color.Violet;

			// Alpha 255 makes this light red fully opaque.
			_clrCellKilling = Color.FromArgb(255, 255, 128, 128);
			_clrCellKilled = Color.HotPink;
			_clrBlurryCellKilling = Color.Pink;
			_clrCellKillingLineRow = Color.LightPink;
			_clrCellKillingLineColumn = Color.LightBlue;
			_clrCellKillingLineBox = Color.Yellow;

			// Color is a struct, so this copies the current value. A later change to
			// CellKillingColor does not carry over to DirectAffectedCellsColor.
			_clrDirectAffectedCells = _clrCellKilling;

			_clrDialerColor1 = Color.LightPink;
			_clrDialerColor2 = Color.IndianRed;
			_clrDialerColor3 = Color.PeachPuff;
			_clrDialerColor4 = Color.DarkOrange;
			_clrDialerText1 = Color.Navy;
			_clrDialerText2 = Color.MidnightBlue;
			// Alpha 175 of 255 makes the light grey shadow partly transparent.
			_clrDialerShadow = Color.FromArgb(175, 200, 200, 200);
		}
		/// <summary>
		/// Returns color's RGB with the given alpha, e.g. (128, Color.Red) gives a half-transparent
		/// red. Color.FromArgb throws ArgumentException for an alpha outside 0–255.
		/// </summary>
		public static Color GetColorOnColor(int alpha, Color color)
		{
			return Color.FromArgb(alpha, color);
		}

		/// <summary>
		/// Turns on all five display options.
		/// </summary>
		public static void ApplyDefaultDisplayParameters()
		{
			_showCellOnMouseMove = true;
			_showCrossUnits = true;
			_showColumnRowIndices = true;
			_showErrorInput = true;
			_showDigits = true;
		}

		/// <summary>
		/// Turns on all three confirmation message flags.
		/// </summary>
		public static void ApplyDefaultMessageParameters()
		{
			_msgSolveAll = true;
			_msgClearAllCandidates = true;
			_msgExit = true;
		}

		/// <summary>
		/// File and copy output both start with the WithCandidates format and full puzzle content,
		/// and the synchronize flag starts true.
		/// </summary>
		public static void ApplyDefaultFileAndCopyParameters()
		{
			_fileSaveFormat = PuzzleFormat.WithCandidates;
			_fileSaveOrigPuzzleOnly = false;
			_fileSaveImageWithIndices = false;
			_copyFormat = PuzzleFormat.WithCandidates;
			_copyOrigPuzzleOnly = false;
			_copyImageWithIndices = false;
			_synchronizeCopyWithFileSettings = true;
		}

		#region Properties

		/// <summary>
		/// Every property below passes values straight through to its field, with no validation and
		/// no change notification. For example, PuzzleSize accepts any uint.
		/// </summary>
		public static RegistrationStatus RegistrationStatus
		{
			get { return _registrationStatus; }
			set { _registrationStatus = value; }
		}

		public static uint PuzzleSize
		{
			get { return _puzzleSize; }
			set { _puzzleSize = value; }
		}
		public static PuzzleDifficulty PuzzleDifficulty
		{
			get { return _puzzleDifficulty; }
			set { _puzzleDifficulty = value; }
		}

		public static Size WindowSize
		{
			set { _windowSize = value; }
			get { return _windowSize; }
		}
		public static Point WindowPos
		{
			set { _windowPos = value; }
			get { return _windowPos; }
		}
		public static FormWindowState WindowState
		{
			set { _windowState = value; }
			get { return _windowState; }
		}

		public static bool ShowTooltips
		{
			get { return _showTooltips; }
			set { _showTooltips = value; }
		}

		public static string LoadSaveDirectory
		{
			get { return _loadSaveDirectory; }
			set { _loadSaveDirectory = value; }
		}
		public static string ImageSaveDirectory
		{
			get { return _imageSaveDirectory; }
			set { _imageSaveDirectory = value; }
		}
	
		public static DialerType DialerType
		{
			get { return _dialerType; }
			set { _dialerType = value; }
		}
		public static bool UseDialerAnimation
		{
			get { return _useDialerAnimation; }
			set { _useDialerAnimation = value; }
		}
		public static DialerAnimationType DialerAnimationType
		{
			get { return _dialerAnimationType; }
			set { _dialerAnimationType = value; }
		}
		public static int DialerOpacity
		{
			get { return _dialerOpacity; }
			set { _dialerOpacity = value; }
		}
		public static bool RightButtonForPencil
		{
			get { return _rightButtonForPencil; }
			set { _rightButtonForPencil = value; }
		}
		public static bool AllowMultiInputDialer
		{
			get { return Preferences._allowMultiInputDialer; }
			set { _allowMultiInputDialer = value; }
		}
		public static InputMode InputMode
		{
			get { return _inputMode; }
			set { _inputMode = value; }
		}
		public static bool AllowKeyboardInput
		{
			get { return _allowKeyboardInput; }
			set { _allowKeyboardInput = value; }
		}
		public static int OptionsTabIndex
		{
			set { _optionsTabIndex = value; }
			get { return _optionsTabIndex; }
		}

		public static uint MaxUndoSteps
		{
			set { _maxUndoSteps = value; }
			get { return _maxUndoSteps; }
		}

		public static SolvingMode Mode
		{
			set { _mode = value; }
			get { return _mode; }
		}
		public static CreateMode CreateMode
		{
			set { _createMode = value; }
			get { return _createMode; }
		}

		public static bool AutoUpdateCandidates
		{
			set { _autoUpdateCandidates = value; }
			get { return _autoUpdateCandidates; }
		}
		public static bool DirectMethodClear
		{
			set { _directMethodClear = value; }
			get { return _directMethodClear; }
		}
		public static bool CandidatesMethodShow
		{
			set { _candidatesMethodShow = value; }
			get { return _candidatesMethodShow; }
		}
		public static bool ValueFilter
		{
			set { _valueFilter = value; }
			get { return _valueFilter; }
		}
		public static bool CandidatesFilter
		{
			set { _candidatesFilter = value; }
			get { return _candidatesFilter; }
		}

		/// <summary>
		/// Setting the mode does not recompute CurHintOption's flags. They keep matching the old
		/// mode until one of the struct's methods runs.
		/// </summary>
		public static HintOptions HintOptions
		{
			get { return _hintOptions; }
			set { _hintOptions = value; }
		}
		/// <summary>
		/// Same storage as the public field _highlightUnitOnShowTech.
		/// </summary>
		public static bool HighlightUnitOnShowTech
		{
			get { return _highlightUnitOnShowTech; }
			set { _highlightUnitOnShowTech = value; }
		}

		public static PuzzleFormat FileSaveFormat
		{
			set { _fileSaveFormat = value; }
			get { return _fileSaveFormat; }
		}
		public static bool FileSaveOrigPuzzleOnly
		{
			set { _fileSaveOrigPuzzleOnly = value; }
			get { return _fileSaveOrigPuzzleOnly; }
		}
		public static bool FileSaveImageWithIndices
		{
			set { _fileSaveImageWithIndices = value; }
			get { return _fileSaveImageWithIndices; }
		}
		public static PuzzleFormat CopyFormat
		{
			set { _copyFormat = value; }
			get { return _copyFormat; }
		}
		public static bool CopyOrigPuzzleOnly
		{
			set { _copyOrigPuzzleOnly = value; }
			get { return _copyOrigPuzzleOnly; }
		}
		public static bool CopyImageWithIndices
		{
			set { _copyImageWithIndices = value; }
			get { return _copyImageWithIndices; }
		}
		public static bool SynchronizeCopyWithFileSettings
		{
			set { _synchronizeCopyWithFileSettings = value; }
			get { return _synchronizeCopyWithFileSettings; }
		}

		public static Color FrameColor
		{
			get { return _clrFrame; }
			set { _clrFrame = value; }
		}
		public static Color InitialColor
		{
			get { return _clrInitial; }
			set { _clrInitial = value; }
		}
		public static Color PenColor
		{
			get { return _clrPen; }
			set { _clrPen = value; }
		}
		public static Color PencilColor
		{
			get { return _clrPencil; }
			set { _clrPencil = value; }
		}
		public static Color IndexColor
		{
			get { return _clrIndex; }
			set { _clrIndex = value; }
		}
		public static Color ErrorColor
		{
			get { return _clrError; }
			set { _clrError = value; }
		}

		public static Color UnitHighlightColor
		{
			get { return _clrUnitHighlight; }
			set { _clrUnitHighlight = value; }
		}

		public static Color SelectedGridColor
		{
			get { return _clrSelGrid; }
			set { _clrSelGrid = value; }
		}
		public static Color BlockColor1
		{
			get { return _clrBlock1; }
			set { _clrBlock1 = value; }
		}
		public static Color BlockColor2
		{
			get { return _clrBlock2; }
			set { _clrBlock2 = value; }
		}
		public static Color FilterColor
		{
			get { return _clrFilter; }
			set { _clrFilter = value; }
		}

		public static Color CellOfTechniqueColor
		{
			get { return _clrCellOfTechnique; }
			set { _clrCellOfTechnique = value; }
		}
		public static Color UnitOfTechniqueColor
		{
			get { return _clrUnitOfTechnique; }
			set { _clrUnitOfTechnique = value; }
		}

		public static Color RelatedRowColor
		{
			get { return _clrRelatedRow; }
			set { _clrRelatedRow = value; }
		}
		public static Color RelatedColumnColor
		{
			get { return _clrRelatedColumn; }
			set { _clrRelatedColumn = value; }
		}
		public static Color RelatedBlockColor
		{
			get { return _clrRelatedBlock; }
			set { _clrRelatedBlock = value; }
		}
		public static Color AffectedCellsColor
		{
			get { return _clrAffectedCells; }
			set { _clrAffectedCells = value; }
		}

		public static Color CellKillingColor
		{
			get { return _clrCellKilling; }
			set { _clrCellKilling = value; }
		}
		public static Color CellKilledColor
		{
			get { return _clrCellKilled; }
			set { _clrCellKilled = value; }
		}
		public static Color BlurryCellKillingColor
		{
			get { return _clrBlurryCellKilling; }
			set { _clrBlurryCellKilling = value; }
		}
		public static Color CellKillingLineColorRow
		{
			get { return _clrCellKillingLineRow; }
			set { _clrCellKillingLineRow = value; }
		}
		public static Color CellKillingLineColorColumn
		{
			get { return _clrCellKillingLineColumn; }
			set { _clrCellKillingLineColumn = value; }
		}
		public static Color CellKillingLineColorBlock
		{
			get { return _clrCellKillingLineBox; }
			set { _clrCellKillingLineBox = value; }
		}

		/// <summary>
		/// Independent of CellKillingColor. The two are only equal after ApplyDefaultColorScheme,
		/// until either one is changed.
		/// </summary>
		public static Color DirectAffectedCellsColor
		{
			get { return _clrDirectAffectedCells; }
			set { _clrDirectAffectedCells = value; }
		}

		public static Color DialerColor1
		{
			get { return _clrDialerColor1; }
			set { _clrDialerColor1 = value; }
		}
		public static Color DialerColor2
		{
			get { return _clrDialerColor2; }
			set { _clrDialerColor2 = value; }
		}
		public static Color DialerColor3
		{
			get { return _clrDialerColor3; }
			set { _clrDialerColor3 = value; }
		}
		public static Color DialerColor4
		{
			get { return _clrDialerColor4; }
			set { _clrDialerColor4 = value; }
		}
		public static Color DialerTextColor1
		{
			get { return _clrDialerText1; }
			set { _clrDialerText1 = value; }
		}
		public static Color DialerTextColor2
		{
			get { return _clrDialerText2; }
			set { _clrDialerText2 = value; }
		}
		public static Color DialerShadowColor
		{
			get { return _clrDialerShadow; }
			set { _clrDialerShadow = value; }
		}
		
		public static bool ShowCrossUnits
		{
			set { _showCrossUnits = value; }
			get { return _showCrossUnits; }
		}
		public static bool ShowCellOnMouseMove
		{
			set { _showCellOnMouseMove = value; }
			get { return _showCellOnMouseMove; }
		}
		public static bool ShowColumnRowIndices
		{
			set { _showColumnRowIndices = value; }
			get { return _showColumnRowIndices; }
		}
		public static bool ShowErrorInput
		{
			set { _showErrorInput = value; }
			get { return _showErrorInput; }
		}
		public static bool ShowDigits
		{
			set { _showDigits = value; }
			get { return _showDigits; }
		}

		public static bool MsgSolveAll
		{
			set { _msgSolveAll = value; }
			get { return _msgSolveAll; }
		}
		public static bool MsgClearAllCandidates
		{
			set { _msgClearAllCandidates = value; }
			get { return _msgClearAllCandidates; }
		}
		public static bool MsgExit
		{
			set { _msgExit = value; }
			get { return _msgExit; }
		}

		/// <summary>
		/// Unknown after any default reset. Other values come from the setter or from whatever
		/// ReadPreferences assigns.
		/// </summary>
		public static LanguageName Language
		{
			get { return _language; }
			set { _language = value; }
		}

		#endregion
	}
}
