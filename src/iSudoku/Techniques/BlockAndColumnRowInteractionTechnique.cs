/*
 * Finds a number whose candidate cells within one unit all fall inside a single row, column or box
 * that overlaps it, and removes that number from the rest of the overlapping unit. Execute runs
 * three passes in order: boxes checked against rows and columns, then rows checked against boxes,
 * then columns checked against boxes. Within each pass it tries every number in every unit, and
 * the first pattern that removes or would remove a candidate ends the call. possibleCandidates is
 * indexed by linear cell number and is changed in place, so the caller sees the eliminations. When
 * a message is supplied, SaveMessage turns the pattern's grid points back into linear indices for
 * the shared report.
 */
namespace Syrobex.iSudoku.Techniques
{
	using System;
	using System.Collections;
	using System.Drawing;

    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Utilities;

	/// <summary>
	/// Has no fields: all working data lives in locals of Execute, so one instance can serve
	/// repeated calls.
	/// </summary>
	internal sealed class BlockAndColumnRowInteractionTechnique : CandidatesTechnique
	{
		#region Member

		public override uint DifficultyLevel
		{
			get { return 5; }
		}
		#endregion

		#region Public Methods

        public sealed override string ToString()
        {
            return ResourceHelper.IntersectionRemovalText;
        }

        /// <summary>
        /// Returns true only when a changed cell passes IsSoleCandidateFound. With a message and
        /// doElimination false it saves the message and returns false, so numberOfChanges is the
        /// only sign that a pattern was found. numberOfChanges counts the cells that lose the
        /// number, not the cells that form the pattern.
        /// </summary>
        public sealed override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, SudokuMessage message, bool doElimination)
		{
			// Only ever incremented after this, and the method returns at the first nonzero total,
			// so the count always belongs to a single pattern.
			numberOfChanges = 0;

			bool affectPossibleAssumptions = false;
			// Created lazily and never cleared, which works because the method returns as soon as
			// one pattern produces any change.
			ArrayList changedPositions = null;

			// Holds the cells found for the current unit and number as Points with X = column and
			// Y = row; entries are overwritten for each new unit and number.
			Point[] foundLocations = new Point[state.PuzzleSize];

			// A box meets a row in at most Width cells and a column in at most Height cells, so
			// larger counts cannot qualify; with 3x3 boxes maxCount is 3, and only units with 2 or
			// 3 candidate cells are examined.
			int maxCount = Math.Max(state.BoxSize.Width, state.BoxSize.Height);

			// Block
			ushort idx;
			int count;
			for (ushort n = 0; n < state.PuzzleSize; n++)
			{
				for (ushort num = 0; num < state.PuzzleSize; num++)
				{
					count = 0;
                    // The scan stops once count passes maxCount; in a 3x3 layout the fourth hit
                    // ends the loop with count 4, which the test below rejects.
                    for (ushort i = 0; i < state.PuzzleSize && count <= maxCount; i++)
                    {
                        // boxIndex[n, i] gives the linear index of the i-th cell of box n.
                        ushort boxGridNumber = PuzzleState.boxIndex[n, i];
                        if (possibleCandidates[boxGridNumber][num])
                        {
                            // Converts a linear index to a point; with PuzzleSize 9, cell 40
                            // becomes X = 40 % 9 = 4 and Y = 40 / 9 = 4.
                            foundLocations[count++] = new Point(boxGridNumber % state.PuzzleSize, boxGridNumber / state.PuzzleSize);
                        }
                    }
                    // A single cell is left to other techniques, and any count above maxCount
                    // cannot lie in one line of the box.
                    if (count > 1 && count <= maxCount)
					{
                        // Both flags start true and are cleared by any cell off the first cell's
                        // row or column; two distinct cells cannot share both, so at most one flag
                        // survives, which is why the column branch is an else-if.
                        bool foundSameRow = true;
                        int rowGridNumber = foundLocations[0].Y;

                        bool foundSameCol = true;
                        int colGridNumber = foundLocations[0].X;
                        
                        for (int i = 1; i < count; i++)
                        {
							if (foundLocations[i].Y != rowGridNumber)
							{
                                foundSameRow = false;
                            }
							if (foundLocations[i].X != colGridNumber)
							{
                                foundSameCol = false;
                            }
                        }
                        
                        if (foundSameRow)
                        {
                            // the candidates of this block all lie in one row, so remove the number from the rest of that row
                            for (int i = 0; i < state.PuzzleSize; i++)
                            {
                                // Walks the whole row as row * PuzzleSize + i; InBox skips the
                                // cells of box n, so only cells outside the pattern lose the
                                // number.
                                ushort boxGridNumber = (ushort)(rowGridNumber * state.PuzzleSize + i);

                                if (possibleCandidates[boxGridNumber][num] && !state.InBox(boxGridNumber, (byte)n))
                                {
                                    if (message != null)
                                    {
                                        // Preview mode lists the position and asks
                                        // IsSoleCandidateFound about the cell with num cleared
                                        // through eliminationTestArray, so the result can still
                                        // report a sole-candidate effect.
                                        if (!doElimination)
                                        {
                                            if (changedPositions == null) changedPositions = new ArrayList();
                                            changedPositions.Add(boxGridNumber);
                                            if (affectPossibleAssumptions == false)
                                            {
                                                FastBitArray eliminationTestArray = possibleCandidates[boxGridNumber];
                                                eliminationTestArray.Set(num, false);
                                                affectPossibleAssumptions = IsSoleCandidateFound(eliminationTestArray);
                                            }
                                        }
                                        else
                                        {
                                            if (changedPositions == null) changedPositions = new ArrayList();
                                            changedPositions.Add(boxGridNumber);
                                        }
                                    }

                                    // Candidates are removed here when there is no message, or
                                    // when the caller asks for elimination along with the report.
                                    if (message == null || doElimination)
                                    {
                                        possibleCandidates[boxGridNumber].Set(num, false);

                                        if (affectPossibleAssumptions == false)
                                        {
                                            affectPossibleAssumptions = IsSoleCandidateFound(possibleCandidates[boxGridNumber]);
                                        }
                                    }
                                    // Counted in both modes, so a preview still reports how many
                                    // cells the pattern affects.
                                    numberOfChanges++;
                                }
                            }
                            // A pattern that removes nothing lets the scan continue with the next
                            // number; the first one that removes something ends the call.
                            if (numberOfChanges != 0)
                            {
                                if (message != null)
                                {
                                    // num is zero-based, so num + 1 is the digit shown in the
                                    // message.
                                    SaveMessage(state, possibleCandidates, message, foundLocations, count, PuzzleUnit.Box, changedPositions, (uint)(num + 1));

                                    if (!doElimination) return false;
                                }
                                return affectPossibleAssumptions;
                            }
                        }
                        else if (foundSameCol)
                        {
                            // the candidates of this block all lie in one column, so remove the number from the rest of that column
                            for (ushort i = 0; i < state.CellNumber; i += state.PuzzleSize)
                            {
                                // i steps by PuzzleSize over all cells, so i + colGridNumber walks
                                // the column from top to bottom; column 2 of a 9x9 grid gives 2,
                                // 11, 20, ..., 74.
                                ushort boxGridNumber = (ushort)(i + colGridNumber);

                                if (possibleCandidates[boxGridNumber][num] && !state.InBox(boxGridNumber, (byte)n))
                                {
                                    if (message != null)
                                    {
                                        if (!doElimination)
                                        {
                                            if (changedPositions == null) changedPositions = new ArrayList();
                                            changedPositions.Add(boxGridNumber);
                                            if (affectPossibleAssumptions == false)
                                            {
                                                FastBitArray eliminationTestArray = possibleCandidates[boxGridNumber];
                                                eliminationTestArray.Set(num, false);
                                                affectPossibleAssumptions = IsSoleCandidateFound(eliminationTestArray);
                                            }
                                        }
                                        else
                                        {
                                            if (changedPositions == null) changedPositions = new ArrayList();
                                            changedPositions.Add(boxGridNumber);
                                        }
                                    }

                                    if (message == null || doElimination)
                                    {
                                        possibleCandidates[boxGridNumber].Set(num, false);

                                        if (affectPossibleAssumptions == false)
                                        {
                                            affectPossibleAssumptions = IsSoleCandidateFound(possibleCandidates[boxGridNumber]);
                                        }
                                    }
                                    numberOfChanges++;
                                }
                            }
                            if (numberOfChanges != 0)
                            {
                                if (message != null)
                                {
                                    SaveMessage(state, possibleCandidates, message, foundLocations, count, PuzzleUnit.Box, changedPositions, (uint)(num + 1));

                                    if (!doElimination) return false;
                                }
                                return affectPossibleAssumptions;
                            }
                        }
                    }
				}
			}

            // Row
            int n1 = 0;
			// Row pass: n1 holds the linear index of the first cell of row n, so the inner scan
			// covers n1 to n1 + PuzzleSize - 1.
			for (ushort n = 0; n < state.PuzzleSize; n++)
			{
				for (ushort num = 0; num < state.PuzzleSize; num++)
				{
					count = 0;
					// Uses the same early stop as the box pass; a row with more than maxCount
					// candidate cells cannot lie in one box.
					for (ushort i = (ushort)n1; i < n1 + state.PuzzleSize && count <= maxCount; i++)
					{
						if (possibleCandidates[i][num] == true)
						{
							foundLocations[count++] = new Point(i % state.PuzzleSize, i / state.PuzzleSize);
						}
					}
					if (count > 1 && count <= maxCount)
					{
					    bool foundSameBlock = true;
					    // Every found cell must share the box of the first one, and any cell
					    // outside that box clears the flag.
					    int boxNumber = state.GetBoxNumber(foundLocations[0]);
					    for (int k = 1; k < count; k++)
                        {
                            if (!state.InBox(foundLocations[k], (byte)boxNumber))
                            {
                                foundSameBlock = false;
                            }

					    }
					    // Candidates spread over more than one box give no elimination for this
					    // number, so the scan moves on.
					    if (!foundSameBlock)
					    {
					        continue;
					    }
                        for (int i = 0; i < state.PuzzleSize; i++)
						{
                            idx = PuzzleState.boxIndex[boxNumber, i];
                            // idx / PuzzleSize is the row of the box cell; cells in row n hold the
                            // pattern and keep the number.
                            if ((idx / state.PuzzleSize != n) && (possibleCandidates[idx][num] == true))
							{
								if (message != null)
								{
									if (!doElimination)
									{
										if (changedPositions == null) changedPositions = new ArrayList();
										changedPositions.Add(idx);
										if (affectPossibleAssumptions == false)
										{
											FastBitArray eliminationTestArray = possibleCandidates[idx];
											eliminationTestArray.Set(num, false);
											affectPossibleAssumptions = IsSoleCandidateFound(eliminationTestArray);
                                        }
									}
									else
									{
										if (changedPositions == null) changedPositions = new ArrayList();
										changedPositions.Add(idx);
									}
								}

								if (message == null || doElimination)
								{
									possibleCandidates[idx].Set(num, false);

									if (affectPossibleAssumptions == false)
									{
										affectPossibleAssumptions = IsSoleCandidateFound(possibleCandidates[idx]);
									}
								}
								numberOfChanges++;
							}
						}
						if (numberOfChanges != 0)
						{
							if (message != null)
							{
                                // Every pattern cell is tagged with PuzzleUnit.Row, the unit in
                                // which the candidates were confined.
                                SaveMessage(state, possibleCandidates, message, foundLocations, count, PuzzleUnit.Row, changedPositions, (uint)(num + 1));

								if (!doElimination)
									return false;
							}
							return affectPossibleAssumptions;
						}
					}
				}
				// Advances n1 to the start of the next row; it must stay in step with n.
				n1 += state.PuzzleSize;
			}

            // Column
			for (ushort n = 0; n < state.PuzzleSize; n++)
			{
				for (ushort num = 0; num < state.PuzzleSize; num++)
				{
					count = 0;
					// offset steps by PuzzleSize, so n + offset walks column n from top to bottom.
					for (int offset = 0; offset < state.CellNumber && count <= maxCount; offset += state.PuzzleSize)
					{
						int cellIndex = n + offset;
						if (possibleCandidates[cellIndex][num] == true)
						{
							foundLocations[count++] = new Point(cellIndex % state.PuzzleSize, cellIndex / state.PuzzleSize);
						}
					}
					if (count > 1 && count <= maxCount)
					{
					    bool foundSameBlock = true;
					    int boxNumber = state.GetBoxNumber(foundLocations[0]);
					    for (int k = 1; k < count; k++)
                        {
                            if (!state.InBox(foundLocations[k], (byte)boxNumber))
                            {
                                foundSameBlock = false;
                            }
					    }
					    if (!foundSameBlock)
					    {
					        continue;
					    }
                        for (int i = 0; i < state.PuzzleSize; i++)
						{
                            idx = PuzzleState.boxIndex[boxNumber, i];
                            // idx % PuzzleSize is the column of the box cell; cells in column n
                            // keep the number.
                            if ((possibleCandidates[idx][num] == true) && (idx % state.PuzzleSize != n))
							{
								if (message != null)
								{
									if (!doElimination)
									{
										if (changedPositions == null) changedPositions = new ArrayList();
										changedPositions.Add(idx);
										if (affectPossibleAssumptions == false)
										{
											FastBitArray eliminationTestArray = possibleCandidates[idx];
											eliminationTestArray.Set(num, false);
											affectPossibleAssumptions = IsSoleCandidateFound(eliminationTestArray);
                                        }
									}
									else
									{
										if (changedPositions == null) changedPositions = new ArrayList();
										changedPositions.Add(idx);
									}
								}

								if (message == null || doElimination)
								{
									possibleCandidates[idx].Set(num, false);

									if (affectPossibleAssumptions == false)
									{
										affectPossibleAssumptions = IsSoleCandidateFound(possibleCandidates[idx]);
									}
								}
								numberOfChanges++;
							}
						}
						if (numberOfChanges != 0)
						{
							if (message != null)
							{
                                SaveMessage(state, possibleCandidates, message, foundLocations, count, PuzzleUnit.Column, changedPositions, (uint)(num + 1));

								if (!doElimination)
									return false;
							}
							return affectPossibleAssumptions;
						}
					}
				}
			}

            // No box, row or column pattern removed a candidate.
            return false;

		}

        /// <summary>
        /// Rebuilds each linear index as Y * PuzzleSize + X (Point(4, 4) in a 9x9 grid gives 40)
        /// and pairs it with the same unit. It then hands these, the changed cells and the digit to
        /// the base SaveMessage. Only the first numLocations entries of foundLocations are read, so
        /// stale entries beyond them do not matter.
        /// </summary>
        public void SaveMessage(PuzzleState state, FastBitArray[] possibleCandidates, SudokuMessage message, Point[] foundLocations, int numLocations, PuzzleUnit puzzleUnit, ArrayList changedCells, uint soleNumber)
        {
            PuzzleUnit[] puzzleUnits;
            uint[] positions = new uint[numLocations];

            puzzleUnits = new PuzzleUnit[numLocations];
            for (int i = 0; i < numLocations; i++)
            {
                int rowNumber = foundLocations[i].Y * state.PuzzleSize;
                positions[i] = (uint)(foundLocations[i].X + rowNumber);
                puzzleUnits[i] = puzzleUnit;
            }

            SaveMessage(message, this, positions, puzzleUnits, changedCells, (int)soleNumber, null);
        }

		#endregion
	}
    
}
