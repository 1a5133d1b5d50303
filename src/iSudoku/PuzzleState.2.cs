/*
 * Holds a square sudoku grid of 4, 6, 9, 12 or 16 cells per side as a flat row-major array, with
 * lazily cached status and filled-cell count and an optional change event. All writes are routed
 * through the Point indexer, which skips unchanged values, marks the cached status Unknown and
 * raises StateChanged when enabled. Static tables for box layout and initial candidates are shared
 * by every instance and rebuilt by the constructor whenever the cell count changes.
 * AnalyseSolutionStatus and the ValidatePuzzle overloads scan rows, columns and boxes through
 * boxIndex to detect duplicate values.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Syrobex.iSuDoKu.ElementType;
namespace Syrobex.iSuDoKu;

public class PuzzleState : ICloneable, IEnumerable, IDisposable
{
	protected readonly byte _puzzleSize;

	protected readonly BoxDimension _boxSize;

	/// <summary>
	/// One entry per cell; the cell at column x, row y sits at index y * _puzzleSize + x.
	/// </summary>
	protected SuDoKuByte[] _solutions;

	/// <summary>
	/// Cache for FilledCells, recounted only when it holds no value.
	/// </summary>
	protected SuDoKuInt _filledCells;

	protected PuzzleDifficulty _difficulty;

	/// <summary>
	/// Cached result of AnalyseSolutionStatus; Unknown means it must be recomputed on next read.
	/// </summary>
	protected PuzzleStatus _status;

	protected EventHandler _stateChanged;

	/// <summary>
	/// Gates both the Point indexer setter and OnStateChanged; while false no StateChanged event
	/// fires.
	/// </summary>
	protected bool _raiseStateChangedEvent;

	protected int _cellNumber;

	public static Hashtable allPossibleBoxSizes;

	/// <summary>
	/// boxIndex[box, k] is the flat position of the k-th cell of a box, read left to right and then
	/// top to bottom.
	/// </summary>
	public static byte[,] boxIndex;

	/// <summary>
	/// Number of boxes across one row of the grid, used by GetBoxNumber.
	/// </summary>
	public static byte boxNumberInRow;

	public static FastBitArray[] initialPossibleCandidates;

	/// <summary>
	/// Copy constructor behind Clone; the cell array is cloned into a new array, while event
	/// subscribers and _raiseStateChangedEvent are not copied and so start at their defaults.
	/// </summary>
	protected PuzzleState(PuzzleState state)
	{
		_boxSize = state._boxSize;
		_puzzleSize = state._puzzleSize;
		_solutions = (SuDoKuByte[])state._solutions.Clone();
		_status = state._status;
		_filledCells = state._filledCells;
		_difficulty = state._difficulty;
		_cellNumber = state._cellNumber;
	}

	public PuzzleState(byte puzzleSize)
	{
		// Any size outside this list falls through the loop to the ArgumentOutOfRangeException.
		byte[] validSizes = new byte[5] { 4, 6, 9, 12, 16 };
		foreach (byte validSize in validSizes)
		{
			if (puzzleSize == validSize)
			{
				_puzzleSize = puzzleSize;
				_boxSize = (BoxDimension)allPossibleBoxSizes[(int)puzzleSize];
				_cellNumber = _puzzleSize * _puzzleSize;
				_solutions = new SuDoKuByte[_cellNumber];
				// The static tables are shared by all instances and rebuilt only when the cell
				// count differs, so making a puzzle of another size replaces them for every
				// instance.
				if (boxIndex == null || boxIndex.Length != _cellNumber)
				{
					byte size = _puzzleSize;
					boxNumberInRow = (byte)(size / _boxSize.Width);
					boxIndex = new byte[size, size];
					for (int box = 0; box < _puzzleSize; box++)
					{
						size = _puzzleSize;
						// Start at the box's top-left cell. For 9x9, box 4: column = 3*4 % 9 = 3,
						// row = 3*(4/3) = 3, giving cells 30,31,32, then 39,40,41, then 48,49,50.
						int column = _boxSize.Width * box % size;
						int row = _boxSize.Height * (box / boxNumberInRow);
						for (int cell = 0; cell < size; cell++)
						{
							boxIndex[box, cell] = (byte)(_puzzleSize * row + column);
							column++;
							// When the column reaches the box's right edge, wrap back to its left
							// edge on the next row.
							if (column % _boxSize.Width == 0)
							{
								column -= _boxSize.Width;
								row++;
							}
						}
					}
				}
				if (initialPossibleCandidates == null || initialPossibleCandidates.Length != _cellNumber)
				{
					initialPossibleCandidates = new FastBitArray[_cellNumber];
					FastBitArray fastBitArray = new FastBitArray(_puzzleSize);
					for (int i = 0; i < _cellNumber; i++)
					{
						initialPossibleCandidates[i] = fastBitArray;
					}
				}
				return;
			}
		}
		throw new ArgumentOutOfRangeException("Puzzle Size");
	}

	/// <summary>
	/// Maps each supported side length to its box dimensions; the constructor reads this table.
	/// </summary>
	static PuzzleState()
	{
		if (allPossibleBoxSizes == null)
		{
			allPossibleBoxSizes = new Hashtable(6);
			BoxDimension size4 = new BoxDimension(2, 2);
			allPossibleBoxSizes[4] = size4;
			BoxDimension size6 = new BoxDimension(3, 2);
			allPossibleBoxSizes[6] = size6;
			BoxDimension size9 = new BoxDimension(3, 3);
			allPossibleBoxSizes[9] = size9;
			BoxDimension size12 = new BoxDimension(4, 3);
			allPossibleBoxSizes[12] = size12;
			BoxDimension size16 = new BoxDimension(4, 4);
			allPossibleBoxSizes[16] = size16;
		}
	}

	public byte PuzzleSize => _puzzleSize;

	public BoxDimension BoxSize => _boxSize;

	public PuzzleDifficulty Difficulty
	{
		get
		{
			return _difficulty;
		}
		set
		{
			_difficulty = value;
		}
	}

	public PuzzleStatus Status
	{
		get
		{
			if (_status == PuzzleStatus.Unknown)
			{
				// Status is computed lazily and cached until the next cell change resets it to
				// Unknown.
				_status = AnalyseSolutionStatus();
			}
			return _status;
		}
	}

	public int FilledCells
	{
		get
		{
			if (!_filledCells.HasValue)
			{
				int count = 0;
				SuDoKuByte[] solutions = _solutions;
				foreach (SuDoKuByte suDoKuByte in solutions)
				{
					if (suDoKuByte.HasValue)
					{
						count++;
					}
				}
				_filledCells = new SuDoKuInt(count);
			}
			// Returns 0 if the cache still has no value after the count.
			return _filledCells.HasValue ? _filledCells.Value : 0;
		}
	}

	public bool RaiseStateChangedEvent
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return _raiseStateChangedEvent;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			_raiseStateChangedEvent = value;
		}
	}

	public int CellNumber => _cellNumber;

	public SuDoKuByte this[int index]
	{
		get
		{
			return _solutions[index];
		}
		set
		{
			byte puzzleSize = _puzzleSize;
			// Splits the flat index into (column, row) so the write goes through the Point setter
			// and its change handling.
			Point point = new Point(index % puzzleSize, index / puzzleSize);
			this[point] = value;
		}
	}

	public SuDoKuByte this[int x, int y]
	{
		get
		{
			return _solutions[_puzzleSize * y + x];
		}
		set
		{
			Point point = new Point(x, y);
			this[point] = value;
		}
	}

	public SuDoKuByte this[Point pt]
	{
		get
		{
			int rowStart = pt.Y * _puzzleSize;
			return _solutions[pt.X + rowStart];
		}
		set
		{
			// Coordinates are turned into an unsigned flat position: for size 9, (4,7) gives 7*9 +
			// 4 = 67.
			uint rowStart = (uint)(pt.Y * _puzzleSize);
			uint pos = (uint)pt.X + rowStart;
			// Writing an unchanged value does nothing and raises no event.
			if (_solutions[pos] == value)
			{
				return;
			}
			// Invalidate the cached status so Status and IsValid re-run AnalyseSolutionStatus.
			_status = PuzzleStatus.Unknown;
			_filledCells = new SuDoKuInt(0);
			_solutions[pos] = value;
			if (_raiseStateChangedEvent)
			{
				// Copying the delegate to a local keeps the null check and the call on the same
				// handler list.
				EventHandler stateChanged = _stateChanged;
				if (stateChanged != null)
				{
					stateChanged(this, EventArgs.Empty);
				}
			}
		}
	}

	public event EventHandler StateChanged
	{
		add
		{
			_stateChanged = (EventHandler)Delegate.Combine(_stateChanged, value);
		}
		remove
		{
			_stateChanged = (EventHandler)Delegate.Remove(_stateChanged, value);
		}
	}

	public virtual IEnumerator GetEnumerator()
	{
		return _solutions.GetEnumerator();
	}

	public virtual object Clone()
	{
		return new PuzzleState(this);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public override bool Equals(object obj)
	{
		PuzzleState puzzleState = obj as PuzzleState;
		return puzzleState != null && StatesMatch(this, puzzleState);
	}

	public override int GetHashCode()
	{
		// Hashes the grid text, so two states that are Equal (same size and cells) produce the
		// same hash.
		return ToString().GetHashCode();
	}

	public override string ToString()
	{
		byte puzzleSize = _puzzleSize;
		// One character per cell, rows concatenated with no separator; the capacity leaves extra
		// room.
		StringBuilder stringBuilder = new StringBuilder((puzzleSize + 2) * puzzleSize);
		int rowStart = 0;
		for (int row = 0; row < _puzzleSize; row++)
		{
			for (int i = 0; i < _puzzleSize; i++)
			{
				int pos = rowStart + i;
				// Adds the character code of '0' to the value, so 5 prints as '5'; empty cells
				// print as '.'.
				char value = (_solutions[pos].HasValue ? (char)(_solutions[pos].Value + 48) : '.');
				stringBuilder.Append(value);
			}
			rowStart += _puzzleSize;
		}
		return stringBuilder.ToString();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	protected static bool StatesMatch(PuzzleState first, PuzzleState second)
	{
		if (first == null)
		{
			throw new ArgumentNullException("first");
		}
		if (second == null)
		{
			throw new ArgumentNullException("second");
		}
		// Compares size first, so the cell loop only runs over arrays of equal length.
		if (first._puzzleSize != second._puzzleSize)
		{
			return false;
		}
		for (int i = 0; i < first._cellNumber; i++)
		{
			if (first._solutions[i] != second._solutions[i])
			{
				return false;
			}
		}
		return true;
	}

	public bool IsEmpty
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			SuDoKuByte[] solutions = _solutions;
			if (solutions == null)
			{
				// A disposed state, whose array is null, reports not empty.
				return false;
			}
			int cellNumber = _cellNumber;
			for (int i = 0; i < cellNumber; i++)
			{
				if (solutions[i].HasValue)
				{
					return false;
				}
			}
			return true;
		}
	}

	public bool IsFull
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			int cellNumber = _cellNumber;
			for (int i = 0; i < cellNumber; i++)
			{
				if (!_solutions[i].HasValue)
				{
					return false;
				}
			}
			return true;
		}
	}

	public bool IsValid
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			if (_status == PuzzleStatus.Unknown)
			{
				_status = AnalyseSolutionStatus();
			}
			// InProgress and Solved both count as valid; only a duplicate in a row, column or box
			// makes it invalid.
			return _status != PuzzleStatus.CannotBeSolved;
		}
	}

	public uint GetRow(uint pos)
	{
		return pos / _puzzleSize;
	}

	public uint GetColumn(uint pos)
	{
		return pos % _puzzleSize;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool SameRow(Point pos1, Point pos2)
	{
		return pos1.Y == pos2.Y;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool SameRow(uint pos1, uint pos2)
	{
		byte puzzleSize = _puzzleSize;
		return pos1 / puzzleSize == pos2 / puzzleSize;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool SameColumn(Point pos1, Point pos2)
	{
		return pos1.X == pos2.X;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool SameColumn(uint pos1, uint pos2)
	{
		byte puzzleSize = _puzzleSize;
		return pos1 % puzzleSize == pos2 % puzzleSize;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool SameBox(Point pos1, Point pos2)
	{
		return GetBoxNumber(pos1) == GetBoxNumber(pos2);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool SameBox(uint pos1, uint pos2)
	{
		uint puzzleSize = _puzzleSize;
		Point pt = new Point((int)(pos1 % puzzleSize), (int)(pos1 / puzzleSize));
		byte boxNumber = GetBoxNumber(pt);
		puzzleSize = _puzzleSize;
		Point pt2 = new Point((int)(pos2 % puzzleSize), (int)(pos2 / puzzleSize));
		return boxNumber == GetBoxNumber(pt2);
	}

	protected void OnStateChanged()
	{
		if (_raiseStateChangedEvent)
		{
			EventHandler stateChanged = _stateChanged;
			if (stateChanged != null)
			{
				stateChanged(this, EventArgs.Empty);
			}
		}
	}

	public byte GetBoxNumber(uint pos)
	{
		uint puzzleSize = _puzzleSize;
		Point pt = new Point((int)(pos % puzzleSize), (int)(pos / puzzleSize));
		return GetBoxNumber(pt);
	}

	public byte GetBoxNumber(Point pt)
	{
		// Rows of boxes above the point times boxes per row, plus boxes to its left. For 9x9,
		// (4,7): 7/3*3 = 6, plus 4/3 = 1, gives box 7.
		int rowOffset = pt.Y / _boxSize.Height * boxNumberInRow;
		return (byte)(pt.X / _boxSize.Width + rowOffset);
	}

	public void GetBoxMinMaxPoint(int box, ref Point minPoint, ref Point maxPoint)
	{
		// The first and last boxIndex entries are the box's top-left and bottom-right cells.
		uint first = boxIndex[box, 0];
		byte puzzleSize = _puzzleSize;
		minPoint = new Point((int)(first % puzzleSize), (int)(first / puzzleSize));
		uint last = boxIndex[box, _puzzleSize - 1];
		puzzleSize = _puzzleSize;
		maxPoint = new Point((int)(last % puzzleSize), (int)(last / puzzleSize));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool InBox(Point pt, byte box)
	{
		return box == GetBoxNumber(pt);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool InBox(uint pos, byte box)
	{
		uint puzzleSize = _puzzleSize;
		Point pt = new Point((int)(pos % puzzleSize), (int)(pos / puzzleSize));
		return box == GetBoxNumber(pt);
	}

	/// <summary>
	/// Inverse of OnPointCalcPos: for size 9, pos 40 gives (4,4), and 4 + 4*9 gives 40 back.
	/// </summary>
	public static Point OnPosCalcPoint(uint puzzleSize, uint pos)
	{
		return new Point((int)(pos % puzzleSize), (int)(pos / puzzleSize));
	}

	public static uint OnPointCalcPos(uint puzzleSize, Point point)
	{
		return (uint)point.X + (uint)point.Y * puzzleSize;
	}

	/// <summary>
	/// Marks each seen value in a bit array, cleared for every row, column and box; a second hit
	/// returns CannotBeSolved at once.
	/// </summary>
	public PuzzleStatus AnalyseSolutionStatus()
	{
		FastBitArray fastBitArray = new FastBitArray(_puzzleSize);
		int rowStart = 0;
		for (int row = 0; row < _puzzleSize; row++)
		{
			fastBitArray.SetAll(false);
			for (int i = 0; i < _puzzleSize; i++)
			{
				int pos = rowStart + i;
				if (_solutions[pos].HasValue)
				{
					byte value = _solutions[pos].Value;
					if (fastBitArray.Get(value))
					{
						return PuzzleStatus.CannotBeSolved;
					}
					fastBitArray.Set(value, true);
				}
			}
			rowStart += _puzzleSize;
		}
		for (int column = 0; column < _puzzleSize; column++)
		{
			fastBitArray.SetAll(false);
			for (int offset = 0; offset < _cellNumber; offset += _puzzleSize)
			{
				int pos = column + offset;
				if (_solutions[pos].HasValue)
				{
					byte value = _solutions[pos].Value;
					if (fastBitArray.Get(value))
					{
						return PuzzleStatus.CannotBeSolved;
					}
					fastBitArray.Set(value, true);
				}
			}
		}
		for (int box = 0; box < _puzzleSize; box++)
		{
			fastBitArray.SetAll(false);
			for (int i = 0; i < _puzzleSize; i++)
			{
				int pos = boxIndex[box, i];
				if (_solutions[pos].HasValue)
				{
					byte value = _solutions[pos].Value;
					if (fastBitArray.Get(value))
					{
						return PuzzleStatus.CannotBeSolved;
					}
					fastBitArray.Set(value, true);
				}
			}
		}
		// With no duplicates, any empty cell means InProgress; otherwise the grid is Solved.
		int cellNumber = _cellNumber;
		for (int i = 0; i < cellNumber; i++)
		{
			if (!_solutions[i].HasValue)
			{
				return PuzzleStatus.InProgress;
			}
		}
		return PuzzleStatus.Solved;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool ValidatePuzzle(PuzzleState state, Point pt, ArrayList conflictList)
	{
		byte puzzleSize = state._puzzleSize;
		int rowStart = pt.Y * puzzleSize;
		int pos = pt.X + rowStart;
		// The checked cell is added first so a non-empty list starts with the cell and then its
		// conflicts.
		conflictList?.Add(pos);
		bool valid = true;
		for (int i = 0; i < state._puzzleSize; i++)
		{
			int other = rowStart + i;
			// Scans the row, skipping the checked cell itself by its column.
			if (state._solutions[other].HasValue && i != pt.X && state._solutions[other] == state._solutions[pos])
			{
				valid = false;
				conflictList?.Add(other);
			}
		}
		for (int offset = 0; offset < state._cellNumber; offset += state._puzzleSize)
		{
			int other = pt.X + offset;
			// Scans the column, skipping the checked cell by its row offset.
			if (state._solutions[other].HasValue && offset != rowStart && state._solutions[other] == state._solutions[pos])
			{
				valid = false;
				conflictList?.Add(other);
			}
		}
		byte boxNumber = state.GetBoxNumber(pt);
		for (int k = 0; k < state._puzzleSize; k++)
		{
			int other = boxIndex[boxNumber, k];
			Point point = new Point(other % state._puzzleSize, other / state._puzzleSize);
			// Box cells sharing the checked cell's row or column are skipped, as the two scans
			// above already covered them; this keeps them from being added twice.
			if (state._solutions[other].HasValue && point.X != pt.X && point.Y != pt.Y && state._solutions[other] == state._solutions[pos])
			{
				valid = false;
				conflictList?.Add(other);
			}
		}
		if (valid)
		{
			// On success the list is emptied, dropping the checked cell added at the start.
			conflictList?.Clear();
		}
		return valid;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool ValidatePuzzle(PuzzleState state, Point pt, PuzzleState solution, ArrayList conflictList)
	{
		if (state == null)
		{
			throw new ArgumentNullException("ValidatePuzzle");
		}
		if (solution == null)
		{
			// With no solution, the point (-1,-1) asks for every filled cell to be checked against
			// its row, column and box.
			if (pt == new Point(-1, -1))
			{
				int cellNumber = state._cellNumber;
				for (int i = 0; i < cellNumber; i++)
				{
					if (state._solutions[i].HasValue && !ValidatePuzzle(state, OnPosCalcPoint(state._puzzleSize, (uint)i), null))
					{
						return false;
					}
				}
				return true;
			}
			return ValidatePuzzle(state, pt, conflictList);
		}
		if (pt != new Point(-1, -1))
		{
			// With a solution and a point, only that single cell is compared.
			return solution[pt] == state[pt];
		}
		int cellNumber2 = state._cellNumber;
		for (int j = 0; j < cellNumber2; j++)
		{
			SuDoKuByte suDoKuByte = state._solutions[j];
			// Empty cells in the state are ignored; each filled cell must match the solution.
			if (suDoKuByte.HasValue && solution._solutions[j] != state._solutions[j])
			{
				return false;
			}
		}
		return true;
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			// Drops the cell array; later reads that index into it will fail.
			_solutions = null;
		}
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}
}
