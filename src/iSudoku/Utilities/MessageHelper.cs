/*
 * Turns solver step records (SudokuMessage) into readable explanation text, and works out which
 * grid units each step touches. InterpretAllMessages joins the output of InterpretMessage over a
 * collection. InterpretMessage chooses an Interpret*Message routine by the exact runtime type of
 * the step's technique; when the technique is neither a candidates nor a direct technique, it goes
 * by the string in additionalInfo instead. Each routine fills ResourceHelper format strings with
 * cell, row, column and box labels built by the shared public helpers: a cell index pos maps to
 * row pos / PuzzleSize, shown as a letter from A, and to column pos % PuzzleSize, shown as a
 * 1-based number. GetAffectedUnitNumberPairs separately fills a caller-supplied list with 0-based
 * unit numbers for the same kinds of step, and no method keeps state between calls.
 */
namespace Syrobex.iSudoku.Utilities
{
    using System;
    using Syrobex.iSudoku;
    using Syrobex.iSudoku.Collections;
    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Techniques;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// All members are static and read only their arguments and the PuzzleState passed in, so the
    /// order in which callers use them does not matter.
    /// </summary>
    internal sealed class MessageHelper
    {
        /// <summary>
        /// Writes the technique tag in angle brackets, then SoleCellLogicFormatText filled with
        /// three things: the unit of positions[0] of the type in puzzleUnits[0], the cell label of
        /// positions[0], and the placed value. positions and puzzleUnits must each hold at least
        /// one entry.
        /// </summary>
        private static string InterpretSoleCellMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            builder.AppendFormat("<{0}> ", message.e.ToString());
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.SoleCellLogicFormatText, GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), InterpretPointFromPos(message.positions[0], state), message.value);
            return builder.ToString();
        }

        /// <summary>
        /// Same layout and arguments as the sole-cell text with a different template, so the two
        /// explanations differ only through their resource strings.
        /// </summary>
        private static string InterpretProcessOfEliminationMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            builder.AppendFormat("<{0}> ", message.e.ToString());
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.ProcessOfEliminationLogicFormatText, GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), InterpretPointFromPos(message.positions[0], state), message.value);
            return builder.ToString();
        }

        /// <summary>
        /// Uses the object-array overload so the template can take four arguments;
        /// Environment.NewLine is passed as argument 1, letting the resource string put the line
        /// break wherever it places {1}.
        /// </summary>
        private static string InterpretBlurryPOEMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            builder.AppendFormat("<{0}> ", message.e.ToString());
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.BlurryPOELogicFormatText1, new object[] { GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), Environment.NewLine, message.value, InterpretPointFromPos(message.positions[0], state) });
            return builder.ToString();
        }

        /// <summary>
        /// Needs only the cell label of positions[0] and the value; puzzleUnits is not read, so it
        /// may be empty for this technique.
        /// </summary>
        private static string InterpretSoleCandidateMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            builder.AppendFormat("<{0}> ", message.e.ToString());
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.SoleCandidateLogicFormatText, InterpretPointFromPos(message.positions[0], state), message.value);
            return builder.ToString();
        }

        /// <summary>
        /// Explains a combined elimination around the box that holds positions[0], and needs a
        /// List&lt;RelatedActions&gt; in additionalInfo. The other boxes named by the actions
        /// decide whether the cells doing the eliminating are described by rows or by columns. The
        /// rows or columns of the cells that remove candidates inside the target box are then
        /// listed, sorted, by GetUnitString.
        /// </summary>
        private static string InterpretCombinedPOEMessage(SudokuMessage message, PuzzleState state)
        {
            int num;
            StringBuilder builder = new StringBuilder();            
            builder.AppendFormat("<{0}> ", message.e.ToString());
            // positions[0] is the cell receiving the value; its box is the target whose candidates
            // the related actions reduce.
            uint num2 = message.positions[0];
            int boxNumber = state.GetBoxNumber(num2);
            // Collects the distinct unit numbers named by the actions, other than the target box;
            // actions whose UNCellsKilled unit is Unknown are skipped, and IndexOf keeps each
            // number once.
            List<uint> list = new List<uint>();
            // Direct cast, so any other additionalInfo type throws InvalidCastException here.
            List<RelatedActions> list2 = (List<RelatedActions>) message.additionalInfo;
            for (int i = 0; i < list2.Count; i++)
            {
                RelatedActions actions = list2[i];
                if (actions.UNCellsKilled.puzzleUnit != PuzzleUnit.Unknown)
                {
                    int unitNumber = actions.UNCellsKilled.unitNumber;
                    if ((unitNumber != boxNumber) && (list.IndexOf((uint) unitNumber) == -1))
                    {
                        list.Add((uint) actions.UNCellsKilled.unitNumber);
                    }
                }
            }
            // Compares band indices by dividing box numbers by BoxSize.Width. In a 9x9 grid with
            // 3-wide boxes, boxes 0..2 give 0 and 3..5 give 1: for target box 4 and first other
            // box 3, both give 1, so flag is true and rows are listed; for other box 1 the result
            // is 0 and columns are listed. Only list[0] is compared, and list must hold at least
            // one unit or indexing throws.
            bool flag = (list[0] / state.BoxSize.Width) == (boxNumber / state.BoxSize.Width);
            // Gathers the distinct 0-based rows or columns of every CellsKilling entry whose
            // action targets the target box itself.
            List<uint> unitList = new List<uint>();
            for (int j = 0; j < list2.Count; j++)
            {
                RelatedActions actions2 = list2[j];
                // Only actions aimed at the target box contribute; actions on the other boxes were
                // used above just to choose the orientation.
                if ((actions2.UNCellsKilled.puzzleUnit != PuzzleUnit.Unknown) && (actions2.UNCellsKilled.unitNumber == boxNumber))
                {
                    num = 0;
                    while (num < actions2.CellsKilling.Count)
                    {
                        int num4;
                        // The single flag chosen above applies to every killing cell, so each
                        // listed index is a row when flag is true and a column otherwise.
                        if (flag)
                        {
                            num4 = (int) state.GetRow(actions2.CellsKilling[num]);
                        }
                        else
                        {
                            num4 = (int) state.GetColumn(actions2.CellsKilling[num]);
                        }
                        if (unitList.IndexOf((uint) num4) == -1)
                        {
                            unitList.Add((uint) num4);
                        }
                        num++;
                    }
                }
            }
            // The plural unit word and GetUnitString both follow the same flag, giving row letters
            // or 1-based column numbers to match.
            string unit = flag ? Syrobex.iSudoku.Utilities.ResourceHelper.RowsText : Syrobex.iSudoku.Utilities.ResourceHelper.ColumnsText;
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CombinedPOELogicFormatText1, GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), unit, GetUnitString(state, unitList, flag));
            builder.AppendLine();
            // The second line restates the target unit and cell together with the placed value.
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CombinedPOELogicFormatText2, GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), message.value, InterpretPointFromPos(message.positions[0], state));
            return builder.ToString();
        }

        /// <summary>
        /// Explains a rectangle elimination. The first related action whose unit is a row or a
        /// column (boxes and Unknown are skipped) sets the orientation, and affectedCells[0] and
        /// affectedCells[3] supply the rectangle's two rows and two columns. affectedCells must
        /// hold at least four entries whose text parses as an int; if no row or column action
        /// exists, only the tag is returned.
        /// </summary>
        private static string InterpretRectanglePOEMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            builder.AppendFormat("<{0}> ", message.e.ToString());
            // Stays Unknown when no action qualifies, which leads to the early return below.
            PuzzleUnit unit = PuzzleUnit.Unknown;
            List<RelatedActions> list2 = (List<RelatedActions>)message.additionalInfo;
            for (int i = 0; i < list2.Count; i++)
            {
                RelatedActions actions = list2[i];
                // The break keeps the first qualifying unit; later actions are not consulted even
                // if their type differs.
                if ((actions.UNCellsKilled.puzzleUnit != PuzzleUnit.Unknown) && (actions.UNCellsKilled.puzzleUnit != PuzzleUnit.Box))
                {
                    unit = actions.UNCellsKilled.puzzleUnit;
                    break;
                }
            }
            bool flag = false;
            // pos holds the parsed indices of affectedCells in their original order; only slots 0
            // and 3 are read below.
            List<uint> pos=new List<uint>();
            for (int j=0;j<message.affectedCells.Count;j++)
            {
                // Goes through each entry's string form, so entries of any type whose text is an
                // int are accepted; other text throws FormatException, and a negative value wraps
                // when cast to uint.
                int curPos=int.Parse(message.affectedCells[j].ToString());
                pos.Add((uint)curPos);
            }
            List<uint> string1List=new List<uint>();
            List<uint> list=new List<uint>();
            // With rows, string1List gets the rows of cells 0 and 3 and list gets their columns.
            // For example, in a 9x9 grid cells 10 and 33 give rows {1, 3}, shown as B and D, and
            // columns {1, 6}, shown as 2 and 7; the column case swaps the two roles.
            if (unit == PuzzleUnit.Row)
            {
                flag = true;
                string1List.Add(state.GetRow(pos[0]));
                string1List.Add(state.GetRow(pos[3]));
                list.Add(state.GetColumn(pos[0]));
                list.Add(state.GetColumn(pos[3]));
            }
            else if (unit == PuzzleUnit.Column)
            {
                flag = false;
                string1List.Add(state.GetColumn(pos[0]));
                string1List.Add(state.GetColumn(pos[3]));
                list.Add(state.GetRow(pos[0]));
                list.Add(state.GetRow(pos[3]));
            }
            else
            {
                // Returns the tag alone, ending in a space with no line break.
                return builder.ToString();
            }
            // string1List is printed in flag's style and list in the opposite style, matching the
            // swap of roles made above.
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.RectanglePOELogicFormatText1, GetUnitString(state, string1List, flag), message.value, GetUnitString(state, list, !flag));
            builder.AppendLine();
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.RectanglePOELogicFormatText2, GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), message.value, InterpretPointFromPos(message.positions[0], state));
            return builder.ToString();
        }

        /// <summary>
        /// Delegates everything to GetSoleCandidateFoundMessage, whose tag comes from the
        /// NakedSingleText resource rather than the technique's ToString.
        /// </summary>
        private static string InterpretNakedSingleMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder @string = new StringBuilder();            
            GetSoleCandidateFoundMessage(@string, message, state, (uint) message.value);
            return @string.ToString();
        }

        /// <summary>
        /// Names the unit from puzzleUnits[0] and the value, then locates the cell inside that
        /// unit. A row needs only the column, a column needs only the row, and a box needs the full
        /// cell label.
        /// </summary>
        private static string InterpretHiddenSingleMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            builder.AppendFormat("<{0}> ", message.e.ToString());
            int num = message.value;
            switch (message.puzzleUnits[0])
            {
                case PuzzleUnit.Row:
                    {
                        uint num2 = message.positions[0];
                        StringBuilder builder2 = new StringBuilder("");
                        // Gives the 1-based column of the cell: pos 40 in a 9x9 grid gives 40 % 9
                        // + 1 = 5.
                        object arg = (num2 % state.PuzzleSize) + 1;
                        builder2.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.ColumnFormatText, arg);
                        string s = builder2.ToString();
                        builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.HiddenSingleLogicFormatText, GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), num, s);
                        return builder.ToString();
                    }
                case PuzzleUnit.Column:
                    {
                        uint num3 = message.positions[0];
                        StringBuilder builder3 = new StringBuilder("");
                        // Gives the row letter: 40 / 9 = 4, and 4 + 0x41 is 'E'.
                        object obj3 = (char) ((num3 / state.PuzzleSize) + 0x41);
                        builder3.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.RowFormatText, obj3);
                        string str2 = builder3.ToString();
                        builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.HiddenSingleLogicFormatText, GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), num, str2);
                        return builder.ToString();
                    }
                // Inside a box neither the row nor the column alone identifies the cell, so the
                // full label in CellFormatText is used.
                case PuzzleUnit.Box:
                    builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.HiddenSingleLogicFormatText, GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), num, GetCellPos(message.positions[0], state));
                    return builder.ToString();
            }
            // Any other unit, such as Unknown, gives only the tag.
            return builder.ToString();
        }

        /// <summary>
        /// Explains an intersection removal. With a single position, the step is reported as a
        /// naked single. Otherwise the second unit comes from GetUnitAndPosition: a box step names
        /// the row or column shared with it, and a row or column step names its block through the
        /// label of the box's first listed cell.
        /// </summary>
        private static string InterpretBlockColumnRowMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder;
            int num;
            PuzzleUnit unit = PuzzleUnit.Unknown;
            object unitNumber = null;
            builder = new StringBuilder();            
            num = message.value;
            // A single position means a placement rather than an elimination, so the naked-single
            // text is used.
            if (message.positions.Length == 1)
            {
                GetSoleCandidateFoundMessage(builder, message, state, (uint) num);
                return builder.ToString();
            }
            builder.AppendFormat("<{0}> ", message.e.ToString());
            // Must run before the Box case below, which reads unit and unitNumber. For a Box step,
            // unit becomes Row or Column, the only two types the object overload of
            // GetPuzzleUnitAndNumberPair formats.
            GetUnitAndPosition(message, state, ref unit, ref unitNumber);
            // If puzzleUnits[0] is Unknown, neither case applies and the result is the tag plus a
            // line break.
            switch (message.puzzleUnits[0])
            {
                case PuzzleUnit.Row:
                case PuzzleUnit.Column:
                    {
                        uint num2 = message.positions[0];
                        StringBuilder builder4 = new StringBuilder("");
                        // The block label is the cell label of the first cell that
                        // PuzzleState.boxIndex lists for the box of positions[0].
                        builder4.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.BlockFormatText, InterpretPointOfBoxFromPos(num2, state));
                        string s = builder4.ToString();
                        builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.IntersectionRemovalLogicFormatText, num, GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), s);
                        builder.AppendLine();
                        uint num3 = message.positions[0];
                        StringBuilder builder5 = new StringBuilder("");
                        builder5.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.BlockFormatText, InterpretPointOfBoxFromPos(num3, state));
                        string str2 = builder5.ToString();
                        builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.IntersectionRemovalLogicFormatText2, num, str2);
                        break;
                    }
                // unitNumber is already in display form here (a row letter or a 1-based column),
                // so it is passed straight to the object overload.
                case PuzzleUnit.Box:
                    {
                        builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.IntersectionRemovalLogicFormatText, num, GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), GetPuzzleUnitAndNumberPair(unitNumber, unit));
                        builder.AppendLine();
                        builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.IntersectionRemovalLogicFormatText2, num, GetPuzzleUnitAndNumberPair(unitNumber, unit));
                        break;
                    }
            }
            // Candidate-technique explanations end with a line break, so concatenated messages
            // each start on a fresh line.
            builder.AppendLine();
            return builder.ToString();
        }

        /// <summary>
        /// Explains a naked subset. additionalInfo holds the int[] of subset values, positions
        /// holds the subset cells, and puzzleUnits[0] names the unit they share. A single position
        /// falls back to the naked-single text.
        /// </summary>
        private static string InterpretNakedSubsetMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            object unitNumber = null;
            PuzzleUnit unit = PuzzleUnit.Unknown;
            if (message.positions.Length == 1)
            {
                GetSoleCandidateFoundMessage(builder, message, state, (uint) message.value);
                return builder.ToString();
            }
            builder.AppendFormat("<{0}> ", message.e.ToString());
            GetUnitAndPosition(message, state, ref unit, ref unitNumber);
            // The first line names the unit, the value set in braces, and the cell labels joined
            // with AndText.
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.NakedSubsetLogicFormatText, GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), GetSubsetValues(message, state), GetSubsetPositions(message, state));
            builder.AppendLine();
            // The value set is built again for the second template; both calls read the same
            // message and give the same text.
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.NakedSubsetLogicFormatText2, GetSubsetValues(message, state), GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]));
            builder.AppendLine();
            return builder.ToString();
        }

        /// <summary>
        /// Takes the same inputs as the naked-subset text, but both templates receive the unit, the
        /// values and the positions, so either resource string may refer to all three.
        /// </summary>
        private static string InterpretHiddenSubsetMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            object unitNumber = null;
            PuzzleUnit unit = PuzzleUnit.Unknown;
            if (message.positions.Length == 1)
            {
                GetSoleCandidateFoundMessage(builder, message, state, (uint) message.value);
                return builder.ToString();
            }
            builder.AppendFormat("<{0}> ", message.e.ToString());
            GetUnitAndPosition(message, state, ref unit, ref unitNumber);

            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.HiddenSubsetLogicFormatText,
                GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnits[0]), 
                GetSubsetValues(message, state), GetSubsetPositions(message, state));

            builder.AppendLine();
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.HiddenSubsetLogicFormatText2,
                GetPuzzleUnitAndNumberPair(message.positions[0],state, message.puzzleUnits[0]),  
                GetSubsetValues(message, state),GetSubsetPositions(message,state)); 
            builder.AppendLine();
            return builder.ToString();
        }

        /// <summary>
        /// Explains an X-wing. puzzleUnits[0] is the base unit type and the opposite type is
        /// derived from it; both pairs of units come from positions[0] and positions[3], so those
        /// two cells must differ in both row and column. A single position reports a naked single.
        /// </summary>
        private static string InterpretXwingMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            if (message.positions.Length == 1)
            {
                GetSoleCandidateFoundMessage(builder, message, state, (uint) message.value);
                return builder.ToString();
            }
            // Any base type other than Row, including Box and Unknown, maps to Row; a Box or
            // Unknown base then gives an empty unitStr1, because
            // XwingGetFormatedOutputFromPositions returns "" for it.
            PuzzleUnit unit = (message.puzzleUnits[0] != PuzzleUnit.Row) ? PuzzleUnit.Row : PuzzleUnit.Column;
            builder.AppendFormat("<{0}> ", message.e.ToString());
            string unitStr1=XwingGetFormatedOutputFromPositions(message,state,message.puzzleUnits[0]);
            string unitStr=XwingGetFormatedOutputFromPositions(message, state, unit);
            // Both templates receive the value, the base units and the opposite units as arguments
            // 0 to 2.
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.XwingLogicFormatText,new object[]{message.value,unitStr1,unitStr});
            builder.AppendLine();
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.XwingLogicFormatText2, new object[] { message.value, unitStr1, unitStr });
            builder.AppendLine();
            return builder.ToString();
        }

        /// <summary>
        /// Explains an XY-wing. The three cells positions[0], [1] and [2], each wrapped in
        /// CellFormatText, fill the first template in that order, and the eliminated value fills
        /// the second. Needs at least three positions unless there is exactly one.
        /// </summary>
        private static string InterpretXYwingMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            if (message.positions.Length == 1)
            {
                GetSoleCandidateFoundMessage(builder, message, state, (uint) message.value);
                return builder.ToString();
            }
            builder.AppendFormat("<{0}> ", message.e.ToString());
            StringBuilder builder2 = new StringBuilder("");
            builder2.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CellFormatText, InterpretPointFromPos(message.positions[0], state));
            string s = builder2.ToString();
            StringBuilder builder3 = new StringBuilder("");
            builder3.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CellFormatText, InterpretPointFromPos(message.positions[1], state));
            string str2 = builder3.ToString();
            StringBuilder builder4 = new StringBuilder("");
            builder4.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CellFormatText, InterpretPointFromPos(message.positions[2], state));
            string str3 = builder4.ToString();
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.XYwingLogicFormatText, s, str2, str3);
            builder.AppendLine();
            // The XY-, XYZ- and WXYZ-wing texts all share this closing template, with the value as
            // its only argument.
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.XYwingLogicFormatText2, message.value);
            builder.AppendLine();
            return builder.ToString();
        }

        /// <summary>
        /// Same shape as the XY-wing text, but the template receives positions[0], [2] and [1] in
        /// that order.
        /// </summary>
        private static string InterpretXYZwingMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            if (message.positions.Length == 1)
            {
                GetSoleCandidateFoundMessage(builder, message, state, (uint) message.value);
                return builder.ToString();
            }
            builder.AppendFormat("<{0}> ", message.e.ToString());
            StringBuilder builder2 = new StringBuilder("");
            builder2.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CellFormatText, InterpretPointFromPos(message.positions[1], state));
            string s = builder2.ToString();
            StringBuilder builder3 = new StringBuilder("");
            builder3.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CellFormatText, InterpretPointFromPos(message.positions[2], state));
            string str2 = builder3.ToString();
            StringBuilder builder4 = new StringBuilder("");
            builder4.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CellFormatText, InterpretPointFromPos(message.positions[0], state));
            string str3 = builder4.ToString();
            // str3 comes from positions[0], str2 from positions[2] and s from positions[1], which
            // sets the argument order described above.
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.XYZwingLogicFormatText, str3, str2, s);
            builder.AppendLine();
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.XYwingLogicFormatText2, message.value);
            builder.AppendLine();
            return builder.ToString();
        }

        /// <summary>
        /// Four cells, positions[0] to positions[3] in order, fill WXYZwingLogicFormatText; the
        /// closing line again uses the XY-wing second template.
        /// </summary>
        private static string InterpretWXYZwingMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            if (message.positions.Length == 1)
            {
                GetSoleCandidateFoundMessage(builder, message, state, (uint) message.value);
                return builder.ToString();
            }
            builder.AppendFormat("<{0}> ", message.e.ToString());
            // A four-slot array is used because the template takes four cell labels.
            object[] args = new object[4];
            StringBuilder builder2 = new StringBuilder("");
            builder2.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CellFormatText, InterpretPointFromPos(message.positions[0], state));
            string str = builder2.ToString();
            args[0] = str;
            StringBuilder builder3 = new StringBuilder("");
            builder3.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CellFormatText, InterpretPointFromPos(message.positions[1], state));
            string str2 = builder3.ToString();
            args[1] = str2;
            StringBuilder builder4 = new StringBuilder("");
            builder4.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CellFormatText, InterpretPointFromPos(message.positions[2], state));
            string str3 = builder4.ToString();
            args[2] = str3;
            StringBuilder builder5 = new StringBuilder("");
            builder5.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CellFormatText, InterpretPointFromPos(message.positions[3], state));
            string str4 = builder5.ToString();
            args[3] = str4;
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.WXYZwingLogicFormatText, args);
            builder.AppendLine();
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.XYwingLogicFormatText2, message.value);
            builder.AppendLine();
            return builder.ToString();
        }

        /// <summary>
        /// Explains a swordfish. str lists the three base units taken from positions 0, 3 and 6.
        /// str2 lists three units of the opposite type, from positions 0, 1 and the first later
        /// slot in a third line. If no such third line exists, the ArgumentNullException thrown by
        /// SwordfishGetFormatedOutputFromPositions passes out of this method.
        /// </summary>
        private static string InterpretSwordfishMessage(SudokuMessage message, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder();            
            if (message.positions.Length == 1)
            {
                GetSoleCandidateFoundMessage(builder, message, state, (uint) message.value);
                return builder.ToString();
            }
            // Any base type other than Row maps to Row, in the same way as for the X-wing.
            PuzzleUnit unit2 = (message.puzzleUnits[0] != PuzzleUnit.Row) ? PuzzleUnit.Row : PuzzleUnit.Column;
            builder.AppendFormat("<{0}> ", message.e.ToString());
            PuzzleUnit currentPuzzleUnit = message.puzzleUnits[0];
            // Passing the base type twice asks for the list of base units.
            string str = SwordfishGetFormatedOutputFromPositions(message, state, currentPuzzleUnit, currentPuzzleUnit);
            // Passing the base type and then the opposite type asks for the three units found by
            // the third-line scan.
            string str2 = SwordfishGetFormatedOutputFromPositions(message, state, message.puzzleUnits[0], unit2);
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.SwordfishLogicFormatText, message.value, str, str2);
            builder.AppendLine();
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.SwordfishLogicFormatText2, message.value, str, str2);
            builder.AppendLine();
            return builder.ToString();
        }

        /// <summary>
        /// A null state throws before anything else, and a null collection gives an empty string.
        /// Messages are explained in enumeration order and joined with no separator, relying on
        /// each explanation's own trailing line break where it has one.
        /// </summary>
        public static string InterpretAllMessages(MessageCollection messageColl, PuzzleState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }
            if (messageColl == null)
            {
                return "";
            }
            StringBuilder builder = new StringBuilder();            
            // Any message for which InterpretMessage finds nothing adds an empty string, so it
            // leaves no trace in the result.
            foreach (SudokuMessage message in messageColl)
            {
                builder.Append(InterpretMessage(message, state));                
            }
            return builder.ToString();
        }

        /// <summary>
        /// Dispatch is by exact runtime type, so subclasses of the listed techniques fall through;
        /// naked and hidden subsets are the exception, matched by their direct base type. A
        /// candidates or direct technique that matches no entry gives an empty string. Steps
        /// without such a technique are told apart by the string in additionalInfo.
        /// </summary>
        public static string InterpretMessage(SudokuMessage message, PuzzleState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }
            StringBuilder builder = new StringBuilder();            
            // IsSubclassOf is false for the type itself, so an object whose type is exactly
            // CandidatesTechnique skips this branch and the next one.
            if ((message.e != null) && message.e.GetType().IsSubclassOf(typeof(CandidatesTechnique)))
            {
                CandidatesTechnique technique = (CandidatesTechnique) message.e;
                Type techniqueType = technique.GetType();
                if (techniqueType == typeof(NakedSingleTechnique))
                {
                    return InterpretNakedSingleMessage(message, state);
                }
                if (techniqueType == typeof(HiddenSingleTechnique))
                {
                    return InterpretHiddenSingleMessage(message, state);
                }
                if (techniqueType == typeof(BlockAndColumnRowInteractionTechnique))
                {
                    return InterpretBlockColumnRowMessage(message, state);
                }
                // Matches any class derived directly from NakedSubsetTechnique;
                // NakedSubsetTechnique itself and deeper subclasses do not match.
                if (techniqueType.BaseType == typeof(NakedSubsetTechnique))
                {
                    return InterpretNakedSubsetMessage(message, state);
                }
                if (techniqueType.BaseType == typeof(HiddenSubsetTechnique))
                {
                    return InterpretHiddenSubsetMessage(message, state);
                }
                if (techniqueType == typeof(XwingTechnique))
                {
                    return InterpretXwingMessage(message, state);
                }
                if (techniqueType == typeof(XYwingTechnique))
                {
                    return InterpretXYwingMessage(message, state);
                }
                if (techniqueType == typeof(XYZwingTechnique))
                {
                    return InterpretXYZwingMessage(message, state);
                }
                if (techniqueType == typeof(SwordfishTechnique))
                {
                    return InterpretSwordfishMessage(message, state);
                }
                if (techniqueType == typeof(WXYZwingTechnique))
                {
                    return InterpretWXYZwingMessage(message, state);
                }
            }
            else if ((message.e != null) && message.e.GetType().IsSubclassOf(typeof(DirectTechnique)))
            {
                DirectTechnique technique2 = (DirectTechnique) message.e;
                Type techniqueType2 = technique2.GetType();
                if (techniqueType2 == typeof(SoleCellTechnique))
                {
                    return InterpretSoleCellMessage(message, state);
                }
                if (techniqueType2 == typeof(ProcessOfEliminationTechnique))
                {
                    return InterpretProcessOfEliminationMessage(message, state);
                }
                if (techniqueType2 == typeof(BlurryPOETechnique))
                {
                    return InterpretBlurryPOEMessage(message, state);
                }
                if (techniqueType2 == typeof(SoleCandidateTechnique))
                {
                    return InterpretSoleCandidateMessage(message, state);
                }
                if (techniqueType2 == typeof(CombinedPOETechnique))
                {
                    return InterpretCombinedPOEMessage(message, state);
                }
                if (techniqueType2 == typeof(RectanglePOETechnique))
                {
                    return InterpretRectanglePOEMessage(message, state);
                }
            }
            else
            {
                // Reached when e is null or derives from neither base class. additionalInfo must
                // then be a string or null, since any other type throws InvalidCastException; a
                // null string matches no label and leads on to the IsEmpty check.
                string str = (string)message.additionalInfo;
                if (str == "InitialEliminationTechnique")
                {
                    // Reads the cell's current content from state and prints it as a number next
                    // to the cell label.
                    int index = (int) message.positions[0];
                    SudokuByte b = state[index];
                    builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.InitialEliminationFormatText, InterpretPointFromPos((uint) index, state), (uint) b);
                    builder.AppendLine();
                }
                else if (str == "InitialPossibleCandidates")
                {
                    // AppendLine with a resource string gives a complete line; unlike the other
                    // branches, the DoColumnRowBlockElimination branch below adds no line break.
                    builder.AppendLine(Syrobex.iSudoku.Utilities.ResourceHelper.InitializeSolutionGridText);
                }
                else if (str == "BruteForce")
                {
                    builder.AppendLine(Syrobex.iSudoku.Utilities.ResourceHelper.UseBruteForceText1);
                }
                else if (str == "DoColumnRowBlockElimination")
                {
                    builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.RemoveValueFromCRBLogicFormatText, message.value);
                }
                else if (message.IsEmpty)
                {
                    // An empty message with no recognised label gets the brute-force text, while
                    // any other unrecognised step gives an empty string.
                    builder.AppendLine(Syrobex.iSudoku.Utilities.ResourceHelper.UseBruteForceText1);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Maps 0 to 'A', 1 to 'B' and so on, the same letter scheme used for rows throughout.
        /// </summary>
        public static char InterpretAlphabetFromValue(uint value)
        {
            return (char) (value + 0x41);
        }

        /// <summary>
        /// Returns a boxed value whose type depends on the unit: a char row letter, a uint 1-based
        /// column, or an int 1-based box number. For pos 40 in a 9x9 grid, Row gives 'E', Column
        /// gives 5, and Box gives GetBoxNumber(40) + 1. Any other unit throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static object InterpretCoordinateFromPos(uint pos, PuzzleState state, PuzzleUnit puzzleUnit)
        {
            switch (puzzleUnit)
            {
                case PuzzleUnit.Row:
                    return (char) ((pos / state.PuzzleSize) + 0x41);

                case PuzzleUnit.Column:
                    return (pos % state.PuzzleSize) + 1;

                case PuzzleUnit.Box:
                    return (state.GetBoxNumber(pos) + 1);
            }
            throw new ArgumentOutOfRangeException("InterpretCoordinateFromPos");
        }

        /// <summary>
        /// The cell label is the row letter then the 1-based column, in brackets: pos 0 gives
        /// "[A1]", and pos 80 in a 9x9 grid gives 80 / 9 = 8, which is 'I', and 80 % 9 + 1 = 9, so
        /// "[I9]".
        /// </summary>
        public static string InterpretPointFromPos(uint pos, PuzzleState state)
        {
            StringBuilder builder = new StringBuilder("");
            builder.AppendFormat("[{0}{1}]", (char) ((pos / state.PuzzleSize) + 0x41), (pos % state.PuzzleSize) + 1);
            return builder.ToString();
        }

        /// <summary>
        /// The caller supplies a unit number already in display form. Box and Unknown give an empty
        /// string because only rows and columns are handled.
        /// </summary>
        public static string GetPuzzleUnitAndNumberPair(object unitNumber, PuzzleUnit puzzleUnit)
        {
            StringBuilder builder = new StringBuilder("");
            switch (puzzleUnit)
            {
                case PuzzleUnit.Row:
                    builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.RowFormatText, unitNumber);
                    break;

                case PuzzleUnit.Column:
                    builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.ColumnFormatText, unitNumber);
                    break;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Works the unit number out from pos: the row letter, the 1-based column, or for Box the
        /// label of the box's first listed cell. Unknown gives an empty string rather than
        /// throwing.
        /// </summary>
        public static string GetPuzzleUnitAndNumberPair(uint pos, PuzzleState state, PuzzleUnit puzzleUnit)
        {
            StringBuilder builder = new StringBuilder("");
            switch (puzzleUnit)
            {
                case PuzzleUnit.Row:
                    builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.RowFormatText, InterpretCoordinateFromPos(pos, state, PuzzleUnit.Row));
                    break;

                case PuzzleUnit.Column:
                    builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.ColumnFormatText, InterpretCoordinateFromPos(pos, state, PuzzleUnit.Column));
                    break;

                case PuzzleUnit.Box:
                    builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.BlockFormatText, InterpretPointOfBoxFromPos(pos, state));
                    break;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Wraps the bracketed cell label of pos in CellFormatText.
        /// </summary>
        public static string GetCellPos(uint pos, PuzzleState state)
        {
            StringBuilder stringBuilder = new StringBuilder("");
            stringBuilder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.CellFormatText, InterpretPointFromPos(pos, state));
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Names a box by one of its cells: the cell index in column 0 of PuzzleState.boxIndex for
        /// the box that contains pos, formatted as a cell label.
        /// </summary>
        public static string InterpretPointOfBoxFromPos(uint pos, PuzzleState state)
        {
            int boxNumber = state.GetBoxNumber(pos);
            return InterpretPointFromPos(PuzzleState.boxIndex[boxNumber, 0], state);
        }

        /// <summary>
        /// Writes the naked-single tag and text for positions[0] and the given value into the
        /// caller's builder; a null builder is left alone and nothing is written. Several
        /// Interpret*Message methods use it when a step has only one position.
        /// </summary>
        public static void GetSoleCandidateFoundMessage(StringBuilder @string, SudokuMessage message, PuzzleState state, uint value)
        {
            if (@string != null)
            {
                @string.AppendFormat("<{0}> ", Syrobex.iSudoku.Utilities.ResourceHelper.NakedSingleText);
                @string.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.NakedSingleLogicFormatText, value, InterpretPointFromPos(message.positions[0], state));
            }
        }

        /// <summary>
        /// Clears affectedUnits, then adds the units a step touches as pairs of unit type and
        /// 0-based number. Rows and columns are 0-based indices and boxes are GetBoxNumber values,
        /// unlike the 1-based labels in the text. Unknown with -1 marks a step that affects no
        /// particular unit. A null message leaves the list empty.
        /// </summary>
        public static void GetAffectedUnitNumberPairs(SudokuMessage message, PuzzleState state, List<UnitNumberPair> affectedUnits)
        {
            // Clearing first lets callers reuse one list across messages.
            affectedUnits.Clear();
            if (message != null)
            {
                UnitNumberPair item = new UnitNumberPair();
                // Direct techniques add nothing, since the else branch below excludes them. Among
                // candidate techniques, single-position steps other than naked singles add
                // nothing, and so do hidden subsets and techniques not listed.
                if ((message.e != null) && message.e.GetType().IsSubclassOf(typeof(CandidatesTechnique)))
                {
                    CandidatesTechnique technique = (CandidatesTechnique) message.e;
                    Type techniqueType = technique.GetType();
                    if (techniqueType == typeof(NakedSingleTechnique))
                    {
                        item.puzzleUnit = PuzzleUnit.Unknown;
                        item.unitNumber = -1;
                        affectedUnits.Add(item);
                    }
                    else if (message.positions.Length != 1)
                    {
                        if (techniqueType == typeof(BlockAndColumnRowInteractionTechnique))
                        {
                            // For a box-based intersection, the affected unit is the row that
                            // positions[0] and [1] share when their rows match; otherwise it is
                            // the column of positions[0]. A row- or column-based intersection
                            // gives the box of positions[0].
                            if (message.puzzleUnits[0] == PuzzleUnit.Box)
                            {
                                uint[] numArray2 = message.positions;
                                uint firstPos = numArray2[0];
                                // Example in a 9x9 grid: cells 3 and 5 both give 3 / 9 = 0, so the
                                // pair is row 0; cells 3 and 12 give rows 0 and 1, so the pair is
                                // column 3 % 9 = 3.
                                if ((firstPos / state.PuzzleSize) == (numArray2[1] / state.PuzzleSize))
                                {
                                    item.puzzleUnit = PuzzleUnit.Row;
                                    item.unitNumber = (int) (firstPos / state.PuzzleSize);
                                }
                                else
                                {
                                    item.puzzleUnit = PuzzleUnit.Column;
                                    item.unitNumber = (int) (firstPos % state.PuzzleSize);
                                }
                            }
                            else
                            {
                                item.puzzleUnit = PuzzleUnit.Box;
                                item.unitNumber = state.GetBoxNumber(message.positions[0]);
                            }
                            affectedUnits.Add(item);
                        }
                        else if (techniqueType.BaseType == typeof(NakedSubsetTechnique))
                        {
                            item.puzzleUnit = PuzzleUnit.Unknown;
                            item.unitNumber = -1;
                            affectedUnits.Add(item);
                        }
                        else if (techniqueType.BaseType != typeof(HiddenSubsetTechnique))
                        {
                            // Reached for every other candidate technique with more than one
                            // position, except hidden subsets.
                            if (techniqueType == typeof(XwingTechnique))
                            {
                                // A row-based X-wing adds the two columns of positions[0] and [1];
                                // a column-based one adds their two rows; any other base type adds
                                // nothing.
                                if (message.puzzleUnits[0] == PuzzleUnit.Row)
                                {
                                    item.puzzleUnit = PuzzleUnit.Column;
                                    item.unitNumber = (int) (message.positions[0] % state.PuzzleSize);
                                    affectedUnits.Add(item);
                                    item.unitNumber = (int) (message.positions[1] % state.PuzzleSize);
                                    affectedUnits.Add(item);
                                }
                                else if (message.puzzleUnits[0] == PuzzleUnit.Column)
                                {
                                    item.puzzleUnit = PuzzleUnit.Row;
                                    item.unitNumber = (int) (message.positions[0] / state.PuzzleSize);
                                    affectedUnits.Add(item);
                                    item.unitNumber = (int) (message.positions[1] / state.PuzzleSize);
                                    affectedUnits.Add(item);
                                }
                            }
                            else if (techniqueType == typeof(XYwingTechnique))
                            {
                                // When positions[0] and [2] lie in different boxes, the pairs are
                                // the column of positions[1] and the row of positions[2]. When
                                // they share a box, the code adds the rows of positions[0] and
                                // [2], or their columns if positions[0] and [1] are not in one
                                // row, followed by the box of positions[1].
                                if (!state.SameBox(message.positions[0], message.positions[2]))
                                {
                                    item.puzzleUnit = PuzzleUnit.Column;
                                    item.unitNumber = (int) state.GetColumn(message.positions[1]);
                                    affectedUnits.Add(item);
                                    item.puzzleUnit = PuzzleUnit.Row;
                                    item.unitNumber = (int) state.GetRow(message.positions[2]);
                                    affectedUnits.Add(item);
                                }
                                else
                                {
                                    if (state.GetRow(message.positions[0]) == state.GetRow(message.positions[1]))
                                    {
                                        item.puzzleUnit = PuzzleUnit.Row;
                                        item.unitNumber = (int) state.GetRow(message.positions[0]);
                                        affectedUnits.Add(item);
                                        item.puzzleUnit = PuzzleUnit.Row;
                                        item.unitNumber = (int) state.GetRow(message.positions[2]);
                                        affectedUnits.Add(item);
                                    }
                                    else
                                    {
                                        item.puzzleUnit = PuzzleUnit.Column;
                                        item.unitNumber = (int) state.GetColumn(message.positions[0]);
                                        affectedUnits.Add(item);
                                        item.puzzleUnit = PuzzleUnit.Column;
                                        item.unitNumber = (int) state.GetColumn(message.positions[2]);
                                        affectedUnits.Add(item);
                                    }
                                    item.puzzleUnit = PuzzleUnit.Box;
                                    item.unitNumber = state.GetBoxNumber(message.positions[1]);
                                    affectedUnits.Add(item);
                                }
                            }
                            else if (techniqueType == typeof(SwordfishTechnique))
                            {
                                // Adds the lines of positions[0] and [1] in the opposite unit
                                // type, then scans slots 2 to 8 for the first used slot that lies
                                // in a third line. Slots holding uint.MaxValue count as empty, and
                                // positions must have at least nine entries unless a match is
                                // found earlier.
                                PuzzleUnit unit = message.puzzleUnits[0];
                                if (unit == PuzzleUnit.Row)
                                {
                                    item.puzzleUnit = PuzzleUnit.Column;
                                    item.unitNumber = (int) state.GetColumn(message.positions[0]);
                                    affectedUnits.Add(item);
                                    item.unitNumber = (int) state.GetColumn(message.positions[1]);
                                    affectedUnits.Add(item);
                                    // Resetting to -1 lets the check below tell whether the scan
                                    // found a third line.
                                    item.unitNumber = -1;
                                    int num = 2;
                                    while (num < 9)
                                    {
                                        uint num2 = message.positions[num];
                                        if ((num2 != uint.MaxValue) && ((state.GetColumn(num2) != state.GetColumn(message.positions[0])) && (state.GetColumn(num2) != state.GetColumn(message.positions[1]))))
                                        {
                                            item.unitNumber = (int) state.GetColumn(message.positions[num]);
                                            break;
                                        }
                                        num++;
                                    }
                                    // If no third line is found, ArgumentNullException is thrown
                                    // after the first two pairs were already added, leaving the
                                    // caller's list partly filled.
                                    if (item.unitNumber == -1)
                                    {
                                        throw new ArgumentNullException("unitNumberPair.unitNumber in Swordfish");
                                    }
                                    affectedUnits.Add(item);
                                }
                                else if (unit == PuzzleUnit.Column)
                                {
                                    item.puzzleUnit = PuzzleUnit.Row;
                                    item.unitNumber = (int) state.GetRow(message.positions[0]);
                                    affectedUnits.Add(item);
                                    item.unitNumber = (int) state.GetRow(message.positions[1]);
                                    affectedUnits.Add(item);
                                    item.unitNumber = -1;
                                    int num3 = 2;
                                    while (num3 < 9)
                                    {
                                        uint num4 = message.positions[num3];
                                        if ((num4 != uint.MaxValue) && ((state.GetRow(num4) != state.GetRow(message.positions[0])) && (state.GetRow(num4) != state.GetRow(message.positions[1]))))
                                        {
                                            item.unitNumber = (int) state.GetRow(message.positions[num3]);
                                            break;
                                        }
                                        num3++;
                                    }
                                    if (item.unitNumber == -1)
                                    {
                                        throw new ArgumentNullException("unitNumberPair.unitNumber in Swordfish");
                                    }
                                    affectedUnits.Add(item);
                                }
                            }
                        }
                    }
                }
                else if ((message.e == null) || !message.e.GetType().IsSubclassOf(typeof(DirectTechnique)))
                {
                    // Steps without a candidates or direct technique are identified by this
                    // string; a non-string additionalInfo throws InvalidCastException.
                    string str = (string)message.additionalInfo;
                    // "SetSoleCandidate" and "InitialEliminationTechnique" take the else branch,
                    // which adds the box, column and row of positions[0] in that order.
                    // "InitialPossibleCandidates" and "BruteForce" add Unknown with -1, and any
                    // other string adds nothing.
                    if ((str != "SetSoleCandidate") && (str != "InitialEliminationTechnique"))
                    {
                        if ((str == "InitialPossibleCandidates") || (str == "BruteForce"))
                        {
                            item.puzzleUnit = PuzzleUnit.Unknown;
                            item.unitNumber = -1;
                            affectedUnits.Add(item);
                        }
                    }
                    else
                    {
                        int index = (int) message.positions[0];
                        item.puzzleUnit = PuzzleUnit.Box;
                        item.unitNumber = state.GetBoxNumber((uint) index);
                        affectedUnits.Add(item);
                        item.puzzleUnit = PuzzleUnit.Column;
                        item.unitNumber = (int) state.GetColumn((uint) index);
                        affectedUnits.Add(item);
                        item.puzzleUnit = PuzzleUnit.Row;
                        item.unitNumber = (int) state.GetRow((uint) index);
                        affectedUnits.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the second unit of an intersection step and writes it to the ref arguments in
        /// display form. For a Box step it compares the rows of positions[0] and [1]: equal rows
        /// give Row with a letter, otherwise Column with a 1-based number. A row or column step
        /// gives Box with GetBoxNumber + 1. Box steps need at least two positions.
        /// </summary>
        public static void GetUnitAndPosition(SudokuMessage message, PuzzleState state, ref PuzzleUnit interactUnit, ref object unitNumber)
        {
            if (message.puzzleUnits[0] == PuzzleUnit.Box)
            {
                uint[] numArray = message.positions;
                if ((numArray[0] / state.PuzzleSize) == (numArray[1] / state.PuzzleSize))
                {
                    interactUnit = PuzzleUnit.Row;
                    // Example: positions[0] = 12 in a 9x9 grid gives 12 / 9 = 1, which is 'B'.
                    unitNumber = (char) ((message.positions[0] / state.PuzzleSize) + 0x41);
                }
                else
                {
                    interactUnit = PuzzleUnit.Column;
                    // Example: positions[0] = 12 gives 12 % 9 + 1 = 4.
                    unitNumber = (message.positions[0] % state.PuzzleSize) + 1;
                }
            }
            else
            {
                interactUnit = PuzzleUnit.Box;
                unitNumber = state.GetBoxNumber(message.positions[0]) + 1;
            }
        }

        /// <summary>
        /// Reads the subset values from additionalInfo, which must be an int[] or null. Values 3
        /// and 7 give "{3, 7}" in array order, null gives "", and an empty array gives "{}".
        /// </summary>
        public static string GetSubsetValues(SudokuMessage message, PuzzleState state)
        {
            string str = "";
            object additionalInfo = message.additionalInfo;
            if (additionalInfo != null)
            {
                int[] numArray2 = (int[]) additionalInfo;
                int length = numArray2.Length;
                for (int i = 0; i < length; i++)
                {
                    str = str + string.Format("{0}", numArray2[i]);
                    if (i < (length - 1))
                    {
                        str = str + ", ";
                    }
                }
                str = "{" + str + "}";
            }
            return str;
        }

        /// <summary>
        /// Joins the cell labels in position order, with a space between entries and AndText before
        /// the last. Three cells give "[A1] [A5]" + AndText + "[A9]", two give "[A1]" + AndText +
        /// "[A5]", one gives just its label, and none gives "".
        /// </summary>
        public static string GetSubsetPositions(SudokuMessage message, PuzzleState state)
        {
            string s = "";
            for (int i = 0; i < message.positions.Length; i++)
            {
                s = s + InterpretPointFromPos(message.positions[i], state);
                int length = message.positions.Length;
                if (i < (length - 1))
                {
                    if (i == (length - 2))
                    {
                        s = s + Syrobex.iSudoku.Utilities.ResourceHelper.AndText;
                    }
                    else
                    {
                        s = s + " ";
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Sorts unitList in place, so the caller's list is reordered. When row is true it prints
        /// indices as letters inside RowsFormatText, so {4, 1} becomes "{B, E}"; when false it
        /// prints 1-based numbers inside ColumnsFormatText, so {4, 1} becomes "{2, 5}". An empty
        /// list gives "{}" inside the template.
        /// </summary>
        public static string GetUnitString(PuzzleState state, List<uint> unitList, bool row)
        {
            StringBuilder builder = new StringBuilder();            
            StringBuilder builder2 = new StringBuilder();            
            unitList.Sort();
            if (row)
            {
                builder2.Append("{");
                for (int i = 0; i < unitList.Count; i++)
                {
                    uint num2 = unitList[i];
                    builder2.AppendFormat("{0}", (char) (num2 + 'A'));
                    if (i < (unitList.Count - 1))
                    {
                        builder2.Append(", ");
                    }
                }
                builder2.Append("}");
                builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.RowsFormatText, builder2.ToString());
                return builder.ToString();
            }
            builder2.Append("{");
            for (int j = 0; j < unitList.Count; j++)
            {
                builder2.AppendFormat("{0}", unitList[j] + 1);
                if (j < (unitList.Count - 1))
                {
                    builder2.Append(", ");
                }
            }
            builder2.Append("}");
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.ColumnsFormatText, builder2.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// Reads the positions at the indices in indexArray and lists their rows as letters, in
        /// indexArray order, without sorting or removing repeats. For indexArray {0, 3} with
        /// positions 10 and 33 in a 9x9 grid, the rows are 1 and 3, giving "{B, D}".
        /// </summary>
        public static string GetRowsString(SudokuMessage message, PuzzleState state, int[] indexArray)
        {
            StringBuilder builder = new StringBuilder();            
            StringBuilder builder2 = new StringBuilder();            
            int length = indexArray.Length;
            int[] innerIndexArray = new int[length];
            for (int i = 0; i < length; i++)
            {
                innerIndexArray[i] = (int) (message.positions[indexArray[i]] / state.PuzzleSize);
            }
            builder2.Append("{");
            for (int j = 0; j < indexArray.Length; j++)
            {
                builder2.AppendFormat("{0}", (char) (innerIndexArray[j] + 0x41));
                if (j < (indexArray.Length - 1))
                {
                    builder2.Append(", ");
                }
            }
            builder2.Append("}");
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.RowsFormatText, builder2.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// Column counterpart of GetRowsString, except that the columns are sorted in ascending
        /// order before printing: positions 33 and 10 give columns 6 and 1, printed as "{2, 7}".
        /// </summary>
        public static string GetColumnsString(SudokuMessage message, PuzzleState state, int[] indexArray)
        {
            StringBuilder builder = new StringBuilder();            
            StringBuilder builder2 = new StringBuilder();            
            int length = indexArray.Length;
            int[] innerIndexArray = new int[length];
            for (int i = 0; i < length; i++)
            {
                innerIndexArray[i] = (int) (message.positions[indexArray[i]] % state.PuzzleSize);
            }
            Array.Sort<int>(innerIndexArray);
            builder2.Append("{");
            for (int j = 0; j < innerIndexArray.Length; j++)
            {
                builder2.AppendFormat("{0}", innerIndexArray[j] + 1);
                if (j < (indexArray.Length - 1))
                {
                    builder2.Append(", ");
                }
            }
            builder2.Append("}");
            builder.AppendFormat(Syrobex.iSudoku.Utilities.ResourceHelper.ColumnsFormatText, builder2.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// Uses positions[0] and positions[3] as the two X-wing corners and lists their rows or
        /// columns depending on puzzleUnit; Box or Unknown gives "".
        /// </summary>
        public static string XwingGetFormatedOutputFromPositions(SudokuMessage message, PuzzleState state, PuzzleUnit puzzleUnit)
        {
            int[] indexArray;
            if (puzzleUnit == PuzzleUnit.Row)
            {
                indexArray = new int[2];
                indexArray[0] = 0;
                indexArray[1] = 3;
                return GetRowsString(message, state, indexArray);
            }
            if (puzzleUnit == PuzzleUnit.Column)
            {
                indexArray= new int[2];
                indexArray[0]=0;
                indexArray[1]=3;
                return GetColumnsString(message, state, indexArray);
            }
            return "";
        }

        /// <summary>
        /// origPuzzleUnit is the base type. Asking for the same type lists the base units from
        /// positions 0, 3 and 6, as rows or as columns. Asking for the other type lists the units
        /// of positions 0, 1 and the first later used slot that lies in a third line. Any other
        /// combination gives "".
        /// </summary>
        public static string SwordfishGetFormatedOutputFromPositions(SudokuMessage message, PuzzleState state, PuzzleUnit origPuzzleUnit, PuzzleUnit currentPuzzleUnit)
        {
            int num;
            int[] indexArray;
            int[] numArray2;
            if (origPuzzleUnit == PuzzleUnit.Row)
            {
                if (currentPuzzleUnit == PuzzleUnit.Row)
                {
                    indexArray = new int[3];
                    indexArray[0] = 0;
                    indexArray[1] = 3;
                    indexArray[2] = 6;
                    return GetRowsString(message, state, indexArray);
                }
                if (currentPuzzleUnit != PuzzleUnit.Column)
                {
                    return "";
                }
                num = -1;
                // Scans slots 2 to 8 for the first slot that is not uint.MaxValue and whose column
                // differs from those of positions[0] and [1].
                for (int i = 2; i < 9; i++)
                {
                    uint num2 = message.positions[i];
                    if ((num2 != uint.MaxValue) && ((state.GetColumn(num2) != state.GetColumn(message.positions[0])) && (state.GetColumn(num2) != state.GetColumn(message.positions[1]))))
                    {
                        num = i;
                        break;
                    }
                }
                // ArgumentNullException is thrown when no third column exists, even though no
                // argument is null.
                if (num == -1)
                {
                    throw new ArgumentNullException("Index3 in Swordfish");
                }
                // The result is sorted by GetColumnsString, so the order of slots 0, 1 and num
                // does not affect the output.
                numArray2 = new int[3];
                numArray2[0] = 0;
                numArray2[1] = 1;
                numArray2[2] = num;
                return GetColumnsString(message, state, numArray2);
            }
            // Everything except a column base asked for rows is settled here: a column base asked
            // for columns lists positions 0, 3 and 6, and any other combination gives "".
            if ((origPuzzleUnit != PuzzleUnit.Column) || (currentPuzzleUnit != PuzzleUnit.Row))
            {
                if ((origPuzzleUnit == PuzzleUnit.Column) && (currentPuzzleUnit == PuzzleUnit.Column))
                {
                    indexArray = new int[3];
                    indexArray[0] = 0;
                    indexArray[1] = 3;
                    indexArray[2] = 6;
                    return GetColumnsString(message, state, indexArray);
                }
                return "";
            }
            // Same scan as the row-base case above, using rows in place of columns.
            num = -1;
            for (int j = 2; j < 9; j++)
            {
                uint num3 = message.positions[j];
                if ((num3 != uint.MaxValue) && ((state.GetRow(num3) != state.GetRow(message.positions[0])) && (state.GetRow(num3) != state.GetRow(message.positions[1]))))
                {
                    num = j;
                    break;
                }
            }
            if (num == -1)
            {
                throw new ArgumentNullException("Index3 in Swordfish");
            }
            // GetRowsString does not sort, so the rows appear in slot order 0, 1, num.
            numArray2 = new int[3];
            numArray2[0] = 0;
            numArray2[1] = 1;
            numArray2[2] = num;
            return GetRowsString(message, state, numArray2);
        }
    }
}
