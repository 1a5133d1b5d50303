/*
 * Moves the application's settings, a user name and serial number, and a first-use value between
 * the static Preferences and RegistrationHelper code and the HKLM registry hive. ReadPreferences
 * and WritePreferences walk the same eight subkeys of one main key: General, Method, Input,
 * Display, Hints, Messages, File and Clipboard. Both store numbers and enums as decimal text and
 * flags as "yes" or "no", so what the writer produces is exactly what the reader parses. A missing
 * value other than SolvingMode, or a number int.Parse rejects, ends ReadPreferences early: it
 * closes its open keys, calls Preferences.ApplyDefaultParameters and returns false. The first-use
 * value is kept twice, as the default value of two InprocServer32 keys under Classes\CLSID, and
 * counts only when both copies match; RegistrationHelper turns it into a date and back.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Syrobex.iSudoku.Utilities
{
    /// <summary>
    /// Static registry routines with no fields, so every call opens its own keys and all results go
    /// back through return values, ref parameters or the static Preferences class.
    /// </summary>
    public class RegistryHelper
    {
        /// <summary>
        /// Every method is static and no instance state exists, so an object of this type is never
        /// needed to call them.
        /// </summary>
        public RegistryHelper()
        {
        }

        /// <summary>
        /// Loads every option from the main key into Preferences and returns true only when all
        /// eight subkeys were read. Sections run in a fixed order, each in its own try block, and
        /// mainSubKey stays open across all of them. Each catch closes what is open, calls
        /// Preferences.ApplyDefaultParameters and returns false, so a failure in, say, Display
        /// comes after General, Method and Input were already copied into Preferences.
        /// </summary>
        public static bool ReadPreferences()
        {
            // value is reused for every General entry; each GetValue overwrites it, so each null
            // check refers to the value just read.
            string value = null;
            RegistryKey mainSubKey = null;
            RegistryKey generalSubKey = null;
            RegistryKey methodSubKey = null;
            // Each section has its own key variable and value string, so a section's catch only
            // has to close the key that section opened, plus the main key.
            string methodValue = null;
            RegistryKey inputSubKey = null;
            string inputValue = null;
            RegistryKey displaySubKey = null;
            string displayValue = null;
            RegistryKey hintSubKey = null;
            string hintValue = null;
            RegistryKey messagesSubKey = null;
            string msgValue = null;
            RegistryKey fileSubKey = null;
            string fileValue = null;
            RegistryKey clipboardSubKey = null;
            string clipValue = null;

            // Missing keys and values are signalled by throwing ArgumentNullException purely to
            // jump to the catch; the catch discards the exception, so its message text is never
            // read.
            try
            {
                // Open sub key
                mainSubKey = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Bluefield Soft\iSudoku", false);
                // OpenSubKey with false opens the key read-only and returns null when it does not
                // exist, which leads to the throw at the end of this block.
                if (mainSubKey != null)
                {
                    // General
                    generalSubKey = mainSubKey.OpenSubKey(
                        "General", false);
                    if (generalSubKey != null)
                    {
                        // The "as string" cast turns both a missing value and a value of any
                        // non-string registry type into null, so a DWORD entry counts as missing;
                        // WritePreferences always stores text to match.
                        value = generalSubKey.GetValue(
                            "Difficulty") as string;
                        // Every other General value is read only inside this branch, so a missing
                        // Difficulty skips the whole section and reaches the throw at the end of
                        // the branch.
                        if (value != null)
                        {
                            // int.Parse throws FormatException on non-numeric text and
                            // OverflowException beyond the Int32 range, both landing in the catch.
                            // The enum cast itself never fails, so the range check below is what
                            // rejects undefined numbers.
                            PuzzleDifficulty diff = (PuzzleDifficulty)int.Parse(value);
                            // Enum comparison uses the underlying integers; anything below
                            // VeryEasy or above VeryHard, for example a stored 99, becomes Medium
                            // instead of failing the read.
                            if (diff < PuzzleDifficulty.VeryEasy ||
                                diff > PuzzleDifficulty.VeryHard)
                            {
                                Preferences.PuzzleDifficulty = PuzzleDifficulty.Medium;
                            }
                            else
                            {
                                Preferences.PuzzleDifficulty = diff;
                            }                            

                            // Window Size
                            Size winSize = new Size();
                            // Width and Height are gathered in a local Size and handed to
                            // Preferences only after both parse, so a missing Height never leaves
                            // a half-updated WindowSize. No range check is made: zero or negative
                            // numbers are stored as given.
                            value = generalSubKey.GetValue(
                                "Width") as string;
                            if (value != null)
                            {
                                winSize.Width = int.Parse(value);
                            }
                            else
                            {
                                throw new System.ArgumentNullException("WindowWidthSubKey null");
                            }
                            value = generalSubKey.GetValue(
                                "Height") as string;
                            if (value != null)
                            {
                                winSize.Height = int.Parse(value);
                            }
                            else
                            {
                                throw new System.ArgumentNullException("WindowHeightSubKey null");
                            }
                            Preferences.WindowSize = winSize;

                            // Window Position
                            Point winPos = new Point();
                            // Position follows the same pattern as size; negative coordinates
                            // parse and are stored unchanged.
                            value = generalSubKey.GetValue(
                                "PosX") as string;
                            if (value != null)
                            {
                                winPos.X = int.Parse(value);
                            }
                            else
                            {
                                throw new System.ArgumentNullException("WindowPosXSubKey null");
                            }
                            value = generalSubKey.GetValue(
                                "PosY") as string;
                            if (value != null)
                            {
                                winPos.Y = int.Parse(value);
                            }
                            else
                            {
                                throw new System.ArgumentNullException("WindowPosYSubKey null");
                            }
                            Preferences.WindowPos = winPos;
                            
                            // Window State 
                            value = generalSubKey.GetValue(
                                "WindowState") as string;
                            // The text is matched case-sensitively against the names ToString
                            // gives for Normal and Maximized only. Any other text, including
                            // "Minimized", which WritePreferences can write, leaves
                            // Preferences.WindowState at its previous value without an error.
                            if (value != null)
                            {
                                if (value.CompareTo(FormWindowState.Normal.ToString()) == 0)
                                {
                                    Preferences.WindowState = FormWindowState.Normal;
                                }
                                else if (value.CompareTo(FormWindowState.Maximized.ToString()) == 0)
                                {
                                    Preferences.WindowState = FormWindowState.Maximized;
                                }
                            }
                            else
                            {
                                throw new System.ArgumentNullException("WindowStateSubKey null");
                            }
                            
                            // Language
                            value = generalSubKey.GetValue(
                                "Language") as string;
                            // Codes are compared ignoring case, so "enu" selects English. Any
                            // unrecognized code, including the "UNKNOWN" written for
                            // LanguageName.Unknown, lands in the final else, so Unknown
                            // round-trips.
                            if (value != null)
                            {
                                if (string.Compare(value, "ENU", true) == 0)
                                {
                                    Preferences.Language = LanguageName.English;
                                }
                                else if (string.Compare(value, "CHS", true) == 0)
                                {
                                    Preferences.Language = LanguageName.SimplifiedChinese;
                                }
                                else if (string.Compare(value, "CHT", true) == 0)
                                {
                                    Preferences.Language = LanguageName.TraditionalChinese;
                                }
                                else
                                {
                                    Preferences.Language = LanguageName.Unknown;
                                }
                            }
                            else
                            {
                                throw new ArgumentNullException("WindowHeightSubKey null");
                            }

                            // Puzzle Difficulty
                            value = generalSubKey.GetValue(
                                "Difficulty") as string;
                            if (value != null)
                            {
                                // Same rule as the first Difficulty read: out-of-range numbers
                                // become Medium.
                                diff = (PuzzleDifficulty)int.Parse(value);
                                if (diff < PuzzleDifficulty.VeryEasy ||
                                    diff > PuzzleDifficulty.VeryHard)
                                {
                                    Preferences.PuzzleDifficulty = PuzzleDifficulty.Medium;
                                }
                                else
                                {
                                    Preferences.PuzzleDifficulty = diff;
                                }
                            }
                            else
                            {
                                throw new System.ArgumentNullException("PuzzleDifficultySubKey null");
                            }

                            // Solving Mode
                            value = generalSubKey.GetValue(
                                "SolvingMode") as string;
                            // SolvingMode is the one General value whose absence is tolerated;
                            // Preferences.Mode then keeps whatever it held. The cast is unchecked,
                            // so any integer that parses is stored even if SolvingMode defines no
                            // such member.
                            if (value != null)
                            {
                                Preferences.Mode = (SolvingMode)int.Parse(value);
                            }

                            // Option Dialog Tab
                            value = generalSubKey.GetValue(
                                "OptionsTabIndex") as string;
                            // The tab index is stored without a range check, so any integer,
                            // including a negative one, reaches Preferences.OptionsTabIndex.
                            if (value != null)
                            {
                                Preferences.OptionsTabIndex = int.Parse(value);
                            }
                            else
                            {
                                throw new System.ArgumentNullException("OptionsTabIndexSubKey null");
                            }

                            // Load/Save Directory
                            value = generalSubKey.GetValue(
                                "LoadSaveDirectory") as string;
                            // Directories are taken as plain text with no existence check; an
                            // empty string is accepted, and only a missing value fails.
                            if (value != null)
                            {
                                Preferences.LoadSaveDirectory = value;
                            }
                            else
                            {
                                throw new System.ArgumentNullException("LSDirectorySubKey null");
                            }
                            // Image Save Directory
                            value = generalSubKey.GetValue(
                                "ImageSaveDirectory") as string;
                            // Same text-only rule as the load/save directory above.
                            if (value != null)
                            {
                                Preferences.ImageSaveDirectory = value;
                            }
                            else
                            {
                                throw new System.ArgumentNullException("ImageSaveDirectorySubKey null");
                            }

                            // General is closed and set to null here, while mainSubKey stays open
                            // because every later section opens its own subkey from it.
                            generalSubKey.Close();
                            generalSubKey.Dispose();
                            generalSubKey = null;
                        }
                        else
                        {
                            // Reached when Difficulty is missing or is not a string value.
                            throw new System.ArgumentNullException("PuzzleDifficultySubKey null");
                        }
                    }
                    else
                    {
                        throw new System.ArgumentNullException("General sub key null");
                    }
                }
                else
                {
                    // A missing main key, as on a machine where preferences were never saved, ends
                    // up here and so takes the default path.
                    throw new System.ArgumentNullException("Main Sub Key Null");
                }
            }
            catch (Exception)
            {
                // Only General and the main key can be open here. Both are closed before defaults
                // are applied, so an unreadable configuration does not leave handles open.
                if (generalSubKey != null)
                {
                    generalSubKey.Close();
                    generalSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                }

                // Called after any failure, not only a missing main key; the false result is the
                // caller's signal that Preferences holds whatever ApplyDefaultParameters sets
                // rather than the stored options.
                Preferences.ApplyDefaultParameters();
                return false;
            }

            #region Method
            // mainSubKey is open from here on: a null main key already took the return above, and
            // each later section opens its own subkey from it.
            methodSubKey = null;
            try
            {
                methodSubKey = mainSubKey.OpenSubKey(
                    "Method", false);
                if (methodSubKey != null)
                {
                    // Auto Update Candidates
                    methodValue = methodSubKey.GetValue(
                        "AutoUpdateCandidates") as string;
                    // Flags are stored as "yes" or "no" and compared case-insensitively with
                    // "yes": "YES" reads as true, while "no", "true", "1" or an empty string all
                    // read as false. Only a missing value counts as an error.
                    if (methodValue != null)
                    {
                        Preferences.AutoUpdateCandidates =
                            (string.Compare(methodValue, "yes", true) == 0);

                        // On Left Method Number Clear
                        methodValue = methodSubKey.GetValue(
                            "OnDModeClearCandidates") as string;
                        if (methodValue != null)
                        {
                            // OnDModeClearCandidates feeds DirectMethodClear and
                            // OnCModeShowCandidates below feeds CandidatesMethodShow;
                            // WritePreferences uses the same pairs, so a rename has to change both
                            // sides.
                            Preferences.DirectMethodClear =
                                (string.Compare(methodValue, "yes", true) == 0);
                        }
                        else
                        {
                            throw new System.ArgumentNullException("OnDModeHideCandidatesSubKey null");
                        }

                        // On Right Method Candidates Set
                        methodValue = methodSubKey.GetValue(
                            "OnCModeShowCandidates") as string;
                        if (methodValue != null)
                        {
                            Preferences.CandidatesMethodShow =
                                (string.Compare(methodValue, "yes", true) == 0);
                        }
                        else
                        {
                            throw new System.ArgumentNullException("OnCModeShowCandidatesSubKey null");
                        }

                        methodSubKey.Close();
                        methodSubKey.Dispose();
                        methodSubKey = null;
                    }
                    else
                    {
                        throw new System.ArgumentNullException("AutoUpdateCandidatesSubKey null");
                    }
                }
                else
                {
                    throw new System.ArgumentNullException("Method sub key null");
                }
            }
            catch (Exception)
            {
                // Same cleanup as the General catch; mainSubKey is certainly open by now, so it is
                // closed here every time.
                if (methodSubKey != null)
                {
                    methodSubKey.Close();
                    methodSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                }

                // Method values copied into Preferences before the failure are followed by the
                // ApplyDefaultParameters call, as in every section.
                Preferences.ApplyDefaultParameters();
                return false;
            }
            #endregion

            #region Input
            // Input holds six values read in nesting order; a missing or unparsable one at any
            // depth ends the whole read with the default path.
            inputSubKey = null;
            try
            {
                inputSubKey = mainSubKey.OpenSubKey(
                    "Input", false);
                if (inputSubKey != null)
                {
                    // Right Click For Candidates
                    inputValue = inputSubKey.GetValue(
                        "RightClickForCandidates") as string;
                    if (inputValue != null)
                    {
                        // RightClickForCandidates sets RightButtonForPencil and AllowKeyboard sets
                        // AllowKeyboardInput; registry and preference names differ, so renames
                        // must be matched in WritePreferences.
                        Preferences.RightButtonForPencil =
                            (string.Compare(inputValue, "yes", true) == 0);

                        // Allow Keyboard
                        inputValue = inputSubKey.GetValue(
                            "AllowKeyboard") as string;
                        if (inputValue != null)
                        {
                            Preferences.AllowKeyboardInput =
                                (string.Compare(inputValue, "yes", true) == 0);

                            // Dialer Type
                            inputValue = inputSubKey.GetValue(
                                "DialerPadType") as string;
                            if (inputValue != null)
                            {
                                // Dialer numbers outside None through Square, both ends included,
                                // fall back to None; for example a stored -1 or 42 gives None.
                                int dtype = int.Parse(inputValue);
                                if (dtype < (int)DialerType.None ||
                                    dtype > (int)DialerType.Square)
                                {
                                    Preferences.DialerType = DialerType.None;
                                }
                                else
                                {
                                    Preferences.DialerType = (DialerType)dtype;
                                }

                                // Use Animation
                                inputValue = inputSubKey.GetValue(
                                    "UseDialerAnimation") as string;
                                if (inputValue != null)
                                {
                                    Preferences.UseDialerAnimation =
                                        (string.Compare(inputValue, "yes", true) == 0);

                                    // Dialer Animation Type
                                    string dialtype = inputSubKey.GetValue(
                                        "DialerAnimationType") as string;
                                    if (dialtype != null)
                                    {
                                        // Animation numbers outside FadeInFadeOut through Spiral
                                        // fall back to Spiral, the upper end of the accepted
                                        // range, whereas the dialer fallback above uses the lower
                                        // end, None.
                                        int atype = int.Parse(dialtype);
                                        if (atype < (int)DialerAnimationType.FadeInFadeOut ||
                                            atype > (int)DialerAnimationType.Spiral)
                                        {
                                            Preferences.DialerAnimationType = DialerAnimationType.Spiral;
                                        }
                                        else
                                        {
                                            Preferences.DialerAnimationType =
                                                (DialerAnimationType)atype;
                                        }

                                        // Allow Multi-Input
                                        inputValue = inputSubKey.GetValue(
                                            "DialerAllowMultiInput") as string;
                                        if (inputValue != null)
                                        {
                                            Preferences.AllowMultiInputDialer =
                                                (string.Compare(inputValue, "yes", true) == 0);

                                            inputSubKey.Close();
                                            inputSubKey.Dispose();
                                        }
                                        else
                                        {
                                            throw new System.ArgumentNullException("DialerAllowMultiInputSubKey null");
                                        }
                                    }
                                    else
                                    {
                                        throw new System.ArgumentNullException("DialerAnimationTypeSubKey null");
                                    }
                                }
                                else
                                {
                                    throw new System.ArgumentNullException("UseDialerAnimationSubKey null");
                                }
                            }
                            else
                            {
                                throw new System.ArgumentNullException("DialerPadTypeSubKey null");
                            }
                        }
                        else
                        {
                            throw new System.ArgumentNullException("AllowKeyboardSubKey null");
                        }
                    }
                    else
                    {
                        throw new System.ArgumentNullException("RightClickForCandidatesSubKey null");
                    }
                }
                else
                {
                    throw new System.ArgumentNullException("Input sub key null");
                }
            }
            catch (Exception)
            {
                // A parse failure of DialerPadType or DialerAnimationType lands here as well as a
                // missing value.
                if (inputSubKey != null)
                {
                    inputSubKey.Close();
                    inputSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                }

                Preferences.ApplyDefaultParameters();
                return false;
            }
            #endregion

            #region Display
            // Display reads five flags, each with the same yes/no rule as the Method section, and
            // all five are required.
            displaySubKey = null;
            try
            {
                displaySubKey = mainSubKey.OpenSubKey(
                    "Display", false);
                if (displaySubKey != null)
                {
                    // Highlight Row And Column
                    displayValue = displaySubKey.GetValue(
                        "HighlightRowAndColumn") as string;
                    if (displayValue != null)
                    {
                        // Registry names here differ from the preference names:
                        // HighlightRowAndColumn sets ShowCrossUnits, HighlightCell sets
                        // ShowCellOnMouseMove and WarnOnError sets ShowErrorInput;
                        // WritePreferences uses the same pairs.
                        Preferences.ShowCrossUnits =
                            (string.Compare(displayValue, "yes", true) == 0);

                        // Highlight Cell
                        displayValue = displaySubKey.GetValue(
                            "HighlightCell") as string;
                        if (displayValue != null)
                        {
                            Preferences.ShowCellOnMouseMove =
                                (string.Compare(displayValue, "yes", true) == 0);

                            // Warn On Error
                            displayValue = displaySubKey.GetValue(
                                "WarnOnError") as string;
                            if (displayValue != null)
                            {
                                Preferences.ShowErrorInput =
                                    (string.Compare(displayValue, "yes", true) == 0);

                                // Filter On Value
                                displayValue = displaySubKey.GetValue(
                                    "FilterOnValue") as string;
                                if (displayValue != null)
                                {
                                    Preferences.ValueFilter =
                                        (string.Compare(displayValue, "yes", true) == 0);

                                    // Filter On Candidates
                                    displayValue = displaySubKey.GetValue(
                                        "FilterOnCandidates") as string;
                                    if (displayValue != null)
                                    {
                                        Preferences.CandidatesFilter =
                                            (string.Compare(displayValue, "yes", true) == 0);

                                        displaySubKey.Close();
                                        displaySubKey.Dispose();
                                    }
                                    else
                                    {
                                        throw new System.ArgumentNullException("FilterOnCandidatesSubKey null");
                                    }
                                }
                                else
                                {
                                    throw new System.ArgumentNullException("FilterOnValueSubKey null");
                                }
                            }
                            else
                            {
                                throw new System.ArgumentNullException("WarnOnErrorSubKey null");
                            }
                        }
                        else
                        {
                            throw new System.ArgumentNullException("HighlightCellSubKey null");
                        }
                    }
                    else
                    {
                        throw new System.ArgumentNullException("HighlightRowAndColumnSubKey null");
                    }
                }
                else
                {
                    throw new System.ArgumentNullException("Display sub key null");
                }
            }
            catch (Exception)
            {
                if (displaySubKey != null)
                {
                    displaySubKey.Close();
                    displaySubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                }

                Preferences.ApplyDefaultParameters();
                return false;
            }
            #endregion

            #region Hint
            hintSubKey = null;
            try
            {
                // The subkey name "Hints" must match the name WritePreferences creates, or this
                // section fails and the whole read falls back.
                hintSubKey = mainSubKey.OpenSubKey(
                    "Hints", false);
                if (hintSubKey != null)
                {
                    hintValue = hintSubKey.GetValue(
                        "HintsOption") as string;
                    if (hintValue != null)
                    {
                        // int.Parse is the step that can fail on stored text; a non-numeric or
                        // overflowing HintsOption ends the read through the outer catch.
                        int hintOption = int.Parse(hintValue);
                        try
                        {
                            Preferences.HintOptions = (HintOptions)hintOption;                           
                        }
                        catch(Exception)
                        {
                            Preferences.HintOptions = HintOptions.Option1_1H2T3S;
                        }

                        hintValue = hintSubKey.GetValue(
                            "HighlightUnitOnTech") as string;
                        // HighlightUnitOnTech follows the yes/no rule; its absence fails the whole
                        // read even though HintsOption parsed.
                        if (hintValue != null)
                        {
                            Preferences.HighlightUnitOnShowTech = 
                                (string.Compare(hintValue, "yes", true) == 0);

                            if (hintSubKey != null)
                            {
                                hintSubKey.Close();
                                hintSubKey.Dispose();
                                hintSubKey = null;
                            }
                        }
                        else
                        {
                            throw new System.ArgumentNullException("HintsHighlightUnitOnTechSubKey null");
                        }
                    }
                    else
                    {
                        throw new System.ArgumentNullException("HintsOptionSubKey null");
                    }
                }
                else
                {
                    throw new System.ArgumentNullException("Hints sub key null");
                }
            }
            catch (Exception)
            {
                if (hintSubKey != null)
                {
                    hintSubKey.Close();
                    hintSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                }

                Preferences.ApplyDefaultParameters();
                return false;
            }
            #endregion

            #region Messages
            messagesSubKey = null;
            try
            {
                messagesSubKey = mainSubKey.OpenSubKey(
                    "Messages", false);
                // Four required flags for the solve-all, clear-candidates and exit prompts and for
                // tooltips, all with the yes/no rule.
                if (messagesSubKey != null)
                {
                    // OnSolveAll
                    msgValue = messagesSubKey.GetValue(
                        "OnSolveAll") as string;
                    if (msgValue != null)
                    {
                        Preferences.MsgSolveAll =
                            (string.Compare(msgValue, "yes", true) == 0);

                        // OnClearAllCandidates
                        msgValue = messagesSubKey.GetValue(
                            "OnClearAllCandidates") as string;
                        if (msgValue != null)
                        {
                            Preferences.MsgClearAllCandidates =
                                (string.Compare(msgValue, "yes", true) == 0);

                            // OnExit
                            msgValue = messagesSubKey.GetValue(
                                "OnExit") as string;
                            if (msgValue != null)
                            {
                                Preferences.MsgExit =
                                    (string.Compare(msgValue, "yes", true) == 0);

                                // Tooltips
                                msgValue = messagesSubKey.GetValue(
                                    "ShowTooltips") as string;
                                if (msgValue != null)
                                {
                                    Preferences.ShowTooltips = 
                                        (string.Compare(msgValue, "yes", true) == 0);

                                    messagesSubKey.Close();
                                    messagesSubKey.Dispose();
                                }
                                else
                                {
                                    throw new System.ArgumentNullException("ShowTooltipsSubKey null");
                                }
                            }
                            else
                            {
                                throw new System.ArgumentNullException("MsgOnExitSubKey null");
                            }
                        }
                        else
                        {
                            throw new System.ArgumentNullException("MsgOnClearAllCandidatesSubKey null");
                        }
                    }
                    else
                    {
                        throw new System.ArgumentNullException("MsgOnSolveAllSubKey null");
                    }
                }
                else
                {
                    throw new System.ArgumentNullException("Messages sub key null");
                }
            }
            catch (Exception)
            {
                if (messagesSubKey != null)
                {
                    messagesSubKey.Close();
                    messagesSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                }

                Preferences.ApplyDefaultParameters();
                return false;
            }
            #endregion

            #region File
            fileSubKey = null;
            try
            {
                fileSubKey = mainSubKey.OpenSubKey(
                    "File", false);
                if (fileSubKey != null)
                {
                    fileValue = fileSubKey.GetValue(
                        "FileSaveFormat") as string;
                    if (fileValue != null)
                    {
                        // Formats outside OneLineCellNumber through WithoutCandidates are clamped
                        // to OneLineCellNumber, so a stored 50 becomes OneLineCellNumber, while a
                        // number inside the range is cast as it is.
                        int fileFormat = int.Parse(fileValue);
                        if (fileFormat < (int)PuzzleFormat.OneLineCellNumber ||
                            fileFormat > (int)PuzzleFormat.WithoutCandidates)
                        {
                            fileFormat = (int)PuzzleFormat.OneLineCellNumber;
                        }

                        Preferences.FileSaveFormat = (PuzzleFormat)fileFormat;

                        // OrigPuzzle
                        fileValue = fileSubKey.GetValue(
                            "FileSaveOrigPuzzle") as string;
                        if (fileValue != null)
                        {
                            // FileSaveOrigPuzzle sets FileSaveOrigPuzzleOnly and
                            // FileSaveImageWithIndices sets the preference of the same name.
                            Preferences.FileSaveOrigPuzzleOnly =
                                (string.Compare(fileValue, "yes", true) == 0);

                            // WithIndices
                            fileValue = fileSubKey.GetValue(
                                "FileSaveImageWithIndices") as string;
                            if (fileValue != null)
                            {
                                Preferences.FileSaveImageWithIndices =
                                    (string.Compare(fileValue, "yes", true) == 0);

                                fileSubKey.Close();
                                fileSubKey.Dispose();
                            }
                            else
                            {
                                throw new System.ArgumentNullException("FileSaveImageWithIndicesSubKey null");
                            }
                        }
                        else
                        {
                            throw new System.ArgumentNullException("FileSaveOrigPuzzleSubKey null");
                        }
                    }
                    else
                    {
                        throw new System.ArgumentNullException("FileSaveFormatSubKey null");
                    }
                }
                else
                {
                    throw new System.ArgumentNullException("File sub key null");
                }
            }
            catch (Exception)
            {
                if (fileSubKey != null)
                {
                    fileSubKey.Close();
                    fileSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                }

                Preferences.ApplyDefaultParameters();
                return false;
            }
            #endregion

            #region Clipboard
            clipboardSubKey = null;
            try
            {
                clipboardSubKey = mainSubKey.OpenSubKey(
                    "Clipboard", false);
                if (clipboardSubKey != null)
                {
                    clipValue = clipboardSubKey.GetValue(
                        "CopyFormat") as string;
                    if (clipValue != null)
                    {
                        // The copy format uses the same range and fallback as the file format but
                        // is stored in the separate CopyFormat preference.
                        int clipFormat = int.Parse(clipValue);
                        if (clipFormat < (int)PuzzleFormat.OneLineCellNumber ||
                            clipFormat > (int)PuzzleFormat.WithoutCandidates)
                        {
                            clipFormat = (int)PuzzleFormat.OneLineCellNumber;
                        }

                        Preferences.CopyFormat = (PuzzleFormat)clipFormat;

                        // OrigPuzzle
                        clipValue = clipboardSubKey.GetValue(
                            "CopyOrigPuzzle") as string;
                        if (clipValue != null)
                        {
                            Preferences.CopyOrigPuzzleOnly =
                                (string.Compare(clipValue, "yes", true) == 0);

                            // WithIndices
                            clipValue = clipboardSubKey.GetValue(
                                "CopyImageWithIndices") as string;
                            if (clipValue != null)
                            {
                                Preferences.CopyImageWithIndices =
                                    (string.Compare(clipValue, "yes", true) == 0);

                                // Sync
                                clipValue = clipboardSubKey.GetValue(
                                    "SyncCopyWithFileSettings") as string;
                                // The sync flag is only stored here; reading it does not copy the
                                // file settings into the clipboard ones.
                                if (clipValue != null)
                                {
                                    Preferences.SynchronizeCopyWithFileSettings =
                                        (string.Compare(clipValue, "yes", true) == 0);

                                    clipboardSubKey.Close();
                                    clipboardSubKey.Dispose();
                                }
                                else
                                {
                                    throw new System.ArgumentNullException("SyncCopyWithFileSettingsSubKey null");
                                }
                            }
                            else
                            {
                                throw new System.ArgumentNullException("CopyImageWithIndicesSubKey null");
                            }
                        }
                        else
                        {
                            throw new System.ArgumentNullException("CopyOrigPuzzleSubKey null");
                        }
                    }
                    else
                    {
                        throw new System.ArgumentNullException("CopyFormatSubKey null");
                    }
                }
                else
                {
                    throw new System.ArgumentNullException("Clipboard sub key null");
                }
            }
            catch (Exception)
            {
                if (clipboardSubKey != null)
                {
                    clipboardSubKey.Close();
                    clipboardSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                }

                Preferences.ApplyDefaultParameters();
                return false;
            }
            #endregion

            // Reached only when all eight sections succeeded; the main key is closed last because
            // each section opened its subkey through it.
            mainSubKey.Close();
            mainSubKey.Dispose();
            return true;
        }

        /// <summary>
        /// Saves every preference under the main key and returns true only when all eight subkeys
        /// were written, in the order General, Method, Display, Input, Hints, Messages, File,
        /// Clipboard. A failure stops at that section and returns false without undoing earlier
        /// ones, so the registry can then hold new values for the first sections and old or no
        /// values for the rest.
        /// </summary>
        public static bool WritePreferences()
        {
            RegistryKey mainSubKey = null;
            RegistryKey generalSubKey = null;
            RegistryKey methodSubKey = null;
            RegistryKey inputSubKey = null;
            RegistryKey displaySubKey = null;
            RegistryKey hintSubKey = null;
            RegistryKey messagesSubKey = null;
            RegistryKey fileSubKey = null;
            RegistryKey clipboardSubKey = null;

            try
            {
                // Create sub key
                mainSubKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Bluefield Soft\iSudoku",
                    RegistryKeyPermissionCheck.ReadWriteSubTree);
                // CreateSubKey opens the key if it exists and creates it otherwise, and needs
                // write access to HKLM; without it the exception goes to the catch and the method
                // returns false before any value is written.
                if (mainSubKey != null)
                {
                    // General
                    generalSubKey = mainSubKey.CreateSubKey("General",
                        RegistryKeyPermissionCheck.Default);
                    // Subkeys use RegistryKeyPermissionCheck.Default, which takes the parent's
                    // ReadWriteSubTree mode, so they can be written through the main key.
                    if (generalSubKey != null)
                    {
                        // Difficulty
                        PuzzleDifficulty diff = Preferences.PuzzleDifficulty;
                        // Every number is written as decimal text rather than a DWORD because
                        // ReadPreferences fetches values with "as string" and would treat a DWORD
                        // as missing.
                        generalSubKey.SetValue("Difficulty",
                            ((int)diff).ToString());
                        
                        // Size
                        Size winSize = Preferences.WindowSize;
                        generalSubKey.SetValue("Width",
                            winSize.Width.ToString());
                        generalSubKey.SetValue("Height",
                            winSize.Height.ToString());

                        // Position
                        Point winPos = Preferences.WindowPos;
                        generalSubKey.SetValue("PosX",
                            winPos.X.ToString());
                        generalSubKey.SetValue("PosY",
                            winPos.Y.ToString());

                        // Window State
                        generalSubKey.SetValue("WindowState",
                            Preferences.WindowState.ToString());

                        // SolveMode
                        int modeRange = (int)Preferences.Mode;
                        // SolvingMode is written without a range check; whatever integer
                        // Preferences.Mode holds round-trips unchanged through ReadPreferences.
                        generalSubKey.SetValue("SolvingMode",
                            modeRange.ToString());

                        // Options Dialog Tab
                        int optionDialogTabIndex = Preferences.OptionsTabIndex;
                        generalSubKey.SetValue("OptionsTabIndex",
                            optionDialogTabIndex.ToString());

                        // LSDir
                        generalSubKey.SetValue("LoadSaveDirectory",
                            Preferences.LoadSaveDirectory);
                        // ImageDir
                        generalSubKey.SetValue("ImageSaveDirectory",
                            Preferences.ImageSaveDirectory);

                        // Language
                        string name = null;
                        // Maps the language back to the three-letter codes ReadPreferences
                        // matches, with Unknown written as "UNKNOWN". A value outside the four
                        // cases leaves name null, SetValue rejects null, and the method returns
                        // false after the rest of General was already written.
                        switch(Preferences.Language)
                        {
                            case LanguageName.English:
                                name = "ENU";
                                break;
                            case LanguageName.SimplifiedChinese:
                                name = "CHS";
                                break;
                            case LanguageName.TraditionalChinese:
                                name = "CHT";
                                break;
                            case LanguageName.Unknown:
                                name = "UNKNOWN";
                                break;
                        }
                        generalSubKey.SetValue("Language",
                            name);

                        generalSubKey.Close();
                        generalSubKey.Dispose();
                        generalSubKey = null;
                    }
                    else
                    {
                        throw new System.ArgumentNullException("General sub key null");
                    }
                }
                else
                {
                    throw new System.ArgumentNullException("Main sub key null");
                }
            }
            catch (Exception)
            {
                // The catch closes whatever is still open and returns false; unlike
                // ReadPreferences it applies no defaults, since writing does not change
                // Preferences.
                if (generalSubKey != null)
                {
                    generalSubKey.Close();
                    generalSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                    mainSubKey = null;
                }
                return false;
            }

            #region Method
            // mainSubKey is open here, because the General catch returned if it could not be
            // created.
            methodSubKey = null;
            try
            {
                // Method
                methodSubKey = mainSubKey.CreateSubKey(
                    "Method", RegistryKeyPermissionCheck.Default);
                if (methodSubKey != null)
                {
                    // AutoUpdateCandidates
                    string updateCandidates = Preferences.AutoUpdateCandidates ?
                        "yes" : "no";
                    // Booleans are written as "yes" or "no"; ReadPreferences treats only "yes" as
                    // true, so true round-trips as "yes" and false as "no".
                    methodSubKey.SetValue("AutoUpdateCandidates", updateCandidates);

                    // OnDModeClearCandidates
                    string DClear = Preferences.DirectMethodClear ?
                        "yes" : "no";
                    methodSubKey.SetValue("OnDModeClearCandidates", DClear);

                    // OnCModeShowCandidates
                    string CShow = Preferences.CandidatesMethodShow ?
                        "yes" : "no";
                    methodSubKey.SetValue("OnCModeShowCandidates", CShow);

                    methodSubKey.Close();
                    methodSubKey.Dispose();
                    methodSubKey = null;
                }
                else
                {
                    throw new System.ArgumentNullException("Method sub key null");
                }
            }
            catch (Exception)
            {
                if (methodSubKey != null)
                {
                    methodSubKey.Close();
                    methodSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                    mainSubKey = null;
                }
                return false;
            }
            #endregion

            #region Display
            // Display is written before Input, unlike the read order; the order does not affect
            // the stored result because each section uses its own subkey.
            displaySubKey = null;
            try
            {
                // Display
                displaySubKey = mainSubKey.CreateSubKey(
                    "Display", RegistryKeyPermissionCheck.Default);
                if (displaySubKey != null)
                {
                    // HighlightRowAndColumn
                    string highlightRC = Preferences.ShowCrossUnits ?
                        "yes" : "no";
                    displaySubKey.SetValue("HighlightRowAndColumn", highlightRC);

                    // HighlightCell
                    string highLightCell = Preferences.ShowCellOnMouseMove ?
                        "yes" : "no";
                    displaySubKey.SetValue("HighlightCell", highLightCell);

                    // WarnOnError
                    string warnError = Preferences.ShowErrorInput ?
                        "yes" : "no";
                    displaySubKey.SetValue("WarnOnError", warnError);

                    // FilterOnValue
                    string filterValue = Preferences.ValueFilter ?
                        "yes" : "no";
                    displaySubKey.SetValue("FilterOnValue", filterValue);

                    // FilterOnCandidates
                    string filterCnd = Preferences.CandidatesFilter ?
                        "yes" : "no";
                    displaySubKey.SetValue("FilterOnCandidates", filterCnd);

                    displaySubKey.Close();
                    displaySubKey.Dispose();
                    displaySubKey = null;
                }
                else
                {
                    throw new System.ArgumentNullException("Display sub key null");
                }
            }
            catch (Exception)
            {
                if (displaySubKey != null)
                {
                    displaySubKey.Close();
                    displaySubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                    mainSubKey = null;
                }
                return false;
            }
            #endregion

            #region Input
            inputSubKey = null;
            try
            {
                // Input
                inputSubKey = mainSubKey.CreateSubKey(
                    "Input", RegistryKeyPermissionCheck.Default);
                if (inputSubKey != null)
                {
                    // RightClickForPencil
                    string rightClick = Preferences.RightButtonForPencil ?
                        "yes" : "no";
                    inputSubKey.SetValue("RightClickForCandidates", rightClick);

                    // AllowKeyboar
                    string allowKeyboard = Preferences.AllowKeyboardInput ?
                        "yes" : "no";
                    inputSubKey.SetValue("AllowKeyboard", allowKeyboard);

                    // DialerType                    
                    int type = (int)Preferences.DialerType;
                    // DialerType and DialerAnimationType are written unchecked; an out-of-range
                    // number is stored as is and only replaced when read back, by None and Spiral
                    // respectively.
                    inputSubKey.SetValue("DialerPadType", type.ToString());

                    // UseDialerAnimation
                    string useAnimation = Preferences.UseDialerAnimation ?
                        "yes" : "no";
                    inputSubKey.SetValue("UseDialerAnimation", useAnimation);

                    // DialerAnimationType
                    int animationType = (int)Preferences.DialerAnimationType;
                    inputSubKey.SetValue("DialerAnimationType", animationType.ToString());

                    // DialerAllowMultiInput
                    string multiInput = Preferences.AllowMultiInputDialer ?
                        "yes" : "no";
                    inputSubKey.SetValue("DialerAllowMultiInput", multiInput);

                    inputSubKey.Close();
                    inputSubKey.Dispose();
                    inputSubKey = null;
                }
                else
                {
                    throw new System.ArgumentNullException("Input sub key null");
                }
            }
            catch (Exception)
            {
                if (inputSubKey != null)
                {
                    inputSubKey.Close();
                    inputSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                    mainSubKey = null;
                }
                return false;
            }
            #endregion

            #region Hint
            hintSubKey = null;
            try
            {
                hintSubKey = mainSubKey.CreateSubKey("Hints",
                    RegistryKeyPermissionCheck.Default);
                if (hintSubKey != null)
                {
                    int hintOption = (int)Preferences.HintOptions;
                    // HintOptions is stored as its integer value, and ReadPreferences casts that
                    // integer straight back.
                    hintSubKey.SetValue("HintsOption", hintOption.ToString());

                    string highlightTech = Preferences.HighlightUnitOnShowTech ?
                        "yes" : "no";
                    hintSubKey.SetValue("HighlightUnitOnTech", highlightTech);

                    hintSubKey.Close();
                    hintSubKey.Dispose();
                    hintSubKey = null;
                }
                else
                {
                    throw new ArgumentNullException("Hints sub key null");
                }
            }
            catch (Exception)
            {
                if (hintSubKey != null)
                {
                    hintSubKey.Close();
                    hintSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                    mainSubKey = null;
                }
                return false;
            }
            #endregion

            #region Messages
            messagesSubKey = null;
            try
            {
                messagesSubKey = mainSubKey.CreateSubKey(
                    "Messages", RegistryKeyPermissionCheck.Default);
                if (messagesSubKey != null)
                {
                    // OnSolveAll
                    string onSolveAll = Preferences.MsgSolveAll ? "yes" : "no";
                    messagesSubKey.SetValue("OnSolveAll", onSolveAll);

                    // OnClearAll
                    string onClearAll = Preferences.MsgClearAllCandidates ? "yes" : "no";
                    messagesSubKey.SetValue("OnClearAllCandidates", onClearAll);

                    // OnExit
                    string onExit = Preferences.MsgExit ? "yes" : "no";
                    messagesSubKey.SetValue("OnExit", onExit);

                    // Tooltips
                    string tooltips = Preferences.ShowTooltips ? "yes" : "no";
                    messagesSubKey.SetValue("ShowTooltips", tooltips);

                    messagesSubKey.Close();
                    messagesSubKey.Dispose();
                    messagesSubKey = null;
                }
                else
                {
                    throw new System.ArgumentNullException("Messages sub key null");
                }
            }
            catch (Exception)
            {
                if (messagesSubKey != null)
                {
                    messagesSubKey.Close();
                    messagesSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                    mainSubKey = null;
                }
                return false;
            }
            #endregion

            #region File
            fileSubKey = null;
            try
            {
                fileSubKey = mainSubKey.CreateSubKey("File",
                    RegistryKeyPermissionCheck.Default);
                if (fileSubKey != null)
                {
                    int fileFormat = (int)(Preferences.FileSaveFormat);
                    // FileSaveFormat is written unchecked; ReadPreferences clamps anything outside
                    // the accepted range to OneLineCellNumber.
                    fileSubKey.SetValue("FileSaveFormat", fileFormat.ToString());

                    // OrigPuzzle
                    string originalPuzzle = Preferences.FileSaveOrigPuzzleOnly ?
                        "yes" : "no";
                    fileSubKey.SetValue("FileSaveOrigPuzzle", originalPuzzle);

                    // WithIndices
                    string withIndices = Preferences.FileSaveImageWithIndices ?
                        "yes" : "no";
                    fileSubKey.SetValue("FileSaveImageWithIndices", withIndices);

                    fileSubKey.Close();
                    fileSubKey.Dispose();
                    fileSubKey = null;
                }
                else
                {
                    throw new System.ArgumentNullException("File sub key null");
                }
            }
            catch (Exception)
            {
                if (fileSubKey != null)
                {
                    fileSubKey.Close();
                    fileSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                    mainSubKey = null;
                }
                return false;
            }
            #endregion

            #region Clipboard
            clipboardSubKey = null;
            try
            {
                clipboardSubKey = mainSubKey.CreateSubKey(
                    "Clipboard", RegistryKeyPermissionCheck.Default);
                if (clipboardSubKey != null)
                {
                    // The copy format is written separately from the file format even when
                    // SynchronizeCopyWithFileSettings is set; this method does not copy one into
                    // the other.
                    int copyFormat = (int)Preferences.CopyFormat;
                    clipboardSubKey.SetValue("CopyFormat", copyFormat.ToString());

                    // OrigPuzzle
                    string originalPuzzle = Preferences.CopyOrigPuzzleOnly ?
                        "yes" : "no";
                    clipboardSubKey.SetValue("CopyOrigPuzzle", originalPuzzle);

                    // WithIndices
                    string withIndices = Preferences.CopyImageWithIndices ?
                        "yes" : "no";
                    clipboardSubKey.SetValue("CopyImageWithIndices", withIndices);

                    // Sync
                    string sync = Preferences.SynchronizeCopyWithFileSettings ?
                        "yes" : "no";
                    clipboardSubKey.SetValue("SyncCopyWithFileSettings", sync);

                    clipboardSubKey.Close();
                    clipboardSubKey.Dispose();
                    clipboardSubKey = null;
                }
                else
                {
                    throw new System.ArgumentNullException("Clipboard sub key null");
                }
            }
            catch (Exception)
            {
                // In this last section mainSubKey is closed without being nulled; nothing uses it
                // afterwards, because the method returns.
                if (clipboardSubKey != null)
                {
                    clipboardSubKey.Close();
                    clipboardSubKey.Dispose();
                }
                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                }
                return false;
            }
            #endregion

            // Reached only when all eight sections were written.
            mainSubKey.Close();
            mainSubKey.Dispose();
            return true;
        }

        /// <summary>
        /// Fetches the stored first-use text and returns true only when its two copies agree: the
        /// unnamed default values of two InprocServer32 keys under HKLM\SOFTWARE\Classes\CLSID.
        /// Both must exist, be non-empty strings and match ignoring case; the first copy is then
        /// returned through encryptedDateTime. WriteFirstUseDateTime writes the same text to both,
        /// so any mismatch is treated as no value.
        /// </summary>
        public static bool ReadFirstUseEncryptDateTime(ref string encryptedDateTime)
        {
            string subKeyValue = null;
            RegistryKey subKey = null;
            string assemblyValue = null;

            // Cleared up front so every false return leaves the ref parameter as an empty string,
            // which WriteFirstUseDateTime then passes on when no valid pair exists.
            encryptedDateTime = "";

            try
            {
                subKey = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Classes\CLSID\" + "{E8E23C76-486A-4c38-BEE3-AAD805D3A922}" + @"\" + "InprocServer32",
                    false);
                if (subKey != null)
                {
                    // GetValue with an empty name reads the key's default value; the direct
                    // (string) cast throws InvalidCastException for a non-string value, which the
                    // catch turns into false.
                    subKeyValue = (string)subKey.GetValue("");
                    // Closed right after reading so the same variable can be reused for the second
                    // key.
                    subKey.Close();

                    if (subKeyValue != null && subKeyValue != "")
                    {
                        subKey = Registry.LocalMachine.OpenSubKey(
                                        @"SOFTWARE\Classes\CLSID\" + "{3A80BC0C-2F82-4ff9-9B00-80F00ACF72F2}" + @"\" + "InprocServer32",
                                        false);
                        if (subKey != null)
                        {
                            assemblyValue = (string)subKey.GetValue("");
                            subKey.Close();
                            // Example: copies "AbC" and "abc" match and "AbC" is returned; "AbC"
                            // and "AbD", an empty second copy or a missing second key all give
                            // false.
                            if (assemblyValue != null &&
                                assemblyValue != "" &&
                                String.Compare(subKeyValue, assemblyValue, true) == 0)
                            {
                                encryptedDateTime = subKeyValue;
                                return true;
                            }
                        }
                    }
                }
                // Every case that did not return true reaches this throw, which sends control to
                // the catch so all failures share one false return.
                throw new Exception();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Turns the stored first-use text into a date. With a matching pair, the result and dt
        /// both come from RegistrationHelper.DecryptCurrentSystemDate; otherwise dt gets a fixed
        /// fallback date and the method returns false, so false alone does not tell a missing pair
        /// from a failed conversion.
        /// </summary>
        public static bool ReadFirstUseDateTime(ref DateTime dt)
        {
            string encryptDateTime = "";
            if (ReadFirstUseEncryptDateTime(ref encryptDateTime))
            {
                return RegistrationHelper.DecryptCurrentSystemDate(encryptDateTime, ref dt);
            }
            else
            {
                // Parsing with the en-US culture keeps the fallback date independent of the
                // machine's regional settings.
                IFormatProvider enUSFormat = new CultureInfo("en-US", true);
                DateTime defaultValidDate = DateTime.Parse("01/01/1990", enUSFormat, DateTimeStyles.NoCurrentDateDefault);
                dt = defaultValidDate;
            }
            return false;
        }

        /// <summary>
        /// Writes the first-use text into both InprocServer32 keys so ReadFirstUseEncryptDateTime
        /// finds a matching pair. The text comes from RegistrationHelper.EncryptCurrentSystemDate,
        /// which receives the expired flag and, when that flag is set, the previously stored text;
        /// true is returned only after both keys were written.
        /// </summary>
        public static bool WriteFirstUseDateTime(bool expired)
        {
            string encryptValue = null;
            RegistryKey subKey = null;
            RegistryKey assemblySubKey = null;
            try
            {
                // Create first use datetime.
                if (expired)
                {
                    // The return value is ignored: with no valid pair the reader has set
                    // encryptValue to "", so the encoder receives an empty string. When expired is
                    // false, encryptValue stays null.
                    ReadFirstUseEncryptDateTime(ref encryptValue);
                }

                subKey = Registry.LocalMachine.CreateSubKey(
                    @"SOFTWARE\Classes\CLSID\" + "{E8E23C76-486A-4c38-BEE3-AAD805D3A922}" + @"\" + "InprocServer32",
                    RegistryKeyPermissionCheck.ReadWriteSubTree);
                // CreateSubKey needs write access to HKLM\SOFTWARE\Classes; without it the
                // exception goes to the catch before either copy changes.
                if (subKey != null)
                {
                    encryptValue = RegistrationHelper.EncryptCurrentSystemDate(expired, encryptValue);
                    // Both keys get the same text plus a ThreadingModel value of "Both"; the
                    // reader compares only the default values, not ThreadingModel.
                    subKey.SetValue("", encryptValue);
                    subKey.SetValue("ThreadingModel", "Both");

                    subKey.Close();

                    // If this second key cannot be created, the first copy was already replaced,
                    // so the two copies may differ and ReadFirstUseEncryptDateTime reports false
                    // until both are rewritten.
                    assemblySubKey = Registry.LocalMachine.CreateSubKey(
                        @"SOFTWARE\Classes\CLSID\" + "{3A80BC0C-2F82-4ff9-9B00-80F00ACF72F2}" + @"\" + "InprocServer32",
                        RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (assemblySubKey != null)
                    {
                        assemblySubKey.SetValue("", encryptValue);
                        assemblySubKey.SetValue("ThreadingModel", "Both");

                        assemblySubKey.Close();
                        return true;
                    }
                }
                // Reached when either CreateSubKey returned null; it routes to the shared false
                // return.
                throw new System.Exception();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the Registration subkey holds both a non-empty UserName and a
        /// non-empty SerialNumber. Once that subkey opens, both ref parameters are overwritten with
        /// what was read, so after a false return they may be null or empty; if the main key or
        /// Registration is missing, the callers' values are left as passed in.
        /// </summary>
        public static bool ReadRegInfo(ref string userName, ref string serialNumber)
        {
            RegistryKey subKey = null;
            RegistryKey MainSubKey = null;

            try
            {
                // Open sub key
                MainSubKey = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Bluefield Soft\iSudoku", false);
                if (MainSubKey != null)
                {
                    subKey = MainSubKey.OpenSubKey(
                        "Registration", false);
                    if (subKey != null)
                    {
                        // "as string" gives null for a missing or non-string value, and that null
                        // is stored in the ref parameter before the check below decides the
                        // result.
                        userName = subKey.GetValue("UserName") as string;
                        serialNumber = subKey.GetValue("SerialNumber") as string;
                        // Empty strings are rejected along with nulls, so a Registration key whose
                        // UserName is "" counts as not registered.
                        if (userName != null && userName != "" &&
                            serialNumber != null && serialNumber != "")
                        {
                            subKey.Close();
                            MainSubKey.Close();
						    return true;
                        }
                    }
                }
                throw new System.Exception();
            }
            catch(Exception)
            {
                // Closes whichever keys were opened; both are still open when a value check fails,
                // because only the success path closes them before returning.
                if (subKey != null)
                {
                    subKey.Close();
                }
                if (MainSubKey != null)
                {
                    MainSubKey.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Creates the main and Registration keys if needed and writes both values. A null argument
        /// makes SetValue throw, and missing write access to HKLM makes CreateSubKey throw; either
        /// way the method returns false.
        /// </summary>
        public static bool SaveRegInfo(string userName, string serialNumber)
        {
            RegistryKey subKey = null;
            RegistryKey MainSubKey = null;
           
            try
            {
                MainSubKey = Registry.LocalMachine.CreateSubKey(
                    @"SOFTWARE\Bluefield Soft\iSudoku", RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (MainSubKey != null)
                {
                    subKey = MainSubKey.CreateSubKey(
                        "Registration", RegistryKeyPermissionCheck.Default);
                    if (subKey != null)
                    {
                        subKey.SetValue("UserName", userName);
                        // If this write fails after UserName succeeded, the new UserName stays
                        // stored next to the old SerialNumber; nothing is rolled back.
                        subKey.SetValue("SerialNumber", serialNumber);

                        subKey.Close();
                        MainSubKey.Close();
                        return true;
                    }
                }
                throw new System.Exception();
            }
            catch(Exception)
            {
                // Closes the keys opened before the failure, leaving the caller with just the
                // false result.
                if (subKey != null)
                {
                    subKey.Close();
                }
                if (MainSubKey != null)
                {
                    MainSubKey.Close();
                }
                return false;
            }
        }

        #region Read Serial Number From Registry
        /// <summary>
        /// Returns the stored serial number. A missing key, a missing value or a value that is not
        /// a string all give "".
        /// </summary>
        public static string ReadSerialNumber()
        {
            RegistryKey mainSubKey = null;
            RegistryKey regSubKey = null;

            try
            {
                // Opened read-only, so this read works without write access to HKLM.
                mainSubKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Bluefield Soft\iSudoku", false);
                if (mainSubKey != null)
                {
                    regSubKey = mainSubKey.OpenSubKey("Registration", false);
                    if (regSubKey != null)
                    {
                        // The "as" cast turns a non-string value into null instead of throwing,
                        // and that null then falls through to the "" result.
                        string NULL = regSubKey.GetValue("SerialNumber") as string;
                        // A stored empty string passes this check and comes back as "", which
                        // callers cannot tell apart from a failed read; ReadRegInfo, by contrast,
                        // rejects empty values.
                        if (NULL != null)
                        {
                            regSubKey.Close();
                            mainSubKey.Close();

                            return NULL;
                        }
                    }
                }

                // Reached when the main key, the Registration key or the value is absent; the
                // catch gives each case the same "" result, as it does for exceptions from the
                // registry calls.
                throw new Exception();
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion

        #region Save Serial Number to Registry
        /// <summary>
        /// Stores the serial number under the Registration subkey, creating keys as needed. It
        /// returns false on any failure, including no write access to HKLM or a null serialNumber,
        /// which SetValue rejects.
        /// </summary>
        public static bool SaveSerialNumber(string serialNumber)
        {
            RegistryKey mainSubKey = null;
            RegistryKey regSubKey = null;

            try
            {
                mainSubKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Bluefield Soft\iSudoku", RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (mainSubKey != null)
                {
                    // Only SerialNumber is written and an existing UserName is left as it is, so a
                    // later ReadRegInfo succeeds only if a non-empty UserName was stored before.
                    regSubKey = mainSubKey.CreateSubKey("Registration", RegistryKeyPermissionCheck.Default);
                    if (regSubKey != null)
                    {
                        regSubKey.SetValue("SerialNumber", serialNumber);

                        regSubKey.Close();
                        mainSubKey.Close();

                        return true;
                    }
                }

                // Reached only when CreateSubKey returned null, and reported as false.
                throw new Exception();
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
