/*
 * Persists the application's preferences, a first-use timestamp and a serial number in the
 * LocalMachine registry hive, with every value stored as a string. ReadPreferences and
 * WritePreferences map the static Preferences members to seven subkeys (General, Method, Input,
 * Display, Messages, File, Clipboard) under one application key: booleans become "yes"/"no", enums
 * and sizes become decimal integers, and the language becomes a three-letter code. Reading stops
 * at the first absent or malformed value, calls Preferences.ApplyDefaultParameters and returns
 * false, while writing stops at the first failure and returns false. The first-use value is
 * encrypted and decrypted by RegistrationHelper and kept as two identical copies under two CLSID
 * InprocServer32 keys, which the reader requires to agree. Every method catches its own exceptions
 * and reports failure through its return value.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.IO;
using System.Management;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Syrobex.iSuDoKu.Utilities
{
    /// <summary>
    /// Holds only static methods and no state of its own; the state it reads and fills lives in the
    /// static Preferences class. The key path and every value name appear once in the reader and
    /// again in the writer, so a rename must be made on both sides or saved settings will no longer
    /// load.
    /// </summary>
    public class RegistryHelper
    {
        #region Registry Settings
        #region Read Settings

        /// <summary>
        /// Returns true only when every required value in all seven sections was found and parsed.
        /// The sections are read in a fixed order, and one mainSubKey handle opened in General is
        /// shared by the later sections. Each section has its own try/catch, which closes that
        /// section's subkey and the main key, calls ApplyDefaultParameters and returns false.
        /// Sections after a failing one are therefore never read, and any Preferences member set
        /// earlier in this call keeps its value unless ApplyDefaultParameters replaces it.
        /// </summary>
        public static bool ReadPreferences()
        {
            // Reused for every raw registry string. The (string) casts below throw
            // InvalidCastException when a value was stored with a non-string registry type, such
            // as a DWORD, and the enclosing catch handles that the same way as a missing value.
            string value = null;
            // Stays open from the General section through Clipboard and is closed only at the end
            // of the method or inside a catch. Later sections call OpenSubKey on it, so it must
            // not be closed between sections.
            RegistryKey mainSubKey = null;
            
            //read General 
            #region Read General
            RegistryKey generalSubKey = null;

            try
            {
                // Opened read-only because the second argument is false. OpenSubKey returns null
                // for a key that does not exist instead of throwing, so the null check below turns
                // a first run on a machine without saved settings into the defaults path.
                mainSubKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\iSuDoKu", false);
                if (mainSubKey != null)
                {
                    // The General subkey holds the window geometry, the language, the difficulty,
                    // the solving mode, the options tab and the two directories.
                    generalSubKey = mainSubKey.OpenSubKey("General", false);
                    if (generalSubKey != null)
                    {
                        #region PuzzleDifficulty
                        // PuzzleDifficulty
                        value = (string)(generalSubKey.GetValue("Difficulty"));
                        // Difficulty is required. If it is absent, the else branch at the bottom
                        // of this chain throws, and the catch applies defaults.
                        if (value != null)
                        {
                            // int.Parse throws FormatException for text that is not a number, such
                            // as "hard", and OverflowException for a number beyond the int range.
                            // Both are caught below exactly like a missing value, so a malformed
                            // setting resets everything to defaults.
                            int difficulty = int.Parse(value);
                            // A cast from int to an enum accepts any number, so the range is
                            // checked by hand. For example, "4" is kept as (PuzzleDifficulty)4,
                            // while "5" or "-1" falls back to Medium without failing the read.
                            if (difficulty < 0 || difficulty > 4)
                            {
                                Preferences.PuzzleDifficulty = PuzzleDifficulty.Medium;
                            }
                            else
                            {
                                Preferences.PuzzleDifficulty = (PuzzleDifficulty)difficulty;
                            }

                            // WindowWidth
                            Size size = new Size();
                            // The width and height are collected into a local Size and stored only
                            // after both have parsed, so a missing Height leaves
                            // Preferences.WindowSize untouched before the exception is raised.
                            value = (string)(generalSubKey.GetValue("Width"));
                            if (value != null)
                            {
                                size.Width = int.Parse(value);

                                // WindowHeight
                                value = (string)(generalSubKey.GetValue("Height"));
                                if (value != null)
                                {
                                    size.Height = int.Parse(value);

                                    // This assignment is reached only with both dimensions parsed.
                                    // Zero and negative numbers are not rejected here.
                                    Preferences.WindowSize = size;

                                    // Left Position
                                    Point pos = new Point();
                                    // The position follows the same two-step pattern as the size.
                                    // int.Parse accepts a leading minus sign, so negative
                                    // coordinates such as "-8" are read as they stand.
                                    value = (string)(generalSubKey.GetValue("PosX"));
                                    if (value != null)
                                    {
                                        pos.X = int.Parse(value);

                                        // Top Position
                                        value = (string)(generalSubKey.GetValue("PosY"));
                                        if (value != null)
                                        {
                                            pos.Y = int.Parse(value);

                                            // The position is stored only after both X and Y have
                                            // parsed.
                                            Preferences.WindowPos = pos;

                                            // Windows State
                                            value = (string)(generalSubKey.GetValue("WindowState"));
                                            // WindowState is required, but its content is checked
                                            // loosely below.
                                            if (value != null)
                                            {
                                                // The stored text is compared with the enum member
                                                // names, which is the form WritePreferences produces
                                                // through ToString(). CompareTo is case-sensitive,
                                                // so "maximized" does not match. Any other text,
                                                // including "Minimized", leaves
                                                // Preferences.WindowState as it was and does not
                                                // fail the read.
                                                if (value.CompareTo(FormWindowState.Normal.ToString()) == 0)
                                                {
                                                    Preferences.WindowState = FormWindowState.Normal;
                                                }
                                                else if (value.CompareTo(FormWindowState.Maximized.ToString()) == 0)
                                                {
                                                    Preferences.WindowState = FormWindowState.Maximized;
                                                }

                                                // Language
                                                value = (string)(generalSubKey.GetValue("Language"));
                                                // The Language value is required. The third argument
                                                // true makes each comparison ignore case, so "chs"
                                                // and "CHS" both select SimplifiedChinese.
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
                                                        // Any unrecognised code lands here. This includes
                                                        // "UNKNOWN", which WritePreferences stores for
                                                        // LanguageName.Unknown, so that setting survives a
                                                        // write and read round trip.
                                                        Preferences.Language = LanguageName.Unknown;
                                                    }

                                                    // PuzzleDifficulty
                                                    value = (string)(generalSubKey.GetValue("Difficulty"));
                                                    // Difficulty is read a second time under the same
                                                    // rules, so the result simply overwrites the value
                                                    // assigned at the top of the section. This read is
                                                    // still required: a null here also fails the
                                                    // section.
                                                    if (value != null)
                                                    {
                                                        int _Difficulty = int.Parse(value);
                                                        if (_Difficulty < 0 || _Difficulty > 4)
                                                        {
                                                            Preferences.PuzzleDifficulty = PuzzleDifficulty.Medium;
                                                        }
                                                        else
                                                        {
                                                            Preferences.PuzzleDifficulty = (PuzzleDifficulty)_Difficulty;
                                                        }

                                                        // Solving mode
                                                        value = (string)(generalSubKey.GetValue("SolvingMode"));
                                                        // SolvingMode is the only optional value in General.
                                                        // When it is absent, Preferences.Mode keeps its
                                                        // current value and no exception is raised. When
                                                        // present, there is no range check, so "9" becomes
                                                        // (SolvingMode)9.
                                                        if (value != null)
                                                        {
                                                            Preferences.Mode = (SolvingMode)int.Parse(value);
                                                        }

                                                        // Option tab
                                                        value = (string)(generalSubKey.GetValue("OptionsTabIndex"));
                                                        // OptionsTabIndex is required and is stored without
                                                        // any range check. Whatever selects the tab from it
                                                        // has to cope with out-of-range numbers.
                                                        if (value != null)
                                                        {
                                                            Preferences.OptionsTabIndex = int.Parse(value);

                                                            // Load/Save path
                                                            value = (string)(generalSubKey.GetValue("LoadSaveDirectory"));
                                                            // The directory is copied verbatim and never checked
                                                            // on disk. Only a missing value fails, so an empty
                                                            // string is accepted as a directory.
                                                            if (value != null)
                                                            {
                                                                Preferences.LoadSaveDirectory = value;

                                                                // Image save path
                                                                value = (string)(generalSubKey.GetValue("ImageSaveDirectory"));
                                                                if (value != null)
                                                                {
                                                                    // This is the last value in General. Closing the
                                                                    // subkey and setting it to null marks the section as
                                                                    // done, so the catch below will not close it again.
                                                                    Preferences.ImageSaveDirectory = value;

                                                                    // close sub key
                                                                    generalSubKey.Close();
                                                                    generalSubKey = null;
                                                                }
                                                                else
                                                                {
                                                                    throw new ArgumentNullException("ImageSaveDirectorySubKey null");
                                                                }
                                                            }
                                                            else
                                                            {
                                                                throw new ArgumentNullException("LSDirectorySubKey null");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            throw new ArgumentNullException("OptionsTabIndexSubKey null");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        throw new ArgumentNullException("PuzzleDifficultySubKey null");
                                                    }
                                                }
                                                else
                                                {
                                                    throw new ArgumentNullException("WindowHeightSubKey null");
                                                }
                                            }
                                            else
                                            {
                                                throw new ArgumentNullException("WindowStateSubKey null");
                                            }
                                        }
                                        else
                                        {
                                            throw new ArgumentNullException("WindowPosYSubKey null");
                                        }
                                    }
                                    else
                                    {
                                        throw new ArgumentNullException("WindowPosXSubKey null");
                                    }
                                }
                                else
                                {
                                    throw new ArgumentNullException("WindowHeightSubKey null");
                                }
                            }
                            else
                            {
                                throw new ArgumentNullException("WindowWidthSubKey null");
                            }
                        }
                        else
                        {
                            throw new ArgumentNullException("PuzzleDifficultySubKey null");
                        }
                        #endregion
                    }
                    else
                    {
                        throw new ArgumentNullException("General sub key null");
                    }
                }
                else
                {
                    throw new ArgumentNullException("Main Sub Key Null");
                }
            }
            catch (Exception)
            {
                // Any exception thrown anywhere in the General section lands here, whether it is a
                // deliberate ArgumentNullException, a parse or cast failure, or a security
                // exception from the registry. The catch closes whichever handles are still open.
                // Calling both Close and Dispose is harmless, since both release the same handle.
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

                // The defaults are applied before returning false, so the caller can use
                // Preferences without checking which value was missing.
                Preferences.ApplyDefaultParameters();

                return false;
            }
            #endregion

            // Read Method
            #region Read Method
            RegistryKey methodSubKey = null;
            try 
            {
                // mainSubKey cannot be null here, because the General section either returned
                // false or left the key open.
                methodSubKey = mainSubKey.OpenSubKey("Method", false);
                if (methodSubKey != null)
                {
                    #region AutoUpdateCandidates
                    // Each boolean in this file follows the same rule: true only when the text
                    // equals "yes" ignoring case. For example, "YES" gives true, but "true", "1"
                    // or "no" give false. Only an absent value fails the section.
                    value = (string)(methodSubKey.GetValue("AutoUpdateCandidates"));
                    if (value != null)
                    {
                        bool isAutoUpdateCandidates = (string.Compare(value, "yes", true) == 0);
                        Preferences.AutoUpdateCandidates = isAutoUpdateCandidates;

                        // OnDModeClearCandidates
                        value = (string)(methodSubKey.GetValue("OnDModeClearCandidates"));
                        if (value != null)
                        {
                            bool isOnDModeClearCandidates = (string.Compare(value, "yes", true) == 0);
                            // The registry name OnDModeClearCandidates maps to
                            // Preferences.DirectMethodClear, and OnCModeShowCandidates below maps
                            // to CandidatesMethodShow. The writer uses the same pairs.
                            Preferences.DirectMethodClear = isOnDModeClearCandidates;

                            // OnCModeShowCandidates
                            value = (string)(methodSubKey.GetValue("OnCModeShowCandidates"));
                            if (value != null)
                            {
                                bool isOnCModeShowCandidates = (string.Compare(value, "yes", true) == 0);
                                Preferences.CandidatesMethodShow = isOnCModeShowCandidates;

                                // This ends the Method section successfully, and setting the
                                // handle to null keeps the catch from closing it twice.
                                methodSubKey.Close();
                                methodSubKey = null;
                            }
                            else
                            {
                                throw new ArgumentNullException("OnCModeShowCandidatesSubKey null");
                            }
                        }
                        else
                        {
                            throw new ArgumentNullException("OnDModeHideCandidatesSubKey null");
                        }
                    }
                    else
                    {
                        throw new ArgumentNullException("AutoUpdateCandidatesSubKey null");
                    }
                    #endregion
                }
                else
                {
                    throw new ArgumentNullException("Method sub key null");
                }
            }
            catch (Exception)
            {
                // This catch works like the one in General: it closes the Method subkey if it is
                // still open, closes the shared main key, applies the defaults and returns false,
                // so Input and the later sections are skipped.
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

                Preferences.ApplyDefaultParameters();

                return false;
            }
            #endregion

            // Read Input
            #region Read Input
            RegistryKey inputSubKey = null;
            try 
            {
                // The Input section holds the mouse and keyboard options and the dialer settings.
                // Its values are read in order, and the first one missing stops the section.
                inputSubKey = mainSubKey.OpenSubKey("Input", false);
                if (inputSubKey != null)
                {
                    #region RightButtonForCandidates
                    value = (string)(inputSubKey.GetValue("RightClickForCandidates"));
                    if (value != null)
                    {
                        bool isRightButtonForCandidates = (string.Compare(value, "yes", true) == 0);
                        // The registry name RightClickForCandidates is stored into
                        // Preferences.RightButtonForPencil. The names differ, but WritePreferences
                        // uses the same pairing.
                        Preferences.RightButtonForPencil = isRightButtonForCandidates;

                        // AllowKeyboard
                        value = (string)(inputSubKey.GetValue("AllowKeyboard"));
                        if (value != null)
                        {
                            bool isAllowKeyboard = (string.Compare(value, "yes", true) == 0);
                            Preferences.AllowKeyboardInput = isAllowKeyboard;

                            // Dialerpad Type
                            value = (string)(inputSubKey.GetValue("DialerPadType"));
                            if (value != null)
                            {
                                int dialerPadType = int.Parse(value);
                                // Only 0, 1 and 2 are accepted. For example, "3" or "-1" becomes
                                // DialerType.None instead of an undefined enum value, and the read
                                // continues.
                                if (dialerPadType >= 0 && dialerPadType <= 2)
                                {
                                    Preferences.DialerType = (DialerType)dialerPadType;
                                }
                                else
                                {
                                    Preferences.DialerType = DialerType.None;
                                }

                                // Use Dialer Animation
                                value = (string)(inputSubKey.GetValue("UseDialerAnimation"));
                                if (value != null)
                                {
                                    bool isUseDialerAnimation = (string.Compare(value, "yes", true) == 0);
                                    Preferences.UseDialerAnimation = isUseDialerAnimation;

                                    // Dialer Animation Type
                                    value = (string)(inputSubKey.GetValue("DialerAnimationType"));
                                    if (value != null)
                                    {
                                        int dialerAnimType = int.Parse(value);
                                        // The animation type is limited to 0 through 2 in the same
                                        // way. Any other number becomes DialerAnimationType.Spiral
                                        // rather than failing.
                                        if (dialerAnimType >= 0 &&
                                            dialerAnimType <= 2)
                                        {
                                            Preferences.DialerAnimationType = (DialerAnimationType)dialerAnimType;
                                        }
                                        else
                                        {
                                            Preferences.DialerAnimationType = DialerAnimationType.Spiral;
                                        }

                                        // Dialer AllowMultiInput
                                        value = (string)(inputSubKey.GetValue("DialerAllowMultiInput"));
                                        if (value != null)
                                        {
                                            bool isAlloweMultiInputDialer = (string.Compare(value, "yes", true) == 0);
                                            Preferences.AllowMultiInputDialer = isAlloweMultiInputDialer;

                                            // Input finished, so the handle is released and set to
                                            // null before the Display section begins.
                                            inputSubKey.Close();
                                            inputSubKey = null;
                                        }
                                        else
                                        {
                                            throw new ArgumentNullException("DialerAllowMultiInputSubKey null");
                                        }
                                    }
                                    else
                                    {
                                        throw new ArgumentNullException("DialerAnimationTypeSubKey null");
                                    }
                                }
                                else
                                {
                                    throw new ArgumentNullException("UseDialerAnimationSubKey null");
                                }
                            }
                            else
                            {
                                throw new ArgumentNullException("DialerPadTypeSubKey null");
                            }
                        }
                        else
                        {
                            throw new ArgumentNullException("AllowKeyboardSubKey null");
                        }
                    }
                    else
                    {
                        throw new ArgumentNullException("RightClickForCandidatesSubKey null");
                    }
                    #endregion
                }
                else
                {
                    throw new ArgumentNullException("Input sub key null");
                }
            }
            catch (Exception)
            {
                // This is the same cleanup as the other sections: it releases the Input subkey and
                // the shared main key, applies the defaults and returns false.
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

            // Read Display
            #region Read Display
            RegistryKey displaySubKey = null;
            try
            {
                // The Display section holds only yes/no flags, read under the same rule as in
                // Method.
                displaySubKey = mainSubKey.OpenSubKey("Display", false);
                if (displaySubKey != null)
                {
                    #region Row and column cross units highlight
                    value = (string)(displaySubKey.GetValue("HighlightRowAndColumn"));
                    if (value != null)
                    {
                        bool isShowCrossUnits = (string.Compare(value, "yes", true) == 0);
                        // HighlightRowAndColumn in the registry maps to
                        // Preferences.ShowCrossUnits, HighlightCell maps to ShowCellOnMouseMove
                        // and WarnOnError maps to ShowErrorInput.
                        Preferences.ShowCrossUnits = isShowCrossUnits;

                        // highlight cell when mouse move
                        value = (string)(displaySubKey.GetValue("HighlightCell"));
                        if (value != null)
                        {
                            bool isShowCellOnMouseMove = (string.Compare(value, "yes", true) == 0);
                            Preferences.ShowCellOnMouseMove = isShowCellOnMouseMove;

                            // show error input
                            value = (string)(displaySubKey.GetValue("WarnOnError"));
                            if (value != null)
                            {
                                bool isShowErrorInput = (string.Compare(value, "yes", true) == 0);
                                Preferences.ShowErrorInput = isShowErrorInput;

                                // filter on value
                                value = (string)(displaySubKey.GetValue("FilterOnValue"));
                                if (value != null)
                                {
                                    bool isValueFilter = (string.Compare(value, "yes", true) == 0);
                                    Preferences.ValueFilter = isValueFilter;

                                    // filter on candidates
                                    value = (string)(displaySubKey.GetValue("FilterOnCandidates"));
                                    if (value != null)
                                    {
                                        bool isCandidatesFilter = (string.Compare(value, "yes", true) == 0);
                                        Preferences.CandidatesFilter = isCandidatesFilter;

                                        // All five Display flags have been read, so the subkey is
                                        // closed before Messages.
                                        displaySubKey.Close();
                                        displaySubKey = null;
                                    }
                                    else
                                    {
                                        throw new ArgumentNullException("FilterOnCandidatesSubKey null");
                                    }
                                }
                                else
                                {
                                    throw new ArgumentNullException("FilterOnValueSubKey null");
                                }
                            }
                            else
                            {
                                throw new ArgumentNullException("WarnOnErrorSubKey null");
                            }
                        }
                        else
                        {
                            throw new ArgumentNullException("HighlightCellSubKey null");
                        }
                    }
                    else
                    {
                        throw new ArgumentNullException("HighlightRowAndColumnSubKey null");
                    }
                    #endregion
                }
                else
                {
                    throw new ArgumentNullException("Display sub key null");
                }
            }
            catch (Exception)
            {
                // This catch is reached by any failure in Display and ends the whole read with the
                // defaults applied.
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

            // Read message
            #region Read Messages
            RegistryKey messagesSubKey = null;
            try
            {
                // The Messages section holds flags that the code reads into MsgSolveAll,
                // MsgClearAllCandidates and MsgExit, plus ShowTooltips.
                messagesSubKey = mainSubKey.OpenSubKey("Messages", false);
                if (messagesSubKey != null)
                {
                    #region Solve All
                    value = (string)(messagesSubKey.GetValue("OnSolveAll"));
                    if (value != null)
                    {
                        bool isMsgSolveAll = (string.Compare(value, "yes", true) == 0);
                        Preferences.MsgSolveAll = isMsgSolveAll;

                        // Clear All Candidates
                        value = (string)(messagesSubKey.GetValue("OnClearAllCandidates"));
                        if (value != null)
                        {
                            bool isMsgClearAllCandidates = (string.Compare(value, "yes", true) == 0);
                            Preferences.MsgClearAllCandidates = isMsgClearAllCandidates;

                            // Exit
                            value = (string)(messagesSubKey.GetValue("OnExit"));
                            if (value != null)
                            {
                                bool isMsgExit = (string.Compare(value, "yes", true) == 0);
                                Preferences.MsgExit = isMsgExit;

                                // ShowTooltips is read from the Messages subkey. WritePreferences
                                // stores it in the same place, so the two must move together if it
                                // is relocated.
                                value = (string)(messagesSubKey.GetValue("ShowTooltips"));
                                if (value != null)
                                {
                                    bool isMsgShowTooltips = (string.Compare(value, "yes", true) == 0);
                                    Preferences.ShowTooltips = isMsgShowTooltips;

                                    messagesSubKey.Close();
                                    messagesSubKey = null;
                                }
                                else
                                {
                                    throw new ArgumentNullException("ShowTooltipsSubKey null");
                                }
                            }
                            else
                            {
                                throw new ArgumentNullException("MsgOnExitSubKey null");
                            }
                        }
                        else
                        {
                            throw new ArgumentNullException("MsgOnClearAllCandidatesSubKey null");
                        }
                    }
                    else
                    {
                        throw new ArgumentNullException("MsgOnSolveAllSubKey null");
                    }
                    #endregion
                }
                else
                {
                    throw new ArgumentNullException("Messages sub key null");
                }
            }
            catch (Exception)
            {
                // Same cleanup-and-defaults path as the other sections.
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

            // Read File
            #region Read File
            RegistryKey fileSubKey = null;
            try
            {
                // The File section stores the save format and two yes/no options for saving.
                fileSubKey = mainSubKey.OpenSubKey("File", false);
                if (fileSubKey != null)
                {
                    #region FileSaveFormat
                    value = (string)(fileSubKey.GetValue("FileSaveFormat"));
                    if (value != null)
                    {
                        // Unlike the other enum reads, an out-of-range format is not replaced by a
                        // named member but by 0. For example, "7" gives (PuzzleFormat)0, while "2"
                        // is kept as it is.
                        int formatType = int.Parse(value);
                        if (formatType < 0 || formatType > 4)
                        {
                            formatType = 0;
                        }

                        Preferences.FileSaveFormat = (PuzzleFormat)formatType;

                        // Save
                        value = (string)(fileSubKey.GetValue("FileSaveOrigPuzzle"));
                        if (value != null)
                        {
                            bool isSaveOrigPuzzle = (string.Compare(value, "yes", true) == 0);
                            // FileSaveOrigPuzzle in the registry is stored into
                            // Preferences.FileSaveOrigPuzzleOnly.
                            Preferences.FileSaveOrigPuzzleOnly = isSaveOrigPuzzle;

                            // Save Image with indices
                            value = (string)(fileSubKey.GetValue("FileSaveImageWithIndices"));
                            if (value != null)
                            {
                                bool isSaveImageWithIndices = (string.Compare(value, "yes", true) == 0);
                                Preferences.FileSaveImageWithIndices = isSaveImageWithIndices;

                                fileSubKey.Close();
                                fileSubKey = null;
                            }
                            else
                            {
                                throw new ArgumentNullException("FileSaveImageWithIndicesSubKey null");
                            }
                        }
                        else
                        {
                            throw new ArgumentNullException("FileSaveOrigPuzzleSubKey null");
                        }
                    }
                    else
                    {
                        throw new ArgumentNullException("FileSaveFormatSubKey null");
                    }
                    #endregion
                }
                else
                {
                    throw new ArgumentNullException("File sub key null");
                }
            }
            catch (Exception)
            {
                // Same cleanup-and-defaults path as the other sections.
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

            // Read clipboard
            #region Read Clipboard
            RegistryKey clipboardSubKey = null;
            try
            {
                // The Clipboard section mirrors File: a format number limited to 0 through 4 and
                // yes/no options, plus the synchronisation flag.
                clipboardSubKey = mainSubKey.OpenSubKey("Clipboard", false);
                if (clipboardSubKey != null)
                {
                    #region CopyFormat
                    value = (string)(clipboardSubKey.GetValue("CopyFormat"));
                    if (value != null)
                    {
                        int formatType = int.Parse(value);
                        // The same clamp as FileSaveFormat: a value below 0 or above 4 becomes 0.
                        if (formatType < 0 || formatType > 4)
                        {
                            formatType = 0;
                        }

                        Preferences.CopyFormat = (PuzzleFormat)formatType;

                        // Copy
                        value = (string)(clipboardSubKey.GetValue("CopyOrigPuzzle"));
                        if (value != null)
                        {
                            bool isCopyOrigPuzzle = (string.Compare(value, "yes", true) == 0);
                            Preferences.CopyOrigPuzzleOnly = isCopyOrigPuzzle;

                            // Copy Image with indices
                            value = (string)(clipboardSubKey.GetValue("CopyImageWithIndices"));
                            if (value != null)
                            {
                                bool isCopyImageWithIndices = (string.Compare(value, "yes", true) == 0);
                                Preferences.CopyImageWithIndices = isCopyImageWithIndices;

                                // Sync Copy & File Settings
                                value = (string)(clipboardSubKey.GetValue("SyncCopyWithFileSettings"));
                                if (value != null)
                                {
                                    bool isSyncCopyWithFile = (string.Compare(value, "yes", true) == 0);
                                    // SyncCopyWithFileSettings is the last value read by this
                                    // method. Reaching it means every required value in all seven
                                    // sections was present and parsed.
                                    Preferences.SynchronizeCopyWithFileSettings = isSyncCopyWithFile;

                                    clipboardSubKey.Close();
                                    clipboardSubKey = null;
                                }
                                else
                                {
                                    throw new ArgumentNullException("SyncCopyWithFileSettingsSubKey null");
                                }
                            }
                            else
                            {
                                throw new ArgumentNullException("CopyImageWithIndicesSubKey null");
                            }
                        }
                        else
                        {
                            throw new ArgumentNullException("CopyOrigPuzzleSubKey null");
                        }
                    }
                    else
                    {
                        throw new ArgumentNullException("CopyFormatSubKey null");
                    }
                    #endregion
                }
                else
                {
                    throw new ArgumentNullException("Clipboard sub key null");
                }
            }
            catch (Exception)
            {
                // This is the last section's cleanup, with the same effect as the others.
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

            // Only the main key still needs releasing, because each section already closed its own
            // subkey on success.
            mainSubKey.Close();

            return true;
        }
        #endregion

        #region Write Settings
        /// <summary>
        /// Writes every preference back as strings, in the order General, Method, Display, Input,
        /// Messages, File, Clipboard. This order differs from the read order, but each section uses
        /// its own subkey. CreateSubKey opens a key that exists or creates a missing one. A failure
        /// stops at that section and returns false, but sections already written stay written, so
        /// the registry can hold new values in some subkeys and old ones in others. Without write
        /// access to LocalMachine, the first CreateSubKey throws and the method returns false
        /// having written nothing.
        /// </summary>
        public static bool WritePreferences()
        {
            // All handles are declared before the first try so that each catch can close the one
            // its section left open.
            RegistryKey mainSubKey = null;
            RegistryKey generalSubKey = null;
            RegistryKey methodSubKey = null;
            RegistryKey displaySubKey = null;
            RegistryKey inputSubKey = null;
            RegistryKey messagesSubKey = null;
            RegistryKey fileSubKey = null;
            RegistryKey clipboardSubKey = null;
            // Reused for the "yes"/"no" text of each flag and for the language code.
            string tempValue = null;

            //write General 
            #region Write General
            try
            {
                // ReadWriteSubTree lets the subkeys created below be opened for writing without
                // separate security checks on each one.
                mainSubKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\ExampleVendor\\iSuDoKu", RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (mainSubKey != null)
                {
                    // With RegistryKeyPermissionCheck.Default, the subkey inherits the parent's
                    // ReadWriteSubTree mode.
                    generalSubKey = mainSubKey.CreateSubKey("General", RegistryKeyPermissionCheck.Default);
                    // The General values are written as strings: enums as their integer value,
                    // except WindowState, which is written by name to match the name comparison in
                    // ReadPreferences. LoadSaveDirectory and ImageSaveDirectory must not be null,
                    // because SetValue rejects a null value and the catch would then return false.
                    if (generalSubKey != null)
                    {
                        // PuzzleDifficulty
                        generalSubKey.SetValue("Difficulty", ((int)(Preferences.PuzzleDifficulty)).ToString());

                        // WindowWidth
                        generalSubKey.SetValue("Width", (Preferences.WindowSize.Width).ToString());

                        // WindowHeight
                        generalSubKey.SetValue("Height", (Preferences.WindowSize.Height).ToString());

                        // Left Position
                        generalSubKey.SetValue("PosX", (Preferences.WindowPos.X).ToString());

                        // Top Position
                        generalSubKey.SetValue("PosY", (Preferences.WindowPos.Y).ToString());

                        // Windows State
                        generalSubKey.SetValue("WindowState", (Preferences.WindowState).ToString());

                        // SoolvingMode
                        generalSubKey.SetValue("SolvingMode", ((int)(Preferences.Mode)).ToString());

                        // Otions tab
                        generalSubKey.SetValue("OptionsTabIndex", (Preferences.OptionsTabIndex).ToString());

                        // Load/Save path
                        generalSubKey.SetValue("LoadSaveDirectory", Preferences.LoadSaveDirectory);

                        // Image save path
                        generalSubKey.SetValue("ImageSaveDirectory", Preferences.ImageSaveDirectory);

                        // Language version
                        switch (Preferences.Language)
                        {
                            // This is the inverse of the language mapping in ReadPreferences:
                            // English gives "ENU", SimplifiedChinese "CHS" and TraditionalChinese
                            // "CHT".
                            case LanguageName.English:
                                tempValue = "ENU";
                                break;
                            case LanguageName.SimplifiedChinese:
                                tempValue = "CHS";
                                break;
                            case LanguageName.TraditionalChinese:
                                tempValue = "CHT";
                                break;
                            // Unknown is written as "UNKNOWN". The reader does not list this code,
                            // but its fallback branch maps it back to LanguageName.Unknown.
                            case LanguageName.Unknown:
                                tempValue = "UNKNOWN";
                                break;
                            default:
                                tempValue = null;
                                break;
                        }

                        generalSubKey.SetValue("Language", tempValue);

                        // close subkey
                        generalSubKey.Close();
                        // Setting the handle to null after closing keeps the catch below from
                        // touching a closed key.
                        generalSubKey = null;
                    }
                    else
                    {
                        throw new ArgumentNullException("General sub key null");
                    }
                }
                else
                {
                    throw new ArgumentNullException("Main sub key null");
                }
            }
            catch (Exception)
            {
                // Any failure in General ends the write here. Unlike ReadPreferences, this path
                // does not apply defaults; the in-memory Preferences are left as they were.
                if (generalSubKey != null)
                {
                    generalSubKey.Close();
                    generalSubKey.Dispose();
                }

                if (mainSubKey != null)
                {
                    mainSubKey.Close();
                    mainSubKey.Dispose();
                    // The main key is also set to null, although the method returns immediately
                    // afterwards.
                    mainSubKey = null;
                }

                return false;
            }
            #endregion

            // Write Method
            #region Write Method
            try
            {
                // mainSubKey is guaranteed open here, because the General catch returns on
                // failure.
                methodSubKey = mainSubKey.CreateSubKey("Method", RegistryKeyPermissionCheck.Default);
                if (methodSubKey != null)
                {
                    // AutoUpdateCandidates
                    tempValue = (Preferences.AutoUpdateCandidates) ? ("yes") : ("no");
                    // Flags are written as lowercase "yes" or "no". The reader compares against
                    // "yes" ignoring case, so each flag reads back as the same value.
                    methodSubKey.SetValue("AutoUpdateCandidates", tempValue);

                    // OnDModeClearCandidates
                    tempValue = (Preferences.DirectMethodClear) ? ("yes") : ("no");
                    methodSubKey.SetValue("OnDModeClearCandidates", tempValue);

                    // OnCModeShowCandidates
                    tempValue = (Preferences.CandidatesMethodShow) ? ("yes") : ("no");
                    methodSubKey.SetValue("OnCModeShowCandidates", tempValue);

                    methodSubKey.Close();
                    methodSubKey = null;
                }
                else
                {
                    throw new ArgumentNullException("Method sub key null");
                }
            }
            catch (Exception)
            {
                // A failure in Method leaves General already written, and the method returns
                // false.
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

            // Write Display
            #region Write Display
            try
            {            
                // Display is written before Input, although ReadPreferences reads Input first. The
                // two orders are independent, because each section has its own subkey.
                displaySubKey = mainSubKey.CreateSubKey("Display", RegistryKeyPermissionCheck.Default);
                if (displaySubKey != null)
                {
                    // Row and column cross units highlight
                    tempValue = (Preferences.ShowCrossUnits) ? ("yes") : ("no");
                    // ShowCrossUnits is stored under HighlightRowAndColumn, the same name the
                    // reader expects.
                    displaySubKey.SetValue("HighlightRowAndColumn", tempValue);

                    // highlight cell when mouse move
                    tempValue = (Preferences.ShowCellOnMouseMove) ? ("yes") : ("no");
                    displaySubKey.SetValue("HighlightCell", tempValue);

                    // show error input
                    tempValue = (Preferences.ShowErrorInput) ? ("yes") : ("no");
                    displaySubKey.SetValue("WarnOnError", tempValue);

                    // filter on value
                    tempValue = (Preferences.ValueFilter) ? ("yes") : ("no");
                    displaySubKey.SetValue("FilterOnValue", tempValue);

                    // filter on candidates
                    tempValue = (Preferences.CandidatesFilter) ? ("yes") : ("no");
                    displaySubKey.SetValue("FilterOnCandidates", tempValue);
                    
                    displaySubKey.Close();
                    displaySubKey = null;
                }
                else
                {
                    throw new ArgumentNullException("Display sub key null");
                }
            }
            catch (Exception)
            {
                // Same cleanup as the other write sections: it closes the open subkey and the main
                // key and returns false.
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

            // Write Input
            #region Write Input
            try
            {
                // The Input section stores the mouse and keyboard flags and the dialer settings.
                inputSubKey = mainSubKey.CreateSubKey("Input", RegistryKeyPermissionCheck.Default);
                if (inputSubKey != null)
                {
                    // RightButtonForCandidates
                    tempValue = (Preferences.RightButtonForPencil) ? ("yes") : ("no");
                    // RightButtonForPencil is written under RightClickForCandidates, the name the
                    // reader looks up.
                    inputSubKey.SetValue("RightClickForCandidates", tempValue);

                    // AllowKeyboard
                    tempValue = (Preferences.AllowKeyboardInput) ? ("yes") : ("no");
                    inputSubKey.SetValue("AllowKeyboard", tempValue);

                    // Dialer Type
                    inputSubKey.SetValue("DialerPadType", ((int)(Preferences.DialerType)).ToString());

                    // Use Dialer Animation
                    tempValue = (Preferences.UseDialerAnimation) ? ("yes") : ("no");
                    // DialerPadType above and DialerAnimationType below are stored as plain
                    // integers with no clamping. When reading back, any value outside 0 through 2
                    // becomes None or Spiral.
                    inputSubKey.SetValue("UseDialerAnimation", tempValue);

                    // Dialer Animation Type
                    inputSubKey.SetValue("DialerAnimationType", ((int)(Preferences.DialerAnimationType)).ToString());

                    // Dialer AllowMultiInput
                    tempValue = (Preferences.AllowMultiInputDialer) ? ("yes") : ("no");
                    inputSubKey.SetValue("DialerAllowMultiInput", tempValue);

                    inputSubKey.Close();
                    inputSubKey = null;
                }
                else
                {
                    throw new ArgumentNullException("Input sub key null");
                }
            }
            catch (Exception)
            {
                // Same cleanup as the other write sections.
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

            // Write Messages
            #region Write Messages
            try
            {
                // The Messages section also receives the ShowTooltips flag.
                messagesSubKey = mainSubKey.CreateSubKey("Messages", RegistryKeyPermissionCheck.Default);
                if (messagesSubKey != null)
                {
                    // Solve All
                    tempValue = (Preferences.MsgSolveAll) ? ("yes") : ("no");
                    messagesSubKey.SetValue("OnSolveAll", tempValue);

                    // Clear All Candidates
                    tempValue = (Preferences.MsgClearAllCandidates) ? ("yes") : ("no");
                    messagesSubKey.SetValue("OnClearAllCandidates", tempValue);

                    // Exit
                    tempValue = (Preferences.MsgExit) ? ("yes") : ("no");
                    messagesSubKey.SetValue("OnExit", tempValue);

                    // ShowTooltips is kept under Messages, where ReadPreferences reads it.
                    tempValue = (Preferences.ShowTooltips) ? ("yes") : ("no");
                    messagesSubKey.SetValue("ShowTooltips", tempValue);

                    messagesSubKey.Close();
                    messagesSubKey = null;
                }
                else
                {
                    throw new ArgumentNullException("Messages sub key null");
                }
            }
            catch (Exception)
            {
                // Same cleanup as the other write sections.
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

            // Write File
            #region Write File
            try
            {
                // FileSaveFormat is stored as its integer value, and when reading back, anything
                // outside 0 through 4 becomes format 0.
                fileSubKey = mainSubKey.CreateSubKey("File", RegistryKeyPermissionCheck.Default);
                if (fileSubKey != null)
                {
                    // FileSaveFormat
                    fileSubKey.SetValue("FileSaveFormat", ((int)(Preferences.FileSaveFormat)).ToString());                    

                    // FileSaveOrigPuzzle
                    tempValue = (Preferences.FileSaveOrigPuzzleOnly) ? ("yes") : ("no");
                    // FileSaveOrigPuzzleOnly is written under the shorter name FileSaveOrigPuzzle,
                    // matching the reader.
                    fileSubKey.SetValue("FileSaveOrigPuzzle", tempValue);

                    // FileSaveImageWithIndices
                    tempValue = (Preferences.FileSaveImageWithIndices) ? ("yes") : ("no");
                    fileSubKey.SetValue("FileSaveImageWithIndices", tempValue);

                    fileSubKey.Close();
                    fileSubKey = null;
                }
                else
                {
                    throw new ArgumentNullException("File sub key null");
                }
            }
            catch (Exception)
            {
                // Same cleanup as the other write sections.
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

            // Write Clipboard
            #region Write Clipboard
            try
            {
                // The Clipboard section is last, so reaching its end means all seven subkeys have
                // been written.
                clipboardSubKey = mainSubKey.CreateSubKey("Clipboard", RegistryKeyPermissionCheck.Default);
                if (clipboardSubKey != null)
                {
                    // CopyFormat
                    clipboardSubKey.SetValue("CopyFormat", ((int)(Preferences.CopyFormat)).ToString());                    

                    // CopyOrigPuzzle
                    tempValue = (Preferences.CopyOrigPuzzleOnly) ? ("yes") : ("no");
                    clipboardSubKey.SetValue("CopyOrigPuzzle", tempValue);

                    // CopyImageWithIndices
                    tempValue = (Preferences.CopyImageWithIndices) ? ("yes") : ("no");
                    clipboardSubKey.SetValue("CopyImageWithIndices", tempValue);

                    // Sync Copy & File Settings
                    tempValue = (Preferences.SynchronizeCopyWithFileSettings) ? ("yes") : ("no");
                    clipboardSubKey.SetValue("SyncCopyWithFileSettings", tempValue);

                    clipboardSubKey.Close();
                    clipboardSubKey = null;
                    
                }
                else
                {
                    throw new ArgumentNullException("Clipboard sub key null");
                }                
            }
            catch (Exception)
            {
                // A failure here leaves all other sections written with new values and only part
                // of Clipboard updated.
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

            // Every subkey has already been closed in its own section, so only the main key
            // remains open.
            mainSubKey.Close();

            // return true
            return true;
        }
        #endregion

        #region Read Encrypt Datetime from registry
        /// <summary>
        /// Reads the stored first-use string and returns true only when both CLSID InprocServer32
        /// keys have a non-empty default value and the two are equal ignoring case. The out
        /// parameter is set to an empty string first, so every false return leaves it empty rather
        /// than holding a caller's old text.
        /// </summary>
        public static bool ReadFirstUseEncryptDateTime(ref string encryptedDateTime)
        {
            string EncryptedDate = null;
            RegistryKey InProcServer32SubKey = null;
            encryptedDateTime = "";
       
            try
            {
                //1
                InProcServer32SubKey = Registry.LocalMachine.OpenSubKey(
                              "SOFTWARE\\Classes\\CLSID\\" + "{7563A28C-CF89-44de-88EE-6C506BF1285C}" + "\\" + "InprocServer32",
                              false);
                if (InProcServer32SubKey != null)
                {
                    // GetValue("") reads the key's unnamed default value. A non-string value makes
                    // the cast throw, which ends in a false return.
                    EncryptedDate = (string)InProcServer32SubKey.GetValue("");

                    // The handle is closed right after reading, so the same variable can be reused
                    // for the second key.
                    InProcServer32SubKey.Close();

                    // A missing or empty first copy skips the second key entirely and falls
                    // through to the throw below.
                    if (EncryptedDate != null && EncryptedDate != "")
                    {
                        //2
                        InProcServer32SubKey = Registry.LocalMachine.OpenSubKey(
                                 "SOFTWARE\\Classes\\CLSID\\" + "{B871288B-CD39-4c22-978C-6A7D9C8E4D59}" + "\\" + "InprocServer32",
                                 false);
                        if (InProcServer32SubKey != null)
                        {
                            // NULL is an ordinary local holding the second copy's text.
                            string NULL = (string)InProcServer32SubKey.GetValue("");

                            InProcServer32SubKey.Close();

                            // Both copies must agree. For example, "Ab12" and "ab12" match, but a
                            // missing or empty second copy, or any different text, does not.
                            if (NULL != null && NULL != "" && string.Compare(EncryptedDate, NULL, true) == 0)
                            {
                                encryptedDateTime = EncryptedDate;

                                return true;
                            }
                        }
                    }
                }

                // Every path that did not return true reaches this throw, so all failures share
                // the single false return in the catch.
                throw new Exception();
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Read First Datetime from registry
        /// <summary>
        /// Turns the stored first-use string into a DateTime. On success, both dt and the return
        /// value come from RegistrationHelper.DecryptCurrentSystemDate.
        /// </summary>
        public static bool ReadFirstUseDateTime(ref DateTime dt)
        {
            string EncryptedDateTime = "";

            if (ReadFirstUseEncryptDateTime(ref EncryptedDateTime))
            {
                return RegistrationHelper.DecryptCurrentSystemDate(EncryptedDateTime, ref dt);
            }
            else
            {
                // When no matching pair of copies exists, dt is set to a fixed past date, parsed
                // with an explicit en-US culture so the result does not depend on the machine's
                // culture settings.
                dt = DateTime.Parse(@"01/01/1990", new System.Globalization.CultureInfo(@"en-US", true), System.Globalization.DateTimeStyles.NoCurrentDateDefault);

                return false;
            }
        }
        #endregion

        #region Write First Datetime to registry
        /// <summary>
        /// Writes one encrypted first-use string into both CLSID InprocServer32 keys, so that
        /// ReadFirstUseEncryptDateTime finds two equal copies. Returns true only when both keys
        /// were written, and false on any exception, including missing write access to
        /// LocalMachine.
        /// </summary>
        public static bool WriteFirstUseDateTime(bool expired)
        {
            string EncryptDateTimeString = null;
            RegistryKey InprocServer32SubKey = null;

            try
            {
                // When expired is true, the currently stored string is fetched first and handed to
                // EncryptCurrentSystemDate together with the flag. When expired is false, null is
                // passed instead.
                if (expired)
                {
                    // The bool result is ignored. If the read fails, the ref string has already
                    // been set to an empty string, and that empty string is what reaches the
                    // encryption call.
                    ReadFirstUseEncryptDateTime(ref EncryptDateTimeString);
                }

                //1
                InprocServer32SubKey = Registry.LocalMachine.CreateSubKey(
                        "SOFTWARE\\Classes\\CLSID\\" + "{7563A28C-CF89-44de-88EE-6C506BF1285C}" + "\\" + "InprocServer32",
                        RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (InprocServer32SubKey != null)
                {
                    // The string is produced by RegistrationHelper, and this method stores it
                    // unchanged in both keys.
                    EncryptDateTimeString = RegistrationHelper.EncryptCurrentSystemDate(expired, EncryptDateTimeString);

                    // Both keys receive the same layout: the encrypted text as the unnamed default
                    // value and ThreadingModel set to "Both".
                    InprocServer32SubKey.SetValue("", EncryptDateTimeString);
                    InprocServer32SubKey.SetValue("ThreadingModel", "Both");

                    InprocServer32SubKey.Close();

                    //2
                    InprocServer32SubKey = Registry.LocalMachine.CreateSubKey(
                                       "SOFTWARE\\Classes\\CLSID\\" + "{B871288B-CD39-4c22-978C-6A7D9C8E4D59}" + "\\" + "InprocServer32",
                                       RegistryKeyPermissionCheck.ReadWriteSubTree);
                    // The first key has already been updated at this point. If creating or writing
                    // the second key throws, the two copies no longer match, and
                    // ReadFirstUseEncryptDateTime returns false until both are written again.
                    if (InprocServer32SubKey != null)
                    {
                        InprocServer32SubKey.SetValue("", EncryptDateTimeString);
                        InprocServer32SubKey.SetValue("ThreadingModel", "Both");

                        InprocServer32SubKey.Close();

                        return true;
                    }
                }

                // This is reached only when a CreateSubKey call returned null, and it routes that
                // case to the false return.
                throw new Exception();
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Read Serial Number From Registry
        /// <summary>
        /// Returns the stored serial number. It returns an empty string when the application key,
        /// the Registration subkey or the value is missing, or when the value is not a string.
        /// </summary>
        public static string ReadSerialNumber()
        {
            RegistryKey mainSubKey = null;
            RegistryKey regSubKey = null;

            try
            {
                mainSubKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\iSuDoKu", false);
                if (mainSubKey != null)
                {
                    regSubKey = mainSubKey.OpenSubKey("Registration", false);
                    if (regSubKey != null)
                    {
                        // The as cast yields null for a non-string value instead of throwing, so
                        // such a value is treated like a missing one.
                        string NULL = regSubKey.GetValue("SerialNumber") as string;
                        if (NULL != null)
                        {
                            regSubKey.Close();
                            mainSubKey.Close();

                            return NULL;
                        }
                    }
                }

                // Every path that did not return a serial number ends here and gives an empty
                // string.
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
        /// Stores the serial number under the Registration subkey of the application key, creating
        /// both keys if needed. Returns false when the registry cannot be written. A null
        /// serialNumber makes SetValue throw, which also ends in false. An empty string is stored,
        /// but ReadSerialNumber would then return "", which cannot be told apart from its failure
        /// result.
        /// </summary>
        public static bool SaveSerialNumber(string serialNumber)
        {
            RegistryKey mainSubKey = null;
            RegistryKey regSubKey = null;

            try
            {
                mainSubKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\ExampleVendor\\iSuDoKu", RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (mainSubKey != null)
                {
                    regSubKey = mainSubKey.CreateSubKey("Registration", RegistryKeyPermissionCheck.Default);
                    if (regSubKey != null)
                    {
                        // The value is written as a string, the form ReadSerialNumber accepts
                        // through its as string cast.
                        regSubKey.SetValue("SerialNumber", serialNumber);

                        regSubKey.Close();
                        mainSubKey.Close();

                        return true;
                    }
                }

                throw new Exception();
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion               
        
        #endregion Registry Settings
    }
}
