/*
 * Drives the board panel, the dialer pad, the stateful button and the scale panel by raising their
 * protected event methods through reflection, and checks what the board reports through
 * PuzzleChanged. Each test gets a new form and panel. Preferences is static, so the constructor
 * resets it to defaults with no dialer and the left button as pen, and Dispose resets it again.
 * Board tests call ShowBoard first, then click cell centres worked out from PuzzleRectangle and
 * CellSize. They use Pump where the panel works on timers or on the real cursor.
 */
namespace Syrobex.iSudoku.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using Syrobex.iSudoku.Controls;
    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Utilities;
    using Xunit;

    public class ControlsTests : IDisposable
    {
        private readonly Form _form = new Form { ClientSize = new Size(450, 450) };
        private readonly SudokuPanel _panel;
        /// <summary>
        /// Holds one entry per PuzzleChanged call: numbers, position, change kind and
        /// removedOnError joined by spaces, e.g. "4 1 AddOne False". Tests compare the whole list,
        /// so order and count both matter.
        /// </summary>
        private readonly List<string> _changes = new List<string>();

        public ControlsTests()
        {
            Preferences.ApplyDefaultParameters();
            Preferences.DialerType = DialerType.None;
            Preferences.RightButtonForPencil = false;
            _panel = new SudokuPanel { Dock = DockStyle.Fill };
        }

        public void Dispose()
        {
            _form.Dispose();
            Preferences.ApplyDefaultParameters();
        }

        // Shows the board as FormMain wires it, with a 5 given in A1.
        private void ShowBoard()
        {
            _panel.PuzzleChanging += () => { };
            _panel.PuzzleChanged += (numbers, pos, changes, removedOnError) =>
                _changes.Add(string.Join(",", numbers) + " " + pos + " " + changes + " " + removedOnError);
            PuzzleState puzzle = new PuzzleState(9);
            // Index 0 is A1. Its given 5 is what a 5 entered elsewhere in row 0 clashes with.
            puzzle[0] = (byte)5;
            _form.Controls.Add(_panel);
            _form.Show();
            _panel.OriginalPuzzle = puzzle;
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // Looks the method up on Control by name and by the exact EventArgs type, which picks
            // a single overload. Invoking the virtual method runs the panel's or button's
            // override.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }

        private void ClickAt(Point pt)
        {
            // Only a move and a left press with one click are raised, with no release or click, so
            // the tests rely on the panel acting on the press.
            Raise(_panel, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, 0));
            Raise(_panel, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
        }

        private Point CellCentre(int column, int row)
        {
            // Column is x and row is y. For example, with CellSize 48 and PuzzleRectangle at (9,
            // 9), cell (1, 0) gives (9 + 48 + 24, 9 + 24) = (81, 33). The puzzle index is row * 9
            // + column, so (2, 1) is 11.
            int half = (int)_panel.CellSize / 2;
            return new Point(_panel.PuzzleRectangle.X + column * (int)_panel.CellSize + half,
                _panel.PuzzleRectangle.Y + row * (int)_panel.CellSize + half);
        }

        private static void Pump(int milliseconds, Func<bool> done)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            // Runs the message loop until done holds or the wall-clock time runs out. It returns
            // either way, so the assertion after it decides the outcome.
            while (!done() && DateTime.Now < end)
                Application.DoEvents();
        }

        private static object Field(object target, string name)
        {
            // Reads a private field declared on the target's own runtime type. Private fields of a
            // base class are not found this way.
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        [Fact]
        public void PenClickEntersCurrentNumberAndEraseRemovesIt()
        {
            ShowBoard();
            // In pen mode with no dialer, a click puts CurrentNumber into the cell. Setting it to
            // 0 then erases, and the removal is reported with the number it took out.
            _panel.CurrentNumber = 4;
            ClickAt(CellCentre(1, 0));
            Assert.Equal(4, (int)(byte)_panel.CurrentPuzzle[1]);

            _panel.CurrentNumber = 0;
            ClickAt(CellCentre(1, 0));
            Assert.False(_panel.CurrentPuzzle[1].HasValue);
            Assert.Equal(new[] { "4 1 AddOne False", "4 1 RemoveOne False" }, _changes);
        }

        [Fact]
        public void PencilClickSetsCandidateAndEraserClearsTheMarkUnderTheMouse()
        {
            ShowBoard();
            // Pencil mode is switched after the board is built, so the panel reads it at click
            // time. Cell (2, 1) is index 11, and bit 6 is number 7.
            Preferences.InputMode = InputMode.PencilMode;
            _panel.CurrentNumber = 7;
            ClickAt(CellCentre(2, 1));
            Assert.True(_panel.PossibleCandidates[11][6]);

            // The eraser takes the mark under the real mouse pointer.
            Rectangle cell = new Rectangle(CellCentre(2, 1), Size.Empty);
            // Inflating the zero-size rectangle at the centre by half a cell each way rebuilds the
            // cell's rectangle, from which the mark position of 7 is taken.
            cell.Inflate((int)_panel.CellSize / 2, (int)_panel.CellSize / 2);
            Rectangle mark = Syrobex.iSudoku.Paint.PaintHelper.GetPencilPositionInRectangle(cell, 7);
            Point pt = new Point(mark.X + mark.Width / 2, mark.Y + mark.Height / 2);
            Cursor.Position = _panel.PointToScreen(pt);
            // Waits up to 200 ms until the system reports the cursor at the mark. The raised
            // events then use the same point.
            Pump(200, () => Control.MousePosition == _panel.PointToScreen(pt));
            _panel.CurrentNumber = 0;
            ClickAt(pt);
            Assert.False(_panel.PossibleCandidates[11][6]);
            Assert.Equal(new[] { "7 11 AddOne False", "7 11 RemoveOne False" }, _changes);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void EntryBreakingARuleIsRefusedOnlyWithWarnOnError(bool warnOnError)
        {
            Preferences.ShowErrorInput = warnOnError;
            ShowBoard();
            _panel.CurrentNumber = 4;
            // A legal 4 goes in at index 10 first, so _changes already holds one entry when the
            // clash is entered.
            ClickAt(CellCentre(1, 1));
            _panel.CurrentNumber = 5;
            // Column 4, row 0 is index 4, in the same row as the given 5 at A1.
            ClickAt(CellCentre(4, 0));
            Assert.Equal(warnOnError, _panel.Lock);

            // The conflicting digit blinks, then is taken out again.
            Pump(3000, () => _changes.Count != 1);
            Assert.Equal(!warnOnError, _panel.CurrentPuzzle[4].HasValue);
            Assert.False(_panel.Lock);

            // The next move is reported as usual.
            _panel.CurrentNumber = 0;
            ClickAt(CellCentre(1, 1));
            Assert.Equal(new[] { "4 10 AddOne False", "5 4 AddOne " + warnOnError, "4 10 RemoveOne False" }, _changes);
        }

        // Opens the dialer pad on a cell and, once it takes clicks, clicks the button of number
        // (1-based) or, for 0, a point beside the buttons.
        private DialerHelper OpenDialerAndClick(int column, int row, int number)
        {
            ClickAt(CellCentre(column, row));
            // The pad belongs privately to the panel, so it is read by field name. It must be open
            // over the clicked cell.
            DialerHelper dialer = (DialerHelper)Field(_panel, "_dialerHelper");
            Assert.True(dialer.DialerOn);
            Assert.Equal(new Point(column, row), dialer.CellPoint);
            Pump(2000, () => !dialer.DialerLocked);

            // (1, 1) sits in the panel's top left corner, taken as outside every button. For a
            // number, the click goes to the centre of that button's region (index number - 1),
            // measured with a Graphics of the panel.
            Point pt = new Point(1, 1);
            if (number != 0)
            {
                RectangleF bounds;
                using (Graphics g = _panel.CreateGraphics())
                    bounds = ((DialerButton[])Field(dialer, "_dialerButtons"))[number - 1].Region.GetBounds(g);
                pt = Point.Round(new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
            }
            ClickAt(pt);
            Assert.False(dialer.DialerOn);
            return dialer;
        }

        [Fact]
        public void DialerSwitchedOnLaterOpensOverCellAndEntersChosenNumber()
        {
            ShowBoard();
            // Switched on as the Tools menu does, after the board was built without a pad.
            Preferences.DialerType = DialerType.Round;
            Preferences.UseDialerAnimation = false;
            Preferences.AllowMultiInputDialer = false;
            // Cell (3, 2) is index 21. With multi input off, one button press enters 3 and closes
            // the pad.
            OpenDialerAndClick(3, 2, 3);
            Assert.Equal(3, (int)(byte)_panel.CurrentPuzzle[21]);

            // In pencil mode the chosen marks replace the cell's; a later click beside the buttons
            // only closes the pad.
            Preferences.InputMode = InputMode.PencilMode;
            OpenDialerAndClick(8, 8, 5);
            OpenDialerAndClick(7, 8, 0);
            Assert.Equal(new[] { "3 21 AddOne False", "5 80 Changed False" }, _changes);
        }

        [Theory]
        [InlineData(false, false)]
        [InlineData(true, false)]
        [InlineData(true, true)]
        public void ButtonClickChecksAndUnchecksAsAllowed(bool allowChecking, bool allowUnchecking)
        {
            var button = new TextStatefulButton { AllowChecking = allowChecking, AllowNonprogrammaticUnchecking = allowUnchecking };
            var seen = new List<bool>();
            int changes = 0;
            button.Click += (s, e) => seen.Add(button.Checked);
            button.CheckedChanged += (s, e) => changes++;

            Raise(button, "OnClick", EventArgs.Empty);
            Raise(button, "OnClick", EventArgs.Empty);
            // The Click handler already sees Checked updated. (true, false) gives true, true and 1
            // change; (true, true) gives true, false and 2; (false, false) gives false, false and
            // 0.
            Assert.Equal(new[] { allowChecking, allowChecking && !allowUnchecking }, seen);
            Assert.Equal(allowChecking ? (allowUnchecking ? 2 : 1) : 0, changes);

            // Set from code, it fires only on a change.
            int before = changes;
            bool wasChecked = button.Checked;
            button.Checked = true;
            button.Checked = true;
            button.Checked = false;
            Assert.Equal(before + (wasChecked ? 1 : 2), changes);
        }

        [Fact]
        public void ScalePanelScalesChildrenFromTheirDesignBounds()
        {
            var panel = new ScalePanel { Bounds = new Rectangle(0, 0, 100, 200) };
            var child = new Button { Bounds = new Rectangle(10, 20, 30, 40) };
            panel.Controls.Add(child);
            // Called after the child is added and before the resize, so 100 x 200 and (10, 20, 30,
            // 40) become the design bounds. At 200 x 600 the ratios are 2 and 3, so the content at
            // scale 2 is 200 x 400. The 200 px of spare height is split evenly, giving y = 20 * 2
            // + 100 = 140.
            panel.ConfigureByContainedControls();
            panel.Size = new Size(200, 600);
            // Scaled by 2, the smaller ratio, and centred: 100 px spare height gives 100 down.
            Assert.Equal(new Rectangle(20, 140, 60, 80), child.Bounds);
        }
    }
}
