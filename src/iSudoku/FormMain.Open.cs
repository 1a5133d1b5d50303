/*
 * Lays out the main form's panels when it is resized, turns keystrokes into a current number for
 * the Sudoku panel, loads puzzles from disk, and counts play time. Opening starts in
 * miOpenPuzzle_Click. An .isd file goes to ReadFullPuzzle, which decodes a fixed binary header,
 * parses the 81-cell grid through ReadPuzzleFromArray and ReadPuzzleFromString, and then calls
 * ReadUndoAndRedoInfo. That method replays each recorded step through the form's own hint, solve
 * and change handlers, and then undoes back to the saved step count. A text file goes straight to
 * the grid parser. The form fields _timerCount, _hintCounts, _helped, _stepInfo and _activated,
 * and the static Preferences, tie the resize, load and timer code together.
 */
namespace Syrobex.iSudoku
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    using Syrobex.iSudoku.Collections;
    using Syrobex.iSudoku.Controls;
    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Utilities;

    /// <summary>
    /// <c>FormMain</c> represents the main form of this software.
    /// </summary>
    public partial class FormMain : System.Windows.Forms.Form
    {
        #region Resizing

        /// <summary>
        /// <c>FormMain_Resize</c> resizes the main form automatically according
        /// to the new resolution of user's desktop partially or completely.
        /// </summary>
        /// <param name="sender"><c>Object</c> is a none-used parameter.</param>
        /// <param name="e"><c>EventArgs</c> is a none-used parameter.</param>
        private void FormMain_Resize(object sender, System.EventArgs e)
        {
            // The panel area is the client rectangle minus the menu and tool strips at the top.
            // For a 800x600 client with a 24-pixel menu and a 25-pixel tool strip, Y becomes 49
            // and Height becomes 600 - 24 - 25 = 551.
            Rectangle formSudokuPanelBounds = this.ClientRectangle;
            int maximumHeight = this.toolStrip1.Height + this.menuStrip1.Height;
            formSudokuPanelBounds.Y += maximumHeight;
            maximumHeight = formSudokuPanelBounds.Height - this.menuStrip1.Height;
            formSudokuPanelBounds.Height = maximumHeight - this.toolStrip1.Height;

            Size formMinSize = this.MinimumSize;
            
            // The scale uses the outer form size, not the client size. It is the smaller of the
            // width and height ratios against MinimumSize, so panels grow evenly without
            // overflowing either way. For a 1200x800 form with a 800x600 minimum, the ratios are
            // 1.5 and 1.33, so the scale is 1.33.
            double wh = (float)this.Height;
            double ww = (float)this.Width;
            float scale = Math.Min((float)ww / formMinSize.Width, (float)wh / formMinSize.Height);

            // The widths and heights below are always scaled from InitialBounds, so that rectangle
            // must be filled before the first scaling. The panel is configured only while it is
            // still empty.
            if (pnlAssist.InitialBounds.IsEmpty)
            {
                pnlAssist.ConfigureByContainedControls();
            }

            if (pnlHint.InitialBounds.IsEmpty)
            {
                pnlHint.ConfigureByContainedControls();
            }

            // Only the assist panel's width and the hint panel's height scale. With an initial
            // width of 200 and a scale of 1.5, the assist panel becomes 300 pixels wide. The other
            // dimension of each panel stretches to fill the area.
            int m_panel_1_Width = (int)(pnlAssist.InitialBounds.Width * scale);
            int m_panel_2_Height = (int)(pnlHint.InitialBounds.Height * scale);

            // The assist panel is pinned to the right edge and takes the full height of the panel
            // area.
            Rectangle pannelBounds = new Rectangle(
                formSudokuPanelBounds.Right - m_panel_1_Width, formSudokuPanelBounds.Y,
                m_panel_1_Width, formSudokuPanelBounds.Height  );
            pnlAssist.Bounds = pannelBounds;

            // The Sudoku panel fills what is left on the left side, less the scaled hint strip at
            // the bottom. It must be placed before the hint panel, whose top is read from
            // pnlSudoku.Bounds.Bottom.
            Rectangle pannelSudokuBounds = new Rectangle(
                formSudokuPanelBounds.X, formSudokuPanelBounds.Y,
                formSudokuPanelBounds.Width - pnlAssist.Bounds.Width,
                formSudokuPanelBounds.Height - m_panel_2_Height);
            pnlSudoku.Bounds = pannelSudokuBounds;

            Rectangle m_pannelHintBounds = new Rectangle(
                 formSudokuPanelBounds.X,pnlSudoku.Bounds.Bottom,
                pnlSudoku.Bounds.Width,
                m_panel_2_Height );
            pnlHint.Bounds = m_pannelHintBounds;
            
            // Only a Normal window stores its size, so a maximized or minimized size does not
            // overwrite the restore size kept in Preferences.
            if (WindowState == FormWindowState.Normal)
            {
                Preferences.WindowSize = this.Size;
            } 
            
            // While minimized, _activated is false. timerPuzzle_Tick checks this flag, so the
            // title is not updated and the play clock does not advance.
            if (WindowState != FormWindowState.Minimized)
            {
                Preferences.WindowState = WindowState;
                _activated = true;
            }
            else
            {
                _activated = false;
            }
        }

        private void pnlAssist_Layout(object sender, LayoutEventArgs e)
        {
        }

        /// <summary>
        /// Exactly the button named "btn" plus the current number is checked, and all the others
        /// are cleared. For example, curNumber 7 checks "btn7". If no button has the built name, as
        /// may be the case for 0 after an erase key, every button ends up unchecked.
        /// </summary>
        private void OnCurrentNumberCheckButton()
        {
            // Recover button to unchecked status
            string strYouNaemIt = String.Format("btn{0}", this.curNumber);
            foreach (TextStatefulButton button in _numberButtons)
            {
                if (button.Name != strYouNaemIt)
                {
                    button.Checked = false;
                }
                else
                {
                    button.Checked = true;
                }
            }
        }

        /// <summary>
        /// <c>OnKeyDown</c> handles a user pressing a key over the form.
        /// </summary>
        /// <param name="e">
        /// <c>KeyEventArgs</c> provide more information when the user
        /// pressing a key.
        /// </param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Cancel to input a number on the designing mode.
            if (Preferences.CreateMode == CreateMode.DesignMode)
            {
                // In design mode, every key is swallowed before any number can be chosen.
                e.Handled = true;
                return;
            }

            // Keyboard entry is accepted only when the right button is not used for pencil marks,
            // no dialer is shown, and keyboard input is allowed. Otherwise the key falls through
            // to the final Handled assignment.
            if (!Preferences.RightButtonForPencil
                && Preferences.DialerType == DialerType.None
                && Preferences.AllowKeyboardInput)
            {
                // Any key held with Alt, Ctrl or Shift is not turned into a number.
                if (!e.Alt && !e.Control && !e.Shift)
                {
                    if (e.KeyCode == Keys.Subtract || e.KeyCode == Keys.Back ||
                        e.KeyCode == Keys.Delete || e.KeyCode == Keys.Space)
                    {
                        // Minus, Backspace, Delete and Space all select 0, which is the value used
                        // for erasing a cell.
                        this.curNumber = 0;
                    }
                    else
                    {
                        // For sizes 4, 6 and 9, the top-row and keypad digits are accepted from 1
                        // up to the puzzle size. For size 6, D1..D6 is accepted, and D6 - D0 gives
                        // 6. A key out of range sets Handled, which acts as the "no number" flag
                        // checked below.
                        switch (Preferences.PuzzleSize)
                        {
                            case 4:
                            case 6:
                            case 9:
                            if (e.KeyCode >= Keys.D1 &&
                                e.KeyCode <= Keys.D0 + (int)Preferences.PuzzleSize)
                            {
                                this.curNumber = e.KeyCode - Keys.D0;
                            }
                            else if (e.KeyCode >= Keys.NumPad1 &&
                                     e.KeyCode <= Keys.NumPad0 + (int)Preferences.PuzzleSize)
                            {
                                this.curNumber = e.KeyCode - Keys.NumPad0;
                            }
                            else
                            {
                                e.Handled = true;
                            }

                            break;

                            // For size 12, the top-row digits 1 to 9 are accepted. The letters A
                            // to C map to 10 to 12 by offset from Keys.A, so B gives 1 + 10 = 11.
                            case 12:
                            if (e.KeyCode >= Keys.D1 && e.KeyCode <= Keys.D9)
                            {
                                this.curNumber = e.KeyCode - Keys.D0;
                            }
                            else if (e.KeyCode >= Keys.NumPad1 &&
                                     e.KeyCode <= Keys.NumPad0 + (int)Preferences.PuzzleSize)
                            {
                                this.curNumber = e.KeyCode - Keys.NumPad0;
                            }
                            else if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.C)
                            {
                                this.curNumber = e.KeyCode - Keys.A + 10;
                            }
                            else
                            {
                                e.Handled = true;
                            }
                            break;

                            // For size 16, the letters A to F map to 10 to 15, so F gives 5 + 10 =
                            // 15.
                            case 16:
                            if (e.KeyCode >= Keys.D1 && e.KeyCode <= Keys.D9)
                            {
                                this.curNumber = e.KeyCode - Keys.D0;
                            }
                            else if (e.KeyCode >= Keys.NumPad1 &&
                                     e.KeyCode <= Keys.NumPad0 + (int)Preferences.PuzzleSize)
                            {
                                this.curNumber = e.KeyCode - Keys.NumPad0;
                            }
                            else if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.F)
                            {
                                this.curNumber = e.KeyCode - Keys.A + 10;
                            }
                            else
                            {
                                e.Handled = true;
                            }
                            break;

                            // Any other puzzle size accepts no keys.
                            default:
                            e.Handled = true;
                            break;
                        }
                    }

                    // Handled is still false only when a number was picked above. The number
                    // buttons are synced first, then the panel gets the number and handles the
                    // input itself.
                    if (!e.Handled)
                    {
                        #region Recover button to unchecked status

                        this.OnCurrentNumberCheckButton();

                        #endregion // Recover button to unchecked status

                        this.pnlSudoku.CurrentNumber = this.curNumber;
                        this.pnlSudoku.ProcessKeyDown();
                        e.Handled = true;
                        return;
                    }
                }
            }
            // Every path that did not pick a number ends here, so the key is marked handled and
            // goes no further.
            e.Handled = true;
        }

        /// <summary>
        /// <c>OnKeyPress</c>  handles a user pressing a key over the form.
        /// </summary>
        /// <param name="e">
        /// <c>KeyPressEventArgs</c> provide more information when the user
        /// pressing a key.
        /// </param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Cancel to input any letters no matter what you press by physical keyboard
            if (!this.pnlSudoku.Lock)
            {
                // Handled is set only while the panel is unlocked, so characters reach the rest of
                // the form only when pnlSudoku.Lock is true.
                e.Handled = true;
                return;
            }
        }

        #endregion // Resizing

        #region Opening Puzzle

        /// <summary>
        /// Turns bytes into characters, one char per byte. A puzzleSize of zero or less takes
        /// everything from startIndex to the end of the array. A positive size takes exactly
        /// puzzleSize² bytes; for size 9 that is 81 bytes. startIndex is passed on by reference, so
        /// the caller sees it moved past the grid.
        /// </summary>
        private FastBitArray[] ReadPuzzleFromArray(ref PuzzleState state, byte[] str, ref int startIndex, int puzzleSize)
        {
            StringBuilder textBuilder = new StringBuilder();

            for (int i = startIndex; i < ((puzzleSize <= 0) ? str.Length : ((puzzleSize*puzzleSize) + startIndex)); ++i)
            {
                textBuilder.Append((char)str[i]);
            }

            string text = textBuilder.ToString();
            // Trimming only the outer line breaks keeps a trailing newline from being counted as a
            // line break inside the grid.
            text = text.Trim('\r', '\n');
            return ReadPuzzleFromString(ref state, text, ref startIndex, puzzleSize);
        }

        /// <summary>
        /// Picks the text layout from its shape. Text with no line break is a single line of cells.
        /// Text with line breaks but no '|' is a plain grid with one row per line. Text with '|' is
        /// a boxed drawing. For the sizes of the first two layouts, a positive puzzleSize passed in
        /// is kept. The boxed layouts always overwrite it.
        /// </summary>
        private void GetPuzzleFormatAndSize(string str, ref PuzzleFormat format, ref int puzzleSize)
        {
            // Lines may end in LF or CRLF, whatever the platform wrote.
            str = str.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            // Identify PuzzleFormat
            if (str.IndexOf(Environment.NewLine) == -1)
            {
                format = PuzzleFormat.OneLineCellNumber;
            }
            else if (str.IndexOf('|') == -1)
            {
                format = PuzzleFormat.PuzzleSizexPuzzleSize;
            }
            else
            {
                // A boxed drawing counts as WithCandidates when a space is followed by two digits
                // in a row. "| 5 |" stays WithoutCandidates, while "| 139 |" becomes
                // WithCandidates at the '3'.
                bool lastChanged = false;
                format = PuzzleFormat.WithoutCandidates;
                for (int i = 0; i < str.Length; ++i)
                {
                    if (str[i] >= '1' && str[i] <= '9')
                    {
                        if (lastChanged)
                        {
                            format = PuzzleFormat.WithCandidates;
                            break;
                        }
                        else
                        {
                            // Candidates follow a space; the plain grid puts cells side by side.
                            lastChanged = (i > 0 && str[i - 1] == ' ');
                        }
                    }
                    else
                    {
                        lastChanged = false;
                    }
                }
            }

            switch(format)
            {
                case PuzzleFormat.OneLineCellNumber:
                    // The size is the whole square root of the length. With 81 characters it is 9;
                    // with 85 it is still 9, because the cast truncates 9.2.
                    if (puzzleSize <= 0)
                    {
                        puzzleSize = (int)Math.Sqrt(str.Length);
                    }
                    break;
                case PuzzleFormat.PuzzleSizexPuzzleSize:
                    if (puzzleSize <= 0)
                    {
                        // The size is the length of the first line, so "530070000" followed by a
                        // line break gives 9. An empty first line throws.
                        int lineLength = str.IndexOf(Environment.NewLine);
                        puzzleSize = lineLength;
                        if (lineLength <= 0)
                        {
                            throw new System.ArgumentOutOfRangeException("Puzzle size not match");
                        }
                    }
                    break;
                case PuzzleFormat.WithCandidates:
                case PuzzleFormat.WithoutCandidates:
                    // The columns are the bars counted on the first line holding a '|', after its
                    // first bar. The rows are the line breaks counted from there up to the first
                    // "|--" separator. Three bars after the first and three line breaks give 3 × 3
                    // = 9. Without a "--*" marker, both counts stay 0, so the size is 0 and the
                    // caller rejects it.
                    int columnCount = 0,  rowCount = 0;
                    int position = str.IndexOf("--*");
                    if (position != -1)
                    {
                        position = str.IndexOf("|");
                        if (position != -1)
                        {
                            int positionMax = str.IndexOf(Environment.NewLine , position);
                            if (positionMax != -1)
                            {
                                // Skip top left sharp
                                ++position;
                                while(position != positionMax && position < str.Length)
                                {
                                    if (str [position++] == '|')
                                    {
                                        ++columnCount;
                                    }
                                }

                                int loopWithCandidate = str.IndexOf("|--");
                                // Row counting is skipped when there is no "|--" separator, which
                                // leaves rowCount 0.
                                if (loopWithCandidate != -1 && position < str.Length)
                                {
                                    while (position < str.Length)
                                    {
                                        position = str.IndexOf(Environment.NewLine, position);
                                        if (position != -1 )
                                        {
                                            // A line break past the first separator belongs to the
                                            // next band of boxes, so counting stops there.
                                            if (position > loopWithCandidate)
                                            {
                                                // Overflow
                                                break;
                                            }
                                            ++rowCount;
                                            ++position;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    puzzleSize = rowCount * columnCount;
                    break;
            }
        }

        /// <Summary>
        /// <c>ReadPuzzleFromString</c> reads a string to create a new puzzle
        /// from a local file.
        /// </Summary>
        /// <param name="state">
        /// <c>state</c> represents the puzzle of which is comprised of cells.
        /// </param>
        /// <param name="str">
        /// <c>str</c> is the source string that represents the puzzle.
        /// </param>
        /// <param name="puzzleSize">
        /// <c>puzzleSize</c> is the size of the puzzle.
        /// </param>
        /// <param name="startIndex">
        /// <c>startIndex</c> indicates where starts to compare to a puzzle string.
        /// </param>
        private FastBitArray[] ReadPuzzleFromString(ref PuzzleState state, string str, ref int startIndex,int puzzleSize)
        {
            // Line endings are normalized again because this method is also called straight from
            // ReadPuzzleFromArray. The grid format compares against Environment.NewLine character
            // by character.
            str = str.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            PuzzleFormat format = PuzzleFormat.OneLineCellNumber;
            GetPuzzleFormatAndSize(str, ref format, ref puzzleSize);
            // Any previous state passed in is disposed and replaced. The caller's variable
            // receives the new PuzzleState through the ref parameter.
            if (state != null)
            {
                state.Dispose();
                state = null;
            }

            // Only 9x9 puzzles load, whatever the format detection found. A mismatch throws, and
            // miOpenPuzzle_Click turns that exception into an error message.
            if (puzzleSize != 9)
            { 
                throw new System.ArgumentOutOfRangeException("Puzzle size not match");
            }
            
            state = new PuzzleState((byte)9);

            // Only the WithCandidates format returns a candidate array, cloned from
            // PuzzleState.initialPossibleCandidates. Every other format returns null.
            FastBitArray[] initialPossibleCandidates = null;
            if (format == PuzzleFormat.WithCandidates)
            {
                initialPossibleCandidates = (FastBitArray[])PuzzleState.initialPossibleCandidates.Clone();
            }

            switch (format)
            {
                case PuzzleFormat.OneLineCellNumber:
                {
                    // Reads characters until all cells are filled. Each '1' to '9' is a given;
                    // '.', '0' or '*' is an empty cell. Any other character, including a space,
                    // throws. Characters after the last cell are ignored.
                    int curLen = 0, checkIndexLoop = 0;
                    for (; curLen < state.CellNumber; ++checkIndexLoop)
                    {
                        if (str[checkIndexLoop] >= '1' && str[checkIndexLoop] <= '9')
                        {
                            state[curLen] = (byte)(int.Parse(str[checkIndexLoop].ToString()));
                            ++curLen;
                        }
                        else if (str[checkIndexLoop] == '.' || str[checkIndexLoop] == '0' || str[checkIndexLoop] == '*')
                        {
                            state[curLen] = 0;
                            ++curLen;
                        }
                        else
                        {
                            throw new System.ArgumentOutOfRangeException("Puzzle contains invalid characters.");
                        }
                    }
                    // startIndex advances by the cell count, which is 81 for a 9x9 puzzle.
                    // ReadFullPuzzle relies on this to find the step records right after the grid.
                    startIndex += (int)state.CellNumber;
                }
                    break;
                case PuzzleFormat.PuzzleSizexPuzzleSize:
                {
                    int curLen = 0, checkIndexLoop = 0;
                    for (; curLen < state.CellNumber; ++checkIndexLoop)
                    {
                        // After every ninth cell, a line break must sit exactly at the read
                        // position, and it is skipped. For example, cell 9 must start right after
                        // the first line's break.
                        if ((curLen % state.PuzzleSize == 0) && (curLen != 0))
                        {
                            if (String.CompareOrdinal(str, checkIndexLoop, Environment.NewLine, 0, Environment.NewLine.Length) != 0)
                            {
                                throw new System.ArgumentOutOfRangeException("Puzzle contains invalid characters.");
                            }
                            checkIndexLoop += Environment.NewLine.Length;
                        }
                        if (str[checkIndexLoop] >= '1' && str[checkIndexLoop] <= '9')
                        {
                            state[curLen] = (byte)(int.Parse(str[checkIndexLoop].ToString()));
                            ++curLen;
                        }
                        else if (str[checkIndexLoop] == '.' || str[checkIndexLoop] == '0' || str[checkIndexLoop] == '*')
                        {
                            state[curLen] = 0;
                            ++curLen;
                        }
                        else
                        {
                            throw new System.ArgumentOutOfRangeException("Puzzle contains invalid characters.");
                        }
                    }
                    startIndex += (int)state.CellNumber;
                }
                    break;
                case PuzzleFormat.WithCandidates:
                {
                    // j counts cells and k walks characters. A run of digits that ends at a
                    // non-digit closes one cell and advances j. A lone digit is the cell's value.
                    // In a run of two or more digits, every digit becomes a candidate bit (digit -
                    // 1). For example, " 5 " sets the cell to 5, and " 139 " sets candidates 1, 3
                    // and 9. Characters that do not follow a digit run never advance j.
                    bool newRecord = false, extendRecord = false;
                    for (int j = 0, k = 0; j < state.CellNumber; ++k)
                    {
                        if (str[k] >= '1' && str[k] <= '9')
                        {
                            newRecord = true;
                            if (str[k + 1] >= '1' && str[k + 1] <= '9')
                            {
                                extendRecord = true;
                                initialPossibleCandidates[j][(str[k] - '0') - 1] = true;
                            }
                            else if (extendRecord)
                            {
                                initialPossibleCandidates[j][(str[k] - '0') - 1] = true;
                                extendRecord = false;
                            }
                            else
                            {
                                state[j] = (byte)(str[k]-'0');
                            }
                        }
                        else if (newRecord)
                        {
                            ++j;
                            newRecord = false;
                        }
                    }
                }
                    break;
                case PuzzleFormat.WithoutCandidates:
                {
                    // Parsing starts just after the first '|', so the top frame line before it is
                    // skipped.
                    int index = str.IndexOf('|');
                    if (index == -1)
                    {
                        throw new ArgumentOutOfRangeException("Read Text Without candidates.");
                    }

                    int curPos = index + 1;
                    for (int curLen = 0; curLen < state.CellNumber;)
                    {
                        if (str[curPos] >= '1' && str[curPos] <= '9')
                        {
                            state[curLen] = (byte)(int.Parse(str[curPos].ToString()));
                            ++curLen;
                        }
                        else if ((str[curPos] == '.') || (str[curPos] == '0'))
                        {
                            state[curLen] = 0;
                            ++curLen;
                        }
                        else if (str[curPos] == '*')
                        {
                            // Filter editable cells.
                            if ((curPos <= 0 || str[curPos - 1] != '-')
                                && ((curPos >= str.Length) || str[curPos + 1] != '-'))
                            {
                                state[curLen] = 0;
                                ++curLen;
                            }
                        }
                        else if( str[curPos] == ' ' ||
                            str[curPos] == '|' || str[curPos] == '-' || str[curPos] == '+' ||
                            str[curPos] == '\r' || str[curPos] == '\n' )
                        {
                            ; // white-space.
                        }
                        else
                        {
                            throw new System.ArgumentOutOfRangeException("Puzzle contains invalid characters.");
                        }
                        ++curPos;
                    }
                }
                    break;
            }

            return initialPossibleCandidates;
        }

        /// <summary>
        /// Replays the saved steps stored from index onward. The first byte is the startup
        /// candidate mode, and eight bytes are skipped from it. Each later step is eight bytes
        /// long: one candidates-action byte, two position bytes, four number-bitmap bytes and one
        /// user-action byte. Steps such as auto-update or mode conversion use only the first byte
        /// and skip the other seven. undoStep is the number of undo entries the user had when
        /// saving.
        /// </summary>
        private void ReadUndoAndRedoInfo(byte[] str, int index, int undoStep)
        {
            // Read undo and redo information
            int[] numbers = null;
            StepInformation newStepInfo = new StepInformation();

            newStepInfo.Numbers = new FastBitArray((byte)Preferences.PuzzleSize);

            // The startup byte must carry the auto-update or the user-set candidate flag, or the
            // file is rejected. With auto-update, the current candidates are rebuilt from the
            // current puzzle before replay starts.
            newStepInfo.CandidatesAction = str[index];
            if ((newStepInfo.CandidatesAction & (byte)(CandidatesChanges.AutoUpdateCandidates)) != 0)
            {
                Preferences.AutoUpdateCandidates = true;
                FastBitArray[] possibleCandidatesCollection = this.pnlSudoku.PossibleCandidates;
                Solver.UpdateCurrentPossibleCandidates(this.pnlSudoku.CurrentPuzzle,
                    ref possibleCandidatesCollection);
            }
            else if ((newStepInfo.CandidatesAction & (byte)(CandidatesChanges.UserSetCandidates)) != 0)
            {
                Preferences.AutoUpdateCandidates = false;
            }
            else
            {
                throw new ArgumentOutOfRangeException("Candidates Action");
            }

            OnCandidateStatusChanged();
            this.AfterPuzzleNewedOrLoadedSaveUndoRedoInfo();
            index += 8;   // Skip startup values

            #region Recover Steps

            // Hint options are pinned to one setting while hints are replayed, so recorded hint
            // steps are reproduced the same way. They are restored after the loop, and also before
            // the throw for an unknown action.
            HintOptions oldOptions = Preferences.HintOptions;
            Preferences.HintOptions = HintOptions.Option4_1S;

            ArrayList candidatesReceiver = new ArrayList();
            while (index < str.Length)
            {
                // The same step object is reset and refilled for every record.
                newStepInfo.CandidatesAction = 0;
                newStepInfo.Position = 0;
                newStepInfo.Numbers.SetAll(false);
                newStepInfo.UserAction = 0;

                // The first matching flag decides the step type. Auto-update, converting from
                // direct to candidates mode, clearing all candidates, and converting from
                // candidates to direct mode each re-run the matching form action, then skip the
                // seven remaining bytes.
                newStepInfo.CandidatesAction = str[index++];
                if ((newStepInfo.CandidatesAction &
                    (byte)CandidatesChanges.AutoUpdateCandidates) != 0)
                {
                    Preferences.AutoUpdateCandidates = true;
                    OnCandidateStatusChanged();
                    DoAutoUpdateCandidates();
                    index += 7; // Jumping 7 bytes, Undo or Redo Needn't.
                }
                else if ((newStepInfo.CandidatesAction & (byte)CandidatesChanges.ConvertedFromDirect) != 0)
                {
                    Preferences.Mode = SolvingMode.CandidatesMode;
                    OnSolvingModeSetConfigButton();
                    OnCandidatesAutoUpdateCandidates(true);
                    index += 7; // Jumping 7 bytes, Undo or Redo Needn't.
                }
                else if ((newStepInfo.CandidatesAction & (byte)CandidatesChanges.ClearAllCandidates) != 0)
                {
                    OnClearAllClearAllCandidates();
                    index += 7; // Jumping 7 bytes, Undo or Redo Needn't.
                }else if ((newStepInfo.CandidatesAction & (byte)CandidatesChanges.ConvertedFromCandidates) != 0)
                {
                    Preferences.Mode = SolvingMode.DirectMode;
                    OnSolvingModeSetConfigButton();
                    OnDirectClearAllCandidates(true);
                    index += 7;
                }
                else
                {
                    // Cell-level steps must carry auto-set or user-set candidates. This sets the
                    // auto-update preference before the step is applied, so the steps below can
                    // branch on it.
                    if ((newStepInfo.CandidatesAction & (byte)CandidatesChanges.AutoSetCandidates) != 0)
                    {
                        Preferences.AutoUpdateCandidates = true;
                        OnCandidateStatusChanged();
                    }
                    else if ((newStepInfo.CandidatesAction & (byte)CandidatesChanges.UserSetCandidates) != 0)
                    {
                        Preferences.AutoUpdateCandidates = false;
                        OnCandidateStatusChanged();
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("Candidates Action");
                    }

                    // Get Step Position
                    {
                        // The position is the first byte plus the second byte shifted left by xx,
                        // which is 1 on the second pass. The sum is masked to 16 bits. For bytes
                        // 40 and 0, the position is 40.
                        int xx = 0;
                        do
                        {
                            newStepInfo.Position
                                = (ushort)((newStepInfo.Position + (str[index] << xx))
                                    & 0XFFFF);
                            ++index;
                            xx += 1;
                        } while (xx < 2);
                    }
                    // Get Candidate Change Numbers
                    {
                        // Reads 32 flag bits across four bytes. Bit zz of each byte stands for
                        // number xx, counting up from 1: byte 0 holds 1 to 8, byte 1 holds 9 to
                        // 16, and so on. A first byte of 0x05 gives the numbers 1 and 3. Each set
                        // number goes into Numbers at bit xx - 1 and into candidatesReceiver.
                        int xx = 1;
                        uint jj = 4;
                        do
                        {
                            int zz = 0;
                            do
                            {
                                if ((str[index] & (1 << zz)) != 0)
                                {
                                    candidatesReceiver.Add(xx);
                                    newStepInfo.Numbers.Set(xx - 1, true);
                                }

                                ++xx;
                                ++zz;
                            } while (zz < 8);
                            ++index;
                            --jj;
                        } while (jj > 0);

                        // numbers is replaced only when this step set at least one bit. Otherwise
                        // it keeps the array from the most recent step that had numbers, or null
                        // before any such step.
                        if (candidatesReceiver.Count != 0)
                        {
                            numbers = new int[candidatesReceiver.Count];
                            for (int i = 0; i < numbers.Length; ++i)
                            {
                                numbers[i] = (int)candidatesReceiver[i];
                            }

                            candidatesReceiver.Clear();
                        }
                    }

                    // Get User action
                    newStepInfo.UserAction = str[index];
                    ++index;
                    // _stepInfo is set before any handler runs, so the handlers called below, and
                    // the Position reads, see this record's step.
                    this._stepInfo = newStepInfo;
                    // Hint steps switch to the recorded solving mode if needed, then re-run the
                    // hint button handler, so the hint is computed again rather than read from the
                    // file.
                    if ((newStepInfo.UserAction & (byte)UserActions.DirectHint) != 0)
                    {
                        if (Preferences.Mode != SolvingMode.DirectMode)
                        {
                            Preferences.Mode = SolvingMode.DirectMode;
                            OnSolvingModeSetConfigButton();
                        }
                        this.hintButton_Click(this, EventArgs.Empty);
                    }
                    else if ((newStepInfo.UserAction & (byte)UserActions.CandidatesHint) != 0)
                    {
                        if (Preferences.Mode != SolvingMode.CandidatesMode)
                        {
                            Preferences.Mode = SolvingMode.CandidatesMode;
                            OnSolvingModeSetConfigButton();
                        }
                        this.hintButton_Click(this, EventArgs.Empty);
                    }
                    else if ((newStepInfo.UserAction & (byte)UserActions.EnterCurrent) != 0)
                    {
                        // Entering a value writes numbers[0] into the cell and clears that cell's
                        // candidates. With auto-update on, it rebuilds every candidate from the
                        // new grid before reporting the change to pnlSudoku_PuzzleChanged.
                        this.ClearMessageRelatedParams();
                        Preferences.InputMode = InputMode.PenMode;
                        this.pnlSudoku.CurrentPuzzle[this._stepInfo.Position] = (byte)numbers[0];
                        this.pnlSudoku.PossibleCandidates[_stepInfo.Position].SetAll(false);
                        if (Preferences.AutoUpdateCandidates)
                        {
                            FastBitArray[] possibleCandidatesCollection = this.pnlSudoku.PossibleCandidates;
                            Solver.UpdateCurrentPossibleCandidates(this.pnlSudoku.CurrentPuzzle,
                                ref possibleCandidatesCollection);
                        }
                        this.pnlSudoku_PuzzleChanged(numbers, newStepInfo.Position, CandidateChanges.AddOne, false);
                    }
                    else if ((newStepInfo.UserAction & (byte)UserActions.EnterAll) != 0)
                    {
                        // The EnterAll step empties the cell and reports AddOne with the last
                        // argument true. It is the only replayed step that passes true.
                        this.ClearMessageRelatedParams();
                        Preferences.InputMode = InputMode.PenMode;
                        this.pnlSudoku.CurrentPuzzle[this._stepInfo.Position] = 0;
                        this.pnlSudoku.PossibleCandidates[_stepInfo.Position].SetAll(false);
                        if (Preferences.AutoUpdateCandidates)
                        {
                            FastBitArray[] possibleCandidatesCollection = this.pnlSudoku.PossibleCandidates;
                            Solver.UpdateCurrentPossibleCandidates(this.pnlSudoku.CurrentPuzzle,
                                ref possibleCandidatesCollection);
                        }
                        this.pnlSudoku_PuzzleChanged(numbers, newStepInfo.Position, CandidateChanges.AddOne, true);
                    }
                    else if ((newStepInfo.UserAction & (byte)UserActions.RemoveCurrent) != 0)
                    {
                        this.ClearMessageRelatedParams();
                        Preferences.InputMode = InputMode.PenMode;
                        this.pnlSudoku.CurrentPuzzle[this._stepInfo.Position] = 0;
                        this.pnlSudoku.PossibleCandidates[_stepInfo.Position].SetAll(false);
                        if (Preferences.AutoUpdateCandidates)
                        {
                            FastBitArray[] possibleCandidatesCollection = this.pnlSudoku.PossibleCandidates;
                            Solver.UpdateCurrentPossibleCandidates(this.pnlSudoku.CurrentPuzzle,
                                ref possibleCandidatesCollection);
                        }
                        this.pnlSudoku_PuzzleChanged(numbers, newStepInfo.Position, CandidateChanges.RemoveOne, false);
                    }
                    else if ((newStepInfo.UserAction & (byte)UserActions.EnterCandidate) != 0)
                    {
                        // Pencil steps toggle only the candidate numbers[0] - 1 in the cell, so
                        // numbers must hold at least one value here.
                        this.ClearMessageRelatedParams();
                        Preferences.InputMode = InputMode.PencilMode;
                        this.pnlSudoku.PossibleCandidates[_stepInfo.Position][numbers[0] - 1] = true;
                        this.pnlSudoku_PuzzleChanged(numbers, newStepInfo.Position, CandidateChanges.AddOne, false);
                    }
                    else if ((newStepInfo.UserAction & (byte)UserActions.RemoveCandidate) != 0)
                    {
                        this.ClearMessageRelatedParams();
                        Preferences.InputMode = InputMode.PencilMode;
                        this.pnlSudoku.PossibleCandidates[_stepInfo.Position][numbers[0] - 1] = false;
                        this.pnlSudoku_PuzzleChanged(numbers, newStepInfo.Position, CandidateChanges.RemoveOne, false);
                    }
                    else if ((newStepInfo.UserAction & (byte)UserActions.EnterMultiCandidates) != 0)
                    {
                        // A multi-candidate step replaces the cell's candidates with the step's
                        // whole bitmap in one assignment.
                        this.ClearMessageRelatedParams();
                        Preferences.InputMode = InputMode.PencilMode;
                        this.pnlSudoku.PossibleCandidates[_stepInfo.Position] = newStepInfo.Numbers;
                        this.pnlSudoku_PuzzleChanged(numbers, newStepInfo.Position, CandidateChanges.Changed, false);
                    }
                    else if (newStepInfo.UserAction == 0)
                    {
                        // Solve saves its step with no user action: solve again, unasked.
                        bool msgSolveAll = Preferences.MsgSolveAll;
                        // The solve-all confirmation preference is turned off only for this call,
                        // then put back.
                        Preferences.MsgSolveAll = false;
                        this.miSolvePuzzle_Click(this, EventArgs.Empty);
                        Preferences.MsgSolveAll = msgSolveAll;
                    }
                    else
                    {
                        Preferences.HintOptions = oldOptions;
                        throw new ArgumentOutOfRangeException("Read Full Puzzle.");
                    }
                }
            }

            Preferences.HintOptions = oldOptions;
            #endregion // Recover Steps

            if (candidatesReceiver != null)
            {
                IDisposable dispose = candidatesReceiver as IDisposable;
                if (dispose != null)
                {
                    dispose.Dispose();
                }
            }

            // Undoes one step at a time until the undo stack holds exactly undoStep entries, so
            // the puzzle ends where the user was when saving. The loop relies on each DoUndo
            // lowering _undoStack.Count.
            if (undoStep != this._undoStack.Count)
            {
                while (undoStep != this._undoStack.Count)
                {
                    DoUndo();
                }
            }
            // Loading and replaying are not user edits, so the puzzle is marked unmodified after
            // all the replayed changes.
            this._modified = false;
        }

        /// <summary>
        /// Decodes the binary .isd layout described below. Multi-byte counts are little-endian. Any
        /// malformed byte, or an array too short to index, throws. miOpenPuzzle_Click catches that
        /// and shows an error.
        /// </summary>
        private void ReadFullPuzzle(byte[] str)
        {
            if (str == null || str.Length == 0)
            {
                throw new System.ArgumentOutOfRangeException("Read Full Puzzle");
            }

            // The first four bytes must be the ASCII characters 'I', 'S', '1', '0'.
            if (str[0] != 'I' || str[1] != 'S' || str[2] != '1' || str[3] != '0')
            {
                throw new System.ArgumentOutOfRangeException("Read Full Puzzle");
            }

            // The puzzle size byte is stored in Preferences before the grid is read, because the
            // grid reader takes its length from it.
            Preferences.PuzzleSize = str[4];
            PuzzleDifficulty curDifficulty;
            // The lowest set difficulty bit wins, so 0x06 reads as Easy. A byte with none of the
            // five low bits set throws.
            byte difficultyFlags = str[5];
            if ((difficultyFlags & 0x01) != 0)
            {
                curDifficulty = PuzzleDifficulty.VeryEasy;
            }
            else if ((difficultyFlags & 0x02) != 0)
            {
                curDifficulty = PuzzleDifficulty.Easy;
            }
            else if ((difficultyFlags & 0x04) != 0)
            {
                curDifficulty = PuzzleDifficulty.Medium;
            }
            else if ((difficultyFlags & 0x08) != 0)
            {
                curDifficulty = PuzzleDifficulty.Hard;
            }
            else if ((difficultyFlags & 0x10) != 0)
            {
                curDifficulty = PuzzleDifficulty.VeryHard;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("Read Full Puzzle Difficulty");
            }

            // IS10 (4 bytes)
            // Puzzle size (1 byte) (4)
            // Difficulty (1 byte) (5)
            // Helped flag (1 byte) (6)
            // Hint count (2 bytes) (7)
            // Timer count (4 bytes) (9)
            // Undo operation steps (4 bytes) (13)
            // Reserved (4 bytes) (17)
            // Puzzle string (start from 21)
            int index = 6;

            _helped = (str[index] == 0 ? false : true);
            ++index;

            // Two bytes, low byte first. The bytes 0x03 and 0x01 give 3 + 256 = 259 hints.
            this._hintCounts = 0;
            {
                int shift = 0;
                uint byteCount = 2;
                do
                {
                    this._hintCounts = (uint)(str[index] << shift) + this._hintCounts;
                    ++index;
                    shift += 8;
                    --byteCount;
                } while (byteCount > 0);
            }

            // Four bytes of elapsed seconds, low byte first. The loop ends after shift reaches 32.
            this._timerCount = 0;
            {
                int shift = 0;
                do
                {
                    this._timerCount = (uint)(str[index] << shift) + this._timerCount;
                    ++index;
                    shift += 8;
                } while (shift < 8 * sizeof(int));
            }

            // Four bytes, low byte first: the undo stack depth to return to after replay.
            int undoSteps = 0;
            {
                int shift = 0;
                do
                {
                    undoSteps = (str[index] << shift) + undoSteps;
                    ++index;
                    shift += 8;
                } while (shift < 8 * sizeof(int));
            }

            // Skips the four reserved bytes, so index is 21 where the grid starts.
            index += sizeof(int);   // quit file description
            PuzzleState state = null;
            // Reads 81 bytes as a single-line grid and moves index to 102, the start of the step
            // records. The returned candidate array is not used on this path.
            ReadPuzzleFromArray(ref state, str, ref index, (int)Preferences.PuzzleSize);

            // The order matters: a fresh game is set up, the loaded grid is installed, and then
            // the saved steps are replayed on top of it.
            InitializeParamsOnNewPuzzle(true);
            this._puzzleState = state;
            state.Difficulty = curDifficulty;
            this.pnlSudoku.OriginalPuzzle = this._puzzleState;
            this.pnlSudoku.Invalidate();
            AfterPuzzleNewedOrLoaded(true);
            ReadUndoAndRedoInfo(str, index, undoSteps);
            // The lines above reset the helped flag and hint count, and the replay counts again:
            // keep the saved ones.
            _helped = (str[6] != 0);
            // Re-reads the same two little-endian hint-count bytes decoded earlier.
            this._hintCounts = (uint)(str[7] + (str[8] << 8));
        }

        /// <Summary>
        /// <c>miOpenPuzzle_Click</c> handles the event that user clicks the <c>Open</c>
        /// item in the <c>File</c> menu.
        /// </Summary>
        /// <param name="sender">Reference to the sender of this event.</param>
        /// <param name="e">The event information.</param>
        private void miOpenPuzzle_Click(object sender, EventArgs e)
        {
            // Check for license.
            if (!this._licenseChecked)
            {
                // The license result is cached after the first success, so the check runs only
                // until it passes. A failed check marks the registration invalid and closes the
                // form.
                this._licenseChecked = CommonFunctions.CheckValidLicense();
                if (!this._licenseChecked)
                {
                    Preferences.RegistrationStatus = RegistrationStatus.InvalidLicense;
                    this.Close();
                    return;
                }
            }
            HideDialerPad();

            // Ask user to save unsaved puzzle.
            DialogResult result = PromptToSave();
            // Yes saves first, and Cancel aborts the open. Any other answer discards the current
            // puzzle and continues.
            if (result == DialogResult.Yes)
            {
                this.SavePuzzle();
            }
            else if (result == DialogResult.Cancel)
            {
                return;
            }

            // Find out a filename from where we can open a puzzle file.
            using (OpenFileDialog dlgOpenPuzzleFile = new OpenFileDialog())
            {
                try
                {
                    dlgOpenPuzzleFile.InitialDirectory = Preferences.LoadSaveDirectory;
                    dlgOpenPuzzleFile.Filter =
                        "iSudoku files (*.isd)|*.isd|Text files (*.txt)|*.txt";

                    // Filter 1 is the binary .isd format and filter 2 is plain text. After the
                    // dialog closes, FilterIndex holds the filter the user chose, which later
                    // decides how the bytes are parsed.
                    dlgOpenPuzzleFile.FilterIndex = 1;
                    dlgOpenPuzzleFile.RestoreDirectory = true;

                    bool isFullPuzzle = false;
                    byte[] basicStr = null;
                    if (dlgOpenPuzzleFile.ShowDialog() == DialogResult.OK )
                    {
                        using (Stream fileStream = dlgOpenPuzzleFile.OpenFile())
                        if (fileStream != null)
                        {
                            // The chosen folder is remembered as the next starting directory.
                            Preferences.LoadSaveDirectory = System.IO.Path.GetDirectoryName(dlgOpenPuzzleFile.FileName);
                            // Read Puzzle from file
                            if (fileStream.Length != 0)
                            {
                                // The buffer is allocated only for a non-empty file, and the whole
                                // file is read in one call.
                                basicStr = new byte[fileStream.Length];
                            }
                            fileStream.Read(basicStr, 0, (int)fileStream.Length);
                            fileStream.Close();

                        }

                        // Stop timer
                        this.timerPuzzle.Stop();
                        this.timerPuzzle.Enabled = false;

                        if (dlgOpenPuzzleFile.FilterIndex == 1)
                        {
                            isFullPuzzle = true;
                        }
                    }

                    if (basicStr != null)
                    {
                        if (isFullPuzzle)
                        {
                            ReadFullPuzzle(basicStr);
                        }
                        else
                        {
                            int index = 0;
                            PuzzleState state = null;
                            // A size of -1 makes the parser take the whole file and detect the
                            // layout and size itself.
                            FastBitArray[] possibleCandidates = ReadPuzzleFromArray(ref state, basicStr, ref index, -1);

                            // A grid with no givens is rejected as an error instead of being
                            // loaded as a blank game.
                            if (state.FilledCells == 0)
                            {
                                throw new System.ArgumentNullException("Open error.");
                            }

                            InitializeParamsOnNewPuzzle(true);
                            this._puzzleState = state;

                            this.pnlSudoku.OriginalPuzzle = state;
                            AfterPuzzleNewedOrLoaded(false);

                            // Candidates read from a boxed text file replace the panel's only when
                            // both arrays exist. Formats without candidates return null and leave
                            // the panel's candidates as set up by the load.
                            if (possibleCandidates != null && pnlSudoku.PossibleCandidates != null)
                            {
                                pnlSudoku.PossibleCandidates = possibleCandidates;
                            }
                        }
                        basicStr = null;
                    }
                }
                catch( System.Exception)
                {
                    // Any failure while reading or parsing shows one generic error, then sets up
                    // an empty game so the form is not left half loaded.
                    MessageBox.Show(this, ResourceHelper.NotValidPuzzleText,
                        ResourceHelper.ErrorText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Read an empty puzzle.
                    InitializeParamsOnNewPuzzle(true);
                    this.pnlSudoku.OriginalPuzzle = this._puzzleState;
                    this.pnlSudoku.Invalidate();
                    AfterPuzzleNewedOrLoaded(false);
                    UpdateHintPanelText(HintType.EmptyPuzzle);
                }
            }
        }
        #endregion // Opening Puzzle

        #region Timing

        /// <summary>
        /// The message timer fires once: it stops itself on the first tick. Its Tag must hold a
        /// bool, and only true finishes the status message.
        /// </summary>
        private void timerMessage_Tick(object sender, System.EventArgs e)
        {
            timerMessage.Stop();
            timerMessage.Enabled = false;
            if ((bool)timerMessage.Tag)
            {
                this.OnUserFinishMessagesOnStatus();
            }
        }

        /// <summary>
        /// Shows the elapsed time in the title, then adds one second unless the puzzle is finished.
        /// Once finished, the timer stops. Hours do not wrap: 3725 seconds shows 01:02:05, and
        /// 90000 shows 25:00:00.
        /// </summary>
        private void timerPuzzle_Tick(object sender, System.EventArgs e)
        {
            // We avoid to set title or change pnlSudoku's lock status when it is deactivated.
            if(_activated)
            {
                StringBuilder buildString = new StringBuilder(10);
                // The title shows the count before this tick adds its second, so the first tick
                // after a load displays the saved time.
                uint currentTimerCount = this._timerCount;
                uint ss, mm, hh;

                ss = currentTimerCount % 60;
                mm = (currentTimerCount / 60) % 60;
                hh = currentTimerCount / 3600;

                buildString.AppendFormat("{0}:{1}:{2}",
                    hh.ToString("00"), mm.ToString("00"), ss.ToString("00"));

                this.SetTitleText(buildString.ToString());

                if (!this.pnlSudoku.Finished)
                {
                    ++this._timerCount;
                }
                else
                {
                    this.timerPuzzle.Stop();
                    this.timerPuzzle.Enabled = false;
                }
            }
        }

        #endregion // Timing

        #region Misc

        /// <summary>
        /// Resets the shared step record to a blank step with no user action, at position 0, with
        /// no numbers set. The candidates flag follows the current auto-update preference. The
        /// bitmap gets one bit per number, sized from the current puzzle size.
        /// </summary>
        private void InitializeStepInfo()
        {
            _stepInfo.CandidatesAction = (byte)(Preferences.AutoUpdateCandidates
                ? CandidatesChanges.AutoSetCandidates
                : CandidatesChanges.UserSetCandidates);
            _stepInfo.UserAction = 0;
            _stepInfo.Position = 0;
            _stepInfo.Numbers = new FastBitArray((byte)Preferences.PuzzleSize);
        }

        #endregion // Misc
    }
}
