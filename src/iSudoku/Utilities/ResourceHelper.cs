/*
 * Loads the program's localized user-interface strings and its toolbar and dialog bitmaps into
 * static fields, and exposes them through read-only static properties. The static constructor
 * calls ReadResources. ReadResources sets the resource assembly and lets OnLanguageChangeCulture
 * choose a CultureInfo from Preferences.Language and fill every string field through
 * GetStringResources. It then loads the images and turns each one into a premultiplied-alpha copy.
 * Both loading passes share and replace the _manager field. A few methods return one of several
 * numbered message variants at random, and GetProductFullNameAndVersion combines the localized
 * title with the assembly version.
 */
using System;
using System.Resources;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Text;
using System.Globalization;
using System.Reflection;
using System.Threading;

namespace Syrobex.iSudoku.Utilities
{
    /// <summary>
    /// Apart from an empty public constructor, every member is static, so an instance holds no
    /// state. Each property returns a cached field, so reading a property never touches the
    /// resource files. Only ReadResources and OnLanguageChangeCulture refresh that cache, and a
    /// caller that copied an older value keeps it until it reads the property again.
    /// </summary>
    internal sealed class ResourceHelper
    {
        #region Fields

        /// <summary>
        /// Base name of the string resource set, passed to the ResourceManager built in
        /// GetStringResources. The image set uses a different base name, written as a literal in
        /// ReadResources. If no embedded resources exist under this name, the first GetString call
        /// throws MissingManifestResourceException instead of returning null.
        /// </summary>
        private const string _stringsResourceFileName = "iSudoku.Strings";
        /// <summary>
        /// One ResourceManager slot shared by the string pass and the image pass.
        /// GetStringResources stores the strings manager here, and ReadResources then overwrites it
        /// with the images manager. After a full reload it therefore refers to the images manager,
        /// and after a direct OnLanguageChangeCulture call it refers to the strings manager.
        /// Nothing outside the loading methods reads it, because every value is copied into its own
        /// field.
        /// </summary>
        private static ResourceManager _manager = null;
        /// <summary>
        /// Assembly searched for both resource sets. ReadResources sets it before anything else,
        /// because GetStringResources passes it to the ResourceManager constructor. No code in this
        /// class clears it afterwards.
        /// </summary>
        private static Assembly _resourceAssembly = null;
        /// <summary>
        /// Culture passed to every GetString lookup and returned by CI. It stays null until
        /// OnLanguageChangeCulture matches one of its cases, and string loading is skipped while it
        /// is null.
        /// </summary>
        private static CultureInfo _ci = null;

        /// <summary>
        /// Fixed cultures for the three supported languages. Static field initializers run before
        /// the static constructor body, so these objects exist by the time the constructor's
        /// ReadResources call reaches OnLanguageChangeCulture and assigns one of them to _ci.
        /// </summary>
        private static readonly CultureInfo _ciEng = new CultureInfo("en");
        private static readonly CultureInfo _ciChs = new CultureInfo("zh-CHS");//Simplified
        private static readonly CultureInfo _ciCht = new CultureInfo("zh-CHT");//Traditional

        /// <summary>
        /// Cached localized strings, one per resource key. GetStringResources is the only code that
        /// assigns them, and each is read only through its matching property. If a key is missing
        /// from the resource set, that field becomes null, because ResourceManager.GetString
        /// returns null for an unknown name while the other fields still load.
        /// </summary>
        private static string _titleText;
        private static string _notRegisteredText;
        private static string _puzzleNotFinishedText;
        private static string _warningText;
        private static string _errorText;
        private static string _failToSavePuzzleText;
        private static string _cannotFindHelpErrorText;
        private static string _oKText;
        private static string _cancelText;
        private static string _aboutFormatText;
        private static string _productFullNameFormatText;
        private static string _authorNameText;
        private static string _byText;
        private static string _studioNameText;
        private static string _checkForUpdatesText;
        private static string _trialDaysExpiredText;
        private static string _newText;
        private static string _loadText;
        private static string _saveText;
        private static string _difficultyText;
        private static string _userModeText;
        private static string _logicModeText;
        private static string _optionsText;
        private static string _helpText;
        private static string _veryEasyText;
        private static string _easyText;
        private static string _mediumText;
        private static string _hardText;
        private static string _veryHardText;
        private static string _btnHintText;
        private static string _btnSolveAllText;
        private static string _btnSolveByStepsText;
        private static string _initialLogicFormatText;
        /// <summary>
        /// Cached bitmaps filled by ReadResources. Each one is a Format32bppPArgb copy made by
        /// PremultiplyAlpha, not the object read from the resource file; that object is disposed
        /// right after it is copied. OnLanguageChangeCulture does not touch these fields, so a
        /// language switch alone leaves every image as it was.
        /// </summary>
        private static Bitmap _newImage;
        private static Bitmap _loadImage;
        private static Bitmap _saveImage;
        private static Bitmap _restartImage;
        private static Bitmap _difficultyImage;
        private static Bitmap _optionsImage;
        private static Bitmap _helpImage;
        private static Bitmap _veryEasyImage;
        private static Bitmap _easyImage;
        private static Bitmap _mediumImage;
        private static Bitmap _hardImage;
        private static Bitmap _veryHardImage;
        private static Bitmap _buttonBackImage;
        private static Bitmap _buttonPenImage;
        private static Bitmap _buttonPencilImage;
        private static Bitmap _buttonEraseImage;
        private static Bitmap _buttonUndoImage;
        private static Bitmap _buttonRedoImage;
        private static Bitmap _buttonAutoUpdateCandidatesImage;
        private static Bitmap _buttonHintImage;
        private static Bitmap _buttonSolveImage;
        private static Bitmap _buttonDirectImage;
        private static Bitmap _buttonCandidatesImage;
        private static Bitmap _dialerImage;
        private static Bitmap _finishImage;
        private static Bitmap _sorryImage;
        private static Bitmap _mainIconImage;
        /// <summary>
        /// The only image value kept exactly as read from the resources. It is an Icon and gets no
        /// premultiplied copy.
        /// </summary>
        private static Icon   _mainIcon;

        /// <summary>
        /// Loaded by the same GetString pass as the strings above, so each value may differ per
        /// culture. The font size is kept as a string here, and nothing in this class converts it
        /// to a number.
        /// </summary>
        private static string _richTextNormalFontNameText;
        private static string _richTextNormalFontSizeText;
        private static string _helpFileNameText;
        private static string _authorWebSiteText;
        private static string _visitAuthorWebSiteText;
        private static string _unknownErrorText;
        /// <summary>
        /// Numbered variants of the same kind of message. Each group has its own properties and is
        /// also read by one Get...Text method that returns a member chosen at random. Adding a
        /// variant needs a field, a GetString line, a property, a new case in that method and a
        /// wider random range; otherwise the new text is never chosen.
        /// </summary>
        private static string _puzzleCannotBeSolvedText1;
        private static string _puzzleCannotBeSolvedText2;
        private static string _puzzleCannotBeSolvedText3;
        private static string _puzzleCannotBeSolvedText4;
        private static string _puzzleCannotBeSolvedText5;
        private static string _puzzleSolvedByHintText1;
        private static string _puzzleSolvedByHintText2;
        private static string _puzzleSolvedByHintText3;
        private static string _puzzleSolvedByHintText4;
        private static string _puzzleSolvedByHintText5;
        private static string _puzzleSolvedByHintText6;
        private static string _puzzleSolvedByHintText7;
        private static string _puzzleSolvedByHintText8;
        private static string _puzzleSolvedByHintText9;
        private static string _puzzleSolvedByHintText10;
        private static string _puzzleSolvedText1;
        private static string _puzzleSolvedText2;
        private static string _puzzleSolvedText3;
        private static string _puzzleSolvedText4;
        private static string _puzzleSolvedText5;
        private static string _puzzleSolvedText6;
        private static string _puzzleSolvedText7;
        private static string _puzzleSolvedText8;
        private static string _puzzleSolvedText9;
        private static string _puzzleSolvedText10;
        private static string _puzzleNotCorrectlySolvedText1;
        private static string _puzzleNotCorrectlySolvedText2;
        private static string _puzzleNotCorrectlySolvedText3;
        private static string _puzzleNotCorrectlySolvedText4;
        private static string _puzzleNotCorrectlySolvedText5;
        private static string _puzzleNotCorrectlySolvedText6;
        private static string _puzzleNotCorrectlySolvedText7;
        private static string _puzzleNotCorrectlySolvedText8;
        private static string _puzzleSolvedByUserWithManyHintsText1;
        private static string _puzzleSolvedByUserWithManyHintsText2;
        private static string _puzzleSolvedByUserWithManyHintsText3;
        private static string _puzzleSolvedByUserWithManyHintsText4;
        private static string _puzzleSolvedByUserWithFewHintsText1;
        private static string _puzzleSolvedByUserWithFewHintsText2;
        private static string _puzzleSolvedByUserWithFewHintsText3;
        private static string _puzzleSolvedByUserWithFewHintsText4;
        private static string _puzzleSolvedByUserWithFewHintsText5;
        private static string _emptyPuzzleText;
        private static string _puzzleCannotBeSolvedErrorText;
        private static string _wronglyFilledCellsPrefixText;
        private static string _wronglyFilledCellsFormatText;
        private static string _noUsableHintText;
        private static string _andText;
        private static string _rowFormatText;
        private static string _columnFormatText;
        private static string _blockFormatText;
        private static string _cellFormatText;
        private static string _rowsFormatText;
        private static string _columnsFormatText;
        private static string _blocksFormatText;
        private static string _cellsFormatText;
        private static string _initializeSolutionGridText;
        private static string _multipleValidSolutionPuzzleSolvedText;
        private static string _multipleValidSolutionText;
        private static string _notValidPuzzleText;
        private static string _noValidSolutionText;
        private static string _soleValidSolutionPuzzleSolvedText;
        private static string _soleValidSolutionText;
        private static string _useBruteForceText1;
        private static string _useBruteForceText2;
        private static string _useBruteForceText3;
        private static string _useBruteForceText4;
        private static string _useBruteForceText5;
        private static string _useBruteForceText6;
        private static string _useBruteForceText7;
        private static string _useBruteForceText8;
        private static string _useBruteForceText9;
        private static string _useBruteForceText10;
        /// <summary>
        /// The unnumbered brute-force text has its own resource key. It is not among the ten texts
        /// that GetPuzzleHaveToBeSolvedByBruteForceText chooses from.
        /// </summary>
        private static string _useBruteForceText;
        private static string _askUserToUpdateCandidateText;
        private static string _initialEliminationFormatText;
        private static string _validSolutionText;
        private static string _invalidSolutionText;
        private static string _congratulationsText;
        private static string _sorryText;
        private static string _hourText;
        private static string _minuteText;
        private static string _secondText;
        private static string _rowsText;
        private static string _columnsText;
        private static string _soleCellText;
        private static string _soleCellLogicFormatText;
        private static string _processOfEliminationText;
        private static string _processOfEliminationLogicFormatText;
        private static string _blurryPOEText;
        private static string _blurryPOELogicFormatText1;
        private static string _soleCandidateText;
        private static string _soleCandidateLogicFormatText;
        private static string _combinedPOEText;
        private static string _combinedPOELogicFormatText1;
        private static string _combinedPOELogicFormatText2;
        private static string _rectanglePOEText;
        private static string _rectanglePOELogicFormatText1;
        private static string _rectanglePOELogicFormatText2;
        private static string _nakedSingleText;
        private static string _hiddenSingleText;
        private static string _intersectionRemovalText;
        private static string _nakedPairText;
        private static string _nakedTripletText;
        private static string _nakedQuadText;
        private static string _hiddenPairText;
        private static string _hiddenTripletText;
        private static string _hiddenQuadText;
        private static string _xwingText;
        private static string _xywingText;
        private static string _xyzwingText;
        private static string _swordfishText;
        private static string _wxyzwingText;


        /// <summary>
        /// Strings whose names end in LogicFormatText. They are loaded like any other text and
        /// returned unformatted. Nothing in this class checks that their placeholders match the
        /// arguments callers supply.
        /// </summary>
        private static string _removeValueFromCRBLogicFormatText;
        private static string _nakedSingleLogicFormatText;
        private static string _hiddenSingleLogicFormatText;
        private static string _intersectionRemovalLogicFormatText;
        private static string _intersectionRemovalLogicFormatText2;
        private static string _nakedSubsetLogicFormatText;
        private static string _nakedSubsetLogicFormatText2;
        private static string _hiddenSubsetLogicFormatText;
        private static string _hiddenSubsetLogicFormatText2;
        private static string _xwingLogicFormatText;
        private static string _xwingLogicFormatText2;
        private static string _xywingLogicFormatText;
        private static string _xywingLogicFormatText2;
        private static string _xyzwingLogicFormatText;
        private static string _swordfishLogicFormatText;
        private static string _swordfishLogicFormatText2;
        private static string _wxyzwingLogicFormatText;





        /// <summary>
        /// Menu captions for the puzzle, tools and help menus. They are looked up under keys
        /// identical to their field names without the underscore, for example MenuExitText.
        /// </summary>
        private static string _menuPuzzleText;
        private static string _menuNewPuzzleText;
        private static string _menuSetDifficultyText;
        private static string _menuOpenPuzzleText;
        private static string _menuSavePuzzleText;
        private static string _menuRestartPuzzleText;
        private static string _menuExitText;
        private static string _menuToolsText;
        private static string _menuSolvePuzzleText;
        private static string _menuHelpTopicsText;
        private static string _menuEnterRegistrationCodeText;
        private static string _menuAboutText;
        private static string _generalText;
        private static string _displayText;
        private static string _highlightTheCellText;
        private static string _highlightTheRowAndColumnText;
        private static string _warnOnErrorText;
        private static string _whenMouseIsOverACellText;
        private static string _methodsOptionText;
        private static string _whenDirectMethodChosenText;
        private static string _whenCandidatesMethodChosenText;
        private static string _autoUpdateCandidatesText;
        private static string _tooltipText;
        private static string _showTooltipText;
        /// <summary>
        /// Trial and registration texts. They are loaded with the same culture as every other
        /// string, so a language switch changes them together with the rest of the interface.
        /// </summary>
        private static string _trialCaptionText;
        private static string _trialText;
        private static string _trialButtonText;
        private static string _licensedToText;
        private static string _thanksForRegistrationTitleText;
        private static string _thanksForRegistrationContentText;
        private static string _sorryForRegistrationTitleText;
        private static string _sorryForRegistrationContentText;
        private static string _openPageFailContentText;
        private static string _openPageFailTitleText;
        private static string _closeText;
        private static string _labelInstructionText;
        private static string _nameText;
        private static string _keyText;
        private static string _buyNowText;
        /// <summary>
        /// This field has no Text suffix. Its resource key is spelled the same way,
        /// RegistrateThanks, so renaming either one alone breaks the lookup.
        /// </summary>
        private static string _registrateThanks;
        private static string _purchaseLinkText;
        private static string _generatingText;
        private static string _rMenuAutoUpdateCanText;
        private static string _ttRMenuAutoUpdateCanText;
        private static string _rMenuRestartText;
        private static string _rMenuSolveText;
        private static string _ttEraseText;
        private static string _ttHintMode1Text;
        private static string _ttHintMode2Text;
        private static string _ttHintText1;
        private static string _ttHintText2;
        private static string _ttPencilText;
        private static string _ttPenText;
        private static string _ttUndoText;
        private static string _ttRedoText;
        private static string _ttSolveText;
        private static string _ttUpdateCandidateText;
        private static string _generalFontName1Text;
        private static string _generalFontName2Text;
        private static string _autoUpdateCandidatesFormatText;
        private static string _haveChosenText;
        private static string _haveNotChosenText;
        private static string _undoRedoHintFormatText;
        private static string _willNotText;
        private static string _willText;
        private static string _tryCandidatesModeText;
        private static string _inputActualNumberFormatText;
        private static string _inputCandidateFormatText;
        private static string _inputCheckErrorText;
        private static string _removeActualNumberFormatText;
        private static string _removeCandidateFormatText;
        private static string _changeCandidatesFormatText;
        private static string _removeAllCandidatesFormatText;
        private static string _puzzleCurrentlNumberLabelText;
        private static string _puzzleInfoText;
        private static string _puzzleNumberLeftLabelText;
        private static string _puzzleOriginalNumberLabelText;
        private static string _puzzleSizeLabelText;
        private static string _puzzleStatusLabelText;
        private static string _languageText;
        private static string _englishText;
        private static string _simplifiedChineseText;
        private static string _traditionalChineseText;
        private static string _languageChangingWarningTitle;
        private static string _languageChangingWarningText;
        private static string _optionInputAllowKeyboardText;
        private static string _optionInputAllowMultipleInputText;
        private static string _optionInputFIFOText;
        private static string _optionInputLVCRCText;
        private static string _optionInputLVRCText;
        private static string _optionInputShowDialerPadText;
        private static string _optionInputSpiralText;
        private static string _optionInputSpokeText;
        private static string _optionInputText;
        private static string _optionInputUseAnimationText;
        private static string _candidatesText;
        private static string _updateCandidatesText;
        private static string _clearAllCandidatesText;
        private static string _filterForCandidatesText;
        private static string _filterForValueText;
        private static string _filterText;
        private static string _noAnimationText;
        private static string _rbtnInputCandidatesText;
        private static string _doNotUseDialerPadText;
        private static string _dialerPadText;
        private static string _messageOnClearCandidatesText;
        private static string _messageOnExitText;
        private static string _messageOnSolveAllText;
        private static string _messagesText;
        private static string _showWarningMessagesText;
        private static string _clearAllCandidatesWarningText;
        private static string _exitWarningText;
        private static string _solveAllWarningText;
        private static string _popupMessageText;
        private static string _helpedText;
        private static string _notHelpedText;
        private static string _clearCandidatesHintText;
        private static string _methodDirectHintText;
        private static string _methodCandidatesHintText;

        private static string _solutionText;
        private static string _colonText;
        private static string _trialLabel2Text;
        private static string _trialLabel7Text;
        private static string _registrateLabel4Text;
        private static string _registrateText;
        private static string _onlineRegistrateText;
        private static string _clipboardText;
        private static string _copyAsImageText;
        private static string _copyAsTextText;
        private static string _copyIndexText;
        private static string _copyOrigPuzzleText;
        private static string _copyTextText;
        private static string _fileText;
        private static string _format1Text;
        private static string _format2Text;
        private static string _format3Text;
        private static string _format4Text;
        private static string _saveOrigPuzzleText;
        private static string _saveTextFileText;
        private static string _saveAsTextText;
        private static string _saveAsImageText;
        private static string _useSaveSettingsText;
        private static string _saveImageAsText;
        private static string _copyText;
        private static string _pasteText;
        private static string _clipboardErrorText;
        private static string _designPuzzleSaveText;
        private static string _designPuzzleText;
        private static string _designPuzzleHintFormatText;
        private static string _designPuzzleWarningText;
        private static string _designPuzzleErrorText;
        private static string _quitPuzzleWarningText;
        private static string _finishText;
        private static string _designStartText;
        private static string _enterNameAndKeyText;

        /// <summary>
        /// The trial-expired and invalid-license texts use two-digit numbering in both field and
        /// key names (01 to 06). Resource lookups do not ignore case by default, so a key must be
        /// written exactly as it appears in the resource file.
        /// </summary>
        private static string _trialExpiredText01;
        private static string _trialExpiredText02;
        private static string _trialExpiredCaptionText;
        private static string _trialExpiredText03;
        private static string _trialExpiredText04;
        private static string _trialExpiredText05;
        private static string _trialExpiredText06;
        private static string _trialExpiredTitleText;
        private static string _invalidLicenseTitleText;
        private static string _labelInvLicenseText01;
        private static string _labelInvLicenseText02;
        private static string _labelInvLicenseText03;
        private static string _buttonReportErrorText;
        /// <summary>
        /// This field is read from the resource key HintText, the same key that fills _btnHintText.
        /// For a given culture, HintText and BtnHintText therefore return the same string.
        /// </summary>
        private static string _hintText;
        private static string _optionHintsGrpBoxText;
        private static string _optionHintsRdoOption1Text;
        private static string _optionHintsRdoOption2Text;
        private static string _optionHintsRdoOption3Text;
        private static string _optionHintsRdoOption4Text;
        private static string _optionHintsChkHighlightUnitText;
        private static string _hintToDoText;
        private static string _hintTechniqueToUseText;
        private static string _hintHighlightText1;
        private static string _hintHighlightText2;

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Empty instance constructor. Because every member is static, creating an instance only
        /// has the side effect of running the static constructor if it has not run yet.
        /// </summary>
        public ResourceHelper()
        {
        }

        /// <summary>
        /// Runs once, before the first access to any static member or the first instance. Every
        /// property therefore already holds loaded values when it is first read. If ReadResources
        /// throws here, for example because a resource set is missing, the runtime wraps the error
        /// in TypeInitializationException and the type stays unusable for the rest of the
        /// application domain.
        /// </summary>
        static ResourceHelper()
        {
            ReadResources();
        }

        #endregion // Constructor

        /// <summary>
        /// Full reload: first the strings for the language chosen in Preferences, then every image.
        /// It is public, so it can run again after start-up. Each call rebuilds the string fields
        /// and assigns freshly made bitmaps to the image fields. Callers that took earlier Bitmap
        /// objects keep those references.
        /// </summary>
        public static void ReadResources()
        {
            // Must come first. OnLanguageChangeCulture ends in GetStringResources, which builds
            // its ResourceManager from this assembly. GetExecutingAssembly returns the assembly
            // that contains this code, so both resource sets are looked up there.
            _resourceAssembly = Assembly.GetExecutingAssembly();

            // Chooses _ci and loads every string field before the image pass. After this returns,
            // _manager refers to the strings manager created in GetStringResources, unless no case
            // matched and _ci stayed null.
            OnLanguageChangeCulture();

            // The previous manager is disposed only if it implements IDisposable. Otherwise its
            // reference is simply overwritten below and left to the garbage collector.
            if (_manager != null)
            {
                IDisposable d = _manager as IDisposable;
                if (d != null)
                    d.Dispose();
            }

            // The images live in a separate resource set with its own base name, read from the
            // same assembly as the strings.
            _manager = new ResourceManager("iSudoku.Images", _resourceAssembly);

            // The cast throws InvalidCastException if the MainIcon resource is not an Icon. If the
            // resource is missing, GetObject returns null and the field is set to null.
            _mainIcon = (Icon)_manager.GetObject("MainIcon");

            // The first five images repeat inline the steps that GetResourceImageWithAlphaBlending
            // wraps: read the stored bitmap, copy it into a premultiplied bitmap, dispose the
            // original, keep the copy.
            Bitmap mainIconImage = (Bitmap)_manager.GetObject("MainIconImage");
            // The copy must be made before the original is disposed. Reversing these two steps
            // would make PremultiplyAlpha read the size of a disposed image and fail.
            Bitmap mainIconImage2 = PremultiplyAlpha(mainIconImage);
            if (mainIconImage != null)
            {
                // The object read from the resources is not kept, so disposing it releases its
                // GDI+ resources now instead of at finalization. Only the premultiplied copy
                // survives.
                mainIconImage.Dispose();
            }
            _mainIconImage = mainIconImage2;

            Bitmap newImage = (Bitmap)_manager.GetObject("New");
            Bitmap newImage2 = PremultiplyAlpha(newImage);
            if (newImage != null)
            {
                newImage.Dispose();
            }
            _newImage = newImage2;

            Bitmap loadImage = (Bitmap)_manager.GetObject("Load");
            Bitmap loadImage2 = PremultiplyAlpha(loadImage);
            if (loadImage != null)
            {
                loadImage.Dispose();
            }
            _loadImage = loadImage2;

            Bitmap saveImage = (Bitmap)_manager.GetObject("Save");
            Bitmap saveImage2 = PremultiplyAlpha(saveImage);
            if (saveImage != null)
            {
                saveImage.Dispose();
            }
            _saveImage = saveImage2;

            Bitmap restartImage = (Bitmap)_manager.GetObject("Restart");
            Bitmap restartImage2 = PremultiplyAlpha(restartImage);
            if (restartImage != null)
            {
                restartImage.Dispose();
            }
            _restartImage = restartImage2;

            // The remaining images go through GetResourceImageWithAlphaBlending, which does the
            // same read, copy and dispose in one call. Some resource keys differ from the field
            // names: _buttonUndoImage comes from UndoImage, _buttonHintImage from HintImage, and
            // _buttonSolveImage from SolveImage.
            _difficultyImage = GetResourceImageWithAlphaBlending(_manager, "Difficulty");
            _optionsImage = GetResourceImageWithAlphaBlending(_manager, "Options");
            _helpImage = GetResourceImageWithAlphaBlending(_manager, "Help");
            _veryEasyImage = GetResourceImageWithAlphaBlending(_manager, "VeryEasy");
            _easyImage = GetResourceImageWithAlphaBlending(_manager, "Easy");
            _mediumImage = GetResourceImageWithAlphaBlending(_manager, "Medium");
            _hardImage = GetResourceImageWithAlphaBlending(_manager, "Hard");
            _veryHardImage = GetResourceImageWithAlphaBlending(_manager, "VeryHard");
            // The resource keys for the button images are not uniform: some keep the Button
            // prefix, such as ButtonPenImage, and others drop it, such as DirectImage. Each
            // literal must match its resource entry exactly.
            _buttonBackImage = GetResourceImageWithAlphaBlending(_manager, "ButtonBackImage");
            _buttonPenImage = GetResourceImageWithAlphaBlending(_manager, "ButtonPenImage");
            _buttonPencilImage = GetResourceImageWithAlphaBlending(_manager, "ButtonPencilImage");
            _buttonEraseImage = GetResourceImageWithAlphaBlending(_manager, "ButtonEraseImage");
            _buttonUndoImage = GetResourceImageWithAlphaBlending(_manager, "UndoImage");
            _buttonRedoImage = GetResourceImageWithAlphaBlending(_manager, "RedoImage");
            _buttonAutoUpdateCandidatesImage = GetResourceImageWithAlphaBlending(_manager, "AutoUpdateCandidatesImage");
            _buttonHintImage = GetResourceImageWithAlphaBlending(_manager, "HintImage");
            _buttonSolveImage = GetResourceImageWithAlphaBlending(_manager, "SolveImage");
            _buttonDirectImage = GetResourceImageWithAlphaBlending(_manager, "DirectImage");
            _buttonCandidatesImage = GetResourceImageWithAlphaBlending(_manager, "CandidatesImage");
            // Dialer, finish and sorry images use the same conversion. Like every image here, they
            // are looked up without passing _ci.
            _dialerImage = GetResourceImageWithAlphaBlending(_manager, "DialerImage");
            _finishImage = GetResourceImageWithAlphaBlending(_manager, "FinishImage");
            _sorryImage = GetResourceImageWithAlphaBlending(_manager, "SorryImage");

            // Releases the images manager if it implements IDisposable. Either way _manager keeps
            // referring to it, and the next GetStringResources call replaces it.
            IDisposable d1 = _manager as IDisposable;
            if (d1 != null)
                d1.Dispose();
        }

        #region CI

        /// <summary>
        /// The culture the strings were last loaded for. Under LanguageName.Unknown it is the
        /// thread's current culture, not one of the three fixed cultures, even though
        /// Preferences.Language is then set to one of the known languages.
        /// </summary>
        public static CultureInfo CI
        {
            get { return _ci; }
        }

        #endregion //CultureInfo

        /// <summary>
        /// Reads one bitmap by name from rm and returns a premultiplied-alpha copy that the caller
        /// owns. The object read from the resources is disposed here. GetObject is called without a
        /// culture, so the lookup follows the thread's current UI culture. The cast throws
        /// InvalidCastException if the resource is not a Bitmap. An unknown name gives null, and
        /// PremultiplyAlpha then fails when it reads bmp.Width.
        /// </summary>
        public static Bitmap GetResourceImageWithAlphaBlending(ResourceManager rm, string resourceName)
        {
            Bitmap image = (Bitmap)rm.GetObject(resourceName);
            Bitmap image2 = PremultiplyAlpha(image);
            if (image != null)
            {
                image.Dispose();
            }

            return image2;
        }

        /// <summary>
        /// Draws bmp onto a new bitmap of the same width and height in Format32bppPArgb, a format
        /// that stores each color channel already multiplied by alpha. GDI+ can paint this format
        /// without converting every pixel at draw time. For example, a source pixel with alpha 128
        /// and red 200 is stored with red about 200 × 128 / 255 ≈ 100. bmp must be non-null and not
        /// disposed. The caller keeps ownership of the input and owns the returned bitmap.
        /// </summary>
        public static Bitmap PremultiplyAlpha(Bitmap bmp)
        {
            int w = bmp.Width;
            int h = bmp.Height;

            // Same pixel size as the source. Drawing with an explicit width and height below maps
            // source pixels one to one, whatever resolution setting the source carries.
            Bitmap newBitmap = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Graphics g = Graphics.FromImage(newBitmap);
            g.DrawImage(bmp, 0, 0, w, h);
            // Releases the Graphics object before the bitmap is returned, so no drawing surface
            // stays open on it while callers use it.
            g.Dispose();

            return newBitmap;
        }

        /// <summary>
        /// Returns the named resource cast to Icon, with no copy or conversion. An unknown name
        /// gives null, and a resource of another type throws InvalidCastException. The lookup
        /// follows the thread's current UI culture.
        /// </summary>
        public static Icon GetIcon(ResourceManager rm, string resourceName)
        {
            return (Icon)rm.GetObject(resourceName);
        }

        #region TITLE

        /// <summary>
        /// Besides being returned here, this title is the first argument that
        /// GetProductFullNameAndVersion places into ProductFullNameFormatText.
        /// </summary>
        public static string TitleText
        {
            get { return _titleText; }
        }

        #endregion // TITLE

        #region NOTREGISTERED
        public static string NotRegisteredText
        {
            get { return _notRegisteredText; }
        }
        #endregion // NOTREGISTERED

        #region PUZZLENOTFINISHED

        public static string PuzzleNotFinishedText
        {
            get { return _puzzleNotFinishedText; }
        }

        #endregion // PUZZLENOTFINISHED


        #region WARNING

        public static string WarningText
        {
            get { return _warningText; }
        }

        #endregion // WARNING

        #region ERROR

        public static string ErrorText
        {
            get { return _errorText; }
        }

        #endregion // ERROR

        #region FAILTOSAVEPUZZLE

        public static string FailToSavePuzzleText
        {
            get { return _failToSavePuzzleText; }
        }

        #endregion // FAILTOSAVEPUZZLE

        #region CANNOTFINDHELPERROR

        public static string CannotFindHelpErrorText
        {
            get { return _cannotFindHelpErrorText; }
        }

        #endregion // CANNOTFINDHELPERROR

        #region OK

        public static string OKText
        {
            get { return _oKText; }
        }

        #endregion // OK

        #region CANCEL

        public static string CancelText
        {
            get { return _cancelText; }
        }

        #endregion // CANCEL

        #region ABOUT

        /// <summary>
        /// Returned unformatted. Unlike ProductFullNameFormatText, no method in this class fills
        /// its placeholders.
        /// </summary>
        public static string AboutFormatText
        {
            get { return _aboutFormatText; }
        }

        /// <summary>
        /// Builds the product title with a version suffix. The version comes from the executing
        /// assembly and the title from _titleText, and both go into ProductFullNameFormatText as
        /// arguments {0} and {1}. The revision part of the version is never shown. The string
        /// fields must already be loaded; if the format string is null, string.Format throws
        /// ArgumentNullException.
        /// </summary>
        public static string GetProductFullNameAndVersion(bool fullname)
        {
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            string verStr;
            if (fullname == true)
            {
                verStr = string.Format("v{0}.{1} Build {2}",
                    v.Major, v.Minor, v.Build);
            }
            else
            {
                verStr = string.Format("v{0}.{1}",
                    v.Major, v.Minor);
            }

            // The title is read at call time, so after a language switch the result uses the newly
            // loaded title and format.
            string titleStr = _titleText;
            // A format that uses an index above {1} makes string.Format throw FormatException. A
            // format without {1} drops the version without error.
            return string.Format(_productFullNameFormatText, titleStr, verStr);
        }

        public static string ProductFullNameFormatText
        {
            get { return _productFullNameFormatText; }
        }

        public static string AuthorNameText
        {
            get { return _authorNameText; }
        }

        public static string ByText
        {
            get { return _byText; }
        }

        public static string StudioNameText
        {
            get { return _studioNameText; }
        }

        #endregion // ABOUT

        #region CHECKFORUPDATES

        public static string CheckForUpdatesText
        {
            get { return _checkForUpdatesText; }
        }

        #endregion // CHECKFORUPDATES

        #region TRIALDAYSEXPIRED

        public static string TrialDaysExpiredText
        {
            get { return _trialDaysExpiredText; }
        }

        #endregion // TRIALDAYSEXPIRED

        #region MAINFORM

        #region GENERAL

        #region CONTROLTAB

        /// <summary>
        /// Text and image properties of the control tab come in pairs by name, such as NewText and
        /// NewImage. The text is reloaded by OnLanguageChangeCulture, but the image is refreshed
        /// only by ReadResources.
        /// </summary>
        public static string NewText
        {
            get { return _newText; }
        }

        /// <summary>
        /// Returns the same Bitmap instance on every read. A caller that disposes it breaks every
        /// other user of this property until ReadResources assigns a new copy.
        /// </summary>
        public static Bitmap NewImage
        {
            get { return _newImage; }
        }

        public static string LoadText
        {
            get { return _loadText; }
        }

        public static Bitmap LoadImage
        {
            get { return _loadImage; }
        }

        public static string SaveText
        {
            get { return _saveText; }
        }

        public static Bitmap SaveImage
        {
            get { return _saveImage; }
        }

        public static string DifficultyText
        {
            get { return _difficultyText; }
        }

        public static Bitmap DifficultyImage
        {
            get { return _difficultyImage; }
        }

        /// <summary>
        /// The restart image has no matching text property in this group. The menu and right-mouse
        /// menu texts for restarting are exposed separately further down.
        /// </summary>
        public static Bitmap RestartImage
        {
            get { return _restartImage; }
        }

        public static string UserModeText
        {
            get { return _userModeText; }
        }

        public static string LogicModeText
        {
            get { return _logicModeText; }
        }

        public static string OptionsText
        {
            get { return _optionsText; }
        }

        public static string HelpText
        {
            get { return _helpText; }
        }

        public static Bitmap OptionsImage
        {
            get { return _optionsImage; }
        }

        public static Bitmap HelpImage
        {
            get { return _helpImage; }
        }

        /// <summary>
        /// The five difficulty names and images are separate resources, one per level from very
        /// easy to very hard. No method in this class maps a difficulty value to them.
        /// </summary>
        public static string VeryEasyText
        {
            get { return _veryEasyText; }
        }

        public static string EasyText
        {
            get { return _easyText; }
        }

        public static string MediumText
        {
            get { return _mediumText; }
        }

        public static string HardText
        {
            get { return _hardText; }
        }

        public static string VeryHardText
        {
            get { return _veryHardText; }
        }

        public static Bitmap VeryEasyImage
        {
            get { return _veryEasyImage; }
        }

        public static Bitmap EasyImage
        {
            get { return _easyImage; }
        }

        public static Bitmap MediumImage
        {
            get { return _mediumImage; }
        }

        public static Bitmap HardImage
        {
            get { return _hardImage; }
        }

        public static Bitmap VeryHardImage
        {
            get { return _veryHardImage; }
        }

        /// <summary>
        /// The three Btn properties are loaded under keys without the Btn prefix: HintText,
        /// SolveAllText and SolveByStepsText.
        /// </summary>
        public static string BtnHintText
        {
            get { return _btnHintText; }
        }

        public static string BtnSolveAllText
        {
            get { return _btnSolveAllText; }
        }

        public static string BtnSolveByStepsText
        {
            get { return _btnSolveByStepsText; }
        }

        #endregion // CONTROLTAB

        #region MESSAGETAB

        public static string InitialLogicFormatText
        {
            get { return _initialLogicFormatText; }
        }

        #endregion // MESSAGETAB

        #endregion // GENERAL

        #region HIDDENINFOS

        /// <summary>
        /// The font name and font size for the rich-text area are localized strings, so the
        /// resource file for each culture can set its own values.
        /// </summary>
        public static string RichTextNormalFontNameText
        {
            get { return _richTextNormalFontNameText; }
        }

        public static string RichTextNormalFontSizeText
        {
            get { return _richTextNormalFontSizeText; }
        }

        #endregion // HIDDENINFOS

        #endregion // MAINFORM

        #region PUZZLES

        /// <summary>
        /// The help file name is looked up per culture like any other string, so a language switch
        /// can change which file name this returns.
        /// </summary>
        public static string HelpFileNameText
        {
            get { return _helpFileNameText; }
        }

        public static string UnknownErrorText
        {
            get { return _unknownErrorText; }
        }

        /// <summary>
        /// Each of the five variants can be read directly here. GetPuzzleCannotBeSolvedText returns
        /// one of the same five at random.
        /// </summary>
        public static string PuzzleCannotBeSolvedText1
        {
            get { return _puzzleCannotBeSolvedText1; }
        }

        public static string PuzzleCannotBeSolvedText2
        {
            get { return _puzzleCannotBeSolvedText2; }
        }

        public static string PuzzleCannotBeSolvedText3
        {
            get { return _puzzleCannotBeSolvedText3; }
        }

        public static string PuzzleCannotBeSolvedText4
        {
            get { return _puzzleCannotBeSolvedText4; }
        }

        public static string PuzzleCannotBeSolvedText5
        {
            get { return _puzzleCannotBeSolvedText5; }
        }

        /// <summary>
        /// Ten variants, read one by one here or at random through GetPuzzleSolvedByHintText. This
        /// group is separate from the PuzzleSolvedText group even though both have ten members.
        /// </summary>
        public static string PuzzleSolvedByHintText1
        {
            get { return _puzzleSolvedByHintText1; }
        }

        public static string PuzzleSolvedByHintText2
        {
            get { return _puzzleSolvedByHintText2; }
        }

        public static string PuzzleSolvedByHintText3
        {
            get { return _puzzleSolvedByHintText3; }
        }

        public static string PuzzleSolvedByHintText4
        {
            get { return _puzzleSolvedByHintText4; }
        }

        public static string PuzzleSolvedByHintText5
        {
            get { return _puzzleSolvedByHintText5; }
        }

        public static string PuzzleSolvedByHintText6
        {
            get { return _puzzleSolvedByHintText6; }
        }

        public static string PuzzleSolvedByHintText7
        {
            get { return _puzzleSolvedByHintText7; }
        }

        public static string PuzzleSolvedByHintText8
        {
            get { return _puzzleSolvedByHintText8; }
        }

        public static string PuzzleSolvedByHintText9
        {
            get { return _puzzleSolvedByHintText9; }
        }

        public static string PuzzleSolvedByHintText10
        {
            get { return _puzzleSolvedByHintText10; }
        }

        /// <summary>
        /// The many-hints group has four variants and the few-hints group below has five. Each has
        /// its own random picker with bounds sized to its count.
        /// </summary>
        public static string PuzzleSolvedByUserWithManyHintsText1
        {
            get { return _puzzleSolvedByUserWithManyHintsText1; }
        }

        public static string PuzzleSolvedByUserWithManyHintsText2
        {
            get { return _puzzleSolvedByUserWithManyHintsText2; }
        }

        public static string PuzzleSolvedByUserWithManyHintsText3
        {
            get { return _puzzleSolvedByUserWithManyHintsText3; }
        }

        public static string PuzzleSolvedByUserWithManyHintsText4
        {
            get { return _puzzleSolvedByUserWithManyHintsText4; }
        }

        public static string PuzzleSolvedByUserWithFewHintsText1
        {
            get { return _puzzleSolvedByUserWithFewHintsText1; }
        }

        public static string PuzzleSolvedByUserWithFewHintsText2
        {
            get { return _puzzleSolvedByUserWithFewHintsText2; }
        }

        public static string PuzzleSolvedByUserWithFewHintsText3
        {
            get { return _puzzleSolvedByUserWithFewHintsText3; }
        }

        public static string PuzzleSolvedByUserWithFewHintsText4
        {
            get { return _puzzleSolvedByUserWithFewHintsText4; }
        }

        public static string PuzzleSolvedByUserWithFewHintsText5
        {
            get { return _puzzleSolvedByUserWithFewHintsText5; }
        }

        /// <summary>
        /// The ten PuzzleSolved variants read directly. GetPuzzleSolvedText picks among the same
        /// ten.
        /// </summary>
        public static string PuzzleSolvedText1
        {
            get { return _puzzleSolvedText1; }
        }

        public static string PuzzleSolvedText2
        {
            get { return _puzzleSolvedText2; }
        }

        public static string PuzzleSolvedText3
        {
            get { return _puzzleSolvedText3; }
        }

        public static string PuzzleSolvedText4
        {
            get { return _puzzleSolvedText4; }
        }

        public static string PuzzleSolvedText5
        {
            get { return _puzzleSolvedText5; }
        }

        public static string PuzzleSolvedText6
        {
            get { return _puzzleSolvedText6; }
        }

        public static string PuzzleSolvedText7
        {
            get { return _puzzleSolvedText7; }
        }

        public static string PuzzleSolvedText8
        {
            get { return _puzzleSolvedText8; }
        }

        public static string PuzzleSolvedText9
        {
            get { return _puzzleSolvedText9; }
        }

        public static string PuzzleSolvedText10
        {
            get { return _puzzleSolvedText10; }
        }

        /// <summary>
        /// The eight not-correctly-solved variants. GetPuzzleNotCorrectlySolvedText picks among
        /// them with random bounds 1 and 9.
        /// </summary>
        public static string PuzzleNotCorrectlySolvedText1
        {
            get { return _puzzleNotCorrectlySolvedText1; }
        }

        public static string PuzzleNotCorrectlySolvedText2
        {
            get { return _puzzleNotCorrectlySolvedText2; }
        }

        public static string PuzzleNotCorrectlySolvedText3
        {
            get { return _puzzleNotCorrectlySolvedText3; }
        }

        public static string PuzzleNotCorrectlySolvedText4
        {
            get { return _puzzleNotCorrectlySolvedText4; }
        }

        public static string PuzzleNotCorrectlySolvedText5
        {
            get { return _puzzleNotCorrectlySolvedText5; }
        }

        public static string PuzzleNotCorrectlySolvedText6
        {
            get { return _puzzleNotCorrectlySolvedText6; }
        }

        public static string PuzzleNotCorrectlySolvedText7
        {
            get { return _puzzleNotCorrectlySolvedText7; }
        }

        public static string PuzzleNotCorrectlySolvedText8
        {
            get { return _puzzleNotCorrectlySolvedText8; }
        }

        /// <summary>
        /// Returns one of the ten PuzzleSolvedByHint variants at random. The random value minus one
        /// selects the case. If GetRandomNumber(1, 11) yields 1 through 10, the results map to
        /// cases 0 through 9; a draw of 4, for example, gives case 3 and returns variant 4. Nothing
        /// here remembers the previous pick, so two calls can return the same text.
        /// </summary>
        public static string GetPuzzleSolvedByHintText()
        {
            switch (RandomHelper.GetRandomNumber(1, 11) - 1)
            {
                case 0:
                    return _puzzleSolvedByHintText1;
                case 1:
                    return _puzzleSolvedByHintText2;
                case 2:
                    return _puzzleSolvedByHintText3;
                case 3:
                    return _puzzleSolvedByHintText4;
                case 4:
                    return _puzzleSolvedByHintText5;
                case 5:
                    return _puzzleSolvedByHintText6;
                case 6:
                    return _puzzleSolvedByHintText7;
                case 7:
                    return _puzzleSolvedByHintText8;
                case 8:
                    return _puzzleSolvedByHintText9;
                case 9:
                    return _puzzleSolvedByHintText10;
                // Any value outside 0 to 9 lands here and throws ArgumentOutOfRangeException,
                // using the method name as the parameter name. An eleventh variant would need a
                // new case here and a bound raised so the draw can reach 11.
                default:
                    throw new ArgumentOutOfRangeException("GetPuzzleSolvedByHintText");
            }
        }

        /// <summary>
        /// Same scheme with five variants. The bounds 1 and 6 must produce 1 through 5 to hit cases
        /// 0 through 4; a draw of 5 gives case 4 and returns PuzzleCannotBeSolvedText5.
        /// </summary>
        public static string GetPuzzleCannotBeSolvedText()
        {
            switch (RandomHelper.GetRandomNumber(1, 6) - 1)
            {
                case 0:
                    return _puzzleCannotBeSolvedText1;
                case 1:
                    return _puzzleCannotBeSolvedText2;
                case 2:
                    return _puzzleCannotBeSolvedText3;
                case 3:
                    return _puzzleCannotBeSolvedText4;
                case 4:
                    return _puzzleCannotBeSolvedText5;
                default:
                    throw new ArgumentOutOfRangeException("GetPuzzleCannotBeSolvedText");
            }
        }

        /// <summary>
        /// Picks from the PuzzleSolvedText group with the same bounds as GetPuzzleSolvedByHintText
        /// but returns different fields. A draw of 1 gives case 0 and PuzzleSolvedText1.
        /// </summary>
        public static string GetPuzzleSolvedText()
        {
            switch (RandomHelper.GetRandomNumber(1, 11) - 1)
            {
                case 0:
                    return _puzzleSolvedText1;
                case 1:
                    return _puzzleSolvedText2;
                case 2:
                    return _puzzleSolvedText3;
                case 3:
                    return _puzzleSolvedText4;
                case 4:
                    return _puzzleSolvedText5;
                case 5:
                    return _puzzleSolvedText6;
                case 6:
                    return _puzzleSolvedText7;
                case 7:
                    return _puzzleSolvedText8;
                case 8:
                    return _puzzleSolvedText9;
                case 9:
                    return _puzzleSolvedText10;
                default:
                    throw new ArgumentOutOfRangeException("GetPuzzleSolvedText");
            }
        }

        /// <summary>
        /// Chooses among the ten numbered UseBruteForce texts only. The unnumbered
        /// UseBruteForceText is never returned here. A draw of 10 gives case 9 and
        /// UseBruteForceText10.
        /// </summary>
        public static string GetPuzzleHaveToBeSolvedByBruteForceText()
        {
            switch (RandomHelper.GetRandomNumber(1, 11) - 1)
            {
                case 0:
                    return _useBruteForceText1;
                case 1:
                    return _useBruteForceText2;
                case 2:
                    return _useBruteForceText3;
                case 3:
                    return _useBruteForceText4;
                case 4:
                    return _useBruteForceText5;
                case 5:
                    return _useBruteForceText6;
                case 6:
                    return _useBruteForceText7;
                case 7:
                    return _useBruteForceText8;
                case 8:
                    return _useBruteForceText9;
                case 9:
                    return _useBruteForceText10;
                default:
                    throw new ArgumentOutOfRangeException("GetPuzzleHaveToBeSolvedByBruteForceText");
            }
        }

        /// <summary>
        /// Eight variants with bounds 1 and 9. A draw of 8 gives case 7 and
        /// PuzzleNotCorrectlySolvedText8. A result of 8 or more after the subtraction reaches the
        /// default and throws.
        /// </summary>
        public static string GetPuzzleNotCorrectlySolvedText()
        {
            switch (RandomHelper.GetRandomNumber(1, 9) - 1)
            {
                case 0:
                    return _puzzleNotCorrectlySolvedText1;
                case 1:
                    return _puzzleNotCorrectlySolvedText2;
                case 2:
                    return _puzzleNotCorrectlySolvedText3;
                case 3:
                    return _puzzleNotCorrectlySolvedText4;
                case 4:
                    return _puzzleNotCorrectlySolvedText5;
                case 5:
                    return _puzzleNotCorrectlySolvedText6;
                case 6:
                    return _puzzleNotCorrectlySolvedText7;
                case 7:
                    return _puzzleNotCorrectlySolvedText8;
                default:
                    throw new ArgumentOutOfRangeException("GetPuzzleNotCorrectlySolvedText");
            }
        }

        /// <summary>
        /// Four variants with bounds 1 and 5, so case 3 is the highest and returns
        /// PuzzleSolvedByUserWithManyHintsText4.
        /// </summary>
        public static string GetPuzzleSolvedByUserWithManyHintsText()
        {
            switch (RandomHelper.GetRandomNumber(1, 5) - 1)
            {
                case 0:
                    return _puzzleSolvedByUserWithManyHintsText1;
                case 1:
                    return _puzzleSolvedByUserWithManyHintsText2;
                case 2:
                    return _puzzleSolvedByUserWithManyHintsText3;
                case 3:
                    return _puzzleSolvedByUserWithManyHintsText4;
                default:
                    throw new ArgumentOutOfRangeException("GetPuzzleSolvedByUserWithManyHintsText");
            }
        }

        /// <summary>
        /// Five variants with bounds 1 and 6, matching GetPuzzleCannotBeSolvedText. A draw of 3
        /// gives case 2 and PuzzleSolvedByUserWithFewHintsText3.
        /// </summary>
        public static string GetPuzzleSolvedByUserWithFewHintsText()
        {
            switch (RandomHelper.GetRandomNumber(1, 6) - 1)
            {
                case 0:
                    return _puzzleSolvedByUserWithFewHintsText1;
                case 1:
                    return _puzzleSolvedByUserWithFewHintsText2;
                case 2:
                    return _puzzleSolvedByUserWithFewHintsText3;
                case 3:
                    return _puzzleSolvedByUserWithFewHintsText4;
                case 4:
                    return _puzzleSolvedByUserWithFewHintsText5;
                default:
                    throw new ArgumentOutOfRangeException("GetPuzzleSolvedByUserWithFewHintsText");
            }
        }

        public static string EmptyPuzzleText
        {
            get { return _emptyPuzzleText; }
        }

        public static string PuzzleCannotBeSolvedErrorText
        {
            get { return _puzzleCannotBeSolvedErrorText; }
        }

        /// <summary>
        /// The prefix and the format for wrongly filled cells are separate resources. Nothing in
        /// this class joins them or fills the format.
        /// </summary>
        public static string WronglyFilledCellsPrefixText
        {
            get { return _wronglyFilledCellsPrefixText; }
        }

        public static string WronglyFilledCellsFormatText
        {
            get { return _wronglyFilledCellsFormatText; }
        }

        public static string NoUsableHintText
        {
            get { return _noUsableHintText; }
        }

        public static string AndText
        {
            get { return _andText; }
        }

        public static string InitializeSolutionGridText
        {
            get { return _initializeSolutionGridText; }
        }

        public static string MultipleValidSolutionPuzzleSolvedText
        {
            get { return _multipleValidSolutionPuzzleSolvedText; }
        }

        public static string MultipleValidSolutionText
        {
            get { return _multipleValidSolutionText; }
        }

        public static string NotValidPuzzleText
        {
            get { return _notValidPuzzleText; }
        }

        public static string NoValidSolutionText
        {
            get { return _noValidSolutionText; }
        }

        public static string SoleValidSolutionPuzzleSolvedText
        {
            get { return _soleValidSolutionPuzzleSolvedText; }
        }

        public static string SoleValidSolutionText
        {
            get { return _soleValidSolutionText; }
        }

        #region USEBRUTEFORCE

        /// <summary>
        /// The ten numbered brute-force properties give direct access to the same fields that
        /// GetPuzzleHaveToBeSolvedByBruteForceText chooses from.
        /// </summary>
        public static string UseBruteForceText1
        {
            get { return _useBruteForceText1; }
        }

        public static string UseBruteForceText2
        {
            get { return _useBruteForceText2; }
        }

        public static string UseBruteForceText3
        {
            get { return _useBruteForceText3; }
        }

        public static string UseBruteForceText4
        {
            get { return _useBruteForceText4; }
        }

        public static string UseBruteForceText5
        {
            get { return _useBruteForceText5; }
        }

        public static string UseBruteForceText6
        {
            get { return _useBruteForceText6; }
        }

        public static string UseBruteForceText7
        {
            get { return _useBruteForceText7; }
        }

        public static string UseBruteForceText8
        {
            get { return _useBruteForceText8; }
        }

        public static string UseBruteForceText9
        {
            get { return _useBruteForceText9; }
        }

        public static string UseBruteForceText10
        {
            get { return _useBruteForceText10; }
        }

        public static string UseBruteForceText
        {
            get { return _useBruteForceText; }
        }

        public static string AskUserToUpdateCandidateText
        {
            get { return _askUserToUpdateCandidateText; }
        }

        /// <summary>
        /// Grouped with the brute-force texts in this class, but loaded under its own key like
        /// every other string.
        /// </summary>
        public static string InitialEliminationFormatText
        {
            get { return _initialEliminationFormatText; }
        }

        #endregion // USEBRUTEFORCE

        #region SOLVEBYSTEPS

        public static string ValidSolutionText
        {
            get { return _validSolutionText; }
        }

        public static string InvalidSolutionText
        {
            get { return _invalidSolutionText; }
        }

        public static string CongratulationsText
        {
            get { return _congratulationsText; }
        }

        public static string SorryText
        {
            get { return _sorryText; }
        }

        /// <summary>
        /// Hour, minute and second words are separate strings. No method here combines them into a
        /// time text.
        /// </summary>
        public static string HourText
        {
            get { return _hourText; }
        }

        public static string MinuteText
        {
            get { return _minuteText; }
        }

        public static string SecondText
        {
            get { return _secondText; }
        }

        public static string RowsText
        {
            get { return _rowsText; }
        }

        public static string ColumnsText
        {
            get { return _columnsText; }
        }

        public static string SoleCellText
        {
            get { return _soleCellText; }
        }

        public static string SoleCellLogicFormatText
        {
            get { return _soleCellLogicFormatText; }
        }

        public static string ProcessOfEliminationText
        {
            get { return _processOfEliminationText; }
        }

        public static string ProcessOfEliminationLogicFormatText
        {
            get { return _processOfEliminationLogicFormatText; }
        }

        public static string BlurryPOEText
        {
            get { return _blurryPOEText; }
        }

        public static string BlurryPOELogicFormatText1
        {
            get { return _blurryPOELogicFormatText1; }
        }

        public static string SoleCandidateText
        {
            get { return _soleCandidateText; }
        }

        public static string SoleCandidateLogicFormatText
        {
            get { return _soleCandidateLogicFormatText; }
        }

        public static string CombinedPOEText
        {
            get { return _combinedPOEText; }
        }

        public static string CombinedPOELogicFormatText1
        {
            get { return _combinedPOELogicFormatText1; }
        }

        public static string CombinedPOELogicFormatText2
        {
            get { return _combinedPOELogicFormatText2; }
        }

        public static string RectanglePOEText
        {
            get { return _rectanglePOEText; }
        }

        public static string RectanglePOELogicFormatText1
        {
            get { return _rectanglePOELogicFormatText1; }
        }

        public static string RectanglePOELogicFormatText2
        {
            get { return _rectanglePOELogicFormatText2; }
        }

        /// <summary>
        /// Technique names and their LogicFormat strings use the same key stems, for example
        /// XwingText with XwingLogicFormatText and XwingLogicFormatText2. XYZwing and WXYZwing each
        /// have a single format string.
        /// </summary>
        public static string NakedSingleText
        {
            get { return _nakedSingleText; }
        }

        public static string HiddenSingleText
        {
            get { return _hiddenSingleText; }
        }

        public static string IntersectionRemovalText
        {
            get { return _intersectionRemovalText; }
        }

        public static string NakedPairText
        {
            get { return _nakedPairText; }
        }

        public static string NakedTripletText
        {
            get { return _nakedTripletText; }
        }

        public static string NakedQuadText
        {
            get { return _nakedQuadText; }
        }
                
        public static string HiddenPairText
        {
            get { return _hiddenPairText; }
        }

        public static string HiddenTripletText
        {
            get { return _hiddenTripletText; }
        }

        public static string HiddenQuadText
        {
            get { return _hiddenQuadText; }
        }

        public static string XwingText
        {
            get { return _xwingText; }
        }

        /// <summary>
        /// The property is spelled XYwingText, the field _xywingText and the resource key
        /// XYwingText. Lookup depends only on the key literal in GetStringResources.
        /// </summary>
        public static string XYwingText
        {
            get { return _xywingText; }
        }

        public static string XYZwingText
        {
            get { return _xyzwingText; }
        }

        public static string SwordfishText
        {
            get { return _swordfishText; }
        }

        public static string WXYZwingText
        {
            get { return _wxyzwingText; }
        }

        /// <summary>
        /// Singular and plural unit formats (row and rows, column and columns, block and blocks,
        /// cell and cells) are separate keys. Each culture's resource file therefore sets its own
        /// plural wording, and none is built here.
        /// </summary>
        public static string RowFormatText
        {
            get { return _rowFormatText; }
        }

        public static string ColumnFormatText
        {
            get { return _columnFormatText; }
        }

        public static string BlockFormatText
        {
            get { return _blockFormatText; }
        }

        public static string CellFormatText
        {
            get { return _cellFormatText; }
        }

        public static string RowsFormatText
        {
            get { return _rowsFormatText; }
        }

        public static string ColumnsFormatText
        {
            get { return _columnsFormatText; }
        }

        public static string BlocksFormatText
        {
            get { return _blocksFormatText; }
        }

        public static string CellsFormatText
        {
            get { return _cellsFormatText; }
        }

        /// <summary>
        /// Loaded under a key identical to its name. Like the other LogicFormat strings, it is
        /// returned without formatting.
        /// </summary>
        public static string RemoveValueFromCRBLogicFormatText
        {
            get { return _removeValueFromCRBLogicFormatText; }
        }

        public static string NakedSingleLogicFormatText
        {
            get { return _nakedSingleLogicFormatText; }
        }

        public static string HiddenSingleLogicFormatText
        {
            get { return _hiddenSingleLogicFormatText; }
        }

        public static string IntersectionRemovalLogicFormatText
        {
            get { return _intersectionRemovalLogicFormatText; }
        }

        public static string IntersectionRemovalLogicFormatText2
        {
            get { return _intersectionRemovalLogicFormatText2; }
        }

        public static string NakedSubsetLogicFormatText
        {
            get { return _nakedSubsetLogicFormatText; }
        }

        public static string NakedSubsetLogicFormatText2
        {
            get { return _nakedSubsetLogicFormatText2; }
        }

        public static string HiddenSubsetLogicFormatText
        {
            get { return _hiddenSubsetLogicFormatText; }
        }

        public static string HiddenSubsetLogicFormatText2
        {
            get { return _hiddenSubsetLogicFormatText2; }
        }

        public static string XwingLogicFormatText
        {
            get { return _xwingLogicFormatText; }
        }

        public static string XwingLogicFormatText2
        {
            get { return _xwingLogicFormatText2; }
        }

        public static string XYwingLogicFormatText
        {
            get { return _xywingLogicFormatText; }
        }

        public static string XYwingLogicFormatText2
        {
            get { return _xywingLogicFormatText2; }
        }

        public static string XYZwingLogicFormatText
        {
            get { return _xyzwingLogicFormatText; }
        }

        public static string SwordfishLogicFormatText
        {
            get { return _swordfishLogicFormatText; }
        }

        public static string SwordfishLogicFormatText2
        {
            get { return _swordfishLogicFormatText2; }
        }

        public static string WXYZwingLogicFormatText
        {
            get { return _wxyzwingLogicFormatText; }
        }

        #endregion // SOLVEBYSTEPS

        #endregion // PUZZLES

        #region MENUBAR

        #region PUZZLE

        /// <summary>
        /// Menu captions. Like every string property, they change only when OnLanguageChangeCulture
        /// or ReadResources reloads them. A menu item that copied the old value keeps it until it
        /// reads the property again.
        /// </summary>
        public static string MenuPuzzleText
        {
            get { return _menuPuzzleText; }
        }

        public static string MenuOpenPuzzleText
        {
            get { return _menuOpenPuzzleText; }
        }

        public static string MenuSavePuzzleText
        {
            get { return _menuSavePuzzleText; }
        }

        public static string MenuNewPuzzleText
        {
            get { return _menuNewPuzzleText; }
        }

        public static string MenuSetDifficultyText
        {
            get { return _menuSetDifficultyText; }
        }

        public static string MenuRestartPuzzleText
        {
            get { return _menuRestartPuzzleText; }
        }

        public static string MenuExitText
        {
            get { return _menuExitText; }
        }

        #endregion // PUZZLE

        #region TOOLS

        public static string MenuToolsText
        {
            get { return _menuToolsText; }
        }

        public static string MenuSolvePuzzleText
        {
            get { return _menuSolvePuzzleText; }
        }

        #endregion // TOOLS

        #region HELP

        public static string MenuHelpTopicsText
        {
            get { return _menuHelpTopicsText; }
        }

        public static string MenuEnterRegistrationCodeText
        {
            get { return _menuEnterRegistrationCodeText; }
        }

        public static string MenuAboutText
        {
            get { return _menuAboutText; }
        }

        #endregion // HELP
       
        #endregion // MENUBAR
 
        #region OPTIONS

        #region GENERAL

        /// <summary>
        /// Option-page texts for the general tab. Each property returns its field as last filled by
        /// GetStringResources.
        /// </summary>
        public static string WhenMouseIsOverACellText
        {
            get { return _whenMouseIsOverACellText; }
        }

        public static string HighlightTheCellText
        {
            get { return _highlightTheCellText; }
        }

        public static string HighlightTheRowAndColumnText
        {
            get { return _highlightTheRowAndColumnText; }
        }

        public static string WarnOnErrorText
        {
            get { return _warnOnErrorText; }
        }

        public static string DisplayText
        {
            get { return _displayText; }
        }

        public static string GeneralText
        {
            get { return _generalText; }
        }

        public static string AuthorWebSiteText
        {
            get { return _authorWebSiteText; }
        }

        public static string VisitAuthorWebSiteText
        {
            get { return _visitAuthorWebSiteText; }
        }


        #endregion // GENERAL

        #region METHODS

        public static string MethodsOptionText
        {
            get { return _methodsOptionText; }
        }

        public static string WhenDirectMethodChosenText
        {
            get { return _whenDirectMethodChosenText; }
        }

        public static string WhenCandidatesMethodChosenText
        {
            get { return _whenCandidatesMethodChosenText; }
        }

        public static string AutoUpdateCandidatesText
        {
            get { return _autoUpdateCandidatesText; }
        }

        #endregion // Methods

        #endregion // OPTIONS

        #region REGISTRATION

        /// <summary>
        /// Trial and registration strings. If the resource set lacks one of these keys, only that
        /// property returns null; the others still load.
        /// </summary>
        public static string TrialCaptionText
        {
            get { return _trialCaptionText; }
        }

        public static string TrialText
        {
            get { return _trialText; }
        }

        public static string TrialButtonText
        {
            get { return _trialButtonText; }
        }

        public static string LicensedToText
        {
            get { return _licensedToText; }
        }

        public static string ThanksForRegistrationTitleText
        {
            get { return _thanksForRegistrationTitleText; }
        }

        public static string ThanksForRegistrationContentText
        {
            get { return _thanksForRegistrationContentText; }
        }

        public static string SorryForRegistrationTitleText
        {
            get { return _sorryForRegistrationTitleText; }
        }

        public static string SorryForRegistrationContentText
        {
            get { return _sorryForRegistrationContentText; }
        }

        public static string PurchaseLinkText
        {
            get { return _purchaseLinkText; }
        }

        public static string CloseText
        {
            get { return _closeText; }
        }

        public static string RegistrateThanks
        {
            get { return _registrateThanks; }
        }

        public static string OpenPageFailTitleText
        {
            get { return _openPageFailTitleText; }
        }

        public static string OpenPageFailContentText
        {
            get { return _openPageFailContentText; }
        }

        public static string LabelInstructionText
        {
            get { return _labelInstructionText; }
        }

        public static string NameText
        {
            get { return _nameText; }
        }

        public static string KeyText
        {
            get { return _keyText; }
        }

        public static string BuyNowText
        {
            get { return _buyNowText; }
        }

        public static string TrialLabel2Text
        {
            get { return _trialLabel2Text; }
        }

        public static string TrialLabel7Text
        {
            get { return _trialLabel7Text; }
        }

        public static string RegistrateLabel4Text
        {
            get { return _registrateLabel4Text; }
        }

        public static string RegistrateText
        {
            get { return _registrateText; }
        }

        public static string OnlineRegistrateText
        {
            get { return _onlineRegistrateText; }
        }

        #endregion REGISTRATION

        #region GENERATE

        public static string GeneratingText
        {
            get { return _generatingText; }
        }

        #endregion // GENERATE

        #region RIGHTMOUSEMENU

        /// <summary>
        /// Right-mouse menu texts, loaded under the same key names as the properties.
        /// </summary>
        public static string RMenuAutoUpdateCanText
        {
            get { return _rMenuAutoUpdateCanText; }
        }

        public static string TTRMenuAutoUpdateCanText
        {
            get { return _ttRMenuAutoUpdateCanText; }
        }

        public static string RMenuRestartText
        {
            get { return _rMenuRestartText; }
        }

        public static string RMenuSolveText
        {
            get { return _rMenuSolveText; }
        }

        #endregion // RIGHTMOUSEMENU

        #region TOOLBAR

        /// <summary>
        /// Toolbar bitmaps are premultiplied copies made in ReadResources. Every read returns the
        /// same instance, so callers must not dispose it while others still draw it.
        /// </summary>
        public static Bitmap ButtonBackImage
        {
            get { return _buttonBackImage; }
        }

        public static Bitmap ButtonPenImage
        {
            get { return _buttonPenImage; }
        }

        public static Bitmap ButtonPencilImage
        {
            get { return _buttonPencilImage; }
        }

        public static Bitmap ButtonEraseImage
        {
            get { return _buttonEraseImage; }
        }

        public static Bitmap ButtonUndoImage
        {
            get { return _buttonUndoImage; }
        }

        public static Bitmap ButtonRedoImage
        {
            get { return _buttonRedoImage; }
        }

        public static Bitmap ButtonAutoUpdateCandidatesImage
        {
            get { return _buttonAutoUpdateCandidatesImage; }
        }

        public static Bitmap ButtonHintImage
        {
            get { return _buttonHintImage; }
        }

        public static Bitmap ButtonSolveImage
        {
            get { return _buttonSolveImage; }
        }

        public static Bitmap ButtonDirectImage
        {
            get { return _buttonDirectImage; }
        }

        public static Bitmap ButtonCandidatesImage
        {
            get { return _buttonCandidatesImage; }
        }

        /// <summary>
        /// The dialer image is converted the same way as the toolbar images and is replaced only
        /// when ReadResources runs again.
        /// </summary>
        public static Bitmap DialerImage
        {
            get { return _dialerImage; }
        }

        public static string TTEraseText
        {
            get { return _ttEraseText; }
        }

        public static string TTHintMode1Text
        {
            get { return _ttHintMode1Text; }
        }

        public static string TTHintMode2Text
        {
            get { return _ttHintMode2Text; }
        }

        public static string TTHintText1
        {
            get { return _ttHintText1; }
        }

        public static string TTHintText2
        {
            get { return _ttHintText2; }
        }

        public static string TTPencilText
        {
            get { return _ttPencilText; }
        }

        public static string TTPenText
        {
            get { return _ttPenText; }
        }

        public static string TTUndoText
        {
            get { return _ttUndoText; }
        }

        public static string TTRedoText
        {
            get { return _ttRedoText; }
        }

        public static string TTSolveText
        {
            get { return _ttSolveText; }
        }

        public static string TTUpdateCandidateText
        {
            get { return _ttUpdateCandidateText; }
        }

        #endregion  // TOOLBAR

        #region STATUS

        #region FONTS

        /// <summary>
        /// Two font names kept as localized strings, so each culture's resources can name different
        /// fonts.
        /// </summary>
        public static string GeneralFontName1Text
        {
            get { return _generalFontName1Text; }
        }

        public static string GeneralFontName2Text
        {
            get { return _generalFontName2Text; }
        }

        #endregion // FONTS

        #region METHODS

        /// <summary>
        /// The auto-update format text and the chosen and not-chosen words are separate resources.
        /// Nothing in this class fills the format.
        /// </summary>
        public static string AutoUpdateCandidatesFormatText
        {
            get { return _autoUpdateCandidatesFormatText; }
        }

        public static string HaveChosenText
        {
            get { return _haveChosenText; }
        }

        public static string HaveNotChosenText
        {
            get { return _haveNotChosenText; }
        }

        #endregion // METHODS
        
        #region ACTIONS

        /// <summary>
        /// The undo and redo hint format is exposed together with the will and will-not words. Any
        /// combining happens outside this class.
        /// </summary>
        public static string UndoRedoHintFormatText
        {
            get { return _undoRedoHintFormatText; }
        }

        public static string WillNotText
        {
            get { return _willNotText; }
        }

        public static string WillText
        {
            get { return _willText; }
        }

        #region AUTOUPDATECANDIDATES

        public static string TryCandidatesModeText
        {
            get { return _tryCandidatesModeText; }
        }

        #endregion // AUTOUPDATECANDIDATES

        #region ACTIONANDHELP

        public static string InputActualNumberFormatText
        {
            get { return _inputActualNumberFormatText; }
        }

        public static string InputCandidateFormatText
        {
            get { return _inputCandidateFormatText; }
        }

        public static string InputCheckErrorText
        {
            get { return _inputCheckErrorText; }
        }

        public static string RemoveActualNumberFormatText
        {
            get { return _removeActualNumberFormatText; }
        }

        public static string RemoveCandidateFormatText
        {
            get { return _removeCandidateFormatText; }
        }

        public static string ChangeCandidatesFormatText
        {
            get { return _changeCandidatesFormatText; }
        }

        public static string RemoveAllCandidatesFormatText
        {
            get { return _removeAllCandidatesFormatText; }
        }

        #endregion // ACTIONANDHELP

        #endregion // ACTIONS
        
        #region PUZZLE

        /// <summary>
        /// The property, the field and the resource key all share this spelling. Renaming the
        /// property alone keeps loading working, but renaming the key also requires the resource
        /// file to change.
        /// </summary>
        public static string PuzzleCurrentlNumberLabelText
        {
            get { return _puzzleCurrentlNumberLabelText; }
        }

        public static string PuzzleInfoText
        {
            get { return _puzzleInfoText; }
        }

        public static string PuzzleNumberLeftLabelText
        {
            get { return _puzzleNumberLeftLabelText; }
        }

        public static string PuzzleOriginalNumberLabelText
        {
            get { return _puzzleOriginalNumberLabelText; }
        }

        public static string PuzzleSizeLabelText
        {
            get { return _puzzleSizeLabelText; }
        }

        public static string PuzzleStatusLabelText
        {
            get { return _puzzleStatusLabelText; }
        }

        #endregion // PUZZLE

        #endregion // STATUS

        #region PREFERENCES

        #region LANGUAGE

        /// <summary>
        /// The language names are looked up with _ci like everything else, so each one comes back
        /// in the currently loaded language, not in its own language.
        /// </summary>
        public static string LanguageText
        {
            get { return _languageText; }
        }

        public static string EnglishText
        {
            get { return _englishText; }
        }

        public static string SimplifiedChineseText
        {
            get { return _simplifiedChineseText; }
        }

        public static string TraditionalChineseText
        {
            get { return _traditionalChineseText; }
        }

        /// <summary>
        /// Title and text of the warning about changing language. Both are loaded in the current
        /// language, before any switch takes effect.
        /// </summary>
        public static string LanguageChangingWarningTitle
        {
            get { return _languageChangingWarningTitle; }
        }

        public static string LanguageChangingWarningText
        {
            get { return _languageChangingWarningText; }
        }

        #region INPUT

        /// <summary>
        /// Input-option texts, each loaded under a key identical to its property name.
        /// </summary>
        public static string OptionInputAllowKeyboardText
        {
            get { return _optionInputAllowKeyboardText; }
        }

        public static string OptionInputAllowMultipleInputText
        {
            get { return _optionInputAllowMultipleInputText; }
        }

        public static string OptionInputFIFOText
        {
            get { return _optionInputFIFOText; }
        }

        public static string OptionInputLVCRCText
        {
            get { return _optionInputLVCRCText; }
        }

        public static string OptionInputLVRCText
        {
            get { return _optionInputLVRCText; }
        }

        public static string OptionInputShowDialerPadText
        {
            get { return _optionInputShowDialerPadText; }
        }

        public static string OptionInputSpiralText
        {
            get { return _optionInputSpiralText; }
        }

        public static string OptionInputSpokeText
        {
            get { return _optionInputSpokeText; }
        }

        public static string OptionInputText
        {
            get { return _optionInputText; }
        }

        public static string OptionInputUseAnimationText
        {
            get { return _optionInputUseAnimationText; }
        }


        #endregion // INPUT

        #endregion // LANGUAGE

        #region CLEARCANDIDATES

        /// <summary>
        /// Candidate and filter texts. As with the other groups, the region name here does not
        /// change how the strings are loaded.
        /// </summary>
        public static string CandidatesText
        {
            get { return _candidatesText; }
        }

        public static string ClearAllCandidatesText
        {
            get { return _clearAllCandidatesText; }
        }

        public static string UpdateCandidatesText
        {
            get { return _updateCandidatesText; }
        }

        public static string FilterForCandidatesText
        {
            get { return _filterForCandidatesText; }
        }

        public static string FilterForValueText
        {
            get { return _filterForValueText; }
        }

        public static string FilterText
        {
            get { return _filterText; }
        }

        public static string NoAnimationText
        {
            get { return _noAnimationText; }
        }

        public static string RBtnInputCandidatesText
        {
            get { return _rbtnInputCandidatesText; }
        }


        #endregion // CLEARCANDIDATES

        #region FILTERS

        public static string DoNotUseDialerPadText
        {
            get { return _doNotUseDialerPadText; }
        }

        public static string DialerPadText
        {
            get { return _dialerPadText; }
        }

        #endregion // FILTERS

        #region MESSAGES

        /// <summary>
        /// Message-option texts and the matching warning texts are separate keys. For example,
        /// MessageOnExitText and ExitWarningText are two different resources.
        /// </summary>
        public static string MessageOnClearCandidatesText
        {
            get { return _messageOnClearCandidatesText; }
        }

        public static string MessageOnExitText
        {
            get { return _messageOnExitText; }
        }

        public static string MessageOnSolveAllText
        {
            get { return _messageOnSolveAllText; }
        }

        public static string MessagesText
        {
            get { return _messagesText; }
        }

        public static string ShowWarningMessagesText
        {
            get { return _showWarningMessagesText; }
        }

        public static string ClearAllCandidatesWarningText
        {
            get { return _clearAllCandidatesWarningText; }
        }

        public static string ExitWarningText
        {
            get { return _exitWarningText; }
        }

        public static string SolveAllWarningText
        {
            get { return _solveAllWarningText; }
        }

        public static string PopupMessageText
        {
            get { return _popupMessageText; }
        }

        #endregion // MESSAGES

        #region TOOLTIP

        public static string TooltipText
        {
            get { return _tooltipText; }
        }

        public static string ShowTooltipText
        {
            get { return _showTooltipText; }
        }

        #endregion // TOOLTIP

        #region NOTE

        /// <summary>
        /// Short texts for the notes area, each loaded under its own key.
        /// </summary>
        public static string HelpedText
        {
            get { return _helpedText; }
        }

        public static string NotHelpedText
        {
            get { return _notHelpedText; }
        }

        public static string ClearCandidatesHintText
        {
            get { return _clearCandidatesHintText; }
        }

        public static string MethodDirectHintText
        {
            get { return _methodDirectHintText; }
        }

        public static string MethodCandidatesHintText
        {
            get { return _methodCandidatesHintText; }
        }

        #endregion  // NOTE

        #endregion // PREFERENCES

        #region MISC

        /// <summary>
        /// The finish and sorry images are premultiplied copies like the toolbar bitmaps.
        /// </summary>
        public static Bitmap FinishImage
        {
            get { return _finishImage; }
        }

        public static Bitmap SorryImage
        {
            get { return _sorryImage; }
        }

        /// <summary>
        /// The premultiplied copy of the MainIconImage resource. MainIcon below is a separate
        /// resource named MainIcon and is kept as an Icon.
        /// </summary>
        public static Bitmap MainIconImage
        {
            get { return _mainIconImage; }
        }

        public static Icon MainIcon
        {
            get { return _mainIcon; }
        }

        public static string SolutionText
        {
            get { return _solutionText; }
        }

        /// <summary>
        /// Even the colon is localized, so each culture's resources can supply their own form of
        /// this punctuation.
        /// </summary>
        public static string ColonText
        {
            get { return _colonText; }
        }

        public static string ClipboardText
        {
            get { return _clipboardText; }
        }

        public static string CopyAsImageText
        {
            get { return _copyAsImageText; }
        }

        public static string CopyAsTextText
        {
            get { return _copyAsTextText; }
        }

        public static string CopyIndexText
        {
            get { return _copyIndexText; }
        }

        public static string CopyOrigPuzzleText
        {
            get { return _copyOrigPuzzleText; }
        }

        public static string CopyTextText
        {
            get { return _copyTextText; }
        }

        public static string FileText
        {
            get { return _fileText; }
        }

        /// <summary>
        /// Four separately keyed format labels, numbered 1 to 4. They are returned as plain
        /// strings.
        /// </summary>
        public static string Format1Text
        {
            get { return _format1Text; }
        }

        public static string Format2Text
        {
            get { return _format2Text; }
        }

        public static string Format3Text
        {
            get { return _format3Text; }
        }

        public static string Format4Text
        {
            get { return _format4Text; }
        }

        public static string SaveOrigPuzzleText
        {
            get { return _saveOrigPuzzleText; }
        }

        public static string SaveTextFileText
        {
            get { return _saveTextFileText; }
        }

        public static string SaveAsTextText
        {
            get { return _saveAsTextText; }
        }

        public static string SaveAsImageText
        {
            get { return _saveAsImageText; }
        }

        public static string UseSaveSettingsText
        {
            get { return _useSaveSettingsText; }
        }

        public static string SaveImageAsText
        {
            get { return _saveImageAsText; }
        }

        public static string CopyText
        {
            get { return _copyText; }
        }

        public static string PasteText
        {
            get { return _pasteText; }
        }

        public static string ClipboardErrorText
        {
            get { return _clipboardErrorText; }
        }

        /// <summary>
        /// Texts for designing a puzzle. The hint format among them is returned unformatted.
        /// </summary>
        public static string DesignPuzzleSaveText
        {
            get { return _designPuzzleSaveText; }
        }

        public static string DesignPuzzleText
        {
            get { return _designPuzzleText; }
        }

        public static string DesignPuzzleHintFormatText
        {
            get { return _designPuzzleHintFormatText; }
        }

        public static string DesignPuzzleWarningText
        {
            get { return _designPuzzleWarningText; }
        }

        public static string DesignPuzzleErrorText
        {
            get { return _designPuzzleErrorText; }
        }

        public static string QuitPuzzleWarningText
        {
            get { return _quitPuzzleWarningText; }
        }

        public static string FinishText
        {
            get { return _finishText; }
        }

        public static string DesignStartText
        {
            get { return _designStartText; }
        }

        public static string EnterNameAndKeyText
        {
            get { return _enterNameAndKeyText; }
        }

        /// <summary>
        /// Trial-expired texts numbered 01 to 06, plus a title and a caption. The title and caption
        /// are declared in a different order from how they are loaded, which has no effect because
        /// each assignment is independent.
        /// </summary>
        public static string TrialExpiredText01
        {
            get { return _trialExpiredText01; }
        }

        public static string TrialExpiredText02
        {
            get { return _trialExpiredText02; }
        }

        public static string TrialExpiredText03
        {
            get { return _trialExpiredText03; }
        }

        public static string TrialExpiredText04
        {
            get { return _trialExpiredText04; }
        }

        public static string TrialExpiredText05
        {
            get { return _trialExpiredText05; }
        }

        public static string TrialExpiredText06
        {
            get { return _trialExpiredText06; }
        }

        public static string TrialExpiredTitleText
        {
            get { return _trialExpiredTitleText; }
        }

        public static string TrialExpiredCaptionText
        {
            get { return _trialExpiredCaptionText; }
        }

        public static string InvalidLicenseTitleText
        {
            get { return _invalidLicenseTitleText; }
        }

        public static string LabelInvLicenseText01
        {
            get { return _labelInvLicenseText01; }
        }

        public static string LabelInvLicenseText02
        {
            get { return _labelInvLicenseText02; }
        }

        public static string LabelInvLicenseText03
        {
            get { return _labelInvLicenseText03; }
        }

        public static string ButtonReportErrorText
        {
            get { return _buttonReportErrorText; }
        }

        /// <summary>
        /// Returns the value loaded from the key HintText, the same string that BtnHintText
        /// returns.
        /// </summary>
        public static string HintText
        {
            get { return _hintText; }
        }

        public static string OptionHintsGrpBoxText
        {
            get { return _optionHintsGrpBoxText; }
        }

        public static string OptionHintsRdoOption1Text
        {
            get { return _optionHintsRdoOption1Text; }
        }

        public static string OptionHintsRdoOption2Text
        {
            get { return _optionHintsRdoOption2Text; }
        }

        public static string OptionHintsRdoOption3Text
        {
            get { return _optionHintsRdoOption3Text; }
        }

        public static string OptionHintsRdoOption4Text
        {
            get { return _optionHintsRdoOption4Text; }
        }

        public static string OptionHintsChkHighlightUnitText
        {
            get { return _optionHintsChkHighlightUnitText; }
        }

        public static string HintToDoText
        {
            get { return _hintToDoText; }
        }

        public static string HintTechniqueToUseText
        {
            get { return _hintTechniqueToUseText; }
        }

        public static string HintHighlightText1
        {
            get { return _hintHighlightText1; }
        }

        public static string HintHighlightText2
        {
            get { return _hintHighlightText2; }
        }

        #endregion // MISC
        
        #region CULTURE

        /// <summary>
        /// Maps Preferences.Language to a culture, stores it in _ci and reloads every string field.
        /// Calling it alone switches the strings but leaves the image fields as they are. An
        /// outside first call runs the static constructor first, which already performs one full
        /// load, so the strings are loaded twice. A value outside the four cases leaves _ci
        /// unchanged; on the very first load that means _ci stays null and no strings are loaded.
        /// </summary>
        public static void OnLanguageChangeCulture()
        {
            //we must determine here once again which language set to be used

            switch (Preferences.Language)
            {
                case LanguageName.English:
                    _ci = _ciEng;
                    break;
                case LanguageName.SimplifiedChinese:
                    _ci = _ciChs;
                    break;
                case LanguageName.TraditionalChinese:
                    _ci = _ciCht;
                    break;
                // For this load, _ci stays the thread culture. Strings are therefore fetched for
                // that culture, with ResourceManager falling back to its parent culture and then
                // to the neutral resources. Only a later call that reads the language written back
                // below uses one of the three fixed cultures.
                case LanguageName.Unknown:
                    _ci = Thread.CurrentThread.CurrentCulture;
                    // ENU matches cultures whose Windows three-letter language name is ENU, such
                    // as en-US. A culture such as en-GB, whose three-letter name is ENG, fails
                    // this test, misses the Chinese tests and still ends in the final English
                    // branch.
                    if (string.Compare(_ci.ThreeLetterWindowsLanguageName, "ENU", true) == 0)
                    {
                        Preferences.Language = LanguageName.English;
                    }
                    else if (string.Compare(_ci.EnglishName, "Chinese (People's Republic Of China)", true) == 0 ||
                        string.Compare(_ci.EnglishName, "Chinese (Singapore)", true) == 0 ||
                        string.Compare(_ci.ThreeLetterWindowsLanguageName, "CHS", true) == 0)
                    {
                        // Simplified Chinese is detected either by the three-letter name CHS or by
                        // one of two English display names. The comparisons ignore case, so a
                        // display name written with "of" instead of "Of" still matches.
                        Preferences.Language = LanguageName.SimplifiedChinese;
                    }
                    else if (string.Compare(_ci.EnglishName, "Chinese (Hong Kong S.A.R.)", true) == 0 ||
                        string.Compare(_ci.EnglishName, "Chinese (Macau S.A.R.)", true) == 0 ||
                        string.Compare(_ci.EnglishName, "Chinese (Taiwan)", true) == 0 ||
                        string.Compare(_ci.ThreeLetterWindowsLanguageName, "CHT", true) == 0)
                    {
                        // The display-name checks catch Chinese cultures whose three-letter name
                        // is not CHT. The three-letter test catches any culture whose display name
                        // is worded differently.
                        Preferences.Language = LanguageName.TraditionalChinese;
                    }
                    else
                    {
                        // Every other culture falls back to English, including the invariant
                        // culture, whose three-letter name and display name match none of the
                        // tests above.
                        Preferences.Language = LanguageName.English;
                    }
                    break;
            }

            // Skips loading when no case has ever set _ci. On later calls, _ci keeps its previous
            // culture even if no case matched, so the strings are reloaded for that earlier
            // culture.
            if (_ci != null)
                GetStringResources();
        }

        /// <summary>
        /// Replaces _manager with a new strings ResourceManager and copies every localized string
        /// for _ci into its field. Each key is written out by hand, so a new string needs a field,
        /// a property and a line here. A missing key sets only that field to null. If no resources
        /// for the base name can be found at all, the first GetString throws
        /// MissingManifestResourceException and every field keeps its previous value.
        /// </summary>
        private static void GetStringResources()
        {
            // Only reached through OnLanguageChangeCulture. At this point _manager may hold the
            // images manager from an earlier ReadResources call or the previous strings manager,
            // and either is disposed only if it implements IDisposable.
            if (_manager != null)
            {
                IDisposable d = _manager as IDisposable;
                if (d != null)
                    d.Dispose();
            }

            // A new manager is created on every reload, so nothing cached by the previous manager
            // is reused. Each lookup below falls back from _ci to its parent culture and then to
            // the neutral resources.
            _manager = new ResourceManager(_stringsResourceFileName, _resourceAssembly);

            #region StongResources

            // Every lookup passes _ci explicitly, so the strings do not depend on the thread's
            // current UI culture, unlike the image lookups in ReadResources.
            _titleText = _manager.GetString("TitleText", _ci);
            _notRegisteredText = _manager.GetString("NotRegisteredText", _ci);
            _puzzleNotFinishedText = _manager.GetString("PuzzleNotFinishedText", _ci);
            _warningText = _manager.GetString("WarningText", _ci);
            _errorText = _manager.GetString("ErrorText", _ci);
            _failToSavePuzzleText = _manager.GetString("FailToSavePuzzleText", _ci);
            _cannotFindHelpErrorText = _manager.GetString("CannotFindHelpErrorText", _ci);
            _oKText = _manager.GetString("OKText", _ci);
            _cancelText = _manager.GetString("CancelText", _ci);
            _aboutFormatText = _manager.GetString("AboutFormatText", _ci);
            _productFullNameFormatText = _manager.GetString("ProductFullNameFormatText", _ci);
            _authorNameText = _manager.GetString("AuthorNameText", _ci);
            _byText = _manager.GetString("ByText", _ci);
            _studioNameText = _manager.GetString("StudioNameText", _ci);
            _checkForUpdatesText = _manager.GetString("CheckForUpdatesText", _ci);
            _trialDaysExpiredText = _manager.GetString("TrialDaysExpiredText", _ci);
            _newText = _manager.GetString("NewText", _ci);
            _loadText = _manager.GetString("LoadText", _ci);
            _saveText = _manager.GetString("SaveText", _ci);
            _difficultyText = _manager.GetString("DifficultyText", _ci);
            _userModeText = _manager.GetString("UserModeText", _ci);
            _logicModeText = _manager.GetString("LogicModeText", _ci);
            _optionsText = _manager.GetString("OptionsText", _ci);
            _helpText = _manager.GetString("HelpText", _ci);
            _veryEasyText = _manager.GetString("VeryEasyText", _ci);
            _easyText = _manager.GetString("EasyText", _ci);
            _mediumText = _manager.GetString("MediumText", _ci);
            _hardText = _manager.GetString("HardText", _ci);
            _veryHardText = _manager.GetString("VeryHardText", _ci);
            // _btnHintText reads the key HintText, which _hintText also reads near the end of this
            // list. Changing that one resource changes both properties.
            _btnHintText = _manager.GetString("HintText", _ci);
            _btnSolveAllText = _manager.GetString("SolveAllText", _ci);
            _btnSolveByStepsText = _manager.GetString("SolveByStepsText", _ci);
            _initialLogicFormatText = _manager.GetString("InitialLogicFormatText", _ci);
            _richTextNormalFontNameText = _manager.GetString("RichTextNormalFontNameText", _ci);
            _richTextNormalFontSizeText = _manager.GetString("RichTextNormalFontSizeText", _ci);
            _helpFileNameText = _manager.GetString("HelpFileNameText", _ci);
            _authorWebSiteText = _manager.GetString("AuthorWebSiteText", _ci);
            _visitAuthorWebSiteText = _manager.GetString("VisitAuthorWebSiteText", _ci);
            _unknownErrorText = _manager.GetString("UnknownErrorText", _ci);
            _puzzleCannotBeSolvedText1 = _manager.GetString("PuzzleCannotBeSolvedText1", _ci);
            _puzzleCannotBeSolvedText2 = _manager.GetString("PuzzleCannotBeSolvedText2", _ci);
            _puzzleCannotBeSolvedText3 = _manager.GetString("PuzzleCannotBeSolvedText3", _ci);
            _puzzleCannotBeSolvedText4 = _manager.GetString("PuzzleCannotBeSolvedText4", _ci);
            _puzzleCannotBeSolvedText5 = _manager.GetString("PuzzleCannotBeSolvedText5", _ci);
            _puzzleSolvedByHintText1 = _manager.GetString("PuzzleSolvedByHintText1", _ci);
            _puzzleSolvedByHintText2 = _manager.GetString("PuzzleSolvedByHintText2", _ci);
            _puzzleSolvedByHintText3 = _manager.GetString("PuzzleSolvedByHintText3", _ci);
            _puzzleSolvedByHintText4 = _manager.GetString("PuzzleSolvedByHintText4", _ci);
            _puzzleSolvedByHintText5 = _manager.GetString("PuzzleSolvedByHintText5", _ci);
            _puzzleSolvedByHintText6 = _manager.GetString("PuzzleSolvedByHintText6", _ci);
            _puzzleSolvedByHintText7 = _manager.GetString("PuzzleSolvedByHintText7", _ci);
            _puzzleSolvedByHintText8 = _manager.GetString("PuzzleSolvedByHintText8", _ci);
            _puzzleSolvedByHintText9 = _manager.GetString("PuzzleSolvedByHintText9", _ci);
            _puzzleSolvedByHintText10 = _manager.GetString("PuzzleSolvedByHintText10", _ci);
            _puzzleSolvedText1 = _manager.GetString("PuzzleSolvedText1", _ci);
            _puzzleSolvedText2 = _manager.GetString("PuzzleSolvedText2", _ci);
            _puzzleSolvedText3 = _manager.GetString("PuzzleSolvedText3", _ci);
            _puzzleSolvedText4 = _manager.GetString("PuzzleSolvedText4", _ci);
            _puzzleSolvedText5 = _manager.GetString("PuzzleSolvedText5", _ci);
            _puzzleSolvedText6 = _manager.GetString("PuzzleSolvedText6", _ci);
            _puzzleSolvedText7 = _manager.GetString("PuzzleSolvedText7", _ci);
            _puzzleSolvedText8 = _manager.GetString("PuzzleSolvedText8", _ci);
            _puzzleSolvedText9 = _manager.GetString("PuzzleSolvedText9", _ci);
            _puzzleSolvedText10 = _manager.GetString("PuzzleSolvedText10", _ci);
            _puzzleNotCorrectlySolvedText1 = _manager.GetString("PuzzleNotCorrectlySolvedText1", _ci);
            _puzzleNotCorrectlySolvedText2 = _manager.GetString("PuzzleNotCorrectlySolvedText2", _ci);
            _puzzleNotCorrectlySolvedText3 = _manager.GetString("PuzzleNotCorrectlySolvedText3", _ci);
            _puzzleNotCorrectlySolvedText4 = _manager.GetString("PuzzleNotCorrectlySolvedText4", _ci);
            _puzzleNotCorrectlySolvedText5 = _manager.GetString("PuzzleNotCorrectlySolvedText5", _ci);
            _puzzleNotCorrectlySolvedText6 = _manager.GetString("PuzzleNotCorrectlySolvedText6", _ci);
            _puzzleNotCorrectlySolvedText7 = _manager.GetString("PuzzleNotCorrectlySolvedText7", _ci);
            _puzzleNotCorrectlySolvedText8 = _manager.GetString("PuzzleNotCorrectlySolvedText8", _ci);
            _emptyPuzzleText = _manager.GetString("EmptyPuzzleText", _ci);
            // The many-hints and few-hints variants are loaded after EmptyPuzzleText, not next to
            // the other message groups. Each assignment is independent, so the order here does not
            // matter.
            _puzzleSolvedByUserWithManyHintsText1 = _manager.GetString("PuzzleSolvedByUserWithManyHintsText1", _ci);
            _puzzleSolvedByUserWithManyHintsText2 = _manager.GetString("PuzzleSolvedByUserWithManyHintsText2", _ci);
            _puzzleSolvedByUserWithManyHintsText3 = _manager.GetString("PuzzleSolvedByUserWithManyHintsText3", _ci);
            _puzzleSolvedByUserWithManyHintsText4 = _manager.GetString("PuzzleSolvedByUserWithManyHintsText4", _ci);
            _puzzleSolvedByUserWithFewHintsText1 = _manager.GetString("PuzzleSolvedByUserWithFewHintsText1", _ci);
            _puzzleSolvedByUserWithFewHintsText2 = _manager.GetString("PuzzleSolvedByUserWithFewHintsText2", _ci);
            _puzzleSolvedByUserWithFewHintsText3 = _manager.GetString("PuzzleSolvedByUserWithFewHintsText3", _ci);
            _puzzleSolvedByUserWithFewHintsText4 = _manager.GetString("PuzzleSolvedByUserWithFewHintsText4", _ci);
            _puzzleSolvedByUserWithFewHintsText5 = _manager.GetString("PuzzleSolvedByUserWithFewHintsText5", _ci);
            _puzzleCannotBeSolvedErrorText = _manager.GetString("PuzzleCannotBeSolvedErrorText", _ci);
            _wronglyFilledCellsPrefixText = _manager.GetString("WronglyFilledCellsPrefixText", _ci);
            _wronglyFilledCellsFormatText = _manager.GetString("WronglyFilledCellsFormatText", _ci);
            _noUsableHintText = _manager.GetString("NoUsableHintText", _ci);
            _initializeSolutionGridText = _manager.GetString("InitializeSolutionGridText", _ci);
            _multipleValidSolutionPuzzleSolvedText = _manager.GetString("MultipleValidSolutionPuzzleSolvedText", _ci);
            _multipleValidSolutionText = _manager.GetString("MultipleValidSolutionText", _ci);
            _notValidPuzzleText = _manager.GetString("NotValidPuzzleText", _ci);
            _noValidSolutionText = _manager.GetString("NoValidSolutionText", _ci);
            _soleValidSolutionPuzzleSolvedText = _manager.GetString("SoleValidSolutionPuzzleSolvedText", _ci);
            _soleValidSolutionText = _manager.GetString("SoleValidSolutionText", _ci);
            // The ten numbered brute-force keys are followed by the unnumbered UseBruteForceText
            // key, a separate resource and not an eleventh variant.
            _useBruteForceText1 = _manager.GetString("UseBruteForceText1", _ci);
            _useBruteForceText2 = _manager.GetString("UseBruteForceText2", _ci);
            _useBruteForceText3 = _manager.GetString("UseBruteForceText3", _ci);
            _useBruteForceText4 = _manager.GetString("UseBruteForceText4", _ci);
            _useBruteForceText5 = _manager.GetString("UseBruteForceText5", _ci);
            _useBruteForceText6 = _manager.GetString("UseBruteForceText6", _ci);
            _useBruteForceText7 = _manager.GetString("UseBruteForceText7", _ci);
            _useBruteForceText8 = _manager.GetString("UseBruteForceText8", _ci);
            _useBruteForceText9 = _manager.GetString("UseBruteForceText9", _ci);
            _useBruteForceText10 = _manager.GetString("UseBruteForceText10", _ci);
            _useBruteForceText = _manager.GetString("UseBruteForceText", _ci);
            _askUserToUpdateCandidateText = _manager.GetString("AskUserToUpdateCandidateText", _ci);
            _initialEliminationFormatText = _manager.GetString("InitialEliminationFormatText", _ci);
            _validSolutionText = _manager.GetString("ValidSolutionText", _ci);
            _invalidSolutionText = _manager.GetString("InvalidSolutionText", _ci);
            _congratulationsText = _manager.GetString("CongratulationsText", _ci);
            _sorryText = _manager.GetString("SorryText", _ci);
            _hourText = _manager.GetString("HourText", _ci);
            _minuteText = _manager.GetString("MinuteText", _ci);
            _secondText = _manager.GetString("SecondText", _ci);
            _rowsText = _manager.GetString("RowsText", _ci);
            _columnsText = _manager.GetString("ColumnsText", _ci);
            _andText = _manager.GetString("AndText", _ci);
            _rowFormatText = _manager.GetString("RowFormatText", _ci);
            _columnFormatText = _manager.GetString("ColumnFormatText", _ci);
            _blockFormatText = _manager.GetString("BlockFormatText", _ci);
            _cellFormatText = _manager.GetString("CellFormatText", _ci);
            _rowsFormatText = _manager.GetString("RowsFormatText", _ci);
            _columnsFormatText = _manager.GetString("ColumnsFormatText", _ci);
            _blocksFormatText = _manager.GetString("BlocksFormatText", _ci);
            _cellsFormatText = _manager.GetString("CellsFormatText", _ci);
            _soleCellText = _manager.GetString("SoleCellText", _ci);
            _soleCellLogicFormatText = _manager.GetString("SoleCellLogicFormatText", _ci);
            _processOfEliminationText = _manager.GetString("ProcessOfEliminationText", _ci);
            _processOfEliminationLogicFormatText = _manager.GetString("ProcessOfEliminationLogicFormatText", _ci);
            _blurryPOEText = _manager.GetString("BlurryPOEText", _ci);
            _blurryPOELogicFormatText1 = _manager.GetString("BlurryPOELogicFormatText1", _ci);
            _soleCandidateText = _manager.GetString("SoleCandidateText", _ci);
            _soleCandidateLogicFormatText = _manager.GetString("SoleCandidateLogicFormatText", _ci);
            _combinedPOEText = _manager.GetString("CombinedPOEText", _ci);
            _combinedPOELogicFormatText1 = _manager.GetString("CombinedPOELogicFormatText1", _ci);
            _combinedPOELogicFormatText2 = _manager.GetString("CombinedPOELogicFormatText2", _ci);
            _rectanglePOEText = _manager.GetString("RectanglePOEText", _ci);
            _rectanglePOELogicFormatText1 = _manager.GetString("RectanglePOELogicFormatText1", _ci);
            _rectanglePOELogicFormatText2 = _manager.GetString("RectanglePOELogicFormatText2", _ci);
            _nakedSingleText = _manager.GetString("NakedSingleText", _ci);
            _hiddenSingleText = _manager.GetString("HiddenSingleText", _ci);
            _intersectionRemovalText = _manager.GetString("IntersectionRemovalText", _ci);
            _nakedPairText = _manager.GetString("NakedPairText", _ci);
            _nakedTripletText = _manager.GetString("NakedTripletText", _ci);
            _nakedQuadText = _manager.GetString("NakedQuadText", _ci);
            _hiddenPairText = _manager.GetString("HiddenPairText", _ci);
            _hiddenTripletText = _manager.GetString("HiddenTripletText", _ci);
            _hiddenQuadText = _manager.GetString("HiddenQuadText", _ci);
            _xwingText = _manager.GetString("XwingText", _ci);
            _xywingText = _manager.GetString("XYwingText", _ci);
            _xyzwingText = _manager.GetString("XYZwingText", _ci);
            _swordfishText = _manager.GetString("SwordfishText", _ci);
            _wxyzwingText = _manager.GetString("WXYZwingText", _ci);
            // From here the LogicFormat strings are read. Their placeholders are not checked, so a
            // resource with the wrong placeholders only fails when a caller formats it.
            _removeValueFromCRBLogicFormatText = _manager.GetString("RemoveValueFromCRBLogicFormatText", _ci);
            _nakedSingleLogicFormatText = _manager.GetString("NakedSingleLogicFormatText", _ci);
            _hiddenSingleLogicFormatText = _manager.GetString("HiddenSingleLogicFormatText", _ci);
            _intersectionRemovalLogicFormatText = _manager.GetString("IntersectionRemovalLogicFormatText", _ci);
            _intersectionRemovalLogicFormatText2 = _manager.GetString("IntersectionRemovalLogicFormatText2", _ci);
            _nakedSubsetLogicFormatText = _manager.GetString("NakedSubsetLogicFormatText", _ci);
            _nakedSubsetLogicFormatText2 = _manager.GetString("NakedSubsetLogicFormatText2", _ci);
            _hiddenSubsetLogicFormatText = _manager.GetString("HiddenSubsetLogicFormatText", _ci);
            _hiddenSubsetLogicFormatText2 = _manager.GetString("HiddenSubsetLogicFormatText2", _ci);
            _xwingLogicFormatText = _manager.GetString("XwingLogicFormatText", _ci);
            _xwingLogicFormatText2 = _manager.GetString("XwingLogicFormatText2", _ci);
            _xywingLogicFormatText = _manager.GetString("XYwingLogicFormatText", _ci);
            _xywingLogicFormatText2 = _manager.GetString("XYwingLogicFormatText2", _ci);
            _xyzwingLogicFormatText = _manager.GetString("XYZwingLogicFormatText", _ci);
            _swordfishLogicFormatText = _manager.GetString("SwordfishLogicFormatText", _ci);
            _swordfishLogicFormatText2 = _manager.GetString("SwordfishLogicFormatText2", _ci);
            _wxyzwingLogicFormatText = _manager.GetString("WXYZwingLogicFormatText", _ci);
            _menuPuzzleText = _manager.GetString("MenuPuzzleText", _ci);
            _menuNewPuzzleText = _manager.GetString("MenuNewPuzzleText", _ci);
            _menuSetDifficultyText = _manager.GetString("MenuSetDifficultyText", _ci);
            _menuOpenPuzzleText = _manager.GetString("MenuOpenPuzzleText", _ci);
            _menuSavePuzzleText = _manager.GetString("MenuSavePuzzleText", _ci);
            _menuRestartPuzzleText = _manager.GetString("MenuRestartPuzzleText", _ci);
            _menuExitText = _manager.GetString("MenuExitText", _ci);
            _menuToolsText = _manager.GetString("MenuToolsText", _ci);
            _menuSolvePuzzleText = _manager.GetString("MenuSolvePuzzleText", _ci);
            _menuHelpTopicsText = _manager.GetString("MenuHelpTopicsText", _ci);
            _menuEnterRegistrationCodeText = _manager.GetString("MenuEnterRegistrationCodeText", _ci);
            _menuAboutText = _manager.GetString("MenuAboutText", _ci);
            _whenMouseIsOverACellText = _manager.GetString("WhenMouseIsOverACellText", _ci);
            _highlightTheCellText = _manager.GetString("HighlightTheCellText", _ci);
            _highlightTheRowAndColumnText = _manager.GetString("HighlightTheRowAndColumnText", _ci);
            _warnOnErrorText = _manager.GetString("WarnOnErrorText", _ci);
            _displayText = _manager.GetString("DisplayText", _ci);
            _generalText = _manager.GetString("GeneralText", _ci);
            _methodsOptionText = _manager.GetString("MethodsOptionText", _ci);
            _whenDirectMethodChosenText = _manager.GetString("WhenDirectMethodChosenText", _ci);
            _whenCandidatesMethodChosenText = _manager.GetString("WhenCandidatesMethodChosenText", _ci);
            _autoUpdateCandidatesText = _manager.GetString("AutoUpdateCandidatesText", _ci);
            _trialCaptionText = _manager.GetString("TrialCaptionText", _ci);
            _trialText = _manager.GetString("TrialText", _ci);
            _trialButtonText = _manager.GetString("TrialButtonText", _ci);
            _licensedToText = _manager.GetString("LicensedToText", _ci);
            _thanksForRegistrationTitleText = _manager.GetString("ThanksForRegistrationTitleText", _ci);
            _thanksForRegistrationContentText = _manager.GetString("ThanksForRegistrationContentText", _ci);
            _sorryForRegistrationTitleText = _manager.GetString("SorryForRegistrationTitleText", _ci);
            _sorryForRegistrationContentText = _manager.GetString("SorryForRegistrationContentText", _ci);
            _purchaseLinkText = _manager.GetString("PurchaseLinkText", _ci);
            _openPageFailContentText = _manager.GetString("OpenPageFailContentText", _ci);
            _openPageFailTitleText = _manager.GetString("OpenPageFailTitleText", _ci);
            _closeText = _manager.GetString("CloseText", _ci);
            _labelInstructionText = _manager.GetString("LabelInstructionText", _ci);
            _nameText = _manager.GetString("NameText", _ci);
            _keyText = _manager.GetString("KeyText", _ci);
            _buyNowText = _manager.GetString("BuyNowText", _ci);
            // Key RegistrateThanks has no Text suffix, matching its field.
            _registrateThanks = _manager.GetString("RegistrateThanks", _ci);
            _trialLabel2Text = _manager.GetString("TrialLabel2Text", _ci);
            _trialLabel7Text = _manager.GetString("TrialLabel7Text", _ci);
            _registrateLabel4Text = _manager.GetString("RegistrateLabel4Text", _ci);
            _registrateText = _manager.GetString("RegistrateText", _ci);
            _onlineRegistrateText = _manager.GetString("OnlineRegistrateText", _ci);
            _generatingText = _manager.GetString("GeneratingText", _ci);
            _rMenuAutoUpdateCanText = _manager.GetString("RMenuAutoUpdateCanText", _ci);
            _ttRMenuAutoUpdateCanText = _manager.GetString("TTRMenuAutoUpdateCanText", _ci);
            _rMenuRestartText = _manager.GetString("RMenuRestartText", _ci);
            _rMenuSolveText = _manager.GetString("RMenuSolveText", _ci);
            _ttEraseText = _manager.GetString("TTEraseText", _ci);
            _ttHintMode1Text = _manager.GetString("TTHintMode1Text", _ci);
            _ttHintMode2Text = _manager.GetString("TTHintMode2Text", _ci);
            _ttHintText1 = _manager.GetString("TTHintText1", _ci);
            _ttHintText2 = _manager.GetString("TTHintText2", _ci);
            _ttPencilText = _manager.GetString("TTPencilText", _ci);
            _ttPenText = _manager.GetString("TTPenText", _ci);
            _ttUndoText = _manager.GetString("TTUndoText", _ci);
            _ttRedoText = _manager.GetString("TTRedoText", _ci);
            _ttSolveText = _manager.GetString("TTSolveText", _ci);
            _ttUpdateCandidateText = _manager.GetString("TTUpdateCandidateText", _ci);
            _generalFontName1Text = _manager.GetString("GeneralFontName1Text", _ci);
            _generalFontName2Text = _manager.GetString("GeneralFontName2Text", _ci);
            _autoUpdateCandidatesFormatText = _manager.GetString("AutoUpdateCandidatesFormatText", _ci);
            _haveChosenText = _manager.GetString("HaveChosenText", _ci);
            _haveNotChosenText = _manager.GetString("HaveNotChosenText", _ci);
            _undoRedoHintFormatText = _manager.GetString("UndoRedoHintFormatText", _ci);
            _willNotText = _manager.GetString("WillNotText", _ci);
            _willText = _manager.GetString("WillText", _ci);
            _tryCandidatesModeText = _manager.GetString("TryCandidatesModeText", _ci);
            _inputActualNumberFormatText = _manager.GetString("InputActualNumberFormatText", _ci);
            _inputCandidateFormatText = _manager.GetString("InputCandidateFormatText", _ci);
            _inputCheckErrorText = _manager.GetString("InputCheckErrorText", _ci);
            _removeActualNumberFormatText = _manager.GetString("RemoveActualNumberFormatText", _ci);
            _removeCandidateFormatText = _manager.GetString("RemoveCandidateFormatText", _ci);
            _changeCandidatesFormatText = _manager.GetString("ChangeCandidatesFormatText", _ci);
            _removeAllCandidatesFormatText = _manager.GetString("RemoveAllCandidatesFormatText", _ci);
            _puzzleCurrentlNumberLabelText = _manager.GetString("PuzzleCurrentlNumberLabelText", _ci);
            _puzzleInfoText = _manager.GetString("PuzzleInfoText", _ci);
            _puzzleNumberLeftLabelText = _manager.GetString("PuzzleNumberLeftLabelText", _ci);
            _puzzleOriginalNumberLabelText = _manager.GetString("PuzzleOriginalNumberLabelText", _ci);
            _puzzleSizeLabelText = _manager.GetString("PuzzleSizeLabelText", _ci);
            _puzzleStatusLabelText = _manager.GetString("PuzzleStatusLabelText", _ci);
            _languageText = _manager.GetString("LanguageText", _ci);
            _englishText = _manager.GetString("EnglishText", _ci);
            _simplifiedChineseText = _manager.GetString("SimplifiedChineseText", _ci);
            _traditionalChineseText = _manager.GetString("TraditionalChineseText", _ci);
            _languageChangingWarningTitle = _manager.GetString("LanguageChangingWarningTitle", _ci);
            _languageChangingWarningText = _manager.GetString("LanguageChangingWarningText", _ci);
            _optionInputAllowKeyboardText = _manager.GetString("OptionInputAllowKeyboardText", _ci);
            _optionInputAllowMultipleInputText = _manager.GetString("OptionInputAllowMultipleInputText", _ci);
            _optionInputFIFOText = _manager.GetString("OptionInputFIFOText", _ci);
            _optionInputLVCRCText = _manager.GetString("OptionInputLVCRCText", _ci);
            _optionInputLVRCText = _manager.GetString("OptionInputLVRCText", _ci);
            _optionInputShowDialerPadText = _manager.GetString("OptionInputShowDialerPadText", _ci);
            _optionInputSpiralText = _manager.GetString("OptionInputSpiralText", _ci);
            _optionInputSpokeText = _manager.GetString("OptionInputSpokeText", _ci);
            _optionInputText = _manager.GetString("OptionInputText", _ci);
            _optionInputUseAnimationText = _manager.GetString("OptionInputUseAnimationText", _ci);
            _candidatesText = _manager.GetString("CandidatesText", _ci);
            _updateCandidatesText = _manager.GetString("UpdateCandidatesText", _ci);
            _clearAllCandidatesText = _manager.GetString("ClearAllCandidatesText", _ci);
            _filterForCandidatesText = _manager.GetString("FilterForCandidatesText", _ci);
            _filterForValueText = _manager.GetString("FilterForValueText", _ci);
            _filterText = _manager.GetString("FilterText", _ci);
            _noAnimationText = _manager.GetString("NoAnimationText", _ci);
            _rbtnInputCandidatesText = _manager.GetString("RBtnInputCandidatesText", _ci);
            _doNotUseDialerPadText = _manager.GetString("DoNotUseDialerPadText", _ci);
            _dialerPadText = _manager.GetString("DialerPadText", _ci);
            _messageOnClearCandidatesText = _manager.GetString("MessageOnClearCandidatesText", _ci);
            _messageOnExitText = _manager.GetString("MessageOnExitText", _ci);
            _messageOnSolveAllText = _manager.GetString("MessageOnSolveAllText", _ci);
            _messagesText = _manager.GetString("MessagesText", _ci);
            _showWarningMessagesText = _manager.GetString("ShowWarningMessagesText", _ci);
            _clearAllCandidatesWarningText = _manager.GetString("ClearAllCandidatesWarningText", _ci);
            _exitWarningText = _manager.GetString("ExitWarningText", _ci);
            _solveAllWarningText = _manager.GetString("SolveAllWarningText", _ci);
            _popupMessageText = _manager.GetString("PopupMessageText", _ci);
            _tooltipText = _manager.GetString("TooltipText", _ci);
            _showTooltipText = _manager.GetString("ShowTooltipText", _ci);
            _helpedText = _manager.GetString("HelpedText", _ci);
            _notHelpedText = _manager.GetString("NotHelpedText", _ci);
            _clearCandidatesHintText = _manager.GetString("ClearCandidatesHintText", _ci);
            _methodDirectHintText = _manager.GetString("MethodDirectHintText", _ci);
            _methodCandidatesHintText = _manager.GetString("MethodCandidatesHintText", _ci);
            _solutionText = _manager.GetString("SolutionText", _ci);
            _colonText = _manager.GetString("ColonText", _ci);
            _clipboardText = _manager.GetString("ClipboardText", _ci);
            _copyAsImageText = _manager.GetString("CopyAsImageText", _ci);
            _copyAsTextText = _manager.GetString("CopyAsTextText", _ci);
            _copyIndexText = _manager.GetString("CopyIndexText", _ci);
            _copyOrigPuzzleText = _manager.GetString("CopyOrigPuzzleText", _ci);
            _copyTextText = _manager.GetString("CopyTextText", _ci);
            _fileText = _manager.GetString("FileText", _ci);
            _format1Text = _manager.GetString("Format1Text", _ci);
            _format2Text = _manager.GetString("Format2Text", _ci);
            _format3Text = _manager.GetString("Format3Text", _ci);
            _format4Text = _manager.GetString("Format4Text", _ci);
            _saveOrigPuzzleText = _manager.GetString("SaveOrigPuzzleText", _ci);
            _saveTextFileText = _manager.GetString("SaveTextFileText", _ci);
            _saveAsTextText = _manager.GetString("SaveAsTextText", _ci);
            _saveAsImageText = _manager.GetString("SaveAsImageText", _ci);
            _useSaveSettingsText = _manager.GetString("UseSaveSettingsText", _ci);
            _saveImageAsText = _manager.GetString("SaveImageAsText", _ci);
            _copyText = _manager.GetString("CopyText", _ci);
            _pasteText = _manager.GetString("PasteText", _ci);
            _clipboardErrorText = _manager.GetString("ClipboardErrorText", _ci);
            _designPuzzleSaveText = _manager.GetString("DesignPuzzleSaveText", _ci);
            _designPuzzleText = _manager.GetString("DesignPuzzleText", _ci);
            _designPuzzleHintFormatText = _manager.GetString("DesignPuzzleHintFormatText", _ci);
            _designPuzzleWarningText = _manager.GetString("DesignPuzzleWarningText", _ci);
            _designPuzzleErrorText = _manager.GetString("DesignPuzzleErrorText", _ci);
            _quitPuzzleWarningText = _manager.GetString("QuitPuzzleWarningText", _ci);
            _finishText = _manager.GetString("FinishText", _ci);
            _designStartText = _manager.GetString("DesignStartText", _ci);
            _enterNameAndKeyText = _manager.GetString("EnterNameAndKeyText", _ci);
            // Two-digit keys must be written exactly as in the resource file; for example,
            // "TrialExpiredText1" would not find "TrialExpiredText01" and would leave the field
            // null.
            _trialExpiredText01 = _manager.GetString("TrialExpiredText01", _ci);
            _trialExpiredText02 = _manager.GetString("TrialExpiredText02", _ci);
            _trialExpiredText03 = _manager.GetString("TrialExpiredText03", _ci);
            _trialExpiredText04 = _manager.GetString("TrialExpiredText04", _ci);
            _trialExpiredText05 = _manager.GetString("TrialExpiredText05", _ci);
            _trialExpiredText06 = _manager.GetString("TrialExpiredText06", _ci);
            _trialExpiredTitleText = _manager.GetString("TrialExpiredTitleText", _ci);
            _trialExpiredCaptionText = _manager.GetString("TrialExpiredCaptionText", _ci);
            _invalidLicenseTitleText = _manager.GetString("InvalidLicenseTitleText", _ci);
            _labelInvLicenseText01 = _manager.GetString("LabelInvLicenseText01", _ci);
            _labelInvLicenseText02 = _manager.GetString("LabelInvLicenseText02", _ci);
            _labelInvLicenseText03 = _manager.GetString("LabelInvLicenseText03", _ci);
            _buttonReportErrorText = _manager.GetString("ButtonReportErrorText", _ci);
            _hintText = _manager.GetString("HintText", _ci);
            _optionHintsGrpBoxText = _manager.GetString("OptionHintsGrpBoxText", _ci);
            _optionHintsRdoOption1Text = _manager.GetString("OptionHintsRdoOption1Text", _ci);
            _optionHintsRdoOption2Text = _manager.GetString("OptionHintsRdoOption2Text", _ci);
            _optionHintsRdoOption3Text = _manager.GetString("OptionHintsRdoOption3Text", _ci);
            _optionHintsRdoOption4Text = _manager.GetString("OptionHintsRdoOption4Text", _ci);
            _optionHintsChkHighlightUnitText = _manager.GetString("OptionHintsChkHighlightUnitText", _ci);
            _hintToDoText = _manager.GetString("HintToDoText", _ci);
            _hintTechniqueToUseText = _manager.GetString("HintTechniqueToUseText", _ci);
            _hintHighlightText1 = _manager.GetString("HintHighlightText1", _ci);
            // The last assignment. When it finishes, every string field reflects _ci, and _manager
            // still refers to this strings manager until ReadResources replaces it with the images
            // manager.
            _hintHighlightText2 = _manager.GetString("HintHighlightText2", _ci);
            #endregion // StongResources
        }

        #endregion // CULTURE
    }
}
