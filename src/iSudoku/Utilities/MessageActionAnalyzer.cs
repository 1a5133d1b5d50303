/*
 * Turns a solver message into the display data for the current solving mode, stored in one of two
 * shared static action objects. Each call resets both objects, then fills only the one matching
 * Preferences.Mode. Candidates mode records every valid position, the units around those positions
 * and the affected cells. Direct mode records the single placement, its unit, copies of the
 * related actions, the distinct units where cells were killed, and the affected cells. Callers
 * read the result through CLogicAction or DLogicAction after DoAnalyze returns.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Techniques;

namespace Syrobex.iSudoku.Utilities
{
    /// <summary>
    /// The analyzer of the <see cref="Message"/>s.
    /// </summary>
    internal class MessageActionAnalyzer
    {
        /// <summary>
        /// Gets the data of the candidates action to be shown.
        /// </summary>
        /// <value>The CLOGIC action.</value>
        public static CandidatesLogicAction CLogicAction
        {
            get { return MessageActionAnalyzer._clogicAction; }
        }

        /// <summary>
        /// Gets the data of the direct action to be shown.
        /// </summary>
        /// <value>The D LOGIC action.</value>
        public static DirectLogicAction DLogicAction
        {
            get { return MessageActionAnalyzer._dlogicAction; }
        }

        /// <summary>
        /// One instance per mode is shared by every call and overwritten in place, so the data a
        /// caller reads stays valid only until the next DoAnalyze.
        /// </summary>
        private static CandidatesLogicAction _clogicAction =
            new CandidatesLogicAction();
        private static DirectLogicAction _dlogicAction = new DirectLogicAction();

        /// <summary>
        /// Does the analyze.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="state">The state.</param>
        /// <param name="possibleCandidates">The possible candidates.</param>
        public static PuzzleStatus DoAnalyze(SudokuMessage message, PuzzleState state, ref FastBitArray[] possibleCandidates)
        {
            // Both objects are reset on every call, even for a null message or a mode matching
            // neither branch, so the object for the unused mode keeps nothing from an earlier
            // message.
            MessageActionAnalyzer._clogicAction.ClearAll();
            MessageActionAnalyzer._dlogicAction.ClearAll();
            if (message != null)
            {
                if (Preferences.Mode == SolvingMode.CandidatesMode)
                {
                    if (message.positions != null)
                    {
                        // IsEmpty becomes false as soon as the positions array exists, even if
                        // every entry is uint.MaxValue and no cell is added.
                        MessageActionAnalyzer._clogicAction.IsEmpty = false;
                        MessageActionAnalyzer._clogicAction.Value = message.value;
                        for (int i = 0; i < message.positions.Length; i++)
                        {
                            uint position = message.positions[i];

                            // Slots holding uint.MaxValue are skipped and add neither a cell nor
                            // any unit, but the index still advances, so puzzleUnits[i] stays
                            // aligned with positions[i].
                            if (position != uint.MaxValue)
                            {
                                // Insert the position to the CanclogicAction if it's valid.
                                MessageActionAnalyzer._clogicAction.Cells.Add((int)position);

                                // Affected unit pairs are gathered once per message, at the first
                                // slot. If positions[0] is uint.MaxValue they are not gathered for
                                // this message.
                                if (i == 0)
                                {
                                    MessageHelper.GetAffectedUnitNumberPairs(message, state, MessageActionAnalyzer._clogicAction.AffectedUnits);
                                }

                                UnitNumberPair pair = new UnitNumberPair();
                                // A slot marked All adds its row, column and box, giving up to
                                // three pairs. A slot marked Row adds only the row.
                                if (message.puzzleUnits[i] == PuzzleUnit.Row || message.puzzleUnits[i] == PuzzleUnit.All)
                                {
                                    pair.puzzleUnit = PuzzleUnit.Row;
                                    pair.unitNumber = (int)state.GetRow(message.positions[i]);
                                    // IndexOf removes duplicates. For example, two positions in
                                    // the same row with unit Row add that row once.
                                    if (MessageActionAnalyzer._clogicAction.RelatedUnits.IndexOf(pair) < 0)
                                    {
                                        MessageActionAnalyzer._clogicAction.RelatedUnits.Add(pair);
                                    }
                                }

                                if (message.puzzleUnits[i] == PuzzleUnit.Column || message.puzzleUnits[i] == PuzzleUnit.All)
                                {
                                    pair.puzzleUnit = PuzzleUnit.Column;
                                    pair.unitNumber = (int)state.GetColumn(message.positions[i]);
                                    if (MessageActionAnalyzer._clogicAction.RelatedUnits.IndexOf(pair) < 0)
                                    {
                                        MessageActionAnalyzer._clogicAction.RelatedUnits.Add(pair);
                                    }
                                }

                                if (message.puzzleUnits[i] == PuzzleUnit.Box || message.puzzleUnits[i] == PuzzleUnit.All)
                                {
                                    pair.puzzleUnit = PuzzleUnit.Box;
                                    // GetBoxNumber is used without a cast, unlike GetRow and
                                    // GetColumn.
                                    pair.unitNumber = state.GetBoxNumber(message.positions[i]);
                                    if (MessageActionAnalyzer._clogicAction.RelatedUnits.IndexOf(pair) < 0)
                                    {
                                        MessageActionAnalyzer._clogicAction.RelatedUnits.Add(pair);
                                    }
                                }
                            }
                        }
                    }
                    // The affected cells are copied whether or not positions was null. The list is
                    // cleared before filling, so it holds only this message's cells.
                    if (message.affectedCells != null)
                    {
                        if (MessageActionAnalyzer._clogicAction.AffectedCells == null)
                            MessageActionAnalyzer._clogicAction.AffectedCells = new ArrayList();
                        MessageActionAnalyzer._clogicAction.AffectedCells.Clear();
                        for (int i = 0; i < message.affectedCells.Count; i++)
                        {
                            MessageActionAnalyzer._clogicAction.AffectedCells.Add(message.affectedCells[i]);
                        }
                    }
                }
                else if (Preferences.Mode == SolvingMode.DirectMode)
                {
                    // Direct mode is a single placement, so only the first position and the first
                    // unit are read. Any other entries are ignored.
                    if (message.positions != null)
                    {
                        MessageActionAnalyzer._dlogicAction.IsEmpty = false;
                        // positions[0] is stored even when it is uint.MaxValue, because the
                        // candidates-mode check for that value is not applied here.
                        MessageActionAnalyzer._dlogicAction.Position = message.positions[0];
                        MessageActionAnalyzer._dlogicAction.Value = message.value;

                        // Get unit number pair.
                        UnitNumberPair pair = TechniqueBase.GetUnitNumberPair(state, message.puzzleUnits[0], MessageActionAnalyzer._dlogicAction.Position);
                        MessageActionAnalyzer._dlogicAction.UNPair = pair;

                        // Get related actions list.
                        List<RelatedActions> list = (List<RelatedActions>)message.additionalInfo;
                        if (list != null)
                        {
                            MessageActionAnalyzer._dlogicAction.RelatedActionsList = new List<RelatedActions>();
                            for (int i = 0; i < list.Count; i++)
                            {
                                // Each entry is stored as a Clone, so the action keeps its own
                                // RelatedActions objects instead of the ones held by the message.
                                RelatedActions acts = list[i].Clone();
                                MessageActionAnalyzer._dlogicAction.RelatedActionsList.Add(acts);
                            }
                        }
                        else
                        {
                            // The list is set to null explicitly because the action object is
                            // reused across calls.
                            MessageActionAnalyzer._dlogicAction.RelatedActionsList = null;
                        }

                        if (MessageActionAnalyzer._dlogicAction.RelatedActionsList != null)
                        {
                            for (int j = 0; j < MessageActionAnalyzer._dlogicAction.RelatedActionsList.Count; j++)
                            {
                                RelatedActions acts = MessageActionAnalyzer._dlogicAction.RelatedActionsList[j];
                                // Only killed-cell units with a known unit type that differ from
                                // the placement's own unit are kept. Units equal to UNPair are
                                // already shown by the placement itself.
                                if (acts.UNCellsKilled.puzzleUnit != PuzzleUnit.Unknown && acts.UNCellsKilled.CompareTo(MessageActionAnalyzer._dlogicAction.UNPair) != 0)
                                {
                                    // RelatedUnits is created only when the first qualifying unit
                                    // appears, so it may still be null after analysis.
                                    if (MessageActionAnalyzer._dlogicAction.RelatedUnits == null)
                                    {
                                        MessageActionAnalyzer._dlogicAction.RelatedUnits = new List<UnitNumberPair>();
                                    }

                                    // A unit shared by several related actions is added once.
                                    if (MessageActionAnalyzer._dlogicAction.RelatedUnits.IndexOf(acts.UNCellsKilled) == -1)
                                    {
                                        MessageActionAnalyzer._dlogicAction.RelatedUnits.Add(acts.UNCellsKilled);
                                    }
                                }
                            }
                        }

                        // The affected cells are copied only inside the positions check, unlike in
                        // candidates mode, so a direct-mode message without positions records no
                        // affected cells.
                        if (message.affectedCells != null)
                        {
                            if (MessageActionAnalyzer._dlogicAction.AffectedCells == null)
                                MessageActionAnalyzer._dlogicAction.AffectedCells = new ArrayList();
                            MessageActionAnalyzer._dlogicAction.AffectedCells.Clear();
                            for (int i = 0; i < message.affectedCells.Count; i++)
                            {
                                MessageActionAnalyzer._dlogicAction.AffectedCells.Add(message.affectedCells[i]);
                            }
                        }
                    }
                }
            }
            // Every path returns InProgress, including a null message.
            return PuzzleStatus.InProgress;
        }
    }
}
