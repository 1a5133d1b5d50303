/*
 * Lays out the board, assistant and hint panels, turns key presses into the current number, loads
 * puzzles and replays their recorded steps, and drives the clock. Opening a file reads all its
 * bytes. Saved games go through ReadFullPuzzle, which parses a fixed header, hands the cell bytes
 * to ReadPuzzleFromArray, ReadPuzzleFromString and GetPuzzleFormatAndSize, then calls
 * ReadUndoAndRedoInfo to redo each stored step and undo back to the saved position. Text files use
 * only the puzzle readers. The form fields _timerCount, _activated, _stepInfo, curNumber and the
 * hint counters are shared between loading, resizing and the timer ticks, so a load must reset
 * them before the timer shows the title again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Syrobex.iSuDoKu.Collections;
using Syrobex.iSuDoKu.Controls;
using Syrobex.iSuDoKu.ElementType;
using Syrobex.iSuDoKu.Utilities;


namespace Syrobex.iSuDoKu
{
	/// <summary>
	/// Main ui form for supporting other forms.
	/// </summary>
	public partial class FormMain : Form
	{
		#region Resize

		/// <summary>
		/// Resize.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FormMain_Resize(object sender, EventArgs e)
		{
			// Client Rectangle in which we can draw.
			Rectangle clientRect = this.ClientRectangle;

			// Rectangle takes the offset into account.
			int offsetYBy = menuStrip1.Height + toolStrip1.Height;
			// Moves the top of the drawing area below both the menu strip and the tool strip, so
			// no panel is placed under a bar.
			clientRect.Y += offsetYBy;

			// Height takes the offset into account.
			int height = clientRect.Height - menuStrip1.Height;
			// Takes both strip heights off the client height. For example, a 600-pixel client with
			// a 24-pixel menu and a 25-pixel tool strip gives Y = 49 and Height = 551.
			clientRect.Height = height - this.toolStrip1.Height;

			// Both sizes are the form's MinimumSize, so the scale below measures how far the
			// window has grown past its minimum.
			Size minimumSize = MinimumSize;
			Size initialSize = MinimumSize;
			double height2 = Height;
			double width = Width;

			// Uses the smaller of the width and height ratios, so the side and hint panels grow
			// only as much as the tighter dimension allows. For example, MinimumSize 800x600 and a
			// 1200x700 window give ratios 1.5 and 1.1667, so 1.1667 is used.
			float minScale = Math.Min((float)(width / (float)initialSize.Width), (float)(height2 / (float)minimumSize.Height));

				// Set the Assistant panel anchored to right side of the client rectangle.
				Rectangle pnlAssistRect = pnlAssist.InitialBounds;
				// InitialBounds holds each panel's unscaled design size. The check runs on every
				// resize, but a panel is configured only while its bounds are still empty.
				if (pnlAssistRect.IsEmpty)
				{
					// InitialBounds will be set by ConfigureByContainedControls.
					this.pnlAssist.ConfigureByContainedControls();
				}
				Rectangle pnlAssistRect2 = pnlHint.InitialBounds;
				if (pnlAssistRect2.IsEmpty)
				{
					// InitialBounds will be set by ConfigureByContainedControls.
					this.pnlHint.ConfigureByContainedControls();
				}
				// Calculate the width.
				Rectangle pnlAssistBounds = pnlAssist.InitialBounds;
				// The assistant panel's width is scaled and truncated. For example, an initial
				// width of 200 at scale 1.1667 becomes 233.
				int wAssist = (int)(pnlAssistBounds.Width * minScale);

				Rectangle hintRect = pnlHint.InitialBounds;
				// The hint panel's height scales by the same factor, so the panels keep their
				// proportions to each other.
				int hHint = (int)(hintRect.Height * minScale);

				// The assistant panel sits flush with the right edge and fills the whole height
				// between the strips and the bottom of the client area.
				Rectangle assistRect = new Rectangle(clientRect.Right - wAssist, clientRect.Y, wAssist, clientRect.Height);
				pnlAssist.Bounds = assistRect;

				// Rectangle pnlSuDoKu = clientRect - pnlAssist - pnlHint.InitialBounds.Height*minScale
				Rectangle rcSuDoKu = new Rectangle(clientRect.X, clientRect.Y, clientRect.Width - pnlAssist.Bounds.Width, clientRect.Height - hHint);
				// The board takes what is left: the width without the assistant panel and the
				// height without the scaled hint strip.
				pnlSuDoKu.Bounds = rcSuDoKu;

				// Calculate the height.
				Rectangle pnlSuDokuhRect = pnlSuDoKu.Bounds;
				Rectangle pnlSuDokuhRect2 = pnlSuDoKu.Bounds;
				// The hint panel starts at the board's bottom edge and matches the board's width.
				// Because the board height is the client height minus hHint, the hint panel ends
				// exactly at the client bottom.
				Rectangle pnlSuDokuRect = new Rectangle(clientRect.X, pnlSuDokuhRect2.Bottom, pnlSuDokuhRect.Width, hHint);

				// Hint panel below the sudoku panel.
				pnlHint.Bounds = pnlSuDokuRect;

			// Save size for later use.
			if (WindowState == FormWindowState.Normal)
			{
				// Save the window size.
				Preferences.WindowSize = this.Size;
			}

			// Only a normal window's size is saved as the window size, so a maximized size is
			// never stored as the restore size. The state is saved whenever the window is not
			// minimized.
			if (WindowState != FormWindowState.Minimized)
			{
				// Save the window state.
				Preferences.WindowState = this.WindowState;

				// _activated gates timerPuzzle_Tick, so the clock stops counting while the window
				// is minimized and resumes on restore.
				_activated = true;
			}
			else
				_activated = false;
		}

		private void pnlAssist_Layout(object sender, LayoutEventArgs e)
		{
		}

		#endregion

		#region Set current number status.

		/// <summary>
		/// Set current number status.
		/// </summary>
		private void OnCurrentNumberCheckButton()
		{
			// Button names follow "btn" plus the number. For example, curNumber 5 matches "btn5".
			// The erase value 0 matches "btn0", so no button stays checked unless one has that
			// name.
			string btnName = string.Format("btn{0}", curNumber);
			foreach (TextStatefulButton b in this._numberButtons)
			{
				// Every pass sets each button, so only the button whose name matches ends checked
				// and all others are cleared.
				if (b.Name != btnName)
				{
					b.Checked = false;
				}
				else
				{
					b.Checked = true;
				}
			}
		}
		#endregion

		#region Keyboard input
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// In design mode, right-button pencil mode, a dialer state other than normal, or with
			// keyboard input turned off, every key is swallowed and the board never sees it.
			if (Preferences.CreateMode == CreateMode.DesignMode)
			{
				// no inputs.
				e.Handled = true;
			}
			else if (Preferences.RightButtonForPencil)
			{
				// no kepboard inputs.
				e.Handled = true;
			}
			else if (Preferences.DialerType != DialerType.NormalState)
			{
				// no kepboard inputs.
				e.Handled = true;
			}
			else if (!Preferences.AllowKeyboardInput)
			{
				e.Handled = true;
			}
			else
			{
				#region normal state

				// Only unmodified keys are interpreted. Keys with Alt, Control or Shift are
				// swallowed by the else branch.
				if (!e.Alt && !e.Control && !e.Shift)
				{
					// Space, Backspace, Delete and numpad minus all erase, which is sent to the
					// board as number 0.
					bool erase = (e.KeyCode == Keys.Space || e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete || e.KeyCode == Keys.Subtract);
					if (erase)
					{
						this.curNumber = 0;
					}
					else
					{
						// Match PuzzleSize and key up number.
						switch (Preferences.PuzzleSize)
						{
							case 4:
							case 6:
							case 9:
								// Top-row digit keys D0 to D9 are consecutive, so the value is the
								// offset from D0. Only 1 up to the puzzle size is accepted. For
								// example, in a 6-size puzzle D7 is rejected because the upper
								// bound is D6.
								if (e.KeyCode >= Keys.D1 && (int)e.KeyCode <= (int)Keys.D0 + (int)Preferences.PuzzleSize)
								{
									this.curNumber = (int)e.KeyCode - (int)Keys.D0;
								}
								else if (e.KeyCode >= Keys.NumPad1 && (int)e.KeyCode <= (int)Keys.NumPad0 + (int)Preferences.PuzzleSize)
								{
									this.curNumber = (int)e.KeyCode - (int)Keys.NumPad0;
								}
								else
								{
									// Any other key is swallowed and the handler returns early, so
									// neither curNumber nor the board changes.
									e.Handled = true;

									return;
								}
								break;
							case 12:
								// In 12-size puzzles the top row supplies 1 to 9 only, and letters
								// supply the two-digit values.
								if (e.KeyCode >= Keys.D1 && e.KeyCode <= Keys.D9)
								{
									this.curNumber = (int)e.KeyCode - (int)Keys.D0;
								}
								else if (e.KeyCode >= Keys.NumPad1 && (int)e.KeyCode <= (int)Keys.NumPad0 + (int)Preferences.PuzzleSize)
								{
									this.curNumber = (int)e.KeyCode - (int)Keys.NumPad0;
								}
								else if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.C)
								{
									// Letters count up from 10. For example, A gives 10 and C
									// gives 12.
									this.curNumber = (int)e.KeyCode - (int)Keys.A + 10;
								}
								else
								{
									e.Handled = true;

									return;
								}
								break;
							case 16:
								if (e.KeyCode >= Keys.D1 && e.KeyCode <= Keys.D9)
								{
									this.curNumber = (int)e.KeyCode - (int)Keys.D0;
								}
								else if (e.KeyCode >= Keys.NumPad1 && (int)e.KeyCode <= (int)Keys.NumPad0 + (int)Preferences.PuzzleSize)
								{
									this.curNumber = (int)e.KeyCode - (int)Keys.NumPad0;
								}
								else if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.F)
								{
									// In 16-size puzzles the letters A to F map to 10 to 15.
									this.curNumber = (int)e.KeyCode - (int)Keys.A + 10;
								}
								else
								{
									e.Handled = true;

									return;
								}
								break;
							default:
								// For any other puzzle size, every key is rejected.
								e.Handled = true;

								return;
						} // end of switch (Preferences.PuzzleSize)
					}

					// check current button.
					this.OnCurrentNumberCheckButton();

					// The button highlight is updated first. Then the number is handed to the
					// board panel, and ProcessKeyDown applies it to the selected cell.
					this.pnlSuDoKu.CurrentNumber = this.curNumber;
					this.pnlSuDoKu.ProcessKeyDown();
					e.Handled = true;
				}
				else
				{
					e.Handled = true;
				}
				#endregion
			}
		}

		/// <summary>
		/// Key pressed event handler.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// While the board is not locked, character events are marked handled, so typed
			// characters go no further than the key-down path.
			if (!pnlSuDoKu.Lock)
			{
				e.Handled = true;
			}
		}
		#endregion

		#region Puzzle IO
		/// <summary>
		/// Read puzzle from buffer.
		/// </summary>
		/// <param name="state"></param>
		/// <param name="str"></param>
		/// <param name="startIndex"></param>
		/// <param name="puzzleSize"></param>
		/// <returns></returns>
		private FastBitArray[] ReadPuzzleFromArray(ref PuzzleState state, byte[] str, ref int startIndex, int puzzleSize)
		{
			// Read string in str.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// Line loop.
			// Size of PuzzleSize x PuzzleSize.
			for (int i = startIndex; i < (puzzleSize <= 0 ? str.Length : (puzzleSize  * puzzleSize + startIndex)); i++)
			{
				// Append every new character in current line.
				sb.Append((char)str[i]);
			}

			// Trim the string first.
			string s = sb.ToString().Trim(new char[] { '\r', '\n' });

			// Make it as a string instead of the byte.
			return this.ReadPuzzleFromString(ref state, s, ref startIndex, puzzleSize);
		}

		/// <summary>
		/// Outputs PuzzleFormat and the actual PuzzleSize.
		/// </summary>
		/// <param name="string"></param>
		/// <param name="format"></param>
		/// <param name="puzzleSize"></param>
		private void GetPuzzleFormatAndSize(string @string, ref PuzzleFormat format, ref int puzzleSize)
		{
			#region V. 1.0
			// verify puzzle format
			if (@string.IndexOf(Environment.NewLine) == -1)
			{
				// one line
				format = PuzzleFormat.OneLineCellNumber;
			}
			else if (@string.IndexOf('|') == -1)
			{
				// no border
				format = PuzzleFormat.PuzzleSizexPuzzleSize;
			}
			else  // border
			{
				// { "1", "9", "3" }, where numbers should not be connected
				format = PuzzleFormat.WithoutCandidates;

				// parse format
				bool hasCandidate = false;
				// Bordered text is told apart by looking for two digits in a row. For example,
				// "|19 3|" is a candidate list, while "|1 9 3|" stays without candidates. Any
				// non-digit breaks the run.
				for (int i = 0; i < @string.Length; i++)
				{
					if (@string[i] <= '9' && @string[i] >= '1')
					{
						if (hasCandidate)
						{
							// if 2 numbers are connected, it is with-candidates
							format = PuzzleFormat.WithCandidates;
							// The first adjacent pair settles the format, so the scan stops there.
							break;
						}

						hasCandidate = true;
					}
					else
					{
						hasCandidate = false;
					}
				}
			}

			// verify the size of the puzzle
			// size of puzzle
			switch (format)
			{
				case PuzzleFormat.OneLineCellNumber:
					if (puzzleSize <= 0)
					{
						// For one-line text the side is the truncated square root of the length.
						// For example, 81 characters give 9 and 80 give 8, which the caller's size
						// check then rejects.
						puzzleSize = (int)Math.Sqrt(@string.Length);
					}

					break;
				case PuzzleFormat.PuzzleSizexPuzzleSize:
					if (puzzleSize <= 0)
					{
						// For grid text the side is the number of characters before the first line
						// break. For example, "530070000" followed by a line break gives 9. A
						// result of 0 throws.
						puzzleSize = @string.IndexOf(Environment.NewLine);

						if (puzzleSize <= 0)
						{
							// puzzle size read is not match
							throw new ArgumentOutOfRangeException("Puzzle size not match");
						}
					}

					break;
				case PuzzleFormat.WithoutCandidates:
				case PuzzleFormat.WithCandidates:
					#region Developer's Note: Calculate the puzzle width and height from borders

					// For bordered text the width is the count of '|' after the first one on the
					// first bordered row, and the height is the count of line breaks from that row
					// up to the first "|--" divider. Their product is the side length.
					int widthCounts = 0;
					int heightCounts = 0;
					// Without a "--*" marker both counts stay 0, so the size becomes 0 and
					// ReadPuzzleFromString throws.
					if (@string.IndexOf("--*") != -1)
					{
						// start from head
						int pos = @string.IndexOf("|");
						if (pos != -1)
						{
							int lineEnd = @string.IndexOf(Environment.NewLine, pos);

							if (lineEnd != -1)
							{
								pos++;

								if (pos != lineEnd)
								{
									// get char count
									for (; pos < @string.Length; pos++)
									{
										if (@string[pos] == '|')  // match |
										{
											// For example, the row "|. . .|. . .|. . .|" has three
											// more '|' after the first one, so widthCounts is 3.
											widthCounts++;
										}

										// Counting stops at the end of the first row, so later
										// rows never add to the width.
										if (pos == lineEnd)
										break;
									}
								}

								int end = @string.IndexOf("|--");
								if (end != -1 && pos < @string.Length)
								{
									do
									{
										// The first search starts at the first row's line end and
										// counts it. Each further line end before the divider adds
										// one, so three rows above the divider give heightCounts
										// 3.
										pos = @string.IndexOf(Environment.NewLine, pos);

										if (pos != -1)
										{
											// A line end found after the "|--" divider ends the
											// count.
											if (pos > end)
												break;

											heightCounts++;
											pos++;
										}

									} while (pos < @string.Length);
								}
							}
						}
					}

					// For example, 3 box columns times 3 rows per box gives a side length of 9.
					puzzleSize = heightCounts * widthCounts;

					#endregion

					break;
			}

			#endregion
		}

		/// <summary>
		/// Read puzzle from a known string or string array.
		/// </summary>
		/// <param name="state"></param>
		/// <param name="string"></param>
		/// <param name="startIndex"></param>
		/// <param name="puzzleSize"></param>
		/// <returns></returns>
		private FastBitArray[] ReadPuzzleFromString(ref PuzzleState state, string @string, ref int startIndex, int puzzleSize)
		{
			// get puzzle format
			PuzzleFormat puzzleFormat = default(PuzzleFormat);
			#region Developer's Note: Get some params

			// A positive size from the caller is kept for one-line and grid text. For bordered
			// text, the size is always recomputed from the border.
			this.GetPuzzleFormatAndSize(@string, ref puzzleFormat, ref puzzleSize);

			// rebuild state
			if (state != null)
			{
				((IDisposable)state).Dispose();
			}

			// Only 9x9 puzzles are accepted. Any other detected or given size throws, and the
			// caller shows its error.
			if (puzzleSize != 9)
			{
				// wrong size
				throw new ArgumentOutOfRangeException("Puzzle size not match");
			}

			state = new PuzzleState(9);

			FastBitArray[] possibleCandidates = null;

			// A candidate array is made only for the with-candidates format, so every other format
			// returns null.
			if (puzzleFormat == PuzzleFormat.WithCandidates)
			{
				// need possibility for each cell
				possibleCandidates = (FastBitArray[])PuzzleState.initialPossibleCandidates.Clone();

			}
			#endregion

			#region Developer's Note: Evaluate the params

			int index; // string index
			switch (puzzleFormat)
			{
				case PuzzleFormat.OneLineCellNumber:

					#region Developer's Note: Paste solution string
					{
						// The string index j and the cell index pos advance together. Digits 1 to
						// 9 fill a cell, and '.', '0' or '*' leave it empty. For example, "53..7"
						// sets cells 5, 3, 0, 0, 7. Any other character throws.
						int pos = 0;

						for (int j = 0; j < state.CellNumber; )
						{
							// Read get char.
							if (@string[j] <= '9' && @string[j] >= '1')
							{
								char ch = @string[j];
								SuDoKuByte sd = (SuDoKuByte)byte.Parse(ch.ToString());

								state[pos++] = sd;

								j++;
							}
							else if (@string[j] == '.' || @string[j] == '0' || @string[j] == '*')
							{
								// Fill a dot or a asterisk or a zero if not number.
								SuDoKuByte sd = new SuDoKuByte(0);

								state[pos++] = sd;

								j++;
							}
							else
							{
								throw new ArgumentOutOfRangeException("Puzzle contains invalid characters.");
							}
						}

						// Moves the caller's index past the cell data, so a saved file's step
						// records are read right after it.
						startIndex += (int)state.CellNumber;
					}
					#endregion

					break;
				case PuzzleFormat.PuzzleSizexPuzzleSize:

					#region Developer's Note: paste solution contents
					{
						// post counts cells and j counts characters. After each full row, two
						// characters are skipped as a line break before the next cell is read.
						int post = 0;

						// line loop
						for (int j = 0; post < state.CellNumber; )
						{
							// cell loop
							if (post % state.PuzzleSize == 0 && post != 0)
							{ // read to the end of the current line
								// A '\r' at j or a '\n' right after it counts as the break.
								// Anything else at a row boundary throws.
								if (@string[j] == '\r' || @string[j + 1] == '\n')
								{
									// new line
									j += 2;
								}
								else
								{
									// If not then, error occurs
									throw new ArgumentOutOfRangeException("Puzzle contains invalid characters.");
								}
							}

							// readin a number
							// Read get char.
							if (@string[j] <= '9' && @string[j] >= '1')
							{
								char ch = @string[j];
								SuDoKuByte sd = (SuDoKuByte)byte.Parse(ch.ToString());

								state[post++] = sd;

								j++;
							}
							else if (@string[j] == '.' || @string[j] == '0' || @string[j] == '*')
							{
								// Fill a dot or a asterisk or a zero if not number.
								SuDoKuByte sd = new SuDoKuByte(0);

								state[post++] = sd;

								j++;
							}
							else
							{
								throw new ArgumentOutOfRangeException("Puzzle contains invalid characters.");
							}
						}
					}

					// The caller's index moves forward by the cell count, as in the one-line case.
					startIndex += (int)state.CellNumber;
					#endregion

					break;
				case PuzzleFormat.WithCandidates:
					{
						// number is the current cell. A run of digits becomes candidates, while a
						// single digit becomes the cell's value. A non-digit moves to the next
						// cell only after the current cell has seen a digit.
						bool hasNumber4Cell = false;
						bool hasCandidate =false;
						int number = 0;
						for (int j = 0; number < state.CellNumber; j++)
						{
							// 逐个字符逐个字符读
							if (@string[j] <= '9' && @string[j] >= '1')
							{
								// number or candidate
								hasNumber4Cell = true;

								// The bit index is the character minus '1'. For example, the run
								// "19" sets bit 0 for the '1' and then bit 8 for the '9' as the
								// run's last digit.
								if (@string[j + 1] <= '9' && @string[j + 1] >= '1')
								{
									// next one for this cell is a candidate
									hasCandidate = true;

									// make possibility for the next candidate
									possibleCandidates[number][@string[j] - 49] = true;
								}
								else
								{
									// this is the last candidate for the cell
									if (hasCandidate)
									{
										// make possibility for the last candidate
										possibleCandidates[number][@string[j] - 49] = true;

										// reset
										hasCandidate = false;
									}
									else
									{
										// zero candidate indicates that this is a number
										SuDoKuByte sd = (SuDoKuByte)(byte)(@string[j] - 48);

										// The value is the character minus '0'. For example, a
										// lone '5' stores 5 in the cell.
										state[number] = sd;
									}
								}
							}
							else
							{
								if (hasNumber4Cell)
								{
									// the next number
									number++;

									// reset
									hasNumber4Cell = false;
								}
							}
						}
					}

					break;
				case PuzzleFormat.WithoutCandidates:

					// Bordered text without candidates is read from just after the first '|'. Each
					// character is either a cell, a skipped separator, or an error.
					index = @string.IndexOf('|');

					if (index == -1)
					{
						throw new ArgumentOutOfRangeException("Read Text Without candidates.");
					}
					else
					{
						// line loop
						int pos = index + 1;

						for (int post = 0; post < state.CellNumber; )
						{
							// readin a number
							if (@string[pos] <= '9' && @string[pos] >= '1')
							{
								char ch = @string[pos];
								SuDoKuByte sd = (SuDoKuByte)byte.Parse(ch.ToString());

								state[post++] = sd;
							}
							else if (@string[pos] == '.' || @string[pos] == '0')
							{
								// fill
								SuDoKuByte sd = new SuDoKuByte(0);
								state[post++] = sd;
							}
							else if (@string[pos] == '*')
							{
								// filter out those configures in the header
								if ((pos > 0 && @string[pos - 1] != '-') && (pos < @string.Length && @string[pos + 1] != '-'))
								{
									SuDoKuByte sd = new SuDoKuByte(0);
									state[post++] = sd;
								}
							}
							else if (@string[pos] == ' ' || @string[pos] == '|' || @string[pos] == '-' || @string[pos] == '+' || @string[pos] == '\r' || @string[pos] == '\n')
							{
								// skip separators
							}
							else
							{
								throw new ArgumentOutOfRangeException("Puzzle contains invalid characters.");
							}

							// pos advances on every pass, including skipped separators, while post
							// advances only when a cell is filled.
							pos++; // avoid dead loop
						}
					}
					break;
			}

			#endregion

			// The result is non-null only for the with-candidates format. The caller imports it as
			// the board's candidates.
			return possibleCandidates;
		}


		/// <summary>
		/// Read undo and redo info and memorized steps.
		/// We can reproduce all the steps.
		/// </summary>
		/// <param name="string"></param>
		/// <param name="index"></param>
		/// <param name="undoStep"></param>
		private void ReadUndoAndRedoInfo(byte[] @string, int index, int undoStep)
		{
			// set step info.
			StepInformation stepInfo = new StepInformation();
			// The bit array is sized by the current puzzle size, which ReadFullPuzzle has already
			// set from the file header.
			stepInfo.Numbers = new FastBitArray((byte)Preferences.PuzzleSize);

			// Read candidates operation info
			byte candidates = @string[index];
			// The first record's first byte gives the auto-update candidates setting the game
			// started with. Applied turns auto-update on and recomputes the candidates, Disabled
			// turns it off, and any other value throws.
			stepInfo.CandidatesAction = candidates;
			if ((candidates & (byte)MessageType.AutoUpdateCandidatesApplied) != 0)
			{
				// turn auto update candidates button to <enable>
				Preferences.AutoUpdateCandidates = true;

				// trigger candidate auto update
				FastBitArray[] possibleCandidates = pnlSuDoKu.PossibleCandidates;
				Solver.UpdateCurrentPossibleCandidates(pnlSuDoKu.CurrentPuzzle, ref possibleCandidates);
			}
			else if ((candidates & (byte)MessageType.AutoUpdateCandidatesDisabled) != 0)
			{
				// turn auto update candidates button to <disable>
				Preferences.AutoUpdateCandidates = false;
			}
			else
			{
				throw new ArgumentOutOfRangeException("Candidates Action");
			}
			// turn candidates button
			this.OnCandidateStatusChanged();

			// save old puzzle as undo operation begins
			this.AfterPuzzleNewedOrLoadedSaveUndoRedoInfo();

			// The whole 8-byte first record is skipped. Every record is one action byte, two
			// position bytes, four candidate-bit bytes and one user-action byte.
			index += 8;

			List<uint> hints = new List<uint>();
			int[] tmpHints = null;

			// hint loop
			if (index < @string.Length)
			{
				// read all steps
				do
				{
					// The same stepInfo is reused for every record, so its fields are cleared
					// before each record is read.
					stepInfo.CandidatesAction = 0;
					stepInfo.Position = 0;
					stepInfo.Numbers.SetAll(false);
					stepInfo.UserAction = 0;

					// Read a number
					stepInfo.CandidatesAction = @string[index++];
					byte action = stepInfo.CandidatesAction;
					// Flags are tested in a fixed order, and the first set flag decides how the
					// record is handled.
					if ((action & (byte)MessageType.AutoUpdateCandidatesApplied) != 0)
					{
						#region Candidates Operation: Auto Update
						Preferences.AutoUpdateCandidates = true;

						// turn on the auto update candidates button.
						this.OnCandidateStatusChanged();

						// do the auto update candidates operation
						this.DoAutoUpdateCandidates();

						// ignore positions
						index += 7;
						#endregion
					}
					else if ((action & (byte)MessageType.CandidatesModeSetup) != 0)
					{
						#region Candidates Operation: Candidates Mode
						// change to candidates mode
						Preferences.Mode = SolvingMode.CandidatesMode;

						// update mode triggered button
						this.OnSolvingModeSetConfigButton();

						// set auto update candidates
						this.OnCandidatesAutoUpdateCandidates(true);

						// ignore positions
						index += 7;
						#endregion
					}
					else if ((action & (byte)MessageType.Candidates2DirectClearAllCandidates) != 0)
					{
						#region Candidates Operation: Clear All Candidates
						this.OnClearAllClearAllCandidates();

						// ignore positions
						index += 7;
						#endregion
					}
					else if ((action & (byte)MessageType.Direct2CandidatesClearAllCandidates) != 0)
					{
						#region Candidates Operation: Direct Mode
						// change to direct mode
						Preferences.Mode = SolvingMode.DirectMode;

						// update mode triggered button
						this.OnSolvingModeSetConfigButton();

						// clear candidates
						this.OnDirectClearAllCandidates(true);

						// ignore positions
						index += 7;
						#endregion
					}
					else
					{
						#region Candidates Operation: Others
						// status of auto update candidates after the operation
						if ((action & (byte)MessageType.AutoUpdateCandidatesEnabled) != 0)
						{
							Preferences.AutoUpdateCandidates = true;

							OnCandidateStatusChanged();
						}
						else if ((action & (byte)MessageType.AutoUpdateCandidatesDisabled) != 0)
						{
							Preferences.AutoUpdateCandidates = false;

							OnCandidateStatusChanged();
						}
						else
						{
							// A record that is neither enabled nor disabled for auto-update stops
							// the replay with an exception, and the open handler's catch reports
							// it.
							throw new ArgumentOutOfRangeException("Candidates Action");
						}

						// position in the current puzzle
						ushort position = stepInfo.Position;
						// Each pass shifts the byte by i before adding it, so the position is the
						// first byte plus the second byte shifted left by 1. For example, bytes 40
						// and 1 give 42.
						for (int i = 0; i < 2; i++)
						{
							ushort tmp = @string[index];
							tmp <<= i;
							tmp += position;
							position = tmp;
							index++;
						}

						stepInfo.Position = position;

						// status of candidates, stored in four bytes
						int n = 1;
						// Four bytes hold the number bits. Bit i of byte k means number k*8+i+1.
						// For example, a first byte of 0x05 gives numbers 1 and 3, which are added
						// to hints and set at bits 0 and 2 of Numbers.
						uint m = 4;
						do
						{
							for (int i = 0; i < 8; i++)
							{
								if ((@string[index] & (1 << i)) != 0)
								{
									hints.Add((uint)n);
									stepInfo.Numbers.Set(n - 1, true);
								}

								n++;
							}

							index++;
							m--;
						} while (m > 0);

						// Temporary list to array
						if (hints.Count != 0)
						{
							// The set numbers are copied to tmpHints and the list is cleared. When
							// no bit is set, tmpHints is not replaced and keeps the previous
							// record's values.
							tmpHints = new int[hints.Count];
							for (int i = 0; i < tmpHints.Length; i++)
							{
								tmpHints[i] = (int)hints[i];
							}

							hints.Clear();
						}

						// user action
						stepInfo.UserAction = @string[index];
						index++;

						// time stamp memorization
						this._stepInfo = stepInfo;

						byte ua = stepInfo.UserAction;
						// Hint records switch to the mode the hint was taken in, then run the hint
						// button handler again to reproduce the step.
						if ((ua & (byte)MessageType.HintRequested) != 0)
						{
							if (Preferences.Mode != SolvingMode.DirectMode)
							{
								Preferences.Mode = SolvingMode.DirectMode;
								this.OnSolvingModeSetConfigButton();
							}

							// Reproduce steps.
							this.hintButton_Click(this, EventArgs.Empty);
						}
						else if ((ua & (byte)MessageType.HintRequestedForCandidates) != 0)
						{
							if (Preferences.Mode != SolvingMode.CandidatesMode)
							{
								Preferences.Mode = SolvingMode.CandidatesMode;
								this.OnSolvingModeSetConfigButton();
							}

							this.hintButton_Click(this, EventArgs.Empty);

						}
						else if ((ua & (byte)MessageType.DirectNumberEntered) != 0)
						{

							this.ClearMessageRelatedParams();

							Preferences.InputMode = InputMode.PenMode;

							// A direct entry writes the first set number into the cell, clears
							// that cell's candidates, recomputes all candidates if auto-update is
							// on, and then raises the change notification.
							SuDoKuByte sd = new SuDoKuByte((byte)tmpHints[0]);
							pnlSuDoKu.CurrentPuzzle[_stepInfo.Position] = sd;
							pnlSuDoKu.PossibleCandidates[_stepInfo.Position].SetAll(false);

							if (Preferences.AutoUpdateCandidates)
							{
								FastBitArray[] possibleCandidates = pnlSuDoKu.PossibleCandidates;
								Solver.UpdateCurrentPossibleCandidates(pnlSuDoKu.CurrentPuzzle, ref possibleCandidates);
							}

							this.pnlSuDoKu_PuzzleChanged(tmpHints, stepInfo.Position, CandidateChanges.AddOne, false);
						}
						else if ((ua & (byte)MessageType.CandidatesNumberEntered) != 0)
						{
							this.ClearMessageRelatedParams();

							Preferences.InputMode = InputMode.PenMode;

							// update sudoku
							SuDoKuByte sd = new SuDoKuByte(0);

							// A candidates-mode entry clears the cell's value and candidates. The
							// change notification is raised with its last argument true.
							pnlSuDoKu.CurrentPuzzle[_stepInfo.Position] = sd;
							pnlSuDoKu.PossibleCandidates[_stepInfo.Position].SetAll(false);

							if (Preferences.AutoUpdateCandidates)
							{
								FastBitArray[] possibleCandidates = pnlSuDoKu.PossibleCandidates;
								Solver.UpdateCurrentPossibleCandidates(pnlSuDoKu.CurrentPuzzle, ref possibleCandidates);
							}

							// update screen
							this.pnlSuDoKu_PuzzleChanged(tmpHints, stepInfo.Position, CandidateChanges.AddOne, true);
						}
						else if ((ua & (byte)MessageType.DirectNumberErased) != 0)
						{
							this.ClearMessageRelatedParams();

							Preferences.InputMode = InputMode.PenMode;

							// update sudoku
							SuDoKuByte sd = new SuDoKuByte(0);

							// An erase also empties the cell and clears its candidates, but it
							// notifies with RemoveOne.
							pnlSuDoKu.CurrentPuzzle[_stepInfo.Position] = sd;
							pnlSuDoKu.PossibleCandidates[_stepInfo.Position].SetAll(false);

							if (Preferences.AutoUpdateCandidates)
							{
								FastBitArray[] possibleCandidates = pnlSuDoKu.PossibleCandidates;
								Solver.UpdateCurrentPossibleCandidates(pnlSuDoKu.CurrentPuzzle, ref possibleCandidates);
							}

							// update screen
							this.pnlSuDoKu_PuzzleChanged(tmpHints, stepInfo.Position, CandidateChanges.RemoveOne, false);
						}
						else if ((ua & (byte)MessageType.CandidateNumberEnabled) != 0)
						{
							this.ClearMessageRelatedParams();

							Preferences.InputMode = InputMode.PencilMode;

							// Turns on a single candidate. For example, tmpHints[0] = 4 sets bit
							// 3.
							this.pnlSuDoKu.PossibleCandidates[_stepInfo.Position].Set(tmpHints[0] - 1, true);

							// update screen.
							this.pnlSuDoKu_PuzzleChanged(tmpHints, stepInfo.Position, CandidateChanges.AddOne, false);
						}
						else if ((ua & (byte)MessageType.CandidateNumberDisabled) != 0)
						{
							this.ClearMessageRelatedParams();

							Preferences.InputMode = InputMode.PencilMode;

							this.pnlSuDoKu.PossibleCandidates[_stepInfo.Position][tmpHints[0] - 1] = false;

							this.pnlSuDoKu_PuzzleChanged(tmpHints, stepInfo.Position, CandidateChanges.RemoveOne, false);
						}
						else if ((ua & (byte)MessageType.EditCandidatesApplied) != 0)
						{
							// edit multiple candidates of the cell
							this.ClearMessageRelatedParams();

							Preferences.InputMode = InputMode.PencilMode;

							// An edit replaces the cell's whole candidate set with the numbers
							// read from the record.
							this.pnlSuDoKu.PossibleCandidates[_stepInfo.Position] = _stepInfo.Numbers;

							// update screen
							this.pnlSuDoKu_PuzzleChanged(tmpHints, stepInfo.Position, CandidateChanges.Changed, false);
						}
						else
						{
							throw new ArgumentOutOfRangeException("Read Full Puzzle.");
						}
						#endregion
					}
				} while (index < @string.Length); // end of do
			}

			// put the last undo and redo info(s) to the stack
			if (undoStep != _undoStack.Count)
			{
				// After every step has been redone, DoUndo repeats until the undo stack holds the
				// saved undo count, so the redo history comes back as it was when the game was
				// saved.
				do
				{
					this.DoUndo();

				} while (undoStep != _undoStack.Count);
			}

			// Do not record any undoable operations.
			_modified = false;
		}

		private void ReadFullPuzzle(byte[] @string)
		{
			// Null or empty buffers are rejected here. A buffer shorter than its header fails with
			// an index exception, which the open handler's catch also reports.
			if (@string == null || @string.Length == 0)
			{
				throw new ArgumentOutOfRangeException("Read Full Puzzle");
			}

			// The first four bytes must match this signature, and byte 4 sets the puzzle size for
			// everything read after it.
			if (@string[0] == 'I' && @string[1] == 'S' && @string[2] == '1' && @string[3] == '0')
			{
				Preferences.PuzzleSize = @string[4];
			}
			else
			{
				throw new ArgumentOutOfRangeException("Read Full Puzzle");
			}

			// read difficulty
			int index = 0;
			PuzzleDifficulty pd;
			byte difficulty = @string[5];

			// The lowest set difficulty bit wins. For example, 0x06 gives Easy. A byte with none
			// of the five bits set throws.
			if ((difficulty & 1) != 0)
			{
				pd = PuzzleDifficulty.VeryEasy;
			}
			else if ((difficulty & 2) != 0)
			{
				pd = PuzzleDifficulty.Easy;
			}
			else if ((difficulty & 4) != 0)
			{
				pd = PuzzleDifficulty.Medium;
			}
			else if ((difficulty & 8) != 0)
			{
				pd = PuzzleDifficulty.Hard;
			}
			else if ((difficulty & 0x10) != 0)
			{
				pd = PuzzleDifficulty.VeryHard;
			}
			else
			{
				throw new ArgumentOutOfRangeException("Read Full Puzzle Difficulty");
			}

			index = 6;

			// The header continues with byte 6 as the helped flag, bytes 7 to 8 as the hint count,
			// 9 to 12 as the elapsed seconds, 13 to 16 as the undo count, and 17 to 20 as unused,
			// so the cells start at byte 21.
			_helped = (@string[index++] == 0) ? false : true;
			_hintCounts = 0;

			// hint count
			for (int i = 0, n = 2; n > 0; n--, i += 8)
			{
				// hint counts are stored in double 8bit bytes.
				_hintCounts += (uint)(@string[index++]) << i;
			}

			// timer count
			_timerCount = 0;

			// The bytes are little-endian, lowest byte first. For example, 0x10, 0x0E, 0, 0 give
			// 16 + 3584 = 3600 seconds, which the title shows as 01:00:00. The hint count is
			// stored the same way, so 0x2C, 0x01 give 300.
			for (int i = 0; i < 32; i += 8)
			{
				// timer counts are stored in 4 continuous 8bit bytes.
				_timerCount += (uint)(@string[index++]) << i;
			}

			// undo step count.
			int undoStep = 0;

			// The undo count is read like the timer value and is later used to undo back to the
			// saved position.
			for (int i = 0; i < 32; i += 8)
			{
				// undo step counts are stored in 4 continuous 8bit bytes.
				undoStep += ((int)@string[index++]) << i;
			}

			// Skip four bytes.
			index += 4;

			// Read Puzzle
			PuzzleState state = null;

			// Reads size-squared cell bytes from byte 21. For one-line and grid cells, the call
			// moves index past them to the first step record.
			this.ReadPuzzleFromArray(ref state, @string, ref index, (int)Preferences.PuzzleSize);

			// Game parameters are reset before the new state is stored and given to the panel. The
			// replay runs last because it edits the panel's current puzzle.
			this.InitializeParamsOnNewPuzzle(true);

			this._puzzleState = state;
			state.Difficulty = pd;

			// Set puzzle to SuDoKu panel.
			this.pnlSuDoKu.OriginalPuzzle = this._puzzleState;

			// Invalidate to update immediately.
			this.pnlSuDoKu.Invalidate();

			// start frame
			this.AfterPuzzleNewedOrLoaded(true);

			// Read the undo and redo info.
			this.ReadUndoAndRedoInfo(@string, index, undoStep);
		}

		private void openToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// hide the dialer pad
			this.HideDialerPad();

			// open file
			if (CheckRegistration())
			{
				// Yes saves the current game first, Cancel abandons the open, and No goes on
				// without saving.
				DialogResult ret = this.PromptToSave();

				if (ret == DialogResult.Yes)
				{
					// Save current puzzle
					this.SavePuzzle();
				}
				else if (ret == DialogResult.Cancel)
				{
					return;
				}

				// Open a puzzle
				OpenFileDialog openFileDialog1 = null;
				try
				{
					openFileDialog1 = new OpenFileDialog();

					openFileDialog1.InitialDirectory = Preferences.LoadSaveDirectory;
					// The filter the user picks, not the file's extension, decides the parser.
					// Index 1 reads a full saved game and index 2 reads a plain text puzzle.
					openFileDialog1.Filter = "iSudoku files (*.isd)|*.isd|" + "Text files (*.txt)|*.txt";
					openFileDialog1.FilterIndex = 1;
					openFileDialog1.RestoreDirectory = true;

					bool fullPuzzle = false;
					byte[] str = null;
					if (openFileDialog1.ShowDialog() == DialogResult.OK)
					{
						// Get file stream
						using (System.IO.Stream stream = openFileDialog1.OpenFile())

						if (stream != null)
						{
							// Save the open dialog last directory.
							Preferences.LoadSaveDirectory = System.IO.Path.GetDirectoryName(openFileDialog1.FileName);

							// Array to save context of each buffer while reading in each time within the stream.
							if (stream.Length != 0)
							{
								// An empty file leaves str null. The Read below then throws, and
								// the catch reports the error.
								str = new byte[(int)stream.Length];
							}

							// Read the content from a *.isd file.
							stream.Read(str, 0, (int)stream.Length);

							// Close the stream.
							stream.Close();
						}

						// Stop timer.
						timerPuzzle.Stop();
						// The clock is stopped before the file is parsed, so no ticks run while
						// the game state is replaced.
						timerPuzzle.Enabled = false;

						// What type of operation is this?
						if (openFileDialog1.FilterIndex == 1)
						{
							// This file contains version number, undo stack information, timer value, etc. It is Not only a puzzle itself.
							fullPuzzle = true;
						}
					}

					// Analyze the source file last read.
					if (str != null)
					{
						if (fullPuzzle)
						{
							this.ReadFullPuzzle(str);
						}
						else // Open as a text file.
						{
							int index = 0; // Set index to zero.

							// Open it as a text file.
							PuzzleState state = null;
							// A size of -1 reads the whole buffer, and the format and size are
							// detected from the text itself.
							FastBitArray[] fba =
								this.ReadPuzzleFromArray(ref state, str, ref index, -1);

							// A puzzle with no filled cells is treated as a failed open and sent
							// to the catch.
							if (state.FilledCells == 0)
							{
								throw new ArgumentNullException("Open error.");
							}

							this.InitializeParamsOnNewPuzzle(true);

							// Keep a puzzle which calld original puzzle.
							this._puzzleState = state;

							// Set puzzle to SuDoKu panel.
							this.pnlSuDoKu.OriginalPuzzle = state;

							// Current new operation ends.
							this.AfterPuzzleNewedOrLoaded(false);

							// import candidates
							if (fba != null)
							{
								Syrobex.iSuDoKu.Controls.SuDoKuPanel surface = this.pnlSuDoKu;

								// Imported candidates replace the panel's set only when the panel
								// already has a candidates array.
								if (surface.PossibleCandidates != null)
								{
									surface.PossibleCandidates = fba;
								}
							}
						}

						str = null;
					}
				}
				catch (Exception)
				{
					// Any failure shows the error and puts _puzzleState back on the board. After a
					// failed saved-game read, that may already be the newly parsed state.
					MessageBox.Show(
						this,
						ResourceHelper.NotValidPuzzleText,
						ResourceHelper.ErrorText,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);

					this.InitializeParamsOnNewPuzzle(true);

					// Reset puzzle.
					this.pnlSuDoKu.OriginalPuzzle = this._puzzleState;

					this.pnlSuDoKu.Invalidate();

					// Current new operation ends.
					this.AfterPuzzleNewedOrLoaded(false);

					// Invalid puzzle will cause this
					this.UpdateHintPanelText(HintType.EmptyPuzzle);
				}
				finally
				{
					if (openFileDialog1 != null)
					{
						// The dialog is disposed on every path, including errors and a cancelled
						// dialog.
						openFileDialog1.Dispose();
					}
				}
			}// end of if (CheckRegistration())
		}
		#endregion

		#region Timers
		private void timerMessage_Tick(object sender, EventArgs e)
		{
			this.timerMessage.Stop();
			this.timerMessage.Enabled = false;

			// Tag is cast to bool, so it must hold a bool before this one-shot timer fires. True
			// finishes the status messages.
			if ((bool)timerMessage.Tag)
			{
				this.OnUserFinishMessagesOnStatus();
			}
		}

		private void timerPuzzle_Tick(object sender, EventArgs e)
		{
			// Nothing happens while minimized, so minimized time is neither shown nor counted.
			if (_activated)
			{
				StringBuilder time = new StringBuilder(10);

				uint v;

				v = _timerCount;

				uint seconds, minutes, hours;
				// Splits the seconds into parts. For example, 3725 gives 5 seconds, (3720/60)%60 =
				// 2 minutes and (62-2)/60 = 1 hour, shown as 01:02:05. The "00" format pads to two
				// digits but does not cut off larger hour counts.
				seconds = v % 60;
				minutes = ((v - seconds) / 60) % 60;
				hours = ((v - seconds) / 60 - minutes) / 60;
				time.AppendFormat(
					"{0}:{1}:{2}",
					hours.ToString("00"),
					minutes.ToString("00"),
					seconds.ToString("00"));

				// Show title
				this.SetTitleText(time.ToString());

				// The value shown is read before the increment, and counting stops once the board
				// is finished, so the title keeps the final time.
				if (!pnlSuDoKu.Finished)
				{
					_timerCount++;
				}
				else
				{
					this.timerPuzzle.Stop();
					this.timerPuzzle.Enabled = false;
				}
			}
		}
		#endregion

		/// <summary>
		/// 初始化时间戳
		/// </summary>
		private void InitializeStepInfo()
		{
			int flag;
			// The first step record starts from the current auto-update candidates setting, stored
			// as its enabled or disabled flag.
			if (!Preferences.AutoUpdateCandidates)
			{
				flag = (int)MessageType.AutoUpdateCandidatesDisabled;

			}
			else
			{
				flag = (int)MessageType.AutoUpdateCandidatesEnabled;
			}

			this._stepInfo.CandidatesAction = (byte)flag;
			this._stepInfo.UserAction = 0;
			this._stepInfo.Position = 0;
			// The position and user action are cleared, and the numbers bit array is recreated at
			// the current puzzle size.
			this._stepInfo.Numbers = new FastBitArray((byte)Preferences.PuzzleSize);
		}
	}
}
