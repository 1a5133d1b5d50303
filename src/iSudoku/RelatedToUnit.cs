/*
 * Describes the steps a solver reports: which candidate value is placed or removed, in which
 * cells, and which units justify it, each unit named by a PuzzleUnit and a number. UnitNumberPair
 * names a unit and orders by unit kind, then number; RelatedActions groups the killed cells, the
 * killing cells and their two units; DirectLogicAction carries one position and value with lists
 * of RelatedActions, units and affected cells; CandidatesLogicAction carries the cells and units
 * of a candidate removal. Both action classes keep an IsEmpty flag that ClearAll resets to true,
 * and SolePosition holds an optional index where negative means none.
 */
namespace Syrobex.iSudoku {
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// This struct helps to pair two things together. One is a PuzzleUnit,
    /// the other is an integer (particularly, this integer is used as an
    /// identifier for a specific instance of the PuzzleUnits above).
    /// </summary>
    public struct UnitNumberPair : IComparable
    {
        /// <summary>
        /// The PuzzleUnit used to pair.
        /// </summary>
        public PuzzleUnit puzzleUnit;

        /// <summary>
        /// The integer used to pair. Usually this number is an identifier for a
        /// specific PuzzleUnit in the Puzzle instance.
        /// </summary>
        public int unitNumber;

        /// <summary>
        /// Orders pairs first by puzzleUnit and only on a tie by unitNumber, so all pairs of one
        /// unit kind sort together by number; any other argument type throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj) {
            if (obj.GetType() == typeof(UnitNumberPair)) {
                UnitNumberPair temp = (UnitNumberPair)obj;
                // puzzleUnit is boxed and cast to IComparable, so PuzzleUnit must implement it or
                // the cast throws InvalidCastException.
                int num = ((IComparable)puzzleUnit).CompareTo(temp.puzzleUnit);
                // Equal unit kinds fall through to the number: (same kind, 2) sorts before (same
                // kind, 7).
                if (num == 0) {
                    return unitNumber.CompareTo(temp.unitNumber);
                }
                return num;
            }
            throw new ArgumentException("object is not a unit number pair.");
        }
    }

    /// <summary>
    /// This class is used when finding the affected cells in a specific unit,
    /// by a cell which has a candidate value 'Value' that is unique in that
    /// unit, which means we can kill that candidate of other cells in that unit.
    /// For instance, a cell with candidate value '9' unique in some row can 
    /// affect(kill the same candidate value '9') other cells that are in the 
    /// same row. the cells with candidate '9' in that row should also be found
    /// since they are affected.
    /// </summary>
    public class RelatedActions : IDisposable, IComparable
    {
        /// <summary>
        /// Related cell positions, in which these cells are affected by
        /// another cell. This list usually contains the cells in which
        /// candidates are killed.
        /// </summary>
        public List<uint> CellsKilled;

        /// <summary>
        /// Related cell positions. This list usually contains the cells in
        /// which candidates are causing action, or exerting influence on
        /// the cells in CellKilled.
        /// </summary>
        public List<uint> CellsKilling;

        /// <summary>
        /// Related Unit. This is the related unit in this action.
        /// </summary>
        public UnitNumberPair UNPair;

        /// <summary>
        /// Related Unit. This is the unit for which the cells in CellsKilled
        /// are affected.
        /// </summary>
        public UnitNumberPair UNCellsKilled;

        /// <summary>
        /// Initializes a new instance of the RelatedActions class.
        /// </summary>
        /// <param name="cellsKilled"></param>
        /// <param name="cellsKilling"></param>
        /// <param name="unPair"></param>
        /// <param name="unCellsKilled"></param>
        public RelatedActions(List<uint> cellsKilled, List<uint> cellsKilling, UnitNumberPair unPair, UnitNumberPair unCellsKilled) {
            // The lists are kept by reference, so the caller and this instance share them; Clone
            // is the way to get independent copies.
            CellsKilled = cellsKilled;
            CellsKilling = cellsKilling;
            UNPair = unPair;
            UNCellsKilled = unCellsKilled;
        }

        /// <summary>
        /// Initializes a new instance of the RelatedActions class.
        /// </summary>
        public RelatedActions() {
            // Both lists start null, so Clone of such an instance returns null; UNPair and
            // UNCellsKilled stay at their default values.
            CellsKilled = null;
            CellsKilling = null;
        }

        private void ReleaseLists() {
            IDisposable tempListCK;
            List<uint> lstCellsKilled = CellsKilled;
            if (lstCellsKilled != null && ((tempListCK = lstCellsKilled as IDisposable) != null)) {
                tempListCK.Dispose();
            }
            List<uint> lstCellsKilling = CellsKilling;
            if (lstCellsKilling != null) {
                IDisposable tempListCKing;
                if ((tempListCKing = lstCellsKilling as IDisposable) != null) {
                    tempListCKing.Dispose();
                }
            }
        }

        /// <summary>
        /// Makes a copy of this object and return the added instance.
        /// </summary>
        /// <returns></returns>
        public RelatedActions Clone() {
            // If CellsKilling and CellsKilled are not null, clone new ones
            // to add to this new instance. We donot want to use the same
            // object reference because it may touch this original instance
            // in the future, we do not intend to do so.
            // Of all the properties UNPair and UNCellsKilled are just structs,
            // it won't bother us by pointing to the same copy.
            if ((CellsKilled != null) && (CellsKilling != null)) {
                // clone both lists
                List<uint> listCK = new List<uint>();
                // Copied element by element; the uint values are copied, so the new lists share
                // nothing with these.
                for (int i = 0; i < CellsKilled.Count; i++) {
                    listCK.Add(CellsKilled[i]);
                }

                List<uint> listCKing = new List<uint>();
                for (int i = 0; i < CellsKilling.Count; i++) {
                    listCKing.Add(CellsKilling[i]);
                }

                return new RelatedActions(listCK, listCKing, UNPair, UNCellsKilled);
            }
            // If either list is null the result is null, not an instance with empty lists, so
            // callers must check for null.
            return null;
        }

        /// <summary>
        /// Acts as an equality test: it returns 0 only when both lists match element for element in
        /// the same order and both unit pairs match, and 1 in every other case, never a negative
        /// value. Only an exact RelatedActions passes the type check; a derived instance throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual int CompareTo(object obj) {
            if (obj.GetType() != typeof(RelatedActions)) {
                throw new ArgumentOutOfRangeException("RelatedActions");
            }
            RelatedActions target = (RelatedActions)obj;
            if (target != null) {
                List<uint> tempCK = target.CellsKilled;
                if (tempCK != null) {
                    List<uint> tempCKing = target.CellsKilling;
                    if (tempCKing != null) {
                        // Lengths are checked before the loops, so indexing into target's lists
                        // stays in range.
                        if (CellsKilled == null || CellsKilling == null || CellsKilled.Count != tempCK.Count) {
                            return 1;
                        }
                        // Order matters: CellsKilled {3, 5} against {5, 3} differs at index 0 and
                        // returns 1.
                        for (int i = 0; i < CellsKilled.Count; i++) {
                            if (CellsKilled[i] != target.CellsKilled[i]) {
                                return 1;
                            }
                        }
                        if (CellsKilling.Count != target.CellsKilling.Count) {
                            return 1;
                        }
                        for (int i = 0; i < CellsKilling.Count; i++) {
                            if (CellsKilling[i] != target.CellsKilling[i]) {
                                return 1;
                            }
                        }
                        // Both the related unit and the killed-cells unit must match in kind and
                        // number to get 0.
                        return ((UNPair.puzzleUnit == target.UNPair.puzzleUnit
                            && UNPair.unitNumber == target.UNPair.unitNumber)
                            && (UNCellsKilled.puzzleUnit == target.UNCellsKilled.puzzleUnit)
                            && (UNCellsKilled.unitNumber == target.UNCellsKilled.unitNumber)) ? 0 : 1;
                    }
                }
            }
            // A target whose CellsKilled or CellsKilling is null is always reported as different.
            return 1;
        }

        /// <summary>
        /// Called with true from Dispose; only then are the lists handed to ReleaseLists.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                this.ReleaseLists();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// This class is generated by the direct candidate logic methods, including
    /// naked singles, hidden singles, candidate boxed lines logic. 
    /// Some fields in this class are related to others. That is, different combinations
    /// of fields here are compatible for corresponding logic.
    /// Normally, we use this class to trigger the iSudoku grids to invoke, accordingly,
    /// at least we should specify a value for <see cref="DirectLogicAction.Value"/>, and
    /// a collection of integers for <see cref="DirectLogicAction.AffectedCells"/> if we
    /// are talking about candidate logic actions.
    /// </summary>
    public class DirectLogicAction : IDisposable
    {
        /// <summary>
        /// The position in which the candidate value is to be kill or fill.
        /// </summary>
        public uint Position;

        /// <summary>
        /// The unit used for identifying and specifying the unit based position,
        /// either cell position, row, column or box position.
        /// </summary>
        public UnitNumberPair UNPair;

        /// <summary>
        /// The candidate value to kill or fill.
        /// </summary>
        public int Value;

        /// <summary>
        /// The related actions if exists. Some triggered actions will take other units
        /// into consideration. The related actions record this information for tip and
        /// iSudoku grid side invoking use.
        /// </summary>
        public List<RelatedActions> RelatedActionsList;

        /// <summary>
        /// Related Unit.
        /// </summary>
        public List<UnitNumberPair> RelatedUnits;

        /// <summary>
        /// If candidate is to be killed, this is related cells affected, which should
        /// release the <see cref="DirectLogicAction.Value"/> candidate value.
        /// </summary>
        public System.Collections.ArrayList AffectedCells;

        /// <summary>
        /// Starts true and is set back to true by ClearAll; nothing in this class sets it to false,
        /// so code that fills an action must set IsEmpty to false itself.
        /// </summary>
        private bool _isEmpty;

        /// <summary>
        /// Initializes a new instance of the DirectLogicAction class.
        /// </summary>
        public DirectLogicAction() {
            // Unlike CandidatesLogicAction, the collections start null, so callers must create
            // them before adding; Position, UNPair and Value keep their default values.
            this.RelatedActionsList = null;
            this.RelatedUnits = null;
            this.AffectedCells = null;
            this._isEmpty = true;
        }

        private void Release() {
            ClearAll();
        }

        /// <summary>
        /// Clears all the data in this instance.
        /// </summary>
        public void ClearAll() {
            // Each RelatedActions element is disposed and its slot set to null before the list
            // reference is dropped, so any other holder of this list sees null entries afterwards.
            IDisposable tempActions;
            List<RelatedActions> lstRelatedActions = this.RelatedActionsList;
            if (lstRelatedActions != null) {
                for (int i = 0; i < lstRelatedActions.Count; i++) {
                    tempActions = this.RelatedActionsList[i];
                    if (tempActions != null) {
                        tempActions.Dispose();
                    }
                    this.RelatedActionsList[i] = null;
                }
                IDisposable tempRActions;
                if ((tempRActions = this.RelatedActionsList as IDisposable) != null) {
                    tempRActions.Dispose();
                }
                this.RelatedActionsList = null;
            }
            List<UnitNumberPair> lstRelatedUnits = this.RelatedUnits;
            if (lstRelatedUnits != null) {
                IDisposable tempLst;
                if ((tempLst = lstRelatedUnits as IDisposable) != null) {
                    tempLst.Dispose();
                }
                this.RelatedUnits = null;
            }
            ArrayList arlAffectedCells = this.AffectedCells;
            if (arlAffectedCells != null) {
                IDisposable tempCells;
                if ((tempCells = arlAffectedCells as IDisposable) != null) {
                    tempCells.Dispose();
                }
                this.AffectedCells = null;
            }
            // Position, UNPair and Value are not reset; only the three collections are dropped and
            // the empty flag restored.
            this._isEmpty = true;
        }

        /// <summary>
        /// Gets a value indicating the emptiness of this class instance. If this
        /// instance is empty, true is returned. Otherwise, false is returned.
        /// </summary>
        public bool IsEmpty {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return this._isEmpty;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set {
                this._isEmpty = value;
            }
        }

        /// <summary>
        /// Dispose(true) goes through Release to ClearAll, so disposing an action also disposes
        /// every RelatedActions in RelatedActionsList.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                this.Release();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// This class is usually used in candidates killing action since it involves
    /// cells whose candidates are kept.
    /// </summary>
    public class CandidatesLogicAction : IDisposable
    {
        private ArrayList _cells;                // cells
        private List<UnitNumberPair> _relatedUnits;     // Related unit
        private List<UnitNumberPair> _affectedUnits;
        private ArrayList _affectedCells;
        private uint _value;
        /// <summary>
        /// True after construction and after ClearAll; it changes only through the IsEmpty setter.
        /// </summary>
        private bool _isEmpty;

        /// <summary>
        /// Initializes a new instance of the CandidatesLogicAction class.
        /// </summary>
        public CandidatesLogicAction() {
            // All four collections are created here, so adding works at once; the setters below
            // can still replace them with null or with lists shared with the caller.
            _cells = new ArrayList();
            _relatedUnits = new List<UnitNumberPair>();
            _affectedUnits = new List<UnitNumberPair>();
            _affectedCells = new ArrayList();
            _isEmpty = true;
        }

        private void Release() {
            ClearAll();
        }

        /// <summary>
        /// Gets or sets the cells involved in final action (candidate value killing).
        /// </summary>
        public ArrayList Cells {
            get {
                return _cells;
            }
            set {
                // The setter stores the given list itself, so the caller and the action share one
                // ArrayList; null is accepted, and ClearAll skips a null collection.
                _cells = value;
            }
        }

        /// <summary>
        /// Gets or sets the units where candidate value has the same number of
        /// positions as in unit <see cref="CandidatesLogicAction.AffectedUnits"/>.
        /// </summary>
        public List<UnitNumberPair> RelatedUnits {
            get {
                return _relatedUnits;
            }
            set {
                _relatedUnits = value;
            }
        }

        /// <summary>
        /// For candidate killing, this is the unit in which cells cadidate are killed.
        /// </summary>
        public List<UnitNumberPair> AffectedUnits {
            get {
                return _affectedUnits;
            }
            set {
                _affectedUnits = value;
            }
        }

        /// <summary>
        /// For candidate killing, this is the cells where candidate are killed.
        /// </summary>
        public ArrayList AffectedCells {
            get {
                return _affectedCells;
            }
            set {
                _affectedCells = value;
            }
        }

        /// <summary>
        /// Gets or sets the candidate value to kill.
        /// </summary>
        public int Value {
            // Stored as uint and cast back, so an int round-trips unchanged in unchecked code: -1
            // becomes 4294967295 and then -1 again.
            get {
                return (int)_value;
            }
            set {
                _value = (uint)value;
            }
        }

        /// <summary>
        /// Does not touch this instance; it turns any ArrayList, such as Cells or AffectedCells,
        /// into a uint[] and returns null for null.
        /// </summary>
        public uint[] ToArray(ArrayList arrayList) {
            if (arrayList == null) {
                return null;
            }
            uint[] bucket = new uint[arrayList.Count];
            for (int i = 0; i < bucket.Length; i++) {
                // Each element is unboxed as uint, so the list must hold boxed uint values; a
                // boxed int throws InvalidCastException. For {3u, 7u} the result is {3, 7}.
                bucket[i] = (uint)arrayList[i];
            }
            return bucket;
        }

        /// <summary>
        /// Clears the collections in place instead of replacing them, so any reference a caller got
        /// from the getters is emptied too; Value is left as it was.
        /// </summary>
        public void ClearAll() {
            if (_cells != null) {
                _cells.Clear();
            }
            if (_relatedUnits != null) {
                _relatedUnits.Clear();
            }
            if (_affectedUnits != null) {
                _affectedUnits.Clear();
            }
            if (_affectedCells != null) {
                _affectedCells.Clear();
            }
            _isEmpty = true;
        }

        /// <summary>
        /// Gets a value indicating the emptiness of this class instance. If this
        /// instance is empty, true is returned. Otherwise, false is returned.
        /// </summary>
        public bool IsEmpty {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return _isEmpty;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set {
                _isEmpty = value;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                this.Release();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// This struct is implemented to expressed the value which may later be assigned
    /// to a type of element, or may mean nothing.
    /// </summary>
    public struct SolePosition
    {
        /// <summary>
        /// Unlike the element types, 0 is a real position here; any negative value means no
        /// position.
        /// </summary>
        private int _solePosition;
        private bool _hasValue;

        public SolePosition(int value) {
            _solePosition = value;
            // new SolePosition(0) has a value, yet default(SolePosition) holds 0 with no value, so
            // the flag, not the number, decides.
            _hasValue = (value >= 0);
        }

        public int Value {
            get {
                if (!_hasValue) {
                    // Reading an empty position throws ArgumentNullException, so check HasValue
                    // first.
                    throw new ArgumentNullException("SolePosition");
                }
                return _solePosition;
            }

            set {
                _solePosition = value;
                _hasValue = (value >= 0);
            }
        }

        public bool HasValue {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return _hasValue;
            }
        }

        /// <summary>
        /// Setting -1 keeps the stored number consistent with the rule that a negative value means
        /// empty.
        /// </summary>
        public void MakeEmpty() {
            _solePosition = -1;
            _hasValue = false;
        }
    }
}
