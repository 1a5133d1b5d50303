/*
 * Round-trip tests for the main window's file and clipboard paths: each test builds a FormMain,
 * loads a puzzle through the paste handler, drives private handlers and fields by reflection, then
 * writes the game out and reads it back, comparing boards, candidates or bytes. The constructor
 * applies the default parameters and turns off the exit, solve-all and clear-all-candidates
 * confirmations, so those handlers go on without asking. Dispose applies the defaults again, so
 * one test's preference changes do not reach the next. The clipboard test starts a second program
 * and watches the X11 clipboard owner, so it needs an X display.
 */
namespace Syrobex.iSudoku.Tests
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using Syrobex.iSudoku.Controls;
    using Syrobex.iSudoku.ElementType;
    using Xunit;

    /// <summary>
    /// Open, save, copy, paste and images of the main window, through the methods their menu
    /// handlers call: what each writes must read back the same.
    /// </summary>
    public class FileTests : IDisposable
    {
        /// <summary>
        /// Only non-public instance members match these flags, which is what Call, Field and the
        /// timer write look up on FormMain; a public member would not be found with them.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic;
        /// <summary>
        /// Givens as 81 characters in row order, with 0 for an empty cell; Hard below uses dots, so
        /// the paste is exercised with both spellings.
        /// </summary>
        const string Easy = "530070000600195000098000060800060003400803001700020006060000280000419005000080079";
        // No cell of it has a single candidate, which the candidates grid would read as a value.
        const string Hard = "41....8.5.3..........7......2.....6.....8.4......1.......6.3.7.5..2.....1.4......";

        /// <summary>
        /// xUnit makes a new instance of this class for each test, so these settings are in place
        /// before every test body runs.
        /// </summary>
        public FileTests()
        {
            Preferences.ApplyDefaultParameters();
            Preferences.MsgExit = Preferences.MsgSolveAll = Preferences.MsgClearAllCandidates = false;
        }

        /// <summary>
        /// xUnit calls Dispose after each test, so the defaults are back before the next instance's
        /// constructor runs.
        /// </summary>
        public void Dispose()
        {
            Preferences.ApplyDefaultParameters();
        }

        /// <summary>
        /// Finds a private method by name alone, so the name must not be overloaded on FormMain or
        /// GetMethod throws AmbiguousMatchException. The inner exception is rethrown in place of
        /// the reflection wrapper, so an assertion or error raised inside the form surfaces as
        /// itself.
        /// </summary>
        static object Call(FormMain form, string name, params object[] args)
        {
            try { return typeof(FormMain).GetMethod(name, Any).Invoke(form, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// The cast unboxes the field's value, so T must be the field's exact type: a uint field
        /// such as _timerCount cannot be read as int.
        /// </summary>
        static T Field<T>(FormMain form, string name)
        {
            return (T)typeof(FormMain).GetField(name, Any).GetValue(form);
        }

        /// <summary>
        /// The board control held in pnlSudoku; its puzzles and candidate arrays are what the
        /// assertions compare.
        /// </summary>
        static SudokuPanel Board(FormMain form)
        {
            return Field<SudokuPanel>(form, "pnlSudoku");
        }

        /// <summary>A main window with the puzzle pasted in.</summary>
        static FormMain Pasted(string puzzle)
        {
            // miPaste_Click reads the clipboard, so the text has to be placed there before the
            // handler is called.
            FormMain form = new FormMain();
            // Not SetText: Mono would read every later clipboard text of this process as binary data.
            Clipboard.SetDataObject(puzzle);
            Call(form, "miPaste_Click", form, EventArgs.Empty);
            return form;
        }

        /// <summary>A pen entry as the board reports it.</summary>
        static void Enter(FormMain form, int pos, int value)
        {
            // Pen mode is set before the call and the value is written into the cell before the
            // handler runs, so the handler meets the board already changed, as after an entry made
            // on the board.
            Preferences.InputMode = InputMode.PenMode;
            Board(form).CurrentPuzzle[pos] = (byte)value;
            // Arguments follow the handler's parameter order: the entered values, the cell index 0
            // to 80 as uint, the kind of change and a final false.
            Call(form, "pnlSudoku_PuzzleChanged", new[] { value }, (uint)pos, CandidateChanges.AddOne, false);
        }

        /// <summary>A candidate switched on or off as the board reports it.</summary>
        static void Pencil(FormMain form, int pos, int value)
        {
            Preferences.InputMode = InputMode.PencilMode;
            // A toggle: reads the current bit and writes its opposite, so two calls on the same
            // cell and digit cancel out. The value - 1 maps digits 1 to 9 onto indices 0 to 8, and
            // the change kind sent matches the new state. E.g. 101 calls on cell 5, digit 8 leave
            // that candidate flipped from where it started.
            bool on = !Board(form).PossibleCandidates[pos][value - 1];
            Board(form).PossibleCandidates[pos][value - 1] = on;
            Call(form, "pnlSudoku_PuzzleChanged", new[] { value }, (uint)pos, on ? CandidateChanges.AddOne : CandidateChanges.RemoveOne, false);
        }

        /// <summary>
        /// Saves the full game into memory instead of a file; ToArray copies out all the written
        /// bytes whatever the stream's position.
        /// </summary>
        static byte[] SaveIsd(FormMain form)
        {
            MemoryStream stream = new MemoryStream();
            Call(form, "SaveFullPuzzle", stream);
            return stream.ToArray();
        }

        /// <summary>
        /// One word per cell of its set bits, with cells separated by spaces: a cell whose bits are
        /// 4 and 5 gives "45". Two windows' candidate grids can then be compared as single strings.
        /// </summary>
        static string Candidates(FormMain form)
        {
            return string.Join(" ", Array.ConvertAll(Board(form).PossibleCandidates, c => string.Join("", c.GetSetBits())));
        }

        /// <summary>Saves the game as .isd, opens it in a new window and checks it is the same game.</summary>
        static void AssertIsdOpensTheSame(FormMain form)
        {
            byte[] saved = SaveIsd(form);
            using (FormMain opened = new FormMain())
            {
                Call(opened, "ReadFullPuzzle", saved);
                // Givens, current values and candidates are checked one at a time first, so a
                // mismatch shows which part was lost before the byte-for-byte comparison below.
                Assert.Equal(Board(form).OriginalPuzzle.ToString(), Board(opened).OriginalPuzzle.ToString());
                Assert.Equal(Board(form).CurrentPuzzle.ToString(), Board(opened).CurrentPuzzle.ToString());
                Assert.Equal(Candidates(form), Candidates(opened));
                // Moves, undo and redo steps, helped flag, hint count and time.
                Assert.Equal(saved, SaveIsd(opened));
            }
        }

        [Fact]
        public void GameSavedAsIsdOpensWithMovesUndoRedoHintsAndTime()
        {
            // With this hint option a hint enters a number, and each hint click adds one to
            // _hintCounts.
            Preferences.HintOptions = HintOptions.Option4_1S;
            using (FormMain form = Pasted(Easy))
            {
                // Cell 2 is empty in Easy, so this is a real move and the first undo step after
                // the paste.
                Enter(form, 2, 4);
                // A hint undone and then dropped by a new move still counts.
                Call(form, "hintButton_Click", form, EventArgs.Empty);
                Call(form, "undoButton_Click", form, EventArgs.Empty);
                Enter(form, 3, 6);
                // More steps than Preferences.MaxUndoSteps: the first ones must stay in the file.
                for (int i = 0; i < 101; i++)
                    Pencil(form, 5, 8);
                // A second hint and then two undos: the redo stack ends with two steps, which the
                // assert below fixes, so redo steps are in the saved file too.
                Call(form, "hintButton_Click", form, EventArgs.Empty);
                Call(form, "undoButton_Click", form, EventArgs.Empty);
                Call(form, "undoButton_Click", form, EventArgs.Empty);
                // Set as a uint because that is the field's type; SetValue with a boxed int would
                // throw ArgumentException. A known time makes it visible whether the saved time
                // comes back.
                typeof(FormMain).GetField("_timerCount", Any).SetValue(form, 1234u);
                // Both hints count, the undone one included: 2.
                Assert.Equal(2u, Field<uint>(form, "_hintCounts"));
                Assert.Equal(2, Field<Collections.PuzzleStateStack>(form, "_redoStack").Count);
                AssertIsdOpensTheSame(form);
            }
        }

        [Fact]
        public void GameSavedAfterSolveOpensSolved()
        {
            using (FormMain form = Pasted(Easy))
            {
                Enter(form, 2, 4);
                // With the solve-all confirmation off the solve runs without a message box; the
                // status check confirms the board is complete before the save is compared.
                Call(form, "miSolvePuzzle_Click", form, EventArgs.Empty);
                Assert.Equal(PuzzleStatus.Solved, Board(form).CurrentPuzzle.Status);
                AssertIsdOpensTheSame(form);
            }
        }

        [Fact]
        public void EachTextFormatSavedOpensAgainAsTheSamePuzzle()
        {
            using (FormMain form = Pasted(Hard))
            {
                // Cell 3 is empty in Hard, so after this entry the original and current puzzles
                // differ, and each pass of the outer loop checks a different board.
                Enter(form, 3, 3);
                // true saves only the givens and false the current board; every PuzzleFormat is
                // tried with each, so the loop makes twice as many passes as there are formats.
                foreach (bool original in new[] { true, false })
                    foreach (PuzzleFormat format in Enum.GetValues(typeof(PuzzleFormat)))
                    {
                        Preferences.FileSaveFormat = format;
                        Preferences.FileSaveOrigPuzzleOnly = original;
                        MemoryStream stream = new MemoryStream();
                        Call(form, "SavePuzzleToTextStream", stream);
                        // Read back as ASCII, the encoding used again below to turn the text into
                        // bytes.
                        string text = Encoding.ASCII.GetString(stream.ToArray());
                        // As written here, and as written on Windows.
                        foreach (string lines in new[] { text, text.Replace("\n", "\r\n") })
                        {
                            // The first slot starts null and is filled by the method through its
                            // ref or out parameter. The array is passed to Call as the params
                            // array itself, so reflection's write-back lands in args and can be
                            // read afterwards.
                            object[] args = { null, Encoding.ASCII.GetBytes(lines), 0, -1 };
                            Call(form, "ReadPuzzleFromArray", args);
                            // Compared with whichever board this pass saved.
                            Assert.Equal((original ? Board(form).OriginalPuzzle : Board(form).CurrentPuzzle).ToString(), args[0].ToString());
                        }
                    }
            }
        }

        [Fact]
        public void EachCopyFormatPastesBackAsTheSamePuzzle()
        {
            // Off, so CopyFormat, set on each pass below, is the format used for copying.
            Preferences.SynchronizeCopyWithFileSettings = false;
            using (FormMain form = Pasted(Hard))
            {
                foreach (PuzzleFormat format in Enum.GetValues(typeof(PuzzleFormat)))
                {
                    Preferences.CopyFormat = format;
                    Call(form, "copyToolStripMenuItem_Click", form, EventArgs.Empty);
                    // The paste's own reading first: a paste that fails stops on its error box.
                    Call(form, "ReadPuzzleFromString", null, Clipboard.GetText(), 0, -1);
                    Call(form, "miPaste_Click", form, EventArgs.Empty);
                    // The paste replaced the game, so _puzzleState holds the pasted givens.
                    // Because Hard has no cell with a single candidate, every format has to read
                    // back as exactly Hard.
                    Assert.Equal(Hard, Field<PuzzleState>(form, "_puzzleState").ToString());
                }

                // The Tools menu's paste check asks the clipboard while it holds the copied image.
                Call(form, "copyAsImageToolStripMenuItem_Click", form, EventArgs.Empty);
                // Called directly while the clipboard holds the image just copied and no text, so
                // the paste item must come out disabled.
                Call(form, "CheckPasteEnable");
                Assert.False(Field<ToolStripMenuItem>(form, "pasteToolStripMenuItem").Enabled);
            }
        }

        /// <summary>
        /// Bindings to the X11 client library, used only to see which program owns the clipboard
        /// selection.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libX11.so.6")]
        static extern IntPtr XOpenDisplay(IntPtr name);

        [System.Runtime.InteropServices.DllImport("libX11.so.6")]
        static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);

        [System.Runtime.InteropServices.DllImport("libX11.so.6")]
        static extern IntPtr XGetSelectionOwner(IntPtr display, IntPtr selection);

        /// <summary>
        /// Puts text on the clipboard from another program, as a user would, and waits until the X
        /// server has made that program the clipboard's owner.
        /// </summary>
        static void CopyInAnotherProgram(string text)
        {
            // A null name opens the display given by the DISPLAY variable. The owner is read
            // before the copy so that a change of owner can be seen afterwards.
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            IntPtr clipboard = XInternAtom(display, "CLIPBOARD", false);
            IntPtr owner = XGetSelectionOwner(display, clipboard);
            // Started without a shell so that its standard input can be redirected; closing the
            // input ends the text.
            using (System.Diagnostics.Process xclip = System.Diagnostics.Process.Start(
                new System.Diagnostics.ProcessStartInfo("xclip", "-i -selection clipboard") { UseShellExecute = false, RedirectStandardInput = true }))
            {
                xclip.StandardInput.Write(text);
                xclip.StandardInput.Close();
                xclip.WaitForExit();
            }
            // Polls up to 100 times at 20 ms, about two seconds, until the owner changes. If it
            // never changes, the loop just ends and the test goes on.
            for (int i = 0; i < 100 && XGetSelectionOwner(display, clipboard) == owner; i++)
                System.Threading.Thread.Sleep(20);
        }

        [Fact]
        public void AfterCopyTextFromAnotherProgramLeavesPasteWorking()
        {
            using (FormMain form = Pasted(Easy))
            {
                // Makes this window the clipboard owner first, so the copy in the other program
                // has to take ownership away from it.
                Call(form, "copyToolStripMenuItem_Click", form, EventArgs.Empty);
                // The window's message loop runs after a menu click.
                Application.DoEvents();
                // Plain text that is not a puzzle, so the paste item must be off.
                CopyInAnotherProgram("hello");
                Call(form, "miTools_DropDownOpening", form, EventArgs.Empty);
                Assert.False(Field<ToolStripMenuItem>(form, "pasteToolStripMenuItem").Enabled);
                // A puzzle copied in the other program must enable paste and then paste as the
                // same givens.
                CopyInAnotherProgram(Hard);
                Call(form, "miTools_DropDownOpening", form, EventArgs.Empty);
                Assert.True(Field<ToolStripMenuItem>(form, "pasteToolStripMenuItem").Enabled);
                Call(form, "miPaste_Click", form, EventArgs.Empty);
                Assert.Equal(Hard, Field<PuzzleState>(form, "_puzzleState").ToString());
            }
        }

        [Fact]
        public void SavedImageIsAReadableImageOfTheBoardsSize()
        {
            using (FormMain form = Pasted(Hard))
            {
                foreach (bool indices in new[] { false, true })
                {
                    Preferences.FileSaveImageWithIndices = indices;
                    // Expected side of the square image: the board's width, plus one cell for the
                    // row and column indices when they are drawn, plus 2 pixels of margin on each
                    // side. E.g. a 360-pixel board with 40-pixel cells gives 364 without indices
                    // and 404 with them.
                    int side = Board(form).PuzzleRectangle.Width + (indices ? (int)Board(form).CellSize : 0) + 4;
                    // Disposed at the end of each pass, after every format has been encoded from
                    // it.
                    using (Bitmap bitmap = (Bitmap)Call(form, "GetBitmapForCopyOrSave", true))
                    {
                        // The board's frame, inside the 2-pixel margin.
                        Assert.True(bitmap.GetPixel(side - 3, side - 3).GetBrightness() < 0.5f);
                        // Each format is encoded and decoded again. JPEG's loss can change pixels
                        // but not the size, so only the size is compared.
                        foreach (ImageFormat format in new[] { ImageFormat.Bmp, ImageFormat.Jpeg, ImageFormat.Png, ImageFormat.Gif, ImageFormat.Tiff })
                        {
                            MemoryStream stream = new MemoryStream();
                            bitmap.Save(stream, format);
                            // Rewound before decoding, because Save leaves the position at the end
                            // of the data.
                            stream.Position = 0;
                            using (Image image = Image.FromStream(stream))
                                Assert.Equal(new Size(side, side), image.Size);
                        }
                    }
                }
            }
        }
    }
}
