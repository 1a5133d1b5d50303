/*
 * Finds a hidden single: a number that, within some box, row or column, is a candidate in exactly
 * one cell while that cell still holds other candidates. Numbers are tried in ascending order, and
 * for each number boxes are checked first, then rows, then columns; the first hit ends the search.
 * Unless the call is a preview, the cell is reduced to that number and BeginnerTechnique places it
 * and prunes its row, column and box.
 */
namespace Syrobex.iSudoku.Techniques
{
    using System.Collections;
    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Utilities;

    internal sealed class HiddenSingleTechnique : CandidatesTechnique
    {
        public override uint DifficultyLevel
        {
            get { return 2; }
        }
        
        public sealed override string ToString()
        {
            return ResourceHelper.HiddenSingleText;
        }
        
		public sealed override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, SudokuMessage message, bool doElimination)
		{
			numberOfChanges = 0;

			ArrayList changedPositions = null;

            byte puzzleSize = state.PuzzleSize;
            int cellNumber = state.CellNumber;

            // Stays -1 until a cell is found; every unit loop tests it, so no further unit is
            // scanned after the first hit.
            int foundLocation = -1;
            PuzzleUnit foundUnit = PuzzleUnit.Box;

            byte b;
            for (b = 0; b < puzzleSize; b++)
			{
                // check box
				for (int boxIdxRow = 0; boxIdxRow < puzzleSize && foundLocation == -1; boxIdxRow++)
				{
                    int location = -1;
                    bool moreThanOne = false;
					for (int boxIdxCol = 0; boxIdxCol < puzzleSize; boxIdxCol++)
					{
						// boxIdxRow serves as the box number, and boxIndex gives the linear index
						// of the cell at position boxIdxCol in that box.
						ushort boxGridNumber = PuzzleState.boxIndex[boxIdxRow, boxIdxCol];
						if (possibleCandidates[boxGridNumber][b])
						{
							// A second cell holding b means b is not hidden in this unit, so the
							// rest of the unit is not scanned.
							if (location != -1)
							{
								moreThanOne = true;
								break;
							}
							location = boxGridNumber;
						}
					}
					// CountSet > 1 skips a cell whose only candidate is already b, since reducing
					// that cell would change nothing.
					if (!moreThanOne && location != -1 && possibleCandidates[location].CountSet > 1)
					{
						foundLocation = location;
						foundUnit = PuzzleUnit.Box;
					}
				}

                // check row
				for (int rowStart = 0; rowStart < cellNumber && foundLocation == -1; rowStart += puzzleSize)
				{
                    int location = -1;
                    bool moreThanOne = false;
					for (int i = 0; i < puzzleSize; i++)
					{
						int block_1d = rowStart + i;
						if (possibleCandidates[block_1d][b])
						{
							if (location != -1)
							{
								moreThanOne = true;
								break;
							}
							location = block_1d;
						}
					}
					if (!moreThanOne && location != -1 && possibleCandidates[location].CountSet > 1)
					{
						foundLocation = location;
						foundUnit = PuzzleUnit.Row;
					}
				}

                // check column
				for (int column = 0; column < puzzleSize && foundLocation == -1; column++)
				{
                    int location = -1;
                    bool moreThanOne = false;
					for (int offset = 0; offset < cellNumber; offset += puzzleSize)
					{
						int block_2d = column + offset;
						if (possibleCandidates[block_2d][b])
						{
							if (location != -1)
							{
								moreThanOne = true;
								break;
							}
							location = block_2d;
						}
					}
					if (!moreThanOne && location != -1 && possibleCandidates[location].CountSet > 1)
					{
						foundLocation = location;
						foundUnit = PuzzleUnit.Column;
					}
				}

				if (foundLocation != -1)
					break;
			}

			if (foundLocation == -1)
				return false;

			// Found the cell that can hold only number b!
			if (message != null)
			{
				if (changedPositions == null)
					changedPositions = new ArrayList();
                changedPositions.Add(foundLocation);

                uint[] foundLocations = new uint[1];
                foundLocations[0] = (uint)foundLocation;
                PuzzleUnit[] puzzleUnits = new PuzzleUnit[1];
                puzzleUnits[0] = foundUnit;
                TechniqueBase.SaveMessage(message, this, foundLocations, puzzleUnits, changedPositions, b + 1, null);

				numberOfChanges = 1;
				if (!doElimination)
					return false;
			}

			// The cell keeps b alone; after the placement, the result of the row, column and box
			// elimination becomes the return value.
			possibleCandidates[foundLocation].SetAll(false);
			possibleCandidates[foundLocation].Set(b, true);
			numberOfChanges = 1;

			BeginnerTechnique.SetSoleCandidate(state, possibleCandidates, (uint)foundLocation);
			return BeginnerTechnique.DoColumnRowAndBlockElimination(state, possibleCandidates, ref numberOfChanges, (uint)foundLocation);
		}
    }
}
