/*
 * Handles the main form's undo/redo history, the hint button, switching between direct and
 * candidates solving modes, and several menu, language and mouse-wheel handlers. Each recorded
 * action builds a CurrentPuzzleState from the panel's puzzle, candidates, hint text, solver
 * message and the shared _stepInfo. It then clears _redoStack, pushes the state onto _undoStack
 * and calls InitializeStepInfo so the next step starts fresh. Undo and redo move states between
 * the two stacks and restore the panel, mode and auto-update flag from the flags stored in the
 * state's StepInfo.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Syrobex.iSuDoKu.Collections;
using Syrobex.iSuDoKu.Controls;
using Syrobex.iSuDoKu.ElementType;
using Syrobex.iSuDoKu.Techniques;
using Syrobex.iSuDoKu.Utilities;

namespace Syrobex.iSuDoKu {
	public partial class FormMain : Form {
		/// <summary>
		/// Restores the panel from a stored snapshot. The snapshot's puzzle and candidate array are
		/// cloned into the panel rather than assigned, so later edits replace the panel's objects
		/// instead of the stored ones. If the snapshot carries a solver message, it is re-analyzed
		/// so its highlighting appears again; hintCandidates is only an out slot that is discarded.
		/// </summary>
		void OnUndoAndRedo(CurrentPuzzleState state) {
			//初始化局部变量
			FastBitArray[] hintCandidates = null;

			pnlSuDoKu.CurrentPuzzle = (PuzzleState)state.State.Clone();
			pnlSuDoKu.PossibleCandidates = (FastBitArray[])state.PossibleCandidates.Clone();
			// Clears the old message and the analyzer's action lists before the stored message is
			// re-applied, so highlights from the state being left do not carry over.
			ClearMessageRelatedParams();
			if (state.Message != null) pnlHint.StatusText = state.Message;

			SetMode(state);

			if (state.SuDoKuMessage != null) {
				MessageActionAnalyzer.DoAnalyze(state.SuDoKuMessage, pnlSuDoKu.CurrentPuzzle, ref hintCandidates);
			}

			pnlSuDoKu.Invalidate();

			// undo和redo后，要重设候选数
			if (state.StepInfo.CandidatesAction == 2 ||
			    state.StepInfo.CandidatesAction == 1 ||
			    state.StepInfo.CandidatesAction == 32) {
				// CandidatesAction codes 1, 2 and 32 switch auto-update on. Every other code
				// switches it off, including 4, 8 and 16 from the direct-mode and clear-all paths.
				Preferences.AutoUpdateCandidates = true;
			} else {
				Preferences.AutoUpdateCandidates = false;
			}

			OnCandidateStatusChanged();
		}

		/// <summary>
		/// Picks the solving mode from the flag bits in the snapshot's StepInfo: CandidatesAction
		/// bit 16 selects direct mode and bit 32 selects candidates mode. UserAction bit 1 selects
		/// direct mode and bit 2 selects candidates mode. The UserAction test runs second, so it
		/// wins when both fields set a bit. A null state does nothing, and the config button is
		/// refreshed only when the mode actually changes.
		/// </summary>
		void SetMode(CurrentPuzzleState state) {
			if (state != null) {
				if ((state.StepInfo.CandidatesAction & 16) != 0) {
					// is direct auto clear action
					if (Preferences.Mode != SolvingMode.DirectMode) {
						Preferences.Mode = SolvingMode.DirectMode;
						OnSolvingModeSetConfigButton();
					}
				} else if ((state.StepInfo.CandidatesAction & 32) != 0) {
					// is candidates auto update action
					if (Preferences.Mode != SolvingMode.CandidatesMode) {
						Preferences.Mode = SolvingMode.CandidatesMode;
						OnSolvingModeSetConfigButton();
					}
				}
				// Only the hint button writes UserAction 1 or 2. The edit codes 4, 8, 16, 32, 64
				// and 128 written in pnlSuDoKu_PuzzleChanged never set these low bits, so edit
				// steps leave the mode alone here.
				if ((state.StepInfo.UserAction & 1) != 0) {
					// is direct input/delete action
					if (Preferences.Mode != SolvingMode.DirectMode) {
						Preferences.Mode = SolvingMode.DirectMode;
						OnSolvingModeSetConfigButton();
					}
				} else if ((state.StepInfo.UserAction & 2) != 0) {
					// is candidates input/delete action
					if (Preferences.Mode != SolvingMode.CandidatesMode) {
						Preferences.Mode = SolvingMode.CandidatesMode;
						OnSolvingModeSetConfigButton();
					}
				}
			}
		}

		/// <summary>
		/// Moves the current top snapshot to the redo stack and restores whatever is now on top.
		/// This needs at least two entries on the undo stack, because Peek must still find the
		/// earlier snapshot after the pop.
		/// </summary>
		void DoUndo() {
			// 执行undo操作
			_redoStack.Push(_undoStack.Pop());
			EnableUndoAndRedoButtons();
			OnUndoAndRedo(_undoStack.Peek());
		}

		void undoButton_Click(Object sender, EventArgs e) {
			HideDialerPad();
			if (CheckRegistration()) {
				DoUndo();
				CheckSolveButtonStatus();
			}
		}

		/// <summary>
		/// Reverses DoUndo: the redo top goes back onto the undo stack, and that same state is
		/// restored directly.
		/// </summary>
		void redoButton_Click(Object sender, EventArgs e) {
			HideDialerPad();
			var state = _redoStack.Pop();
			_undoStack.Push(state);

			EnableUndoAndRedoButtons();
			OnUndoAndRedo(state);
			CheckSolveButtonStatus();
		}

		/// <summary>
		/// Asks the solver for the next step and applies it. The result is then recorded as an
		/// undoable state unless the puzzle is empty or no hint could be found.
		/// </summary>
		void hintButton_Click(Object sender, EventArgs e) {
			FastBitArray[] hintCandidates = null;
			HideDialerPad();
			if (CheckRegistration()) {
				if (_puzzleState == null || pnlSuDoKu.Finished) {
					return;
				}
				// 设置UserAction，使得hint能够获得正确的SuDoKuMessage
				if (Preferences.Mode == SolvingMode.CandidatesMode) {
					// UserAction 2 or 1 is stored with the hint's snapshot, so SetMode can bring
					// back the mode the hint was taken in on undo or redo.
					_stepInfo.UserAction = 2;
				} else if (Preferences.Mode == SolvingMode.DirectMode) {
					_stepInfo.UserAction = 1;
				}
				// get hint, and initialize message

				Solver.GetHint(pnlSuDoKu.CurrentPuzzle, pnlSuDoKu.PossibleCandidates, _solverOptions, _message);
				// 如果undo按纽是可用的，并且在undo里经过hint后有个一样的消息，那么还可以得到另一个hint的消息
				//第一次得到的hint可能是候选数不是最准确的结果
				if (undoButton.Enabled && _undoStack.Peek().SuDoKuMessage != null && _undoStack.Peek().SuDoKuMessage.CompareTo(_message) == 0) {
					// The second request uses the same puzzle, candidates and _message object as
					// the first. _modified is set only on this repeated path.
					Solver.GetHint(pnlSuDoKu.CurrentPuzzle, pnlSuDoKu.PossibleCandidates, _solverOptions, _message);
					_modified = true;
				}

				if (Preferences.Mode == SolvingMode.DirectMode && Preferences.AutoUpdateCandidates) {
					FastBitArray[] possibleCandidates = pnlSuDoKu.PossibleCandidates;
					// In direct mode with auto-update on, the panel's candidate array is
					// recalculated after the hint has been applied.
					Solver.UpdateCurrentPossibleCandidates(pnlSuDoKu.CurrentPuzzle, ref possibleCandidates);
				}

				// Set for the empty-puzzle and no-more-hints outcomes. These skip the hint count
				// and undo recording further down, while invalid, unsolvable and solved outcomes
				// are still recorded.
				bool finishedByMyself = false;
				//translate the message to meaningful information and display it
				if (!_message.IsEmpty) {
					//用solver得到的提示信息
					UpdateHintPanelText(HintType.BeingSolvedByComputer);
				}
				else {
					switch (CheckPuzzleStatusEx(pnlSuDoKu.CurrentPuzzle)) {
						case PuzzleStatusEx.EmptyPuzzle:
							UpdateHintPanelText(HintType.EmptyPuzzle);
							finishedByMyself = true;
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
							finishedByMyself = true;
							break;
					}
				}

				//analyze the message
				MessageActionAnalyzer.DoAnalyze(_message, pnlSuDoKu.CurrentPuzzle, ref hintCandidates);

				//强制重画，用于显示提示对于数独的影响
				pnlSuDoKu.Invalidate();

				//检查数独在hint之后的状态
				if (pnlSuDoKu.CurrentPuzzle.Status == PuzzleStatus.Solved) {
					// A hint that completes the puzzle locks the panel and runs the normal finish
					// handler with false.
					pnlSuDoKu.Lock = true; // 锁定变量
					pnlSuDoKu_onUserFinished(false);
				}

				// _hintCounts grows before the duplicate check below. A hint repeated on an
				// unsolvable puzzle is therefore counted, even though no new undo entry is pushed.
				if(!finishedByMyself) {
					//某些hint并不会使_message中更改，所以需要记录这些hint以供undo
					_hintCounts++;
					var state = new CurrentPuzzleState(pnlSuDoKu.CurrentPuzzle,
					                                   pnlSuDoKu.PossibleCandidates,
					                                   pnlHint.StatusText,
					                                   _message,
					                                   _stepInfo);
					if (pnlSuDoKu.CurrentPuzzle.Status == PuzzleStatus.CannotBeSolved && _undoStack != null) {
						//避免hint在数独无法继续完成的时候一致向undoStack里添加无用操作
						CurrentPuzzleState top = _undoStack.Peek();
						// When the new state equals the current top, nothing is pushed. Step info
						// is still reset and _helped is still set.
						if (top != null && top.CompareTo(state) == 0) {
							InitializeStepInfo();
							_helped = true;
							return;
						}
					}
					_redoStack.Clear();
					_undoStack.Push(state);
					EnableUndoAndRedoButtons();
					InitializeStepInfo();
					_helped = true;
				}
			}//if (CheckRegistration())
		}//hintButton_Click

		/// <summary>
		/// Empties _message in place, keeping the same object, and clears both logic-action lists
		/// the analyzer uses for drawing.
		/// </summary>
		void ClearMessageRelatedParams() {
			if (_message != null) {
				_message.Clear();
			}
			MessageActionAnalyzer.CLogicAction.ClearAll();
			MessageActionAnalyzer.DLogicAction.ClearAll();
		}

		void pnlSuDoKu_PuzzleChanging() {
			ClearMessageRelatedParams();

			// 重画
			pnlSuDoKu.Invalidate();
		}

		/// <summary>
		/// Turns one panel edit into status text and an undoable step. In direct input mode,
		/// InputOne is coded 4, or 8 when the entry was removed on error, and RemoveOne is coded
		/// 16. In pencil mode, adding one candidate is 32, removing one is 64, and any other change
		/// is 128. In direct mode arrayNumbers must contain at least one value, because element 0
		/// is read.
		/// </summary>
		void pnlSuDoKu_PuzzleChanged(Int32[] arrayNumbers, UInt32 pos, CandidateChanges changes, Boolean removedOnError) {
			StringBuilder changeInfo = new StringBuilder();

			if (Preferences.InputMode == InputMode.DirectMode) {
				if (changes == CandidateChanges.InputOne) {
					// 输入一个数
					changeInfo.AppendFormat(ResourceHelper.InputActualNumberFormatText,
					                        MessageHelper.GetCellPos(pos, pnlSuDoKu.CurrentPuzzle), arrayNumbers[0]);
					if (removedOnError) {
						changeInfo.AppendLine();
						changeInfo.Append(ResourceHelper.InputCheckErrorText);
						_stepInfo.UserAction = 8;
					} else {
						_stepInfo.UserAction = 4;
					}
				} else if (changes == CandidateChanges.RemoveOne) {
					// 移走一个数
					changeInfo.AppendFormat(ResourceHelper.RemoveActualNumberFormatText,
					                        MessageHelper.GetCellPos(pos, pnlSuDoKu.CurrentPuzzle), arrayNumbers[0]);
					_stepInfo.UserAction = 16;
				}
				_modified = true;
			}
			else if(Preferences.InputMode == InputMode.PencilMode) {
				switch (arrayNumbers.Length) {
					case 1:
						if (changes == CandidateChanges.InputOne) {
							//给一个格子设置一个候选数
							changeInfo.AppendFormat(ResourceHelper.InputCandidateFormatText,
							                        MessageHelper.GetCellPos(pos, pnlSuDoKu.CurrentPuzzle), arrayNumbers[0]);
							//设置该操作为输入候选数操作
							_stepInfo.UserAction = 32;
						} else if (changes == CandidateChanges.RemoveOne) {
							//给一个格子删除一个候选数
							changeInfo.AppendFormat(ResourceHelper.RemoveCandidateFormatText,
							                        MessageHelper.GetCellPos(pos, pnlSuDoKu.CurrentPuzzle), arrayNumbers[0]);
							//设置该操作为删除候选数操作
							_stepInfo.UserAction = 64;
						} else if (changes == CandidateChanges.Changed) {
							changeInfo.AppendFormat(ResourceHelper.ChangeCandidatesFormatText,
							                        MessageHelper.GetCellPos(pos, pnlSuDoKu.CurrentPuzzle), arrayNumbers[0]);
							_stepInfo.UserAction = 128;
						}
						break;
					default:
						// Several candidates are listed in braces; for example, the values 1, 4
						// and 7 give "{1, 4, 7}". An empty array means the cell's candidates were
						// all cleared.
						if (arrayNumbers.Length != 0) {
							StringBuilder arrayNumbersInfo = new StringBuilder();
							arrayNumbersInfo.Append("{");
							for (Int32 i=0; i<arrayNumbers.Length; i++) {
								arrayNumbersInfo.Append(arrayNumbers[i]);
								if (i != arrayNumbers.Length - 1) {
									arrayNumbersInfo.Append(", ");
								}
							}
							arrayNumbersInfo.Append("}");
							// 给一个格子设置一组候选数
							changeInfo.AppendFormat(ResourceHelper.ChangeCandidatesFormatText,
							                        MessageHelper.GetCellPos(pos, pnlSuDoKu.CurrentPuzzle), arrayNumbersInfo.ToString());
							//设置该操作为更改候选数操作
							_stepInfo.UserAction = 128;
						} else {
							// 清除一个格子中的所有候选数
							changeInfo.AppendFormat(ResourceHelper.RemoveAllCandidatesFormatText,
							                        MessageHelper.GetCellPos(pos, pnlSuDoKu.CurrentPuzzle));
							_stepInfo.UserAction = 128;
						}
						break;
				}
			}
			// Position is narrowed to UInt16. Each number n, counted from 1, sets bit n-1 of
			// Numbers; for example, 5 sets bit 4.
			_stepInfo.Position = (UInt16)pos;
			for (Int32 i=0; i<arrayNumbers.Length; i++) {
				_stepInfo.Numbers.Set(arrayNumbers[i] - 1, true);
			}

			pnlHint.StatusText = changeInfo.ToString();

			_redoStack.Clear();

			// Manual edits are stored with a null message, so undoing back to them redraws no hint
			// highlighting.
			var state = new CurrentPuzzleState(pnlSuDoKu.CurrentPuzzle, pnlSuDoKu.PossibleCandidates, pnlHint.StatusText, null, _stepInfo);
			_undoStack.Push(state);
			EnableUndoAndRedoButtons();
			CheckSolveButtonStatus();
			InitializeStepInfo();
		}

		/// <summary>
		/// Records a snapshot only while auto-update is on, so it can be called after any candidate
		/// update without adding empty steps.
		/// </summary>
		void OnUpdateCandidatesSaveUndoRedoInfo() {
			if (Preferences.AutoUpdateCandidates) { //candidates have been updated.
				_redoStack.Clear();
				var state = new CurrentPuzzleState(pnlSuDoKu.CurrentPuzzle,
				                                   pnlSuDoKu.PossibleCandidates,
				                                   pnlHint.StatusText,
				                                   null,
				                                   _stepInfo);
				_undoStack.Push(state);
				EnableUndoAndRedoButtons();
				InitializeStepInfo();
			}
		}

		/// <summary>
		/// Records the state after a clear-all unconditionally; callers invoke it only when
		/// ClearAllCandidates reports that something was cleared.
		/// </summary>
		void OnClearAllCandidatesSaveUndoRedoInfo() {
			_redoStack.Clear();
			var state = new CurrentPuzzleState(pnlSuDoKu.CurrentPuzzle,
			                                   pnlSuDoKu.PossibleCandidates, pnlHint.StatusText, null, _stepInfo);
			_undoStack.Push(state);
			EnableUndoAndRedoButtons();
			InitializeStepInfo();
		}

		/// <summary>
		/// Scans for the first cell with any candidate set. If one is found, every cell is cleared
		/// and the method returns true. It returns false when all cells are already empty,
		/// including an empty array, so no undo step is recorded.
		/// </summary>
		Boolean ClearAllCandidates() {
			// 检查候选数中是否有某一个为假
			Int32 i = 0;
			for (Int32 count = pnlSuDoKu.PossibleCandidates.Length; i<count; i++) {
				if (pnlSuDoKu.PossibleCandidates[i].CountSet != 0) {
					break;
				}
			}
			if (i< pnlSuDoKu.PossibleCandidates.Length) { //清空所有候选数
				Solver.ClearAllPossibleCandidates(pnlSuDoKu.PossibleCandidates);
				return true;
			} else { //候选数全部为真，不用清空
				return false;
			}
		}

		/// <summary>
		/// Entering candidates mode. CandidatesAction is set to 32 before the update so the
		/// snapshot pushed by OnUpdateCandidatesSaveUndoRedoInfo carries code 32. On undo, that
		/// code restores candidates mode and auto-update.
		/// </summary>
		void OnCandidatesAutoUpdateCandidates(Boolean autoUpdate) {
			pnlHint.StatusText = String.Format(ResourceHelper.MethodCandidatesHintText, Environment.NewLine);
			if (autoUpdate) { //候选数自动更新
				Preferences.AutoUpdateCandidates = true;
				OnCandidateStatusChanged();
				_stepInfo.CandidatesAction = 32;

				if (UpdateAllCandidates()) {
					pnlSuDoKu.Invalidate();
					_helped = true;
					OnUpdateCandidatesSaveUndoRedoInfo();
				}
			}
			//设置action为候选数模式下的操作
			_stepInfo.CandidatesAction = 2;
		}

		/// <summary>
		/// Entering direct mode. Clearing is done only when autoClear is requested, and auto-update
		/// is switched off first. Code 16 is stored with the clear-all snapshot, and code 4 is left
		/// for the later steps.
		/// </summary>
		void OnDirectClearAllCandidates(Boolean autoClear) {
			pnlHint.StatusText = String.Format(ResourceHelper.MethodDirectHintText, Environment.NewLine);
			if (autoClear) {
				if (Preferences.AutoUpdateCandidates) {
					Preferences.AutoUpdateCandidates = false;
					OnCandidateStatusChanged();
				}

				if (ClearAllCandidates()) {
					pnlSuDoKu.Invalidate();
					_helped = true;
					_stepInfo.CandidatesAction = 16;
					OnClearAllCandidatesSaveUndoRedoInfo();
				}
				_stepInfo.CandidatesAction = 4;
			}
		}

		/// <summary>
		/// Refreshes the mode button image and tooltips, and drops any shown hint message, since a
		/// hint applies to the mode it was taken in.
		/// </summary>
		void OnSolvingModeSetConfigButton() {
			SetConfigButtonImage();
			OnConfigChangeSetToolTip();

			ClearMessageRelatedParams();
		}

		void configButton_Click(Object sender, EventArgs e) {
			// Flips the mode by computing 1 minus its value, so it only alternates between two
			// modes whose underlying values are 0 and 1.
			Preferences.Mode = (SolvingMode)(1 - (Int32)Preferences.Mode);
			OnSolvingModeSetConfigButton();

			//按设置项设置候选数情况
			if (Preferences.Mode == SolvingMode.CandidatesMode) {
				OnCandidatesAutoUpdateCandidates(Preferences.CandidatesMethodShow);
			} else if (Preferences.Mode == SolvingMode.DirectMode) {
				OnDirectClearAllCandidates(Preferences.DirectMethodClear);
			}

			HideDialerPad();
		}

		/// <summary>
		/// The overlay image shows the current mode; the button is invalidated so it repaints at
		/// once.
		/// </summary>
		void SetConfigButtonImage() {
			Bitmap overlayImage;
			if (Preferences.Mode == SolvingMode.DirectMode) {
				overlayImage = ResourceHelper.ButtonDirectImage;
			} else {
				overlayImage = ResourceHelper.ButtonCandidatesImage;
			}
			configButton.OverlayImage = overlayImage;
			configButton.Invalidate();
		}

		void SetToolButtonsBrightness() {
			foreach (TextStatefulButton button in _toolButtons) {
				button.Brightness = 90;
			}
		}

		/// <summary>
		/// When tooltips are turned off, every tooltip is removed rather than left with stale text.
		/// </summary>
		void SetToolTips() {
			if (Preferences.ShowTooltips) {
				// 几个常用控件事先设定tooltips
				toolTip1.SetToolTip(btnPen, ResourceHelper.TTPenText);
				toolTip1.SetToolTip(btnPencil, ResourceHelper.TTPencilText);
				toolTip1.SetToolTip(btn0, ResourceHelper.TTEraseText);
				toolTip1.SetToolTip(undoButton, ResourceHelper.TTUndoText);
				toolTip1.SetToolTip(redoButton, ResourceHelper.TTRedoText);
				toolTip1.SetToolTip(candidateButton, ResourceHelper.TTUpdateCandidateText);
				toolTip1.SetToolTip(solveButton, ResourceHelper.TTSolveText);
				OnConfigChangeSetToolTip(); // 设置hintButton和configButton的tooltips
			} else {
				toolTip1.RemoveAll();
			}
		}

		/// <summary>
		/// Toggles the auto-update preference, refreshes dependent UI, then lets
		/// DoAutoUpdateCandidates act on the new value.
		/// </summary>
		void autoUpdateCandidatesToolStripMenuItem_Click(Object sender, EventArgs e) {
			Preferences.AutoUpdateCandidates = !Preferences.AutoUpdateCandidates;
			OnCandidateStatusChanged();
			DoAutoUpdateCandidates();
		}

		void puzzleInfoToolStripMenuItem_Click(Object sender, EventArgs e) {
			if (_puzzleState != null) {
				// Shows the original puzzle, the current grid, a status message and whether help
				// was used in a modal dialog, which is disposed after it closes.
				PuzzleInfo p = new PuzzleInfo(_puzzleState, pnlSuDoKu.CurrentPuzzle, PrepareMessageOnStatusEx(CheckPuzzleStatusEx(_puzzleState)), _helped);
				if (p != null) {
					p.ShowDialog();
					p.Dispose();
				}
			}
		} // public void puzzleInfoToolStripMenuItem_Click(Object sender, EventArgs e) 的实现结束

		/// <summary>
		/// Tooltips for the hint and config buttons depend on the mode; nothing is changed while
		/// tooltips are turned off.
		/// </summary>
		void OnConfigChangeSetToolTip() {
			if (Preferences.ShowTooltips) {
				String cHtText;
				if (Preferences.Mode == SolvingMode.DirectMode) {
					cHtText = ResourceHelper.TTHintText1;
				} else {
					cHtText = ResourceHelper.TTHintText2;
				}
				toolTip1.SetToolTip(hintButton, cHtText);

				String cBtText;
				if (Preferences.Mode == SolvingMode.DirectMode) {
					cBtText = ResourceHelper.TTHintMode1Text;
				} else {
					cBtText = ResourceHelper.TTHintMode2Text;
				}
				toolTip1.SetToolTip(configButton, cBtText);
			}
		}

		//更新Hint栏中的文字
		void UpdateHintPanelText(HintType ht) {
			String htMsg = "";
			switch (ht) {
				case HintType.NewPuzzle:
					htMsg = PrepareMessageOnStatusEx(CheckPuzzleStatusEx(_puzzleState));
					break;

				case HintType.FinishedByUserAndPass:
					// pz is the number of cells left empty in the loaded puzzle. For example, with
					// 81 cells and 30 filled, pz = 51: fewer than 17 hints gives the plain solved
					// text, fewer than 34 the few-hints text, and otherwise the many-hints text.
					Int32 pz = _puzzleState.CellNumber - _puzzleState.FilledCells;
					if ((Int32)_hintCounts < (pz / 3)) {
						htMsg = ResourceHelper.GetPuzzleSolvedText();
					} else if ((Int32)_hintCounts < (pz << 1)/3) {
						htMsg = ResourceHelper.GetPuzzleSolvedByUserWithFewHintsText();
					} else {
						htMsg = ResourceHelper.GetPuzzleSolvedByUserWithManyHintsText() + " *_*";
					}
					break;

				case HintType.FinishedByUserAndFail:
					htMsg = ResourceHelper.GetPuzzleNotCorrectlySolvedText();
					break;

				case HintType.FinishedByComputerAndPass:
					Int32 count = _puzzleState.CellNumber - _puzzleState.FilledCells;
					// With 51 empty cells, fewer than 34 hints still counts as solved with few
					// hints; otherwise the computer is credited.
					if ((Int32)_hintCounts < ((count << 1)/3)) {
						htMsg = ResourceHelper.GetPuzzleSolvedByUserWithFewHintsText();
					} else {
						htMsg = ResourceHelper.GetPuzzleSolvedByHintText() + " ^_^";
					}
					break;

				case HintType.FinishedByComputerAndFail:
					htMsg = ResourceHelper.GetPuzzleCannotBeSolvedText();
					break;

				case HintType.NoMoreHintsPossible: // solver find no hint
					//check if possible candidates are updated
					if (Preferences.Mode == SolvingMode.CandidatesMode) {
						if (BeginnerTechnique.JudgeIfPossibleCandidatesAreUpdated(pnlSuDoKu.CurrentPuzzle, pnlSuDoKu.PossibleCandidates)) {
							String hintMsg = pnlHint.StatusText;
							htMsg = ResourceHelper.GetPuzzleHaveToBeSolvedByBruteForceText() + " @_@";
							// When the panel already starts with the same first five characters as
							// the brute-force text, the method returns early and leaves the text
							// unchanged.
							if ((hintMsg.Length >= 5) && (hintMsg.Substring(0, 5) == htMsg.Substring(0, 5))) {
								return;
							}
						} else {
							htMsg = ResourceHelper.AskUserToUpdateCandidateText;
						}
					} else if (Preferences.Mode == SolvingMode.DirectMode) {
						htMsg = ResourceHelper.TryCandidatesModeText;
					}
					break;

				case HintType.BeingSolvedByComputer:
					htMsg = MessageHelper.InterpretMessage(_message, pnlSuDoKu.CurrentPuzzle);
					break;

				case HintType.EmptyPuzzle:
					htMsg = ResourceHelper.EmptyPuzzleText;
					break;

				case HintType.SolvedByBruteForce:
					htMsg = ResourceHelper.GetPuzzleSolvedByHintText() + " ^_^";
					break;

				case HintType.UpdateCandidates:
					if (Preferences.AutoUpdateCandidates)
						htMsg = String.Format(ResourceHelper.AutoUpdateCandidatesFormatText,
						                      ResourceHelper.HaveChosenText, ResourceHelper.RMenuAutoUpdateCanText);
					else
						htMsg = String.Format(ResourceHelper.AutoUpdateCandidatesFormatText,
						                      ResourceHelper.HaveNotChosenText, ResourceHelper.RMenuAutoUpdateCanText);
					break;
			}
			// A HintType with no case leaves htMsg empty, which clears the hint panel.
			pnlHint.StatusText = htMsg;

		} // void UpdateHintPanelText(HintType ht)

		/// <summary>
		/// Acts only when an unchecked language is clicked. If the undo stack holds more than one
		/// entry or the redo stack holds any, the user is warned; the dialog defaults to No, and
		/// any answer other than Yes cancels the switch.
		/// </summary>
		void languagesToolStripMenuItem_Click(Object sender, EventArgs e) {
			ToolStripMenuItem clickedLanguage = (ToolStripMenuItem)sender;
			if (clickedLanguage.Checked == false) {
				//warning when undo/redo stack is not empty
				if ((_undoStack != null && _undoStack.Count > 1) ||
				    (_redoStack != null && _redoStack.Count > 0)) {
					String warning = String.Format(ResourceHelper.LanguageChangingWarningText, Environment.NewLine);
					if (DialogResult.Yes != MessageBox.Show(this, warning, ResourceHelper.LanguageChangingWarningTitle,
					                                        MessageBoxButtons.YesNo,
					                                        MessageBoxIcon.Exclamation,
					                                        MessageBoxDefaultButton.Button2)) {
						return;
					}
				}
				foreach (ToolStripMenuItem language in languageToolStripMenuItem.DropDownItems) {
					language.Checked = false;
				}
				if (clickedLanguage == englishToolStripMenuItem) {
					Preferences.Language = LanguageName.English;
				} else if (clickedLanguage == simplifiedChineseToolStripMenuItem) {
					Preferences.Language = LanguageName.SimplifiedChinese;
				} else if (clickedLanguage == traditionalChineseToolStripMenuItem) {
					Preferences.Language = LanguageName.TraditionalChinese;
				}

				// The culture is switched before the button, menu, tooltip and hint texts are
				// rebuilt, so they load in the new language.
				ResourceHelper.OnLanguageChangeCulture();

				AddToolButtonsTexts();
				InitializeMenuTexts();
				SetToolTips();
				pnlHint.OnCultureChangeResetFont();
				pnlHint.StatusText = "";
				Invalidate();
			}
		}

		/// <summary>
		/// Cycles the current number through 0 to PuzzleSize by whole wheel notches. If the system
		/// delta reads 0, 120 is used so the division cannot fail. Deltas smaller than one notch
		/// give 0 and change nothing.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e) {
			Int32 linesToScroll = SystemInformation.MouseWheelScrollDelta;
			if (linesToScroll == 0) {
				linesToScroll = 120;
			}
			Int32 notchesToScroll = e.Delta/linesToScroll;
			curNumber -= notchesToScroll;
			// Wraps with period PuzzleSize + 1. For example, with size 9, scrolling up from 0
			// gives -1, which wraps to 9, and going down from 9 gives 10, which wraps to 0.
			if (curNumber > (Int32)Preferences.PuzzleSize) {
				do {
					curNumber -= (Int32)Preferences.PuzzleSize + 1;
				}
				while (curNumber > (Int32)Preferences.PuzzleSize);
			}
			if (curNumber < 0) {
				do {
					curNumber += (Int32)Preferences.PuzzleSize + 1;
				}
				while (curNumber < 0);
			}

			OnCurrentNumberCheckButton();
			pnlSuDoKu.Invalidate();
		}

		/// <summary>
		/// Syncs the Tools menu checks with Preferences. Keyboard input can be enabled only when
		/// the right button is not used for pencil marks and the dialer pad is off. The dialer
		/// pad's sub-items are enabled only while the dialer pad is in use.
		/// </summary>
		void SetMenuToolItemChecked() {
			autoupdateCandidatesToolStripMenuItem1.Checked = Preferences.AutoUpdateCandidates;
			useRButtonToInputCandidatesToolStripMenuItem.Checked = Preferences.RightButtonForPencil;
			allowKeyboardInputToolStripMenuItem.Checked = Preferences.AllowKeyboardInput;
			doNotUseDialerPadToolStripMenuItem.Checked = Preferences.DialerType == DialerType.None;
			useDialerPadToolStripMenuItem.Enabled = !doNotUseDialerPadToolStripMenuItem.Checked;
			useDialerPadToolStripMenuItem.Checked = (Preferences.DialerType != DialerType.None);

			allowKeyboardInputToolStripMenuItem.Enabled = (!Preferences.RightButtonForPencil
			                                               && doNotUseDialerPadToolStripMenuItem.Checked);
			for (Int32 i = 0; i < useDialerPadToolStripMenuItem.DropDownItems.Count; i++) {
				useDialerPadToolStripMenuItem.DropDownItems[i].Enabled = useDialerPadToolStripMenuItem.Checked;
			}

			//dialer pad动画方式
			noAnimationToolStripMenuItem.Checked = !Preferences.UseDialerAnimation;
			fadeEffectToolStripMenuItem.Checked = (Preferences.DialerAnimationType == DialerAnimationType.FadeInFadeOut);
			spinToolStripMenuItem.Checked = (Preferences.DialerAnimationType == DialerAnimationType.Spiral);
			radiateToolStripMenuItem.Checked = (Preferences.DialerAnimationType == DialerAnimationType.Spoke);

			//多值输入
			allowMultiNumberInputToolStripMenuItem.Checked = Preferences.AllowMultiInputDialer;

			//values and candidates filter status
			highlightAllValuesToolStripMenuItem.Checked = Preferences.ValueFilter;
			highlightAllCandidatesToolStripMenuItem.Checked = Preferences.CandidatesFilter;
		}

		void toolsStripMenuItem_DropDownOpening(Object sender, EventArgs e) {
			SetMenuToolItemChecked();
			// The candidate-related items are disabled when no puzzle is loaded or the puzzle is
			// finished.
			Boolean autoUpdateStatus = (_puzzleState != null && !pnlSuDoKu.Finished);
			autoupdateCandidatesToolStripMenuItem1.Enabled = autoUpdateStatus;
			clearAllCandidatesToolStripMenuItem.Enabled = autoUpdateStatus;
			highlightAllCandidatesToolStripMenuItem.Enabled = autoUpdateStatus;
			CheckPasteEnable();

			HideDialerPad();
		}

		/// <summary>
		/// Syncs the right-click menu checks with the auto-update and filter preferences.
		/// </summary>
		void SetRMenuItemChecked() {
			autoUpdateCandidatesToolStripMenuItem.Checked = Preferences.AutoUpdateCandidates;
			filterOnValueToolStripMenuItem.Checked = Preferences.ValueFilter;
			filterOnCandidatesToolStripMenuItem.Checked = Preferences.CandidatesFilter;
		}

		/// <summary>
		/// The clear-all menu action turns auto-update off before clearing, so candidates are not
		/// refilled straight away. It stores code 8 with the snapshot only when something was
		/// cleared, then sets code 4 for the steps that follow.
		/// </summary>
		void OnClearAllClearAllCandidates() {
			Preferences.AutoUpdateCandidates = false;
			OnCandidateStatusChanged();

			if (ClearAllCandidates()) {
				pnlSuDoKu.Invalidate();
				_stepInfo.CandidatesAction = 8;
				//更行提示栏的信息
				pnlHint.StatusText = ResourceHelper.ClearCandidatesHintText;
				OnClearAllCandidatesSaveUndoRedoInfo();
			}
			_stepInfo.CandidatesAction = 4;
		}
	}
}
