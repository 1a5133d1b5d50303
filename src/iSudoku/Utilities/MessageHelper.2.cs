/*
 * Turns solver messages into readable explanation text for a Sudoku step log, and works out which
 * rows, columns or boxes a step touched. InterpretMessage picks a formatter from the exact runtime
 * type of the message's technique object. When there is no such object, it picks one from a string
 * tag in additionalInfo instead. Each formatter writes a "<name> " header from ResourceHelper,
 * then fills localized format strings with cell points, unit labels and the candidate value.
 * Shared helpers turn a linear cell position into labels: rows become letters from 'A', columns
 * and boxes 1-based numbers, and cells "[C3]"-style points. Every method is static and keeps no
 * state, so all geometry comes from the PuzzleState passed in, while GetAffectedUnitNumberPairs
 * fills a caller's list with 0-based unit numbers for the same messages.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Syrobex.iSuDoKu.Collections;
using Syrobex.iSuDoKu.ElementType;
using Syrobex.iSuDoKu.Techniques;

namespace Syrobex.iSuDoKu.Utilities
{
    /// <summary>
    /// All members are static and the class holds no fields, so calls are independent of each other
    /// and need no setup order.
    /// </summary>
    internal sealed class MessageHelper
    {
        #region Private methods

        /// <summary>
        /// Builds the sole-cell text from the header tag and SoleCellLogicFormatText, filled with
        /// the label of the unit holding positions[0] in message.puzzleUnit as {0}, that cell's
        /// point as {1} and the placed value as {2}. Only positions[0] is read, so the message
        /// needs at least one position.
        /// </summary>
        static string InterpretSoleCellMessage(SuDoKuMessage message, PuzzleState state)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("<{0}> ", ResourceHelper.SoleCellText);
            sb.AppendFormat(ResourceHelper.SoleCellLogicFormatText,
                GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                InterpretPointFromPos(message.positions[0], state), message.value);

            return sb.ToString();
        }

        /// <summary>
        /// Same layout as the sole-cell text but with the process-of-elimination header and format;
        /// the arguments are unit label, cell point and value, in that order.
        /// </summary>
        static string InterpretProcessOfEliminationMessage(SuDoKuMessage message, PuzzleState state)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("<{0}> ", ResourceHelper.ProcessOfEliminationText);
            sb.AppendFormat(ResourceHelper.ProcessOfEliminationLogicFormatText,
                GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                InterpretPointFromPos(message.positions[0], state), message.value);

            return sb.ToString();
        }

        /// <summary>
        /// The arguments are ordered differently from the two formatters above: {0} is the unit
        /// label and {1} is Environment.NewLine, so the format string can break the line itself.
        /// {2} is the value and {3} is the cell point.
        /// </summary>
        static string InterpretBlurryPOEMessage(SuDoKuMessage message, PuzzleState state)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("<{0}> ", ResourceHelper.BlurryPOEText);
            sb.AppendFormat(ResourceHelper.BlurryPOELogicFormatText1,
                GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                Environment.NewLine, message.value, InterpretPointFromPos(message.positions[0], state));

            return sb.ToString();
        }

        /// <summary>
        /// No unit label is involved here; the format receives only the cell point as {0} and the
        /// value as {1}.
        /// </summary>
        static string InterpretSoleCandidateMessage(SuDoKuMessage message, PuzzleState state)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("<{0}> ", ResourceHelper.SoleCandidateText);
            sb.AppendFormat(ResourceHelper.SoleCandidateLogicFormatText,
                InterpretPointFromPos(message.positions[0], state), message.value);

            return sb.ToString();
        }

        /// <summary>
        /// Explains a combined process-of-elimination step from the RelatedActions list stored in
        /// message.additionalInfo, which must be a List&lt;RelatedActions&gt;. It first finds the
        /// other units that were cleared and uses them to decide whether the clearing ran along
        /// rows or columns. It then collects the rows or columns of the cells that cleared the
        /// target box, and writes two lines: the reasoning and the resulting placement.
        /// </summary>
        static string InterpretCombinedPOEMessage(SuDoKuMessage message, PuzzleState state)
        {
            List<uint> tempList;
            List<uint> unitList;
            List<RelatedActions> raList;
            RelatedActions ra;
            StringBuilder sb = new StringBuilder();
            string stringRow;
            bool row;
            int boxNumber, count;
            uint pos;
            uint boxWidth;
            uint unitWidth;
            int unitNumber;
            int i;

            // get the box number where the sole candidate was found
            pos = message.positions[0];
            boxNumber = state.GetBoxNumber(pos);

            // detect if the blocked rows or the blocked columns are involved
            tempList = new List<uint>();
            raList = (List<RelatedActions>)message.additionalInfo;
            // Collects, without duplicates and in raList order, the unit number of every cleared
            // unit whose puzzleUnit is non-zero and whose number differs from the target box's
            // number.
            for (count = 0; count < raList.Count; count++)
            {
                ra = raList[count];
                if (ra.UNCellsKilled.puzzleUnit != 0)
                {
                    unitNumber = ra.UNCellsKilled.unitNumber;
                    if (unitNumber != boxNumber)
                        if (tempList.IndexOf((uint)unitNumber) == -1)
                            tempList.Add((uint)ra.UNCellsKilled.unitNumber);
                }
            }

            boxWidth = state.BoxSize.Width;
            unitWidth = state.BoxSize.Width;
            // Only the first collected unit is read, so tempList must hold at least one entry
            // here. It and the target box are compared after integer division by the box width;
            // numbers in the same run of boxWidth consecutive values mean rows. Example with width
            // 3: collected 3 and box 4 give 1 == 1, so row is true. Collected 1 and box 4 give 0
            // != 1, so columns.
            row = (tempList[0] / boxWidth == boxNumber / unitWidth) ? true : false;

            // get the rows/columns to remove the candidate value
            unitList = new List<uint>();
            // Only actions whose cleared unit is the target box contribute. Each of their killing
            // cells adds its row or column number once, giving the 0-based list that GetUnitString
            // later sorts and prints.
            for (i = 0; i < raList.Count; i++)
            {
                ra = raList[i];
                if (ra.UNCellsKilled.puzzleUnit != 0 
                    && ra.UNCellsKilled.unitNumber == boxNumber)
                {
                    for (count = 0; count < ra.CellsKilling.Count; count++)
                    {
                        if (row)
                            unitNumber = (int)state.GetRow(ra.CellsKilling[count]);
                        else
                            unitNumber = (int)state.GetColumn(ra.CellsKilling[count]);
                        if (unitList.IndexOf((uint)unitNumber) == -1)
                            unitList.Add((uint)unitNumber);
                    }
                }
            }

            // The plural unit word and the later GetUnitString call both use the same row flag, so
            // the word matches how the list is printed.
            if (row)
                stringRow = ResourceHelper.RowsText;
            else
                stringRow = ResourceHelper.ColumnsText;

            sb.AppendFormat("<{0}> ", ResourceHelper.CombinedPOEText);
            // The first line takes the box label, the unit word and the formatted unit list. After
            // the line break, the second line takes the box label, the value and the placed cell's
            // point.
            sb.AppendFormat(ResourceHelper.CombinedPOELogicFormatText1,
                GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                stringRow, GetUnitString(state, unitList, row));
            sb.AppendLine();
            sb.AppendFormat(ResourceHelper.CombinedPOELogicFormatText2,
                GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                message.value, InterpretPointFromPos(message.positions[0], state));

            return sb.ToString();
        }

        /// <summary>
        /// Explains a rectangle elimination. It scans the RelatedActions in additionalInfo for the
        /// first cleared unit that is a Row or Column, then reads the rows and columns of the
        /// affected cells at indices 0 and 3 to name two lines on each axis. affectedCells
        /// therefore needs at least four entries, and the ToString of each must parse as an int.
        /// </summary>
        static string InterpretRectanglePOEMessage(SuDoKuMessage message, PuzzleState state)
        {
            List<uint> cellPosList;
            List<uint> unitList1;
            List<uint> unitList2;
            List<RelatedActions> relatedActionList;
            StringBuilder sb = new StringBuilder();
            bool row;
            PuzzleUnit puzzleUnit = PuzzleUnit.Unknown;
            RelatedActions ra;
            int i, pos;

            sb.AppendFormat("<{0}> ", ResourceHelper.RectanglePOEText);

            // get the puzzle unit
            relatedActionList = (List<RelatedActions>)message.additionalInfo;
            // Stops at the first Row or Column hit and passes over any other unit; if none is
            // found, puzzleUnit keeps its Unknown start value.
            for (i = 0; i < relatedActionList.Count; i++)
            {
                ra = relatedActionList[i];
                if (ra.UNCellsKilled.puzzleUnit == PuzzleUnit.Column 
                    || ra.UNCellsKilled.puzzleUnit == PuzzleUnit.Row)
                {
                    puzzleUnit = ra.UNCellsKilled.puzzleUnit;
                    break;
                }
            }

            // get all the unit numbers in which the unalterable cells reside
            unitList2 = new List<uint>();
            unitList1 = new List<uint>();
            cellPosList = new List<uint>();
            // Each affected cell is converted through its string form, so int.Parse throws
            // FormatException for any entry whose text is not a decimal integer.
            for (i = 0; i < message.affectedCells.Count; i ++)
            {
                pos = int.Parse(message.affectedCells[i].ToString());
                if (cellPosList == null)
                    cellPosList = new List<uint>();
                cellPosList.Add((uint)pos);
            }

            // unitList2 holds the two lines along the found unit and unitList1 the two crossing
            // lines. Cells 0 and 3 supply both entries of each list; cells 1 and 2 are not read.
            if (puzzleUnit == PuzzleUnit.Row)
            {
                row = true;
                unitList2.Add(state.GetRow(cellPosList[0]));
                unitList2.Add(state.GetRow(cellPosList[3]));
                unitList1.Add(state.GetColumn(cellPosList[0]));
                unitList1.Add(state.GetColumn(cellPosList[3]));
            }
            else if (puzzleUnit == PuzzleUnit.Column)
            {
                row = false;
                unitList2.Add(state.GetColumn(cellPosList[0]));
                unitList2.Add(state.GetColumn(cellPosList[3]));
                unitList1.Add(state.GetRow(cellPosList[0]));
                unitList1.Add(state.GetRow(cellPosList[3]));
            }
            else
            {
                // When neither a Row nor a Column unit was found, only the header tag is returned
                // and no reasoning line follows.
                return sb.ToString();
            }

            // The main list is printed with the row flag and the crossing list with its negation,
            // so one list shows letters and the other 1-based numbers.
            sb.AppendFormat(ResourceHelper.RectanglePOELogicFormatText1,
                GetUnitString(state, unitList2, row), message.value,
                GetUnitString(state, unitList1, !row));

            sb.AppendLine();
            sb.AppendFormat(ResourceHelper.RectanglePOELogicFormatText2,
                GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                message.value, InterpretPointFromPos(message.positions[0], state));

            return sb.ToString();
        }

        /// <summary>
        /// A naked single is fully described by the shared sole-candidate text: header, value and
        /// the point of positions[0].
        /// </summary>
        static string InterpretNakedSingleMessage(SuDoKuMessage message, PuzzleState state)
        {
            StringBuilder sb = new StringBuilder();

            GetSoleCandidateFoundMessage(sb, message, state, (uint)message.value);

            return sb.ToString();
        }

        /// <summary>
        /// Names the unit the value is confined to and where the cell lies inside it, with the
        /// location label chosen by message.puzzleUnit. Any unit other than Row, Column or Box
        /// yields only the header tag.
        /// </summary>
        static string InterpretHiddenSingleMessage(SuDoKuMessage message, PuzzleState state)
        {
            StringBuilder cellNumSB, puzzleCellNumSB;
            string cellNumStr;
            object puzzleCellNumStr;
            string puzzleCellStr;
            StringBuilder sb = new StringBuilder();
            int value = message.value;

            sb.AppendFormat("<{0}> ", ResourceHelper.HiddenSingleText);
            switch (message.puzzleUnit)
            {
                case PuzzleUnit.Row:
                    // get the index from the cell number for column number
                    uint cell = message.positions[0];
                    cellNumSB = new StringBuilder("");
                    // Inside a row, the cell is located by its 1-based column: position mod
                    // PuzzleSize plus one. Example with PuzzleSize 9 and cell 20: 20 % 9 = 2, so
                    // column 3.
                    puzzleCellNumStr = (uint)((cell % state.PuzzleSize) + 1);
                    cellNumSB.AppendFormat(ResourceHelper.ColumnFormatText, puzzleCellNumStr);
                    cellNumStr = cellNumSB.ToString();

                    sb.AppendFormat(ResourceHelper.HiddenSingleLogicFormatText,
                        GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                        value, cellNumStr);
                    break;

                case PuzzleUnit.Column:
                    // get the index from the cell number for row number
                    uint cell2 = message.positions[0];
                    puzzleCellNumSB = new StringBuilder("");
                    // Inside a column, the cell is located by its row letter: position divided by
                    // PuzzleSize, mapped from 0 to 'A'. Example with PuzzleSize 9 and cell 20: 20
                    // / 9 = 2, so 'C'.
                    puzzleCellNumStr = InterpretAlphabetFromValue(cell2 / state.PuzzleSize);
                    puzzleCellNumSB.AppendFormat(ResourceHelper.RowFormatText, puzzleCellNumStr);
                    puzzleCellStr = puzzleCellNumSB.ToString();

                    sb.AppendFormat(ResourceHelper.HiddenSingleLogicFormatText,
                        GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                        value, puzzleCellStr);
                    break;

                case PuzzleUnit.Box:
                    // Inside a box, neither coordinate alone locates the cell, so the full point
                    // is given through CellFormatText.
                    sb.AppendFormat(ResourceHelper.HiddenSingleLogicFormatText,
                        GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                        value, GetCellPos(message.positions[0], state));
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Explains a block/line interaction; a single position means the step ended in a placement
        /// and is reported as a naked single. Otherwise GetUnitAndPosition first works out the
        /// interacting unit, and the text is built per message.puzzleUnit. For a row or column the
        /// box is named by the point of its reference cell, and for a box the interacting row or
        /// column is named. Two lines are written and a line break follows them.
        /// </summary>
        static string InterpretBlockColumnRowMessage(SuDoKuMessage message, PuzzleState state)
        {
            StringBuilder sb;
            int value;
            StringBuilder stringBuilder1, stringBuilder2;
            PuzzleUnit interactPuzzleUnit = default(PuzzleUnit);
            object unitNumber = null;

            sb = new StringBuilder();
            value = message.value;
            if (message.positions.Length == 1)
                GetSoleCandidateFoundMessage(sb, message, state, (uint)value);
            else
            {
                sb.AppendFormat("<{0}> ", ResourceHelper.IntersectionRemovalText);
                GetUnitAndPosition(message, state, 
                    ref interactPuzzleUnit, ref unitNumber);
                switch (message.puzzleUnit)
                {
                    case PuzzleUnit.Row:
                        uint cellAtRow = message.positions[0];
                        stringBuilder1 = new StringBuilder("");
                        // The block is labelled with the point stored at entry 0 of that box's row
                        // in PuzzleState.boxIndex, not with positions[0] itself.
                        stringBuilder1.AppendFormat(ResourceHelper.BlockFormatText,
                            InterpretPointOfBoxFromPos(cellAtRow, state));
                        string blockStringAtRow = stringBuilder1.ToString();

                        // The arguments are {0} the value, {1} the label of the row holding
                        // positions[0] and {2} the block label; the second format receives only
                        // the value and the block label.
                        sb.AppendFormat(ResourceHelper.IntersectionRemovalLogicFormatText,
                            value, GetPuzzleUnitAndNumberPair(message.positions[0], state, 
                                message.puzzleUnit), blockStringAtRow);
                        sb.AppendLine();

                        uint cellAtRow2 = message.positions[0];
                        stringBuilder2 = new StringBuilder("");
                        stringBuilder2.AppendFormat(ResourceHelper.BlockFormatText,
                            InterpretPointOfBoxFromPos(cellAtRow2, state));
                        string blockStringAtRow2 = stringBuilder2.ToString();

                        sb.AppendFormat(ResourceHelper.IntersectionRemovalLogicFormatText2,
                            value, blockStringAtRow2);
                        break;

                    case PuzzleUnit.Column:

                        // Mirrors the row case, using the column label of positions[0] and the
                        // same block label from InterpretPointOfBoxFromPos.
                        uint cellAtCol = message.positions[0];
                        stringBuilder1 = new StringBuilder("");
                        stringBuilder1.AppendFormat(ResourceHelper.BlockFormatText,
                            InterpretPointOfBoxFromPos(cellAtCol, state));
                        string blockStringAtCol = stringBuilder1.ToString();

                        sb.AppendFormat(ResourceHelper.IntersectionRemovalLogicFormatText,
                            value, GetPuzzleUnitAndNumberPair(message.positions[0], state, 
                                message.puzzleUnit), blockStringAtCol);
                        sb.AppendLine();

                        uint cellAtCol2 = message.positions[0];
                        stringBuilder2 = new StringBuilder("");
                        stringBuilder2.AppendFormat(ResourceHelper.BlockFormatText,
                            InterpretPointOfBoxFromPos(cellAtCol2, state));
                        string blockStringAtCol2 = stringBuilder2.ToString();

                        sb.AppendFormat(ResourceHelper.IntersectionRemovalLogicFormatText2,
                            value, blockStringAtCol2);
                        break;

                    case PuzzleUnit.Box:
                        // For a box message, the interacting unit comes from GetUnitAndPosition: a
                        // row letter when the first two positions share a row, otherwise a 1-based
                        // column number. The box's own label fills {1}.
                        sb.AppendFormat(ResourceHelper.IntersectionRemovalLogicFormatText,
                            value, GetPuzzleUnitAndNumberPair(message.positions[0], state,
                                message.puzzleUnit), GetPuzzleUnitAndNumberPair(unitNumber, interactPuzzleUnit));
                        sb.AppendLine();

                        sb.AppendFormat(ResourceHelper.IntersectionRemovalLogicFormatText2,
                            value, GetPuzzleUnitAndNumberPair(unitNumber, interactPuzzleUnit));
                        break;
                }

                sb.AppendLine();
            }


            return sb.ToString();
        }

        /// <summary>
        /// Explains naked pairs, triplets and quads, with the header chosen by the number of
        /// positions. The two lines list the unit, the subset values from additionalInfo and the
        /// cells. A single position is reported as a naked single, and counts above four get no
        /// header tag but still get both lines.
        /// </summary>
        static string InterpretNakedSubsetMessage(SuDoKuMessage message, PuzzleState state)
        {
            object unitNumber = null;
            PuzzleUnit interactPuzzleUnit = PuzzleUnit.Unknown;
            StringBuilder sb = new StringBuilder();

            int count = message.positions.Length;
            if (count == 1)
                GetSoleCandidateFoundMessage(sb, message, state, (uint)message.value);
            else
            {
                switch (count)
                {
                    case 2:
                        sb.AppendFormat("<{0}> ", ResourceHelper.NakedPairText);
                        break;

                    case 3:
                        sb.AppendFormat("<{0}> ", ResourceHelper.NakedTripletText);
                        break;

                    case 4:
                        sb.AppendFormat("<{0}> ", ResourceHelper.NakedQuadText);
                        break;
                }

                GetUnitAndPosition(message, state, 
                    ref interactPuzzleUnit, ref unitNumber);
                // The arguments are {0} the unit label of positions[0}, {1} the values as "{a, b}"
                // and {2} the cells joined by GetSubsetPositions. The second line reuses the
                // values and the unit label, in the opposite order.
                sb.AppendFormat(ResourceHelper.NakedSubsetLogicFormatText,
                    GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                    GetSubsetValues(message, state), GetSubsetPositions(message, state));

                sb.AppendLine();
                sb.AppendFormat(ResourceHelper.NakedSubsetLogicFormatText2, 
                    GetSubsetValues(message, state),
                    GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit));
                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Follows the naked-subset layout with the hidden header texts, except that the second
        /// line takes the same three arguments as the first, in the same order.
        /// </summary>
        static string InterpretHiddenSubsetMessage(SuDoKuMessage message, PuzzleState state)
        {
            object unitNumber = null;
            PuzzleUnit interactPuzzleUnit = PuzzleUnit.Unknown;
            StringBuilder sb = new StringBuilder();

            int count = message.positions.Length;
            if (count == 1)
                GetSoleCandidateFoundMessage(sb, message, state, (uint)message.value);
            else
            {
                switch (count)
                {
                    case 2:
                        sb.AppendFormat("<{0}> ", ResourceHelper.HiddenPairText);
                        break;

                    case 3:
                        sb.AppendFormat("<{0}> ", ResourceHelper.HiddenTripletText);
                        break;

                    case 4:
                        sb.AppendFormat("<{0}> ", ResourceHelper.HiddenQuadText);
                        break;
                }

                GetUnitAndPosition(message, state, 
                    ref interactPuzzleUnit, ref unitNumber);
                sb.AppendFormat(ResourceHelper.HiddenSubsetLogicFormatText,
                    GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                    GetSubsetValues(message, state), GetSubsetPositions(message, state));

                sb.AppendLine();
                sb.AppendFormat(ResourceHelper.HiddenSubsetLogicFormatText2,
                    GetPuzzleUnitAndNumberPair(message.positions[0], state, message.puzzleUnit),
                    GetSubsetValues(message, state), GetSubsetPositions(message, state));
                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Explains an X-wing. field is the crossing unit: Column when the message unit is Row, and
        /// Row for every other unit. Both lines receive the same three arguments: the value, the
        /// lines along message.puzzleUnit and the crossing lines, each built from the cells at
        /// indices 0 and 3.
        /// </summary>
        static string InterpretXwingMessage(SuDoKuMessage message, PuzzleState state)
        {
            PuzzleUnit field;
            string tmpStr;
            string string2;
            StringBuilder sb = new StringBuilder();

            if (message.positions.Length == 1)
                GetSoleCandidateFoundMessage(sb, message, state, (uint)message.value);
            else
            {
                field = (message.puzzleUnit == PuzzleUnit.Row) ? PuzzleUnit.Column : PuzzleUnit.Row;

                sb.AppendFormat("<{0}> ", ResourceHelper.XwingText);
                tmpStr = XwingGetFormatedOutputFromPositions(
                    message, state, message.puzzleUnit);
                string2 = XwingGetFormatedOutputFromPositions(
                    message, state, field);
                sb.AppendFormat(ResourceHelper.XwingLogicFormatText,
                    message.value, tmpStr, string2);
                sb.AppendLine();
                sb.AppendFormat(ResourceHelper.XwingLogicFormatText2,
                    message.value, tmpStr, string2);
                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Explains a swordfish like the X-wing text, but with three lines per axis. The lines
        /// along the message unit come from the cells at indices 0, 3 and 6. The crossing lines
        /// come from cells 0 and 1 plus a third cell found by scanning from index 2 for one on a
        /// new line.
        /// </summary>
        static string InterpretSwordfishMessage(SuDoKuMessage message, PuzzleState state)
        {
            PuzzleUnit field;
            string tmpStr;
            string tmpStr2;
            StringBuilder sb = new StringBuilder();

            if (message.positions.Length == 1)
                GetSoleCandidateFoundMessage(sb, message, state, (uint)message.value);
            else
            {
                field = (message.puzzleUnit == PuzzleUnit.Row) ? PuzzleUnit.Column : PuzzleUnit.Row;

                sb.AppendFormat("<{0}> ", ResourceHelper.SwordfishText);
                PuzzleUnit messageUnit = message.puzzleUnit;
                // Both calls pass the message unit as origPuzzleUnit; only the second argument,
                // the axis to print, differs.
                tmpStr = SwordfishGetFormatedOutputFromPositions(message, state, messageUnit, messageUnit);
                tmpStr2 = SwordfishGetFormatedOutputFromPositions(message, 
                    state, message.puzzleUnit, field);
                sb.AppendFormat(ResourceHelper.SwordfishLogicFormatText,
                    message.value, tmpStr, tmpStr2);
                sb.AppendLine();
                sb.AppendFormat(ResourceHelper.SwordfishLogicFormatText2,
                    message.value, tmpStr, tmpStr2);
                sb.AppendLine();
            }

            return sb.ToString();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Concatenates the text of every message in collection order and adds no separator of its
        /// own, so line breaks come only from the individual formatters. A null state throws even
        /// when the collection is null or empty, and a null collection then gives an empty string.
        /// </summary>
        public static string InterpretAllMessages(MessageCollection messageColl, PuzzleState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            if (messageColl == null)
                return "";

            StringBuilder sb = new StringBuilder();

            foreach (SuDoKuMessage message in messageColl)
                sb.Append(InterpretMessage(message, state));

            return sb.ToString();
        }

        /// <summary>
        /// Dispatches on the exact runtime type of message.e. Candidate techniques match by type
        /// equality, except the subset families, which match when the type's direct base is
        /// NakedSubsetTechnique or HiddenSubsetTechnique. A technique in either family whose type
        /// is not listed returns an empty string. With no technique object, or one outside both
        /// families, the string tag in additionalInfo selects a fixed text instead.
        /// </summary>
        public static string InterpretMessage(SuDoKuMessage message, PuzzleState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }
            CandidatesTechnique technique;
            StringBuilder sb = new StringBuilder();

            if (message.e != null && message.e.GetType().IsSubclassOf(typeof(CandidatesTechnique)))
            {
                Type type;

                technique = (CandidatesTechnique)message.e;
                type = technique.GetType();
                if (type == typeof(NakedSingleTechnique))
                    return InterpretNakedSingleMessage(message, state);
                if (type == typeof(HiddenSingleTechnique))
                    return InterpretHiddenSingleMessage(message, state);
                if (type == typeof(BlockAndColumnRowInteractionTechnique))
                    return InterpretBlockColumnRowMessage(message, state);
                // Comparing BaseType means only direct subclasses of NakedSubsetTechnique match; a
                // deeper subclass, or an instance of NakedSubsetTechnique itself, reaches the end
                // and returns an empty string.
                if (type.BaseType == typeof(NakedSubsetTechnique))
                    return InterpretNakedSubsetMessage(message, state);
                if (type.BaseType == typeof(HiddenSubsetTechnique))
                    return InterpretHiddenSubsetMessage(message, state);
                if (type == typeof(XwingTechnique))
                    return InterpretXwingMessage(message, state);
                if (type == typeof(SwordfishTechnique))
                    return InterpretSwordfishMessage(message, state);
            }
            else if (message.e != null && message.e.GetType().IsSubclassOf(typeof(DirectTechnique)))
            {
                Type type;

                type = ((DirectTechnique)message.e).GetType();
                if (type == typeof(SoleCellTechnique))
                    return InterpretSoleCellMessage(message, state);
                if (type == typeof(ProcessOfEliminationTechnique))
                    return InterpretProcessOfEliminationMessage(message, state);
                if (type == typeof(BlurryPOETechnique))
                    return InterpretBlurryPOEMessage(message, state);
                if (type == typeof(SoleCandidateTechnique))
                    return InterpretSoleCandidateMessage(message, state);
                if (type == typeof(CombinedPOETechnique))
                    return InterpretCombinedPOEMessage(message, state);
                if (type == typeof(RectanglePOETechnique))
                    return InterpretRectanglePOEMessage(message, state);
            }
            else
            {
                int index;
                SuDoKuByte entity;
                string string2;
                // Here additionalInfo must be a string tag or null, because the cast throws
                // InvalidCastException for any other type. A null or unlisted tag gives an empty
                // string, unless the message reports IsEmpty, in which case it is described with
                // the same brute-force text as the "BruteForce" tag.
                string2 = (string)message.additionalInfo;
                if (string2 == "InitialEliminationTechnique")
                {
                    // Reports a given digit: the cell's content is read through the state indexer
                    // and converted to uint, then printed with the cell's point.
                    index = (int)message.positions[0];
                    entity = state[index];
                    sb.AppendFormat(ResourceHelper.InitialEliminationFormatText,
                        InterpretPointFromPos((uint)index, state), (uint)entity);
                    sb.AppendLine();
                }
                else if (string2 == "InitialPossibleCandidates")
                    sb.AppendLine(ResourceHelper.InitializeSolutionGridText);
                else if (string2 == "BruteForce")
                    sb.AppendLine(ResourceHelper.UseBruteForceText1);
                else if (string2 == "DoColumnRowBlockElimination")
                    sb.AppendFormat(ResourceHelper.RemoveValueFromCRBLogicFormatText, 
                        message.value);
                else if (message.IsEmpty)
                    sb.AppendLine(ResourceHelper.UseBruteForceText1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Maps a 0-based row index to a letter by adding 65, the code of 'A': 0 gives 'A', 2 gives
        /// 'C' and 8 gives 'I'. Indices above 25 go past 'Z'. The attribute marshals the returned
        /// char as a 2-byte unsigned value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U2)]
        public static char InterpretAlphabetFromValue(uint value)
        {
            return (char)(value + 65);
        }

        /// <summary>
        /// Returns one coordinate of a position in the requested unit, boxed as object so callers
        /// can pass it straight to a format string. It gives a row letter, a 1-based column number
        /// or a 1-based box number. Example with PuzzleSize 9 and position 20: Row gives 'C' and
        /// Column gives 3. Any other unit throws ArgumentOutOfRangeException.
        /// </summary>
        public static object InterpretCoordinateFromPos(
            uint pos, PuzzleState state, PuzzleUnit puzzleUnit)
        {
            if (puzzleUnit == PuzzleUnit.Row)
                return InterpretAlphabetFromValue(pos / state.PuzzleSize);
            else if (puzzleUnit == PuzzleUnit.Column)
                return (pos % state.PuzzleSize) + 1;
            else if (puzzleUnit == PuzzleUnit.Box)
                return state.GetBoxNumber(pos) + 1;
            else
                throw new ArgumentOutOfRangeException("InterpretCoordinateFromPos");
        }

        /// <summary>
        /// Formats a position as a bracketed row letter followed by a 1-based column. Example with
        /// PuzzleSize 9 and position 40: 40 / 9 = 4 gives 'E', and 40 % 9 + 1 = 5, so the result is
        /// "[E5]".
        /// </summary>
        public static string InterpretPointFromPos(
            uint pos, PuzzleState state)
        {
            StringBuilder sb = new StringBuilder("");
            
            sb.AppendFormat("[{0}{1}]",
                InterpretAlphabetFromValue(pos / state.PuzzleSize),
                (pos % state.PuzzleSize) + 1);

            return sb.ToString();
        }

        /// <summary>
        /// Labels a unit from a number that is already computed and inserted as given. Only Row and
        /// Column are formatted; any other unit, Box included, yields an empty string.
        /// </summary>
        public static string GetPuzzleUnitAndNumberPair(
            object unitNumber, PuzzleUnit puzzleUnit)
        {
            StringBuilder sb = new StringBuilder("");

            switch (puzzleUnit)
            {
                case PuzzleUnit.Row:
                    sb.AppendFormat(ResourceHelper.RowFormatText, unitNumber);
                    break;

                case PuzzleUnit.Column:
                    sb.AppendFormat(ResourceHelper.ColumnFormatText, unitNumber);
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Labels the unit that contains pos: a row by its letter, a column by its 1-based number
        /// and a box by the point of its reference cell. Any other unit yields an empty string.
        /// </summary>
        public static string GetPuzzleUnitAndNumberPair(
            uint pos, PuzzleState state, PuzzleUnit puzzleUnit)
        {
            StringBuilder sb = new StringBuilder("");

            switch (puzzleUnit)
            {
                case PuzzleUnit.Row:
                    sb.AppendFormat(ResourceHelper.RowFormatText,
                        InterpretCoordinateFromPos(pos, state, PuzzleUnit.Row));
                    break;

                case PuzzleUnit.Column:
                    sb.AppendFormat(ResourceHelper.ColumnFormatText,
                        InterpretCoordinateFromPos(pos, state, PuzzleUnit.Column));
                    break;

                case PuzzleUnit.Box:
                    sb.AppendFormat(ResourceHelper.BlockFormatText,
                        InterpretPointOfBoxFromPos(pos, state));
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Wraps the cell's bracketed point in CellFormatText.
        /// </summary>
        public static string GetCellPos(uint pos, PuzzleState state)
        {
            StringBuilder sb = new StringBuilder("");

            sb.AppendFormat(ResourceHelper.CellFormatText,
                InterpretPointFromPos(pos, state));

            return sb.ToString();
        }

        /// <summary>
        /// Names a box by a cell point rather than a number. It looks up the box of pos and formats
        /// the position stored at column 0 of that box's row in PuzzleState.boxIndex, so every cell
        /// of one box gives the same label.
        /// </summary>
        public static string InterpretPointOfBoxFromPos(uint pos, PuzzleState state)
        {
            int num;

            num = state.GetBoxNumber(pos);
            return InterpretPointFromPos(PuzzleState.boxIndex[num, 0], state);
        }

        /// <summary>
        /// Writes the naked-single header and text into the caller's builder, with the value as {0}
        /// and the point of positions[0] as {1}. A null builder makes the call do nothing. Every
        /// caller here passes message.value as the value.
        /// </summary>
        public static void GetSoleCandidateFoundMessage(
            StringBuilder @string, SuDoKuMessage message, PuzzleState state, uint value)
        {
            if (@string != null)
            {
                @string.AppendFormat("<{0}> ", ResourceHelper.NakedSingleText);
                @string.AppendFormat(ResourceHelper.NakedSingleLogicFormatText,
                    value, InterpretPointFromPos(message.positions[0], state));
            }
        }

        /// <summary>
        /// Fills affectedUnits with the 0-based units a message touched, clearing the list first so
        /// a null message leaves it empty. A single Unknown/-1 entry is added for naked singles,
        /// naked subsets and the initial-candidates and brute-force tags. Direct techniques, hidden
        /// subsets, hidden singles, and single-position messages of the other candidate techniques
        /// add nothing. Unit numbers here are raw indices, unlike the 1-based and lettered labels
        /// in the text methods.
        /// </summary>
        public static void GetAffectedUnitNumberPairs(SuDoKuMessage message,
            PuzzleState state, List<UnitNumberPair> affectedUnits)
        {
            CandidatesTechnique technique;
            UnitNumberPair unitNumberPair;
            uint[] arrayValue;
            string str;
            uint[] cellPositions;
            int cellPosArray;

            affectedUnits.Clear();
            if (message != null)
            {             
                unitNumberPair = new UnitNumberPair();
                if (message.e != null && message.e.GetType().IsSubclassOf(typeof(CandidatesTechnique)))
                {
                    technique = (CandidatesTechnique)message.e;
                    // This check runs before the single-position test, so a naked single adds its
                    // Unknown/-1 entry whatever its position count.
                    if (technique.GetType() == typeof(NakedSingleTechnique))
                    {
                        unitNumberPair.puzzleUnit = PuzzleUnit.Unknown;
                        unitNumberPair.unitNumber = -1;
                        affectedUnits.Add(unitNumberPair);
                    }
                    else if (message.positions.Length != 1)
                    {
                        uint candidatePos;
                        if (technique.GetType() == typeof(BlockAndColumnRowInteractionTechnique))
                        {
                            if (message.puzzleUnit == PuzzleUnit.Box)
                            {
                                uint firstPos;

                                arrayValue = message.positions;
                                firstPos = arrayValue[0];
                                // Two positions with the same quotient by PuzzleSize lie on one
                                // row, so that row is taken; otherwise the column of the first
                                // position is. Example with PuzzleSize 9: positions 3 and 5 both
                                // give 0, so row 0. Positions 3 and 12 give 0 and 1, so column 3 %
                                // 9 = 3.
                                if (((uint)(firstPos / state.PuzzleSize)) == (arrayValue[1] / state.PuzzleSize))
                                {
                                    unitNumberPair.puzzleUnit = PuzzleUnit.Row;
                                    unitNumberPair.unitNumber = (int)(firstPos / state.PuzzleSize);
                                }
                                else
                                {
                                    unitNumberPair.puzzleUnit = PuzzleUnit.Column;
                                    unitNumberPair.unitNumber = (int)(firstPos % state.PuzzleSize);
                                }
                            }
                            else
                            {
                                // For a row or column message, the affected unit is the box
                                // holding positions[0].
                                unitNumberPair.puzzleUnit = PuzzleUnit.Box;
                                unitNumberPair.unitNumber = state.GetBoxNumber(message.positions[0]);
                            }
                            affectedUnits.Add(unitNumberPair);
                        }
                        else if (technique.GetType().BaseType == typeof(NakedSubsetTechnique))
                        {
                            unitNumberPair.puzzleUnit = PuzzleUnit.Unknown;
                            unitNumberPair.unitNumber = -1;
                            affectedUnits.Add(unitNumberPair);
                        }
                        else if (technique.GetType().BaseType != typeof(HiddenSubsetTechnique))
                        {
                            PuzzleUnit messageUnit;
                            if (technique.GetType() == typeof(XwingTechnique))
                            {
                                // Along rows, the affected units are the columns of positions 0
                                // and 1; along columns, their rows. Any other unit adds nothing.
                                PuzzleUnit field = message.puzzleUnit;
                                if (field == PuzzleUnit.Row)
                                {
                                    unitNumberPair.puzzleUnit = PuzzleUnit.Column;
                                    unitNumberPair.unitNumber = (int)(message.positions[0] % state.PuzzleSize);
                                    affectedUnits.Add(unitNumberPair);
                                    unitNumberPair.unitNumber = (int)(message.positions[1] % state.PuzzleSize);
                                    affectedUnits.Add(unitNumberPair);
                                }
                                else if (field == PuzzleUnit.Column)
                                {
                                    unitNumberPair.puzzleUnit = PuzzleUnit.Row;
                                    unitNumberPair.unitNumber = (int)(message.positions[0] / state.PuzzleSize);
                                    affectedUnits.Add(unitNumberPair);
                                    unitNumberPair.unitNumber = (int)(message.positions[1] / state.PuzzleSize);
                                    affectedUnits.Add(unitNumberPair);
                                }
                            }
                            else if (technique.GetType() == typeof(SwordfishTechnique))
                            {
                                messageUnit = message.puzzleUnit;
                                if (messageUnit == PuzzleUnit.Row)
                                {
                                    unitNumberPair.puzzleUnit = PuzzleUnit.Column;
                                    unitNumberPair.unitNumber = (int)state.GetColumn(message.positions[0]);
                                    affectedUnits.Add(unitNumberPair);
                                    unitNumberPair.unitNumber = (int)state.GetColumn(message.positions[1]);
                                    affectedUnits.Add(unitNumberPair);
                                    // The third column comes from the first entry, scanning
                                    // indices 2 to 8, that is not uint.MaxValue and whose column
                                    // differs from both columns already added. The scan reads up
                                    // to index 8 until it finds a match. If none is found,
                                    // unitNumber stays -1 and ArgumentNullException is thrown
                                    // before a third entry is added.
                                    unitNumberPair.unitNumber = -1;
                                    cellPosArray = 2;
                                    cellPositions = message.positions;
                                    do
                                    {
                                        candidatePos = cellPositions[cellPosArray];
                                        if ((candidatePos != uint.MaxValue) 
                                            && (state.GetColumn(candidatePos) != 
                                                state.GetColumn(cellPositions[0]))
                                                    && (state.GetColumn(candidatePos) != 
                                                        state.GetColumn(cellPositions[1])))
                                            break;
                                        cellPosArray++;
                                    } while (cellPosArray < 9);
                                    if (cellPosArray < 9)
                                        unitNumberPair.unitNumber = (int)state.GetColumn(cellPositions[cellPosArray]);
                                    if (unitNumberPair.unitNumber == -1)
                                        throw new ArgumentNullException("unitNumberPair.unitNumber in Swordfish");
                                    affectedUnits.Add(unitNumberPair);
                                }
                                else if (messageUnit == PuzzleUnit.Column)
                                {
                                    // Mirrors the row case with rows: two come from positions 0
                                    // and 1, and the third from the first later entry on a
                                    // different row.
                                    unitNumberPair.puzzleUnit = PuzzleUnit.Row;
                                    unitNumberPair.unitNumber = (int)state.GetRow(message.positions[0]);
                                    affectedUnits.Add(unitNumberPair);
                                    unitNumberPair.unitNumber = (int)state.GetRow(message.positions[1]);
                                    affectedUnits.Add(unitNumberPair);
                                    unitNumberPair.unitNumber = -1;
                                    cellPosArray = 2;
                                    cellPositions = message.positions;
                                    do
                                    {
                                        candidatePos = cellPositions[cellPosArray];
                                        if ((candidatePos != uint.MaxValue)
                                            && (state.GetRow(candidatePos) != 
                                                state.GetRow(cellPositions[0]))
                                                    && (state.GetRow(candidatePos) != 
                                                        state.GetRow(cellPositions[1])))
                                            break;
                                        cellPosArray++;
                                    } while (cellPosArray < 9);
                                    if (cellPosArray < 9)
                                        unitNumberPair.unitNumber = (int)state.GetRow(cellPositions[cellPosArray]);
                                    if (unitNumberPair.unitNumber == -1)
                                        throw new ArgumentNullException("unitNumberPair.unitNumber in Swordfish");
                                    affectedUnits.Add(unitNumberPair);
                                }
                            }
                        }
                    }
                }
                else if (message.e != null && message.e.GetType().IsSubclassOf(typeof(DirectTechnique)))
                {
                }
                else
                {
                    // Without a technique object, additionalInfo must be a string tag. A placed or
                    // initially given cell affects its box, column and row, added in that order;
                    // tags other than the four listed add nothing.
                    str = (string)message.additionalInfo;
                    if ((str == "SetSoleCandidate") || (str == "InitialEliminationTechnique"))
                    {
                        cellPosArray = (int)message.positions[0];
                        unitNumberPair.puzzleUnit = PuzzleUnit.Box;
                        unitNumberPair.unitNumber = state.GetBoxNumber((uint)cellPosArray);
                        affectedUnits.Add(unitNumberPair);
                        unitNumberPair.puzzleUnit = PuzzleUnit.Column;
                        unitNumberPair.unitNumber = (int)state.GetColumn((uint)cellPosArray);
                        affectedUnits.Add(unitNumberPair);
                        unitNumberPair.puzzleUnit = PuzzleUnit.Row;
                        unitNumberPair.unitNumber = (int)state.GetRow((uint)cellPosArray);
                        affectedUnits.Add(unitNumberPair);                       
                    }
                    else if ((str == "InitialPossibleCandidates") || (str == "BruteForce"))
                    {
                        unitNumberPair.puzzleUnit = PuzzleUnit.Unknown;
                        unitNumberPair.unitNumber = -1;
                        affectedUnits.Add(unitNumberPair);
                    }
                }
            }
        }

        /// <summary>
        /// Works out which unit interacts with message.puzzleUnit and returns its label value
        /// through unitNumber. For a box message, the first two positions decide: a shared row
        /// gives Row with a letter, otherwise Column with the 1-based column of positions[0]. For
        /// any other unit, the result is Box with its 1-based number. The incoming values of both
        /// ref arguments are ignored and overwritten.
        /// </summary>
        public static void GetUnitAndPosition(SuDoKuMessage message, PuzzleState state,
            ref PuzzleUnit interactUnit, ref object unitNumber)
        {
            if (message.puzzleUnit == PuzzleUnit.Box)
            {
                uint[] cellPositions;

                cellPositions = message.positions;
                // The box case needs at least two positions. Example with PuzzleSize 9: positions
                // 30 and 32 give 3 == 3, so Row 'D'.
                if ((cellPositions[0] / state.PuzzleSize) == (cellPositions[1] / state.PuzzleSize))
                {
                    interactUnit = PuzzleUnit.Row;
                    unitNumber = InterpretAlphabetFromValue(
                        message.positions[0] / state.PuzzleSize);
                }
                else
                {
                    interactUnit = PuzzleUnit.Column;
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
        /// Renders the subset values stored in additionalInfo as "{2, 7}", in stored order. A null
        /// array gives an empty string, and an additionalInfo that is not an int[] makes the cast
        /// throw.
        /// </summary>
        public static string GetSubsetValues(SuDoKuMessage message, PuzzleState state)
        {
            StringBuilder sb = new StringBuilder("");
            int count;
            int[] tempNumArray;

            tempNumArray = (int[])message.additionalInfo;
            if (tempNumArray != null)
            {
                sb.Append("{");
                for (count = 0; count < tempNumArray.Length; count++)
                {
                    sb.AppendFormat("{0}", tempNumArray[count]);
                    if (count < tempNumArray.Length - 1)
                        sb.Append(", ");
                }
                sb.Append("}");  
            }

            return sb.ToString();
        }

        /// <summary>
        /// The last two cells are joined by AndText. The earlier cells get a space after them.
        /// </summary>
        public static string GetSubsetPositions(SuDoKuMessage message, PuzzleState state)
        {
            StringBuilder sb = new StringBuilder("");
            int count;
            uint[] cellPosArray;

            count = 0;
            cellPosArray = message.positions;
            // Example with PuzzleSize 9 and positions 0, 10 and 20: "[A1]", a space, "[B2]",
            // AndText, "[C3]". Two positions get only AndText between them, and a single position
            // gives a bare point.
            for (; count < cellPosArray.Length; count++)
            {
                sb.Append(InterpretPointFromPos(cellPosArray[count], state));
                int cellPosArrayLength = message.positions.Length;
                if (count < cellPosArrayLength - 1)
                {
                    if (count == cellPosArrayLength - 2)
                        sb.Append(ResourceHelper.AndText);
                    else
                        sb.Append(" ");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Formats 0-based line numbers as a braced list inside RowsFormatText as letters, or
        /// inside ColumnsFormatText as 1-based numbers. The list is sorted in place first, so the
        /// caller's list is reordered. Example: rows [5, 0] print as "{A, F}" and columns [4, 1] as
        /// "{2, 5}".
        /// </summary>
        public static string GetUnitString(PuzzleState state, 
            List<uint> unitList, [MarshalAs(UnmanagedType.U1)] bool row)
        {
            StringBuilder sb;
            StringBuilder stringBuilder2;
            int count;
            int index;
            StringBuilder tempStr = new StringBuilder();

            sb = new StringBuilder();
            unitList.Sort();
            if (row)
            {
                sb.Append("{");
                index = 0;
                // This guard keeps the do-while from running on an empty list, which then prints
                // as "{}".
                if (index < unitList.Count)
                {
                    do
                    {
                        uint unitValue = unitList[index];
                        sb.AppendFormat("{0}", InterpretAlphabetFromValue(unitValue));
                        if (index < (unitList.Count - 1))
                            sb.Append(", ");
                        index++;
                    }
                    while (index < unitList.Count);
                }
                sb.Append("}");
                tempStr.AppendFormat(ResourceHelper.RowsFormatText, sb.ToString());
            }
            else
            {
                stringBuilder2 = new StringBuilder();
                stringBuilder2.Append("{");
                count = 0;
                if (count < unitList.Count)
                {
                    do
                    {
                        // Column numbers print 1-based, while the row branch above prints letters
                        // from the raw 0-based value.
                        stringBuilder2.AppendFormat("{0}", unitList[count] + 1);
                        if (count < (unitList.Count - 1))
                            stringBuilder2.Append(", ");
                        count++;
                    }
                    while (count < unitList.Count);
                }
                stringBuilder2.Append("}");
                tempStr.AppendFormat(ResourceHelper.ColumnsFormatText, stringBuilder2.ToString());
            }

            return tempStr.ToString();
        }

        /// <summary>
        /// Labels the rows of the cells chosen by indexArray, which indexes into message.positions.
        /// Rows keep indexArray order and are neither sorted nor deduplicated, so two chosen cells
        /// on one row print the same letter twice. Example with PuzzleSize 9, positions[0] = 4 and
        /// positions[3] = 58: rows 0 and 6 print as "{A, G}".
        /// </summary>
        public static string GetRowsString(
            SuDoKuMessage message, PuzzleState state, int[] indexArray)
        {
            StringBuilder rowNumSB;
            int count;
            int len;
            int[] rowNums;
            int i;
            StringBuilder rowsSB = new StringBuilder();

            rowNumSB = new StringBuilder();
            len = indexArray.Length;
            rowNums = new int[len];
            for (count = 0; count < indexArray.Length; count++)
            {
                rowNums[count] = (int)(message.positions[indexArray[count]] 
                    / state.PuzzleSize);
            }

            rowNumSB.Append("{");
            for (i = 0; i < indexArray.Length; i ++)
            {
                // Adding 65 is the same mapping as InterpretAlphabetFromValue, so row 0 prints
                // 'A'.
                rowNumSB.AppendFormat("{0}", (char)(rowNums[i] + 65));
                if (i < (indexArray.Length - 1))
                    rowNumSB.Append(", ");
            }
            rowNumSB.Append("}");

            rowsSB.AppendFormat(ResourceHelper.RowsFormatText, rowNumSB.ToString());

            return rowsSB.ToString();
        }

        /// <summary>
        /// Unlike GetRowsString, sorts the columns of the chosen cells before printing them
        /// 1-based, keeping duplicates. Example with PuzzleSize 9 and chosen positions 16 and 9: 16
        /// % 9 = 7 and 9 % 9 = 0, sorted to [0, 7], print as "{1, 8}".
        /// </summary>
        public static string GetColumnsString(
            SuDoKuMessage message, PuzzleState state, int[] indexArray)
        {
            StringBuilder columnNumSB;
            int count;
            int len;
            int[] columnNums;
            int i;
            StringBuilder columnsSB = new StringBuilder();

            columnNumSB = new StringBuilder();
            len = indexArray.Length;
            columnNums = new int[len];
            for (i = 0; i < indexArray.Length; i ++)
            {
                columnNums[i] = (int)(message.positions[indexArray[i]]
                    % state.PuzzleSize);
            }

            Array.Sort(columnNums);

            columnNumSB.Append("{");
            for (count = 0; count < columnNums.Length; count ++)
            {
                columnNumSB.AppendFormat("{0}", columnNums[count] + 1);
                if (count < (indexArray.Length - 1))
                    columnNumSB.Append(", ");
            }
            columnNumSB.Append("}");

            columnsSB.AppendFormat(ResourceHelper.ColumnsFormatText, columnNumSB.ToString());

            return columnsSB.ToString();
        }

        /// <summary>
        /// X-wing lines always come from the cells at indices 0 and 3 of message.positions; any
        /// unit other than Row or Column gives an empty string.
        /// </summary>
        public static string XwingGetFormatedOutputFromPositions(SuDoKuMessage message,
            PuzzleState state, PuzzleUnit puzzleUnit)
        {
            if (puzzleUnit == PuzzleUnit.Row)
            {
                int[] tempIndices;

                tempIndices = new int[] { 0, 3 };
                return GetRowsString(message, state, tempIndices);
            }

            if (puzzleUnit == PuzzleUnit.Column)
            {
                int[] tempIndices2;

                tempIndices2 = new int[] { 0, 3 };
                return GetColumnsString(message, state, tempIndices2);
            }

            return "";
        }

        /// <summary>
        /// Chooses swordfish lines from the message's unit and the axis to print. Along the message
        /// unit, the cells at 0, 3 and 6 give the three lines. Across it, cells 0 and 1 give two
        /// lines and the scan below supplies the third. Any other combination returns an empty
        /// string.
        /// </summary>
        public static string SwordfishGetFormatedOutputFromPositions(SuDoKuMessage message,
            PuzzleState state, PuzzleUnit origPuzzleUnit, PuzzleUnit currentPuzzleUnit)
        {
            int index3;
            int[] temp3;
            int[] temp2;

            if (origPuzzleUnit == PuzzleUnit.Row)
            {
                if (currentPuzzleUnit == PuzzleUnit.Row)
                {
                    int[] rowIndices;

                    rowIndices = new int[] { 0, 3, 6 };
                    // Along a row-based swordfish, the rows of cells 0, 3 and 6 are printed in
                    // that order, unsorted.
                    return GetRowsString(message, state, rowIndices);
                }
                if (currentPuzzleUnit == PuzzleUnit.Column)
                {
                    // Scans indices 2 to 8 for the first entry that is not uint.MaxValue and lies
                    // in a column different from both cell 0 and cell 1; if none qualifies, it
                    // throws ArgumentNullException. The found index, not the column, is passed on,
                    // because GetColumnsString looks the column up itself.
                    index3 = 2;
                    uint index3Pos;
                    uint[] cellPosArray = message.positions;
                    do
                    {
                        index3Pos = cellPosArray[index3];
                        if (index3Pos != uint.MaxValue
                            && state.GetColumn(index3Pos) != state.GetColumn(cellPosArray[0])
                            && state.GetColumn(index3Pos) != state.GetColumn(cellPosArray[1]))
                            break;
                        index3++;
                    } while(index3 < 9);
                    if (index3 >= 9)
                        throw new ArgumentNullException("Index3 in Swordfish");
                    temp3 = new int[] { 0, 1, index3 };
                    return GetColumnsString(message, state, temp3);
                }
            }
            else if (origPuzzleUnit == PuzzleUnit.Column)
            {
                if (currentPuzzleUnit == PuzzleUnit.Row)
                {
                    int index3Temp;

                    // The same scan on rows for a column-based swordfish; the found index joins 0
                    // and 1 for GetRowsString, whose output keeps that order unsorted.
                    index3Temp = 2;
                    uint index3Pos;
                    uint[] cellPosArray = message.positions;
                    do
                    {
                        index3Pos = cellPosArray[index3Temp];
                        if (index3Pos != uint.MaxValue
                            && state.GetRow(index3Pos) != state.GetRow(cellPosArray[0])
                            && state.GetRow(index3Pos) != state.GetRow(cellPosArray[1]))
                            break;
                        index3Temp++;
                    } while (index3Temp < 9);
                    if (index3Temp >= 9)
                        throw new ArgumentNullException("Index3 in Swordfish");
                    temp2 = new int[] { 0, 1, index3Temp };
                    return GetRowsString(message, state, temp2);
                }
                else if (currentPuzzleUnit == PuzzleUnit.Column)
                {
                    int[] temp3Temp;

                    // Along a column-based swordfish, the columns of cells 0, 3 and 6 are printed,
                    // sorted by GetColumnsString.
                    temp3Temp = new int[] { 0, 3, 6 };
                    return GetColumnsString(message, state, temp3Temp);
                }
            }
            
            return "";
        }

        #endregion
    }
}
