/*
 * Turns a solver message into display data held in one of two shared static action objects, picked
 * by the global solving mode. DoAnalyze resets both objects and then fills only the candidates
 * action in candidates mode, or only the direct action in direct mode. It copies the message's
 * value, cells, unit pairs and affected cells. Callers read the result afterwards through
 * CLogicAction and DLogicAction, so each call overwrites what the previous one left.
 */
namespace Syrobex.iSuDoKu.Utilities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Syrobex.iSuDoKu.ElementType;

    /// <summary>
    /// State lives in static fields, so every caller shares one pair of action objects.
    /// </summary>
    internal class MessageActionAnalyzer
    {
        /// <summary>
        /// The same instance is returned on every call and refilled in place by each DoAnalyze.
        /// </summary>
        public static CandidatesLogicAction CLogicAction
        {
            get { return _clogicAction; }
        }

        public static DirectLogicAction DLogicAction
        {
            get { return _dlogicAction; }
        }

        private static CandidatesLogicAction _clogicAction = new CandidatesLogicAction ();
        private static DirectLogicAction _dlogicAction = new DirectLogicAction ();

        /// <summary>
        /// Fills the action that matches Preferences.Mode, using state to map cell positions to
        /// row, column and box numbers.
        /// </summary>
        public static PuzzleStatus DoAnalyze (SuDoKuMessage message, PuzzleState state
            , ref FastBitArray[] possibleCandidates)
        {
            // Both are cleared before the null check, so a null message, or a mode that is neither
            // of the two handled here, leaves both actions as ClearAll leaves them.
            _clogicAction.ClearAll ();
            _dlogicAction.ClearAll ();

            // Must have message
            if (message == null) { return PuzzleStatus.InProgress; }

            if (Preferences.Mode == SolvingMode.CandidatesMode)
            {
                // Indicate to which unit number pair the candidates will be added.
                // Indicates the cell at which the candidates will be added, in the case the TechniqueId is SingleBox.
                if (message.positions != null)
                {
                    // IsEmpty becomes false whenever positions exists, even if every entry is then
                    // skipped.
                    _clogicAction.IsEmpty = false;
                    _clogicAction.Value = message.value;

                    for (int i = 0; i < message.positions.Length; i ++)
                    {
                        // Entries equal to uint.MaxValue add no cell and no unit pair.
                        if (message.positions[i] == uint.MaxValue) continue;
                        _clogicAction.Cells.Add ((int)message.positions[i]);
                        // Runs once for each kept position, so it is never called when every entry
                        // is skipped.
                        MessageHelper.GetAffectedUnitNumberPairs (message, state, _clogicAction.AffectedUnits);
                        UnitNumberPair unp = new UnitNumberPair ();
                        // The message's unit decides which pairs are recorded. Example: two cells
                        // of one row with unit Row give one row pair, while unit All also adds a
                        // pair for each distinct column and box.
                        if (message.puzzleUnit == PuzzleUnit.Row || message.puzzleUnit == PuzzleUnit.All)
                        {
                            unp.puzzleUnit = PuzzleUnit.Row;
                            unp.unitNumber = (int) state.GetRow (message.positions [i]);
                            // IndexOf finds an existing pair wherever it sits in RelatedUnits,
                            // so new pairs can be appended at the end and each pair is still
                            // added only once.
                            if (_clogicAction.RelatedUnits.IndexOf (unp) < 0)
                                _clogicAction.RelatedUnits.Add (unp);
                        }
                        if (message.puzzleUnit == PuzzleUnit.Column || message.puzzleUnit == PuzzleUnit.All)
                        {
                            unp.puzzleUnit = PuzzleUnit.Column;
                            unp.unitNumber = (int)state.GetColumn (message.positions [i]);
                            if (_clogicAction.RelatedUnits.IndexOf (unp) < 0)
                                _clogicAction.RelatedUnits.Add (unp);
                        }
                        if (message.puzzleUnit == PuzzleUnit.Box || message.puzzleUnit == PuzzleUnit.All)
                        {
                            unp.puzzleUnit = PuzzleUnit.Box;
                            unp.unitNumber = state.GetBoxNumber (message.positions [i]);
                            if (_clogicAction.RelatedUnits.IndexOf (unp) < 0)
                                _clogicAction.RelatedUnits.Add (unp);
                        }
                    }
                }

                if (message.affectedCells != null)
                {
                    // Indicates the affected cell positions
                    if (_clogicAction.AffectedCells == null) 
                        _clogicAction.AffectedCells = new ArrayList ();
                    // Cleared before copying, so only this message's affected cells remain even
                    // when the list survives from an earlier call.
                    _clogicAction.AffectedCells.Clear ();
                    for (int i = 0; i < message.affectedCells.Count; i++)
                        _clogicAction.AffectedCells.Add (message.affectedCells[i]);
                }
            }
            else if (Preferences.Mode == SolvingMode.DirectMode)
            {
                if (message.positions != null)
                {
                    // For direct mode
                    // Indicate to which unit number pair the solve value will be displayed.
                    // Just only for one cell
                    _dlogicAction.IsEmpty = false;
                    // Only the first entry is read, so positions needs at least one entry, and
                    // uint.MaxValue is not skipped here.
                    _dlogicAction.Position = message.positions[0];
                    _dlogicAction.Value = message.value;
                    // UNPair is the reference that related units are compared against below.
                    UnitNumberPair unp = Techniques.TechniqueBase.GetUnitNumberPair (state, message.puzzleUnit, _dlogicAction.Position);
                    _dlogicAction.UNPair = unp;
                    // additionalInfo must be null or a List<RelatedActions>, because any other
                    // type makes the cast throw.
                    List<RelatedActions> relatedActionsList = (List <RelatedActions>)message.additionalInfo;
                    if (relatedActionsList != null)
                    {
                        _dlogicAction.RelatedActionsList = new List<RelatedActions>();
                        for (int i = 0; i < relatedActionsList.Count; i ++)
                        {
                            RelatedActions ra = relatedActionsList[i].Clone ();
                            _dlogicAction.RelatedActionsList.Add (ra);
                        }
                    }
                    else
                    {
                        _dlogicAction.RelatedActionsList = null;
                    }

                    if (_dlogicAction.RelatedActionsList != null)
                    {
                        for (int i = 0; i < _dlogicAction.RelatedActionsList.Count; i ++)
                        {
                            RelatedActions ra = _dlogicAction.RelatedActionsList[i];
                            // A unit is added only if it names a real unit and differs from
                            // UNPair. Example: with UNPair row 3, actions killing in row 3 and box
                            // 5 add only box 5.
                            if (ra.UNCellsKilled.puzzleUnit != PuzzleUnit.None && ra.UNCellsKilled.CompareTo (_dlogicAction.UNPair) != 0)
                            {
                                if (_dlogicAction.RelatedUnits == null) 
                                    _dlogicAction.RelatedUnits = new List<UnitNumberPair>();

                                // Two related actions killing in the same unit add that unit once.
                                if (_dlogicAction.RelatedUnits.IndexOf (ra.UNCellsKilled) == -1)
                                    _dlogicAction.RelatedUnits.Add (ra.UNCellsKilled);
                            }
                        }
                    }
                }

                if (message.affectedCells != null)
                {
                    // Indicates the affected cell positions
                    if (_dlogicAction.AffectedCells == null) 
                        _dlogicAction.AffectedCells = new ArrayList ();
                    _dlogicAction.AffectedCells.Clear ();
                    for (int i = 0; i < message.affectedCells.Count; i++)
                        _dlogicAction.AffectedCells.Add (message.affectedCells[i]);
                }
            }

            // Every path returns InProgress, whatever the message held.
            return PuzzleStatus.InProgress;
        }
    }
}
