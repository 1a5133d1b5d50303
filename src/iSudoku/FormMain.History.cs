/*
 * Keeps the main window's game history and hint flow in step with the Sudoku panel. Every change
 * (a user entry, a saved hint, a candidate update or a candidate clear) fills _stepInfo and
 * snapshots the panel's puzzle, candidates, status text and message into a CurrentPuzzleState.
 * That snapshot is pushed on _undoStack, _redoStack is emptied, and InitializeStepInfo then resets
 * the step info for the next action. Undo and redo move snapshots between the two stacks, and
 * OnUndoAndRedo restores the panel from one. The step info flags inside the snapshot decide the
 * solving mode and the auto-update setting to bring back. _message, _stepInfo, _hintCounts,
 * _helped and _modified are shared by all these handlers.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Syrobex.iSudoku.Collections;
using Syrobex.iSudoku.Controls;
using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Techniques;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku
{
    public partial class FormMain : Form
    {
        private void OnUndoAndRedo(CurrentPuzzleState state)
        {
            // The panel gets a cloned PuzzleState and a cloned array, so later edits on the panel
            // don't replace the stored snapshot's own puzzle object or array.
            pnlSudoku.CurrentPuzzle = (PuzzleState)state.State.Clone();
            pnlSudoku.PossibleCandidates = (FastBitArray[])state.PossibleCandidates.Clone();
            // Clears the current message and the analyzer's CLogicAction and DLogicAction before
            // the snapshot's own message is analyzed.
            ClearMessageRelatedParams();
            if (state.Message != null)
            {
                pnlHint.StatusText = state.Message;
            }
            // SetMode must run before DoAnalyze, because a mode switch calls
            // ClearMessageRelatedParams, which would wipe the analyzer state that the restored
            // message is about to fill.
            SetMode(state);
            if (state.SudokuMessage != null)
            {
                FastBitArray[] actions = null;
                MessageActionAnalyzer.DoAnalyze(state.SudokuMessage, pnlSudoku.CurrentPuzzle, ref actions);
            }
            pnlSudoku.Invalidate();
            // Auto-update is switched back on only when the snapshot's CandidatesAction is exactly
            // AutoSetCandidates, AutoUpdateCandidates or ConvertedFromDirect. The checks compare
            // the whole value, not single bits.
            Preferences.AutoUpdateCandidates =
                state.StepInfo.CandidatesAction == (byte)CandidatesChanges.AutoSetCandidates ||
                state.StepInfo.CandidatesAction == (byte)CandidatesChanges.AutoUpdateCandidates ||
                state.StepInfo.CandidatesAction == (byte)CandidatesChanges.ConvertedFromDirect;
            OnCandidateStatusChanged();
        }

        /// <summary>
        /// Derives the solving mode from the snapshot's step flags. A CandidatesAction bit of
        /// ConvertedFromCandidates means direct mode and ConvertedFromDirect means candidates mode.
        /// A UserAction bit of DirectHint means direct mode and CandidatesHint means candidates
        /// mode. The UserAction check runs second, so it wins when both flags apply. The config
        /// button is refreshed only when the mode really changes.
        /// </summary>
        private void SetMode(CurrentPuzzleState state)
        {
            if (state == null)
            {
                return;
            }

            if ((state.StepInfo.CandidatesAction & (byte)CandidatesChanges.ConvertedFromCandidates) != 0)
            {
                if (Preferences.Mode != SolvingMode.DirectMode)
                {
                    Preferences.Mode = SolvingMode.DirectMode;
                    OnSolvingModeSetConfigButton();
                }
            }
            else if ((state.StepInfo.CandidatesAction & (byte)CandidatesChanges.ConvertedFromDirect) != 0 && Preferences.Mode != SolvingMode.CandidatesMode)
            {
                Preferences.Mode = SolvingMode.CandidatesMode;
                OnSolvingModeSetConfigButton();
            }

            if ((state.StepInfo.UserAction & (byte)UserActions.DirectHint) != 0)
            {
                if (Preferences.Mode != SolvingMode.DirectMode)
                {
                    Preferences.Mode = SolvingMode.DirectMode;
                    OnSolvingModeSetConfigButton();
                }
            }
            else if ((state.StepInfo.UserAction & (byte)UserActions.CandidatesHint) != 0 && Preferences.Mode != SolvingMode.CandidatesMode)
            {
                Preferences.Mode = SolvingMode.CandidatesMode;
                OnSolvingModeSetConfigButton();
            }
        }

        /// <summary>
        /// The top of _undoStack is the state on screen. It moves to redo, and the entry beneath it
        /// becomes the shown state. This relies on the undo button being enabled only when such an
        /// entry exists.
        /// </summary>
        private void DoUndo()
        {
            _redoStack.Push(_undoStack.Pop());
            EnableUndoAndRedoButtons();
            OnUndoAndRedo(_undoStack.Peek());
        }

        private void undoButton_Click(object sender, EventArgs e)
        {
            // The licence is checked only until one check succeeds. _licenseChecked then skips it
            // for the rest of the session.
            if (!_licenseChecked)
            {
                bool valid = CommonFunctions.CheckValidLicense();
                _licenseChecked = valid;
                if (!valid)
                {
                    Preferences.RegistrationStatus = RegistrationStatus.InvalidLicense;
                    Close();
                    return;
                }
            }
            HideDialerPad();
            DoUndo();
            CheckSolveButtonStatus();
            // Resetting the click count makes the next hint start again from its first grade.
            Preferences.CurHintOption.ClickCount = 0;
            Preferences.CurHintOption.OnClickCountCalcBooleans();
        }

        private void redoButton_Click(object sender, EventArgs e)
        {
            if (!_licenseChecked)
            {
                bool valid = CommonFunctions.CheckValidLicense();
                _licenseChecked = valid;
                if (!valid)
                {
                    Preferences.RegistrationStatus = RegistrationStatus.InvalidLicense;
                    Close();
                    return;
                }
            }
            HideDialerPad();
            // The redone snapshot becomes the new top of _undoStack, which keeps the rule that the
            // top is the state on screen.
            CurrentPuzzleState state = _redoStack.Pop();
            _undoStack.Push(state);
            EnableUndoAndRedoButtons();
            OnUndoAndRedo(state);
            CheckSolveButtonStatus();
            Preferences.CurHintOption.ClickCount = 0;
            Preferences.CurHintOption.OnClickCountCalcBooleans();
        }

        private void hintButton_Click(object sender, EventArgs e)
        {
            if (!_licenseChecked)
            {
                bool valid = CommonFunctions.CheckValidLicense();
                _licenseChecked = valid;
                if (!valid)
                {
                    Preferences.RegistrationStatus = RegistrationStatus.InvalidLicense;
                    Close();
                    return;
                }
            }
            HideDialerPad();
            if (_puzzleState == null || pnlSudoku.Finished)
            {
                return;
            }

            // Records which mode the hint was asked in: CandidatesHint for candidates mode and
            // DirectHint for direct mode. SetMode reads this back on undo or redo.
            if (Preferences.Mode == SolvingMode.CandidatesMode)
            {
                _stepInfo.UserAction = (byte)UserActions.CandidatesHint;
            }
            else if (Preferences.Mode == SolvingMode.DirectMode)
            {
                _stepInfo.UserAction = (byte)UserActions.DirectHint;
            }

            SudokuMessage message = _message;
            // hadMessage remembers whether an earlier hint was pending, so a solution click with
            // no new hint can still save a step.
            bool hadMessage = !message.IsEmpty;
            if (!Preferences.CurHintOption.Solution)
            {
                message.Clear();
            }
            // Solution is read again after AddClickCount and GetHint. The value that decides
            // saving may therefore differ from the one that decided whether to clear the message.
            Preferences.CurHintOption.AddClickCount();
            SudokuPanel panel = pnlSudoku;
            Solver.GetHint(panel.CurrentPuzzle, panel.PossibleCandidates, _solverOptions, _message);
            CheckPuzzleStatusEx(pnlSudoku.CurrentPuzzle);
            bool noHint = _message.IsEmpty;
            if (noHint)
            {
                // When no hint is found, the click count jumps to its maximum so that later clicks
                // don't climb through the grades again.
                Preferences.CurHintOption.SetMaxClickCount();
            }
            bool solution = Preferences.CurHintOption.Solution;
            // A step is saved only in solution grade, and only when a hint was found now or one
            // was pending before.
            bool saveStep = solution && (!noHint || hadMessage);

            // When the count is back at zero and the new hint equals the message stored on top of
            // _undoStack, that hint is already recorded. GetHint runs again on the same panel
            // state and the step is saved regardless.
            if (Preferences.CurHintOption.ClickCount == 0 && undoButton.Enabled &&
                _undoStack.Peek().SudokuMessage != null &&
                _undoStack.Peek().SudokuMessage.CompareTo(_message) == 0)
            {
                panel = pnlSudoku;
                Solver.GetHint(panel.CurrentPuzzle, panel.PossibleCandidates, _solverOptions, _message);
                saveStep = true;
                _modified = true;
            }

            // In direct mode with auto-update on, candidates are recomputed from the current
            // puzzle right after the hint is applied.
            if (Preferences.Mode == SolvingMode.DirectMode && Preferences.AutoUpdateCandidates)
            {
                panel = pnlSudoku;
                FastBitArray[] candidates = panel.PossibleCandidates;
                Solver.UpdateCurrentPossibleCandidates(panel.CurrentPuzzle, ref candidates);
            }

            FastBitArray[] actions = null;
            MessageActionAnalyzer.DoAnalyze(_message, pnlSudoku.CurrentPuzzle, ref actions);
            pnlSudoku.Invalidate();

            // In the lower grades the hint is only described and nothing is saved. The highlight
            // text is chosen by the number of positions (one, or more than one), and a line break
            // is added only when a technique name follows.
            if (!solution && !saveStep)
            {
                SudokuMessage current = _message;
                if (current != null && current.positions != null)
                {
                    StringBuilder text = new StringBuilder();
                    if (Preferences.CurHintOption.Highlight)
                    {
                        text.Append(ResourceHelper.HintToDoText);
                        text.Append(_message.positions.Length == 1
                            ? ResourceHelper.HintHighlightText1
                            : ResourceHelper.HintHighlightText2);
                        if (Preferences.CurHintOption.Technique)
                        {
                            text.AppendLine();
                        }
                    }
                    if (Preferences.CurHintOption.Technique && _message.e != null)
                    {
                        text.Append(ResourceHelper.HintTechniqueToUseText);
                        text.Append(_message.e.ToString());
                    }
                    pnlHint.StatusText = text.ToString();
                }
                return;
            }

            // In solution grade a solved puzzle locks the panel and runs the finish handler. The
            // status text then either explains the hint or, when none was found, reports the
            // puzzle's state.
            if (Preferences.CurHintOption.Solution)
            {
                if (pnlSudoku.CurrentPuzzle.Status == PuzzleStatus.Solved)
                {
                    pnlSudoku.Lock = true;
                    pnlSudoku_onUserFinished(false);
                }
                if (!_message.IsEmpty)
                {
                    UpdateHintPanelText(HintType.BeingSolvedByComputer);
                }
                else
                {
                    switch (CheckPuzzleStatusEx(pnlSudoku.CurrentPuzzle))
                    {
                        case PuzzleStatusEx.EmptyPuzzle:
                            UpdateHintPanelText(HintType.EmptyPuzzle);
                            break;
                        case PuzzleStatusEx.InvalidPuzzle:
                        case PuzzleStatusEx.UnsolvablePuzzle:
                            UpdateHintPanelText(HintType.FinishedByComputerAndFail);
                            break;
                        case PuzzleStatusEx.SolvedPuzzle:
                            UpdateHintPanelText(HintType.FinishedByComputerAndPass);
                            break;
                        default:
                            UpdateHintPanelText(HintType.NoMoreHintsPossible);
                            break;
                    }
                }
            }

            if (saveStep)
            {
                // _hintCounts feeds the grading in UpdateHintPanelText.
                _hintCounts++;
                panel = pnlSudoku;
                CurrentPuzzleState state = new CurrentPuzzleState(panel.CurrentPuzzle, panel.PossibleCandidates, pnlHint.StatusText, _message, _stepInfo);
                // When the puzzle cannot be solved and the new snapshot equals the top of the
                // stack, no duplicate is pushed. The step info is still reset, and the game is
                // still marked as helped.
                if (pnlSudoku.CurrentPuzzle.Status == PuzzleStatus.CannotBeSolved)
                {
                    PuzzleStateStack stack = _undoStack;
                    if (stack != null)
                    {
                        CurrentPuzzleState top = stack.Peek();
                        if (top != null && top.CompareTo(state) == 0)
                        {
                            InitializeStepInfo();
                            _helped = true;
                            return;
                        }
                    }
                }
                // A new step invalidates every redo entry, so redo is emptied before the push.
                _redoStack.Clear();
                _undoStack.Push(state);
                EnableUndoAndRedoButtons();
                InitializeStepInfo();
                _helped = true;
                _modified = true;
            }
        }

        /// <summary>
        /// Resets everything that drives hint highlighting: the pending message and the analyzer's
        /// two action sets.
        /// </summary>
        private void ClearMessageRelatedParams()
        {
            SudokuMessage message = _message;
            if (message != null)
            {
                message.Clear();
            }
            MessageActionAnalyzer.CLogicAction.ClearAll();
            MessageActionAnalyzer.DLogicAction.ClearAll();
        }

        private void pnlSudoku_PuzzleChanging()
        {
            ClearMessageRelatedParams();
            pnlSudoku.Invalidate();
        }

        /// <summary>
        /// Turns a panel edit into a status line and a UserAction code, then saves an undo step.
        /// Pen mode sets 4 for an added number, 8 when it was removed on error and 16 for a
        /// removal. Pencil mode sets 32 for one added candidate, 64 for one removed candidate and
        /// 128 for any other change.
        /// </summary>
        private void pnlSudoku_PuzzleChanged(int[] arrayNumbers, uint pos, CandidateChanges changes, bool removedOnError)
        {
            StringBuilder text = new StringBuilder();
            if (Preferences.InputMode == InputMode.PenMode)
            {
                if (changes == CandidateChanges.AddOne)
                {
                    text.AppendFormat(ResourceHelper.InputActualNumberFormatText, MessageHelper.GetCellPos(pos, pnlSudoku.CurrentPuzzle), arrayNumbers[0]);
                    if (removedOnError)
                    {
                        text.AppendLine();
                        text.Append(ResourceHelper.InputCheckErrorText);
                        _stepInfo.UserAction = (byte)UserActions.EnterAll;
                    }
                    else
                    {
                        _stepInfo.UserAction = (byte)UserActions.EnterCurrent;
                    }
                }
                else if (changes == CandidateChanges.RemoveOne)
                {
                    text.AppendFormat(ResourceHelper.RemoveActualNumberFormatText, MessageHelper.GetCellPos(pos, pnlSudoku.CurrentPuzzle), arrayNumbers[0]);
                    _stepInfo.UserAction = (byte)UserActions.RemoveCurrent;
                }
                // Other pen-mode changes leave the status text empty, yet a step is still pushed
                // below.
                _modified = true;
            }
            else if (Preferences.InputMode == InputMode.PencilMode)
            {
                int count = arrayNumbers.Length;
                if (count == 1)
                {
                    if (changes == CandidateChanges.AddOne)
                    {
                        text.AppendFormat(ResourceHelper.InputCandidateFormatText, MessageHelper.GetCellPos(pos, pnlSudoku.CurrentPuzzle), arrayNumbers[0]);
                        _stepInfo.UserAction = (byte)UserActions.EnterCandidate;
                    }
                    else if (changes == CandidateChanges.RemoveOne)
                    {
                        text.AppendFormat(ResourceHelper.RemoveCandidateFormatText, MessageHelper.GetCellPos(pos, pnlSudoku.CurrentPuzzle), arrayNumbers[0]);
                        _stepInfo.UserAction = (byte)UserActions.RemoveCandidate;
                    }
                    else if (changes == CandidateChanges.Changed)
                    {
                        text.AppendFormat(ResourceHelper.ChangeCandidatesFormatText, MessageHelper.GetCellPos(pos, pnlSudoku.CurrentPuzzle), arrayNumbers[0]);
                        _stepInfo.UserAction = (byte)UserActions.EnterMultiCandidates;
                    }
                }
                else if (count != 0)
                {
                    // Several candidates are listed in braces. For example, 1, 4 and 7 become "{1,
                    // 4, 7}", and the list is passed as one argument to the change format.
                    StringBuilder numbers = new StringBuilder();
                    numbers.Append("{");
                    for (int index = 0; index < arrayNumbers.Length; index++)
                    {
                        numbers.Append(arrayNumbers[index].ToString());
                        if (index != arrayNumbers.Length - 1)
                        {
                            numbers.Append(", ");
                        }
                    }
                    numbers.Append("}");
                    text.AppendFormat(ResourceHelper.ChangeCandidatesFormatText, MessageHelper.GetCellPos(pos, pnlSudoku.CurrentPuzzle), numbers.ToString());
                    _stepInfo.UserAction = (byte)UserActions.EnterMultiCandidates;
                }
                else
                {
                    text.AppendFormat(ResourceHelper.RemoveAllCandidatesFormatText, MessageHelper.GetCellPos(pos, pnlSudoku.CurrentPuzzle));
                    _stepInfo.UserAction = (byte)UserActions.EnterMultiCandidates;
                }
            }

            _stepInfo.Position = (ushort)pos;
            // Numbers are 1-based and bits are 0-based. A 5, for example, sets bit 4 of
            // _stepInfo.Numbers.
            for (int index = 0; index < arrayNumbers.Length; index++)
            {
                _stepInfo.Numbers.Set(arrayNumbers[index] - 1, true);
            }
            pnlHint.StatusText = text.ToString();
            _redoStack.Clear();
            SudokuPanel panel = pnlSudoku;
            CurrentPuzzleState state = new CurrentPuzzleState(panel.CurrentPuzzle, panel.PossibleCandidates, pnlHint.StatusText, null, _stepInfo);
            _undoStack.Push(state);
            EnableUndoAndRedoButtons();
            CheckSolveButtonStatus();
            InitializeStepInfo();
            // Any user edit resets the hint grade, so the next hint starts from its first level.
            Preferences.CurHintOption.ClickCount = 0;
            Preferences.CurHintOption.OnClickCountCalcBooleans();
        }

        /// <summary>
        /// Saves a step only when auto-update is on. Callers set _stepInfo.CandidatesAction before
        /// this call so that the value goes into the snapshot.
        /// </summary>
        private void OnUpdateCandidatesSaveUndoRedoInfo()
        {
            if (Preferences.AutoUpdateCandidates)
            {
                _redoStack.Clear();
                SudokuPanel panel = pnlSudoku;
                CurrentPuzzleState state = new CurrentPuzzleState(panel.CurrentPuzzle, panel.PossibleCandidates, pnlHint.StatusText, null, _stepInfo);
                _undoStack.Push(state);
                EnableUndoAndRedoButtons();
                InitializeStepInfo();
            }
        }

        /// <summary>
        /// Unlike the auto-update saver, this one always pushes, because its caller only reaches it
        /// after something was cleared.
        /// </summary>
        private void OnClearAllCandidatesSaveUndoRedoInfo()
        {
            _redoStack.Clear();
            SudokuPanel panel = pnlSudoku;
            CurrentPuzzleState state = new CurrentPuzzleState(panel.CurrentPuzzle, panel.PossibleCandidates, pnlHint.StatusText, null, _stepInfo);
            _undoStack.Push(state);
            EnableUndoAndRedoButtons();
            InitializeStepInfo();
        }

        /// <summary>
        /// Returns true only when at least one cell had a candidate. It stops at the first
        /// non-empty cell and clears every cell at once. An empty array, or all-empty cells,
        /// returns false and changes nothing.
        /// </summary>
        private bool ClearAllCandidates()
        {
            SudokuPanel panel = pnlSudoku;
            int count = panel.PossibleCandidates.Length;
            for (int index = 0; index < count; index++)
            {
                if (panel.PossibleCandidates[index].CountSet != 0)
                {
                    Solver.ClearAllPossibleCandidates(panel.PossibleCandidates);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Entering candidates mode: when autoUpdate is set, auto-update is turned on and the
        /// candidates are rebuilt. A step is saved only if UpdateAllCandidates reports a change.
        /// </summary>
        private void OnCandidatesAutoUpdateCandidates(bool autoUpdate)
        {
            pnlHint.StatusText = string.Format(ResourceHelper.MethodCandidatesHintText, Environment.NewLine);
            if (autoUpdate)
            {
                Preferences.AutoUpdateCandidates = true;
                OnCandidateStatusChanged();
                // ConvertedFromDirect is set before the save so that the snapshot carries it.
                // SetMode maps it back to candidates mode, and OnUndoAndRedo maps it back to
                // auto-update on.
                _stepInfo.CandidatesAction = (byte)CandidatesChanges.ConvertedFromDirect;
                if (UpdateAllCandidates())
                {
                    pnlSudoku.Invalidate();
                    _helped = true;
                    OnUpdateCandidatesSaveUndoRedoInfo();
                }
            }
            // After any save, CandidatesAction is left at AutoSetCandidates for the steps that
            // follow. This happens even when autoUpdate is false.
            _stepInfo.CandidatesAction = (byte)CandidatesChanges.AutoSetCandidates;
        }

        /// <summary>
        /// Entering direct mode: when autoClear is set, auto-update is turned off first. That stops
        /// the candidates from being rebuilt after they are cleared.
        /// </summary>
        private void OnDirectClearAllCandidates(bool autoClear)
        {
            pnlHint.StatusText = string.Format(ResourceHelper.MethodDirectHintText, Environment.NewLine);
            if (autoClear)
            {
                if (Preferences.AutoUpdateCandidates)
                {
                    Preferences.AutoUpdateCandidates = false;
                    OnCandidateStatusChanged();
                }
                if (ClearAllCandidates())
                {
                    pnlSudoku.Invalidate();
                    _helped = true;
                    // ConvertedFromCandidates goes into the saved snapshot, so undo or redo of this
                    // step returns to direct mode. Afterwards the value becomes UserSetCandidates.
                    _stepInfo.CandidatesAction = (byte)CandidatesChanges.ConvertedFromCandidates;
                    OnClearAllCandidatesSaveUndoRedoInfo();
                }
                _stepInfo.CandidatesAction = (byte)CandidatesChanges.UserSetCandidates;
            }
        }

        /// <summary>
        /// Any mode change refreshes the button image and the tooltips and drops the pending hint
        /// highlight, because the hint belonged to the old mode.
        /// </summary>
        private void OnSolvingModeSetConfigButton()
        {
            SetConfigButtonImage();
            OnConfigChangeSetToolTip();
            ClearMessageRelatedParams();
        }

        /// <summary>
        /// Toggles between the two modes. It then applies the configured entry behaviour: show
        /// candidates when entering candidates mode, or clear them when entering direct mode.
        /// </summary>
        private void configButton_Click(object sender, EventArgs e)
        {
            Preferences.Mode = Preferences.Mode == SolvingMode.DirectMode
                ? SolvingMode.CandidatesMode
                : SolvingMode.DirectMode;
            OnSolvingModeSetConfigButton();
            if (Preferences.Mode == SolvingMode.CandidatesMode)
            {
                OnCandidatesAutoUpdateCandidates(Preferences.CandidatesMethodShow);
            }
            else if (Preferences.Mode == SolvingMode.DirectMode)
            {
                OnDirectClearAllCandidates(Preferences.DirectMethodClear);
            }
            HideDialerPad();
        }

        private void SetConfigButtonImage()
        {
            configButton.OverlayImage = Preferences.Mode == SolvingMode.DirectMode
                ? ResourceHelper.ButtonDirectImage
                : ResourceHelper.ButtonCandidatesImage;
            configButton.Invalidate();
        }

        private void SetToolButtonsBrightness()
        {
            foreach (TextStatefulButton button in _toolButtons)
            {
                button.Brightness = 90;
            }
        }

        private void SetToolTips()
        {
            // The fixed tooltips are set here. The two mode-dependent ones come from
            // OnConfigChangeSetToolTip, so they follow later mode changes too.
            if (Preferences.ShowTooltips)
            {
                toolTip1.SetToolTip(btnPen, ResourceHelper.TTPenText);
                toolTip1.SetToolTip(btnPencil, ResourceHelper.TTPencilText);
                toolTip1.SetToolTip(btn0, ResourceHelper.TTEraseText);
                toolTip1.SetToolTip(undoButton, ResourceHelper.TTUndoText);
                toolTip1.SetToolTip(redoButton, ResourceHelper.TTRedoText);
                toolTip1.SetToolTip(candidateButton, ResourceHelper.TTUpdateCandidateText);
                toolTip1.SetToolTip(solveButton, ResourceHelper.TTSolveText);
                OnConfigChangeSetToolTip();
            }
            else
            {
                toolTip1.RemoveAll();
            }
        }

        private void miAutoUpdateCandidates_Click(object sender, EventArgs e)
        {
            Preferences.AutoUpdateCandidates = !Preferences.AutoUpdateCandidates;
            OnCandidateStatusChanged();
            // Runs after the flag and the menu state are updated, so the update sees the new
            // setting.
            DoAutoUpdateCandidates();
        }

        private void miPuzzleInfo_Click(object sender, EventArgs e)
        {
            PuzzleState puzzle = _puzzleState;
            if (puzzle != null)
            {
                // Shows the original puzzle next to the current one, with a status message taken
                // from the original. The using block disposes the dialog after it closes.
                using (PuzzleInfo info = new PuzzleInfo(_puzzleState, pnlSudoku.CurrentPuzzle, PrepareMessageOnStatusEx(CheckPuzzleStatusEx(puzzle)), _helped))
                {
                    info.ShowDialog();
                }
            }
        }

        private void OnConfigChangeSetToolTip()
        {
            if (Preferences.ShowTooltips)
            {
                toolTip1.SetToolTip(hintButton, Preferences.Mode == SolvingMode.DirectMode
                    ? ResourceHelper.TTHintText1
                    : ResourceHelper.TTHintText2);
                toolTip1.SetToolTip(configButton, Preferences.Mode == SolvingMode.DirectMode
                    ? ResourceHelper.TTHintMode1Text
                    : ResourceHelper.TTHintMode2Text);
            }
        }

        /// <summary>
        /// Builds the status text for a hint outcome. The user-finish grades compare _hintCounts
        /// with the cells that were empty at the start. For example, with CellNumber 81 and
        /// FilledCells 30 there are 51 such cells: fewer than 17 hints gives the plain solved text,
        /// fewer than 34 the few-hints text, and more the many-hints text.
        /// </summary>
        private void UpdateHintPanelText(HintType ht)
        {
            string text = "";
            switch (ht)
            {
                case HintType.NewPuzzle:
                    text = PrepareMessageOnStatusEx(CheckPuzzleStatusEx(_puzzleState));
                    break;
                case HintType.FinishedByUserAndPass:
                    {
                        int remaining = _puzzleState.CellNumber - _puzzleState.FilledCells;
                        if (_hintCounts < remaining / 3)
                        {
                            text = ResourceHelper.GetPuzzleSolvedText();
                        }
                        else if (_hintCounts < remaining * 2 / 3)
                        {
                            text = ResourceHelper.GetPuzzleSolvedByUserWithFewHintsText();
                        }
                        else
                        {
                            text = string.Format("{0} *_*", ResourceHelper.GetPuzzleSolvedByUserWithManyHintsText());
                        }
                    }
                    break;
                case HintType.FinishedByUserAndFail:
                    text = ResourceHelper.GetPuzzleNotCorrectlySolvedText();
                    break;
                case HintType.FinishedByComputerAndPass:
                    {
                        int remaining = _puzzleState.CellNumber - _puzzleState.FilledCells;
                        // A computer-finished puzzle has one threshold, two-thirds of the
                        // originally empty cells, to choose between the two texts.
                        if (_hintCounts < remaining * 2 / 3)
                        {
                            text = ResourceHelper.GetPuzzleSolvedByUserWithFewHintsText();
                        }
                        else
                        {
                            text = string.Format("{0} ^_^", ResourceHelper.GetPuzzleSolvedByHintText());
                        }
                    }
                    break;
                case HintType.FinishedByComputerAndFail:
                    text = ResourceHelper.GetPuzzleCannotBeSolvedText();
                    break;
                case HintType.NoMoreHintsPossible:
                    if (Preferences.Mode == SolvingMode.CandidatesMode)
                    {
                        SudokuPanel panel = pnlSudoku;
                        // When the candidates are already up to date and still no hint exists,
                        // only brute force is left. The same message is not set again if the
                        // current text already starts with the same first five characters.
                        if (BeginnerTechnique.JudgeIfPossibleCandidatesAreUpdated(panel.CurrentPuzzle, panel.PossibleCandidates))
                        {
                            string currentText = pnlHint.StatusText;
                            text = string.Format("{0} @_@", ResourceHelper.GetPuzzleHaveToBeSolvedByBruteForceText());
                            if (currentText.Length >= 5 && currentText.Substring(0, 5) == text.Substring(0, 5))
                            {
                                return;
                            }
                        }
                        else
                        {
                            // Stale candidates come first, so the user is asked to update them
                            // before brute force is suggested.
                            text = ResourceHelper.AskUserToUpdateCandidateText;
                        }
                    }
                    else if (Preferences.Mode == SolvingMode.DirectMode)
                    {
                        text = ResourceHelper.TryCandidatesModeText;
                    }
                    break;
                case HintType.BeingSolvedByComputer:
                    text = MessageHelper.InterpretMessage(_message, pnlSudoku.CurrentPuzzle);
                    break;
                case HintType.EmptyPuzzle:
                    text = ResourceHelper.EmptyPuzzleText;
                    break;
                case HintType.SolvedByBruteForce:
                    text = string.Format("{0} ^_^", ResourceHelper.GetPuzzleSolvedByHintText());
                    break;
                case HintType.UpdateCandidates:
                    if (Preferences.AutoUpdateCandidates)
                    {
                        text = string.Format(ResourceHelper.AutoUpdateCandidatesFormatText, ResourceHelper.HaveChosenText, ResourceHelper.RMenuAutoUpdateCanText);
                    }
                    else
                    {
                        text = string.Format(ResourceHelper.AutoUpdateCandidatesFormatText, ResourceHelper.HaveNotChosenText, ResourceHelper.RMenuAutoUpdateCanText);
                    }
                    break;
            }
            pnlHint.StatusText = text;
        }

        private void miLanguages_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            if (item.Checked)
            {
                return;
            }

            // The bottom entry of _undoStack is not counted as history. Only more than one undo
            // entry, or any redo entry, triggers the warning.
            bool hasHistory = (_undoStack != null && _undoStack.Count > 1) ||
                              (_redoStack != null && _redoStack.Count != 0);
            if (hasHistory)
            {
                string warning = string.Format(ResourceHelper.LanguageChangingWarningText, Environment.NewLine);
                // The default button is No, and anything other than Yes leaves the language
                // unchanged.
                if (DialogResult.Yes != MessageBox.Show(this, warning, ResourceHelper.LanguageChangingWarningTitle,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
                {
                    return;
                }
            }

            foreach (ToolStripMenuItem menuItem in languageToolStripMenuItem.DropDownItems)
            {
                menuItem.Checked = false;
            }

            if (item == englishToolStripMenuItem)
            {
                Preferences.Language = LanguageName.English;
            }
            else if (item == simplifiedChineseToolStripMenuItem)
            {
                Preferences.Language = LanguageName.SimplifiedChinese;
            }
            else if (item == traditionalChineseToolStripMenuItem)
            {
                Preferences.Language = LanguageName.TraditionalChinese;
            }
            // After the culture changes, every text-bearing part is rebuilt. The status text is
            // emptied because it was written in the old language.
            ResourceHelper.OnLanguageChangeCulture();
            AddToolButtonsTexts();
            InitializeMenuTexts();
            SetToolTips();
            SetTitleText(null);
            pnlHint.OnCultureChangeResetFont();
            pnlHint.StatusText = "";
            this.Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Falls back to 120 when the system reports zero, which keeps the division below from
            // failing.
            int scrollDelta = SystemInformation.MouseWheelScrollDelta;
            if (scrollDelta == 0)
            {
                scrollDelta = 120;
            }
            // Integer division makes one notch of +120 lower the number by 1. A partial delta such
            // as 60 divides to 0 and changes nothing.
            curNumber -= e.Delta / scrollDelta;
            // Wraps within 0 to PuzzleSize inclusive. If PuzzleSize casts to 9, for example, 10
            // wraps to 0 and -1 wraps to 9.
            while (curNumber > (int)Preferences.PuzzleSize)
            {
                curNumber = curNumber - (int)Preferences.PuzzleSize - 1;
            }
            while (curNumber < 0)
            {
                curNumber = curNumber + (int)Preferences.PuzzleSize + 1;
            }
            OnCurrentNumberCheckButton();
            pnlSudoku.Invalidate();
        }
    }
}
