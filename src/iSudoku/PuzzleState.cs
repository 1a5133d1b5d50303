/*
 * Models a square Sudoku board as a flat, row-major array of cells, where index y * size + x ties
 * flat positions to Point coordinates. Static tables for box shapes and box cell indexes are built
 * per board size and shared by every instance, so the constructor must run for a size before box
 * lookups on it work. Every cell write passes through the Point indexer, which clears the cached
 * status and fill count and may raise StateChanged. AnalyseSolutionStatus scans rows, columns and
 * boxes for repeated values, and the static ValidatePuzzle overloads check one cell or the whole
 * board against the rules or against a known solution.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using Syrobex.iSudoku.ElementType;

namespace Syrobex.iSudoku
{
    #region Class PuzzleState
    /// <summary>
    /// Sudoku puzzle board
    /// </summary>
    public class PuzzleState : ICloneable, IEnumerable, IDisposable
    {
        #region Static Field
        /// <summary>
        /// Maps an int board size to the BoxDimension of its boxes; the static constructor fills it
        /// and the instance constructor reads it.
        /// </summary>
        public static Hashtable allPossibleBoxSizes;
        /// <summary>
        /// boxIndex[box, j] is the flat index of the j-th cell of a box, with boxes counted left to
        /// right and then top to bottom. It is rebuilt whenever a board with a different cell count
        /// is constructed, so all live instances share the table of the most recent such size.
        /// </summary>
        public static byte[,] boxIndex = null;
        /// <summary>
        /// How many boxes sit side by side across the board (size / box width); GetBoxNumber
        /// multiplies the box row by it.
        /// </summary>
        public static byte boxNumberInRow;//current we only support the square board
        /// <summary>
        /// One starting candidate set per cell, every entry assigned from a single FastBitArray
        /// built for the board size.
        /// </summary>
        public static FastBitArray[] initialPossibleCandidates;
        #endregion
        #region Inner Class Fields
        /// <summary>
        /// Stays zero until the constructor finds the size in its supported list; the zero check
        /// there relies on this readonly default.
        /// </summary>
        protected readonly byte _puzzleSize;
        protected readonly BoxDimension _boxSize;
        /// <summary>
        /// Cell values in row-major order: cell (x, y) sits at y * _puzzleSize + x.
        /// </summary>
        protected SudokuByte[] _solutions;
        /// <summary>
        /// Cached count for FilledCells; the Point setter overwrites it on every change.
        /// </summary>
        protected SudokuInt _filledCells;
        protected PuzzleDifficulty _difficulty;
        /// <summary>
        /// Cached result of AnalyseSolutionStatus; Unknown means it must be recomputed on the next
        /// read.
        /// </summary>
        protected PuzzleStatus _status = PuzzleStatus.Unknown;
        protected EventHandler _stateChanged;
        /// <summary>
        /// Gates the event raised by the Point setter and by OnStateChanged; it is false unless
        /// set, and clones do not copy it.
        /// </summary>
        protected bool _raiseStateChangedEvent;
        protected int _cellNumber = 0;
        #endregion

        #region Constructors
        /// <summary>
        /// Copy constructor behind Clone. The cell array is cloned, so writes to the copy's cells
        /// leave the original's array alone. Event handlers and the raise flag are not copied, so a
        /// clone starts with no subscribers and events off; the static tables are not touched.
        /// </summary>
        protected PuzzleState(PuzzleState state)
        {
            _boxSize = state._boxSize;
            _puzzleSize = state._puzzleSize;
            _solutions = (SudokuByte[])state._solutions.Clone();
            _status = state._status;
            _filledCells = state._filledCells;
            _difficulty = state._difficulty;
            _cellNumber = state._cellNumber;
        }
        #endregion
        public PuzzleState(byte puzzleSize)
        {
            // Only these sizes have an entry in allPossibleBoxSizes; any other size leaves
            // _puzzleSize at 0 and throws below.
            Byte[] supporedPuzzleSizes = new Byte[] { 4, 6, 9, 12, 16 };
            int sizes = supporedPuzzleSizes.Length;
            for (int i = 0; i < sizes; i++)
            {
                if (puzzleSize == supporedPuzzleSizes[i])
                {
                    _puzzleSize = puzzleSize;
                    break;
                }
            }
            if (0 == _puzzleSize)
            {
                throw new ArgumentOutOfRangeException("Puzzle Size");
            }
            // The key is cast to int because the table was filled with int keys; a boxed byte
            // would not equal a boxed int, so the lookup would miss.
            _boxSize = (BoxDimension)allPossibleBoxSizes[(int)puzzleSize];
            _cellNumber = _puzzleSize * _puzzleSize;
            _solutions = new SudokuByte[_cellNumber];

            // The box table is static, so it is built only when it is absent or was sized for
            // another board; a 6-size board made after a 9-size one rebuilds it, since Length is
            // 81 rather than 36.
            if ((null == boxIndex) || (boxIndex.Length != _cellNumber))
            {   //only calculate for the first/once, for the saving time.
                byte curSize = this._puzzleSize;
                PuzzleState.boxNumberInRow = (byte)(curSize / _boxSize.Width);
                PuzzleState.boxIndex = new byte[curSize, curSize];
                int y = 0;
                // Walks the boxes in order, and y always equals box. On a 6-size board (boxes 3
                // wide and 2 high, two per row), box 1 starts at pos = 3 * 1 % 6 = 3 and row i = 2
                // * (1 / 2) = 0, giving indexes 3, 4 and 5, then 9, 10 and 11 on the next row.
                for (int box = 0; box < _puzzleSize; box++, y++)
                {
                    int pos = _boxSize.Width * box % _puzzleSize;
                    int i = _boxSize.Height * (y / boxNumberInRow);
                    for (int j = 0; j < _puzzleSize; j++)
                    {
                        int index = _puzzleSize * i + pos;
                        pos++;
                        boxIndex[box, j] = (byte)index;
                        // When pos reaches a multiple of the box width, that row of the box is
                        // done, so move back to the box's first column and down one row.
                        if ((pos % _boxSize.Width) == 0)
                        {
                            pos -= _boxSize.Width;
                            i++;
                        }
                    }
                }
            }
            // Rebuilt only when the cached array is missing or belongs to a board with another
            // cell count.
            if ((null == initialPossibleCandidates) || (initialPossibleCandidates.Length != _cellNumber))
            {   //only calculate for the first/once, for the saving time. 
                initialPossibleCandidates = new FastBitArray[_cellNumber];
                FastBitArray candidates = new FastBitArray(_puzzleSize);
                for (int i = 0; i < _cellNumber; i++)
                {
                    initialPossibleCandidates[i] = candidates;
                }
            }
        }

        /// <summary>
        /// Runs once before the type is first used, so the box-size table is ready before any
        /// instance constructor looks a size up. Boxes are width by height, so the 6-size and
        /// 12-size boards use boxes wider than they are tall.
        /// </summary>
        static PuzzleState()
        {
            if (null == allPossibleBoxSizes)
            {
                allPossibleBoxSizes = new Hashtable(6);
                BoxDimension fourByfour = new BoxDimension(2, 2);
                allPossibleBoxSizes[4] = fourByfour;
                BoxDimension sixBysix = new BoxDimension(3, 2);
                allPossibleBoxSizes[6] = sixBysix;
                BoxDimension nineBynine = new BoxDimension(3, 3);
                allPossibleBoxSizes[9] = nineBynine;
                BoxDimension twelveBytwelve = new BoxDimension(4, 3);
                allPossibleBoxSizes[12] = twelveBytwelve;
                BoxDimension sixteenBysixteenbox = new BoxDimension(4, 4);
                allPossibleBoxSizes[16] = sixteenBysixteenbox;
                //for the time being, there are only these five supported.
            }
        }

        public byte PuzzleSize
        {
            get { return _puzzleSize; }
        }
        public BoxDimension BoxSize
        {
            get { return _boxSize; }
        }
        public PuzzleDifficulty Difficulty
        {
            get { return _difficulty; }
            set { _difficulty = value; }
        }
        /// <summary>
        /// Computed lazily and cached until the next cell change resets it to Unknown.
        /// </summary>
        public PuzzleStatus Status
        {
            get
            {
                if (_status == PuzzleStatus.Unknown)
                    _status = AnalyseSolutionStatus();
                return _status;
            }
        }
        /// <summary>
        /// Counts the cells that hold a value when _filledCells has none, and caches the result;
        /// the cache is reused while it holds a value.
        /// </summary>
        public int FilledCells
        {
            get
            {
                if ( ! _filledCells.HasValue)
                {
                    int filledCount = 0;
                    foreach( SudokuByte SudokuNumber in _solutions)
                    {
                        if (SudokuNumber.HasValue)
                            filledCount ++;
                    }
                    _filledCells = new SudokuInt(filledCount);
                }

                return ( _filledCells.HasValue ? _filledCells.Value : 0);
            }
        }
        public bool RaiseStateChangedEvent
        {
            get { return _raiseStateChangedEvent; }
            set { _raiseStateChangedEvent = value; }
        }
        public int CellNumber
        {
            get { return _cellNumber; }
        }

        #region Cell Accessers
        /// <summary>
        /// Converts a flat index to a Point: on a 9-size board, index 20 becomes (20 % 9, 20 / 9) =
        /// (2, 2), column first and then row. The setter goes through the Point setter, so change
        /// tracking lives in one place.
        /// </summary>
        public SudokuByte this[int index]
        {
            get { return _solutions[index]; }
            set
            {
                byte puzzlesize = this._puzzleSize;
                Point position = new Point(index % puzzlesize, index / puzzlesize);
                this[position] = value;
            }
        }
        /// <summary>
        /// x is the column and y the row, the same as in the Point indexer.
        /// </summary>
        public SudokuByte this[int x, int y]
        {
            get { return _solutions[_puzzleSize * y + x]; }
            set
            {
                Point point = new Point(x, y);
                this[point] = value;
            }
        }
        public SudokuByte this[Point pt]
        {
            get
            {
                int p = pt.Y * _puzzleSize;
                return _solutions[pt.X + p];
            }
            // Only a differing value does anything. It marks the status Unknown, replaces the
            // fill-count cache and stores the value. It then raises StateChanged when
            // RaiseStateChangedEvent is true and a handler exists. Writing the same value again
            // raises nothing. The handler is read once into h, so the null check and the call use
            // the same delegate.
            set
            {
                uint i;
                EventArgs e;
                EventHandler h;
                uint num2 = (uint)(pt.Y * _puzzleSize);
                i = num2 + ((uint)pt.X);
                if ( (Convert.ToBoolean( !(_solutions[(int)i] == value) )) )
                {
                    _status = PuzzleStatus.Unknown;
                    _filledCells = new SudokuInt(0);
                    _solutions[(int)i] = value;
                    if (_raiseStateChangedEvent &&
                        (EventHandler)null != (h = _stateChanged))
                    {
                        e = EventArgs.Empty;
                        h(this, e);
                    }
                }
            }
        }
        #endregion
        #region public Method
        /// <summary>
        /// Explicit accessors over _stateChanged; handlers fire only while RaiseStateChangedEvent
        /// is true.
        /// </summary>
        public event EventHandler StateChanged
        {
            add { _stateChanged = (EventHandler)Delegate.Combine(_stateChanged, value); }
            remove { _stateChanged = (EventHandler)Delegate.Remove(_stateChanged, value); }
        }

        private void raise_StateChanged(object sender, EventArgs e)
        {
            EventHandler h = _stateChanged;
            if (h != null)
            {
                h(sender, e);
            }
        }

        //
        // Emumeration
        //
        public virtual IEnumerator GetEnumerator()
        {
            // Yields the SudokuByte cells in row-major order, straight from the backing array.
            return _solutions.GetEnumerator();
        }

        //
        // ICloneable methods
        //
        public virtual object Clone()
        {
            // Copies the cells, status, fill cache and difficulty; the protected constructor shows
            // what is left out.
            return new PuzzleState(this);
        }

        //
        // override methods
        //
        public override bool Equals(object obj)
        {
            // Another PuzzleState is equal when it has the same size and identical cells; any
            // other object falls back to object.Equals, which compares references.
            PuzzleState state = obj as PuzzleState;
            if (null != state)
            {   //first transfrom againist the object to the PuzzleState 
                // second compare the each cell in the two object
                // return the compare result
                return StatesMatch(this, state);
            }
            else
            {//else when the object are not the same, then call the inherited one
                return base.Equals(obj);
            }
        }
        public override int GetHashCode()
        {
            // Hashes the cell string from ToString, so equal boards give equal hashes, but the
            // hash changes whenever a cell is set.
            return this.ToString().GetHashCode();
        }
        public override string ToString()
        {
            char valueChar;
            int row, col;
            // The capacity is only a starting size; no separators are written, so the result has
            // one character per cell, 81 on a 9-size board.
            StringBuilder puzzleString = new StringBuilder((this._puzzleSize + 2) * this._puzzleSize);
            uint currentPosition = 0;

            for (row = 0; row < this._puzzleSize; row++)
            {
                for (col = 0; col < this._puzzleSize; col++)
                {
                    currentPosition = (uint)(row * this._puzzleSize + col);
                    if (_solutions[currentPosition].HasValue)
                    {
                        // Digits are offset from '0', so a value of 10 becomes ':', the character
                        // after '9'; empty cells become '.'.
                        valueChar = (char)(_solutions[currentPosition].Value + '0');
                    }
                    else
                    {
                        valueChar = '.';
                    }
                    puzzleString.Append(valueChar);
                }
            }
            return puzzleString.ToString();
        }
        #endregion
        //
        // Protected and private methods
        //
        #region Protected method
        protected static bool StatesMatch(PuzzleState first, PuzzleState second)
        {
            // Null arguments throw, and boards of different sizes never match; otherwise every
            // cell must compare equal.
            if (null == first)
            {
                throw new ArgumentNullException("first");
            }
            if (null == second)
            {
                throw new ArgumentNullException("second");
            }
            if (first._puzzleSize != second._puzzleSize)
            {
                return false;
            }

            for (int i = 0; i < first._cellNumber; i++)
            {
                if (!(first._solutions[i] == second._solutions[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether every cell in the puzzle is blank.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // After Dispose the array is null, and the board reports that it is not empty.
                if (_solutions == null)
                    return false;
                for (int i = 0; i < _cellNumber; i++)
                {
                    if (_solutions[i].HasValue)
                        return false;
                }
                return true;
            }
        }//IsEmpty end
        /// <summary>
        /// Gets a value indicating whether every cell in the puzzle is filled.
        /// </summary>
        public bool IsFull
        {
            get
            {
                // check each cell
                for (int i = 0; i < _cellNumber; i++)
                {
                    if (!_solutions[i].HasValue)
                        return false;
                }
                return true;
            }
        }//IsFull end
        /// <summary>
        /// Gets a value indicating whether the state of the current puzzle is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Only a detected repeat makes the board invalid; an incomplete board without
                // repeats counts as valid.
                if (_status == PuzzleStatus.Unknown)
                    _status = AnalyseSolutionStatus();

                return _status != PuzzleStatus.CannotBeSolved;
            }
        }//IsValid end
        /// <summary>
        /// On a 9-size board, position 40 gives row 40 / 9 = 4 and column 40 % 9 = 4.
        /// </summary>
        public uint GetRow(uint pos)
        {
            return ((uint)pos / this._puzzleSize);
        }
        public uint GetColumn(uint pos)
        {
            return (uint)(pos % this._puzzleSize);
        }
        public bool SameRow(Point pos1, Point pos2)
        {
            return Convert.ToBoolean(pos1.Y == pos2.Y);
        }
        public bool SameRow(uint pos1, uint pos2)
        {
            byte curPuzzleSize = this._puzzleSize;
            return Convert.ToBoolean((pos1 / curPuzzleSize) == (pos2 / curPuzzleSize));
        }
        public bool SameColumn(Point pos1, Point pos2)
        {
            return Convert.ToBoolean(pos1.X == pos2.X);
        }
        public bool SameColumn(uint pos1, uint pos2)
        {
            byte curPuzzleSize = this._puzzleSize;
            return Convert.ToBoolean((pos1 % curPuzzleSize) == (pos2 % curPuzzleSize));
        }
        public bool SameBox(Point pos1, Point pos2)
        {// those two points are located in the same box or not
            return Convert.ToBoolean(GetBoxNumber(pos1) == GetBoxNumber(pos2));
        }
        /// <summary>
        /// Flat positions are turned into Points so that both overloads share GetBoxNumber.
        /// </summary>
        public bool SameBox(uint pos1, uint pos2)
        {
            byte curPuzzleSize = this._puzzleSize;
            return Convert.ToBoolean(GetBoxNumber(new Point((int)(pos1 % curPuzzleSize), (int)(pos1 / curPuzzleSize))) == GetBoxNumber(new Point((int)(pos2 % curPuzzleSize), (int)(pos2 / curPuzzleSize))));
        }//Same check
        /// <summary>
        /// Method to fire the State Changed event
        /// </summary>
        protected void OnStateChanged()
        {
            // Uses the same gate as the Point setter: no event unless RaiseStateChangedEvent is
            // true and a handler is attached.
            if (_raiseStateChangedEvent)
            {
                EventArgs e = EventArgs.Empty;
                EventHandler h = _stateChanged;
                if (h != null)
                {
                    h(this, e);
                }
            }
        }//OnStateChanged end
        #endregion
        #region Static Method
        #region puzzle Base
        /// <summary>
        /// Gets the number of the puzzle box a cell is in.
        /// </summary>
        public byte GetBoxNumber(uint pos)
        {
            byte pSize = this._puzzleSize;
            Point thisPoint = new Point((int)pos % pSize, (int)pos / pSize);
            return GetBoxNumber(thisPoint);
        }
        /// <summary>
        /// Gets the number of the puzzle box a cell is in.
        /// </summary>
        public byte GetBoxNumber(Point pt)
        {
            int boxIndex, box;
            BoxDimension boxSize = this._boxSize;

            // The box number is the box row times the boxes per row, plus the box column. On a
            // 6-size board (boxes 3 wide and 2 high), point (4, 3) is in box row 3 / 2 = 1 and box
            // column 4 / 3 = 1, so it is in box 1 * 2 + 1 = 3, whose boxIndex row holds its flat
            // index 22. This relies on the static boxNumberInRow having been built for this
            // board's size.
            box = pt.Y / this._boxSize.Height;
            boxIndex = boxNumberInRow * box;
            return (byte)(pt.X / boxSize.Width + boxIndex);
        }//getbox end
        public void GetBoxMinMaxPoint(int box, ref Point minPoint, ref Point maxPoint)
        {
            byte puzzSize;
            // The first and last entries of a box's boxIndex row are its top-left and bottom-right
            // cells. On a 6-size board, box 3 lists 15 first and 23 last, which gives (3, 2) and
            // (5, 3).
            uint posIndex = boxIndex[box, 0];
            puzzSize = this._puzzleSize;
            minPoint = new Point((int)(posIndex % puzzSize), (int)(posIndex / this._puzzleSize));
            posIndex = boxIndex[box, this._puzzleSize - 1];
            puzzSize = this._puzzleSize;
            maxPoint = new Point((int)(posIndex % puzzSize), (int)(posIndex / this._puzzleSize));
        }
        /// <summary>
        /// Returns true if the given position is located in the given box.
        /// </summary>
        public bool InBox(Point pt, byte box)
        {
            return Convert.ToBoolean(box == GetBoxNumber(pt));
        }//InBox end
        /// <summary>
        /// Returns true if the given position is located in the given box.
        /// </summary>
        public bool InBox(uint pos, byte box)
        {
            byte pSize = this._puzzleSize;
            Point thisPoint = new Point((int)pos % pSize, (int)pos / pSize);
            return Convert.ToBoolean(box == GetBoxNumber(thisPoint));
        }//InBox end

        /// <summary>
        /// A static inverse pair: position 20 on a 9-size board is (2, 2), and (2, 2) maps back to
        /// 2 + 2 * 9 = 20.
        /// </summary>
        public static Point OnPosCalcPoint(uint puzzleSize, uint pos)
        {
            return new Point((int)pos % (int)puzzleSize, (int)pos / (int)puzzleSize);
        }
        public static uint OnPointCalcPos(uint puzzleSize, Point point)
        {
            uint row = (uint)point.Y * puzzleSize;
            return ((uint)point.X + row);
        }
        #endregion
        #region Analysis of the current puzzle board
        /// <summary>
        /// Analyses the current solution state of the puzzle.
        /// </summary>
        public PuzzleStatus AnalyseSolutionStatus()
        {
            int i, ci, rowPos, offset, colIndex;
            int idx;
            byte cell;
            // Get a FastBitArray to store verified values. We'll use this array to store values to ensure a value doesn't
            // appear more than once in a box, row, or column.
            FastBitArray bits = new FastBitArray(_puzzleSize);

            // Check the values in each row for conflicts
            idx = 0;
            // One bit per value, cleared before each row, column and box; finding the bit already
            // set means the value repeats in that group. Rows come first, and idx is the flat
            // index of each row's first cell, advancing by the size.
            for (i = 0; i < _puzzleSize; i++)
            {
                bits.SetAll(false);
                for (offset = 0; offset < _puzzleSize; offset++)
                {
                    if (_solutions[idx + offset].HasValue)
                    {
                        cell = (byte)(_solutions[idx + offset].Value - 1);
                        if (bits.Get(cell))// if already set, means we have a conflict
                            return PuzzleStatus.CannotBeSolved;
                        bits.Set(cell, true); //otherwise we just set the bits[cell] to true
                    }
                }
                idx += _puzzleSize;
            }

            // Now go through each column of the puzzle and repeat our verification above
            for (ci = 0; ci < _puzzleSize; ci++)
            {
                bits.SetAll(false);
                // rowPos steps one row at a time down column ci, stopping at the cell count.
                for (rowPos = 0; rowPos < _cellNumber; rowPos += _puzzleSize)
                {
                    if (_solutions[ci + rowPos].HasValue)
                    {
                        cell = (byte)(_solutions[ci + rowPos].Value - 1);
                        if (bits.Get(cell))
                            return PuzzleStatus.CannotBeSolved;
                        bits.Set(cell, true);
                    }
                }
            }

            // And each box
            for (i = 0; i < _puzzleSize; i++)
            {
                bits.SetAll(false);
                for (offset = 0; offset < _puzzleSize; offset++)
                {
                    // Box cells come from the static boxIndex table, so it must have been built
                    // for this board's size.
                    colIndex = boxIndex[i, offset];
                    if (_solutions[colIndex].HasValue)
                    {
                        cell = (byte)(_solutions[colIndex].Value - 1);
                        if (bits.Get(cell))
                            return PuzzleStatus.CannotBeSolved;
                        bits.Set(cell, true);
                    }
                }
            }

            // Reached only when there are no repeats anywhere. Any empty cell means InProgress, so
            // an empty board is InProgress and only a full board with no repeats is Solved.
            for (i = 0; i < _cellNumber; i++)
            {
                if (!_solutions[i].HasValue)
                    return PuzzleStatus.InProgress;
            }
            return PuzzleStatus.Solved;
        }//AnalyseSolutionStatus end
        #endregion
        #region Validate the cell value
        /// <summary>
        /// static method used to check the given state is valide or not
        /// </summary>
        /// <param name="state">the sudoku puzzle board, it must be an non-empty object</param>
        /// <param name="pt">the coordinates of the cell that are prepared to detect</param>
        /// <param name="conflictList">the specify the conflict onces</param>
        /// <returns> return if the puzzle state is valid</returns>
        public static bool ValidatePuzzle(PuzzleState state, Point pt, ArrayList conflictList)
        {
            byte puzzSize;
            int t, i, offset, y;
            byte boxNum;
            bool result = true;
            int indexIdx, curRow;

            // indexIdx is the flat index of pt. It goes into conflictList first, so callers can
            // tell the checked cell from the cells it clashes with.
            curRow = pt.Y * state._puzzleSize;
            indexIdx = pt.X + curRow;
            if (conflictList != null)
                conflictList.Add(indexIdx);//we just take the first at the currentstate

            //step 1
            //check the other on the same row with the given one
            for (i = 0, t = curRow; i < state._puzzleSize; i++, t++)
            {
                // Row scan: t walks the row's flat indexes and i walks its columns. The checked
                // cell itself (i == pt.X) is skipped, and only filled cells are compared.
                if (state._solutions[t].HasValue && i != pt.X)
                {
                    if (state._solutions[t] == state._solutions[indexIdx])
                    {
                        result = false;
                        if (conflictList != null)
                            conflictList.Add(t);
                    }
                }
            }

            //step 2
            //check the other on the same column with the given one 
            for (offset = 0; offset < state._cellNumber; offset += state._puzzleSize)
            {
                // Column scan: offset is the start index of each row, so offset == curRow marks
                // the checked cell's own row, which is skipped.
                if (state._solutions[pt.X + offset].HasValue && offset != curRow)
                {
                    if (state._solutions[pt.X + offset] == state._solutions[indexIdx])
                    {
                        result = false;
                        if (conflictList != null)
                            conflictList.Add(pt.X + offset);
                    }
                }
            }

            //step 3
            //check the cell within the same box with the given one
            boxNum = state.GetBoxNumber(pt);
            for (i = 0; i < state._puzzleSize; i++)
            {
                // Looks up the box's cells through the static boxIndex table, which must match
                // this board's size.
                y = boxIndex[boxNum, i];
                puzzSize = state._puzzleSize;
                Point otherPoint = new Point(y % puzzSize, y / puzzSize);
                // Box cells sharing pt's row or column were already checked above, so only cells
                // differing in both are compared; this also keeps any cell from being added to
                // conflictList twice.
                if (state._solutions[y].HasValue && otherPoint.X != pt.X && otherPoint.Y != pt.Y)
                {
                    if (state._solutions[y] == state._solutions[indexIdx])
                    {
                        result = false;
                        if (conflictList != null)
                            conflictList.Add(y);
                    }
                }
            }
            //finish all the other cells check
            //clear the conflictList
            if (true == result && conflictList != null)
                conflictList.Clear();
            // On success the list is emptied, which also drops the checked cell added at the
            // start. On failure it holds that cell followed by each clashing cell, for example
            // [20, 23, 47] for cell (2, 2) on a 9-size board.
            return result;
        }
        /// <summary>
        /// This method combine the two method together. that are it analyse weather the givne cells status that user set is valide or not;
        /// secondly, compare the input with the solutioon pint and return the result.
        /// </summary>
        /// <param name="state"> The checked sudoku puzzle board</param>
        /// <param name="pt">The given pt that is ingnored when transformed to (-1,-1) </param>
        /// <param name="solution">The given solution the check is recored by this param</param>
        /// <param name="conflictList">if the input is taht call this method the puzzle is invalid by the user play rules, the the cells the conflicted is recorded in this variable.</param>
        /// <returns>return value is whether the sudoku puzzle board is valid or not</returns>
        public static bool ValidatePuzzle(PuzzleState state, Point pt, PuzzleState solution, ArrayList conflictList)
        {
            // A null state throws. A pt of (-1, -1) means the whole board is checked rather than
            // one cell.
            if (null == state)
            {   // check the argument before continue
                throw new ArgumentNullException("ValidatePuzzle");
            }
            if (solution != null)
            {//if we have the peryion we simply return the compare result weather the input equal to the solution
                SudokuByte inputCell;
                SudokuByte solutionCell;
                // When a solution is given, only equality with it matters, and conflictList is
                // left untouched in this branch.
                if (pt != new Point(-1, -1))
                {//transform the input to the any state
                    inputCell = state[pt];
                    // A single cell is judged only by whether it equals the solution's cell at the
                    // same point.
                    return (inputCell == solution[pt]);
                }
                //foreache the cell in the puzzle solution board make compare with the is if equal or not
                for (int cellIndex = 0; cellIndex < state._cellNumber; cellIndex++)
                {
                    SudokuByte[] currentCell = state._solutions;
                    // Empty cells are skipped, so a partly filled board whose entries all agree
                    // with the solution returns true.
                    if (currentCell[cellIndex].HasValue)
                    {   //only the non-empty cell need to analyse
                        solutionCell = solution._solutions[cellIndex];
                        if (!(currentCell[cellIndex] == solutionCell))
                            return false;//compare and return the first different value as false
                    }
                }
                return true;//the user input  also it's complete
            }
            else
            {
                // Without a solution the rules decide. For the whole board, the single-cell check
                // runs on every filled cell with no list and stops at the first clash.
                if (pt == new Point(-1, -1))
                {   //there is no solution given
                    //no solution, no specified point, so check validity for whole puzzle
                    for (int i = 0; i < state._cellNumber; i++)
                    {
                        if (state._solutions[i].HasValue &&
                            !ValidatePuzzle(state, OnPosCalcPoint(state._puzzleSize, (uint)i), null))
                            return false;
                    }
                    return true;
                }
                else
                {
                    // For a single cell the caller's conflictList is passed on, and the
                    // three-argument overload fills it or clears it.
                    return ValidatePuzzle(state, pt, conflictList);
                }
            }
        }
        #endregion
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Drops the cell array when disposing. Afterwards, members that read cells throw on the
        /// null array, except IsEmpty, which returns false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                _solutions = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void ReleaseSolutions()
        {
            _solutions = null;
        }
        #endregion
    }
    #endregion
}
