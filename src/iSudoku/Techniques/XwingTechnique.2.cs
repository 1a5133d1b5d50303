/*
 * Applies the X-Wing pattern to a row-major candidate grid, where a cell index is row start plus
 * column and row starts step by PuzzleSize up to CellNumber. For each value it first looks for two
 * rows whose candidates for that value lie in exactly the same two columns. It removes the value
 * from those columns in all other rows, then repeats with columns and rows swapped. Eliminations
 * are cleared directly, or only recorded in preview with a message. The first row or column pair
 * that removes anything is reported with its four corner cells and ends the call.
 */
using System.Collections;

using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
	internal sealed class XwingTechnique : CandidatesTechnique
	{
		public override uint DifficultyLevel { get { return 10; } }

		/// <summary>
		/// Returns whether a cell was left with a sole candidate, except in preview with a message,
		/// where it returns false; numberOfChanges counts the candidates removed or recorded.
		/// </summary>
		public sealed override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, SuDoKuMessage message, bool doElimination)
		{
			numberOfChanges = 0;
			ArrayList eliminatedCells = null;
			bool soleFound = false;

			// Holds the value's two positions in the first line: columns in the row phase, row
			// starts in the column phase.
			int[] foundCells = new int[2];

			// Kombination in einer Row
			int row = 0;
			while (row < state.CellNumber)
			{
				for (int value = 0; value < state.PuzzleSize; ++value)
				{
					int foundCount = 0;
					// A third occurrence stops the scan with foundCount at 3, so only rows with
					// exactly two positions go on.
					for (int column = 0; column < state.PuzzleSize; column++)
					{
						if (possibleCandidates[row + column][value])
						{
							++foundCount;
							if (foundCount > foundCells.Length)
								break;
							else
								foundCells[foundCount - 1] = column;
						}
					}
					if (foundCount == 2)
					{
						// Only later rows are paired, so each pair of rows is tested once.
						for (int scndRow = row + state.PuzzleSize; scndRow < state.CellNumber; scndRow += state.PuzzleSize)
						{
							// The second row must match exactly, with the value a candidate in the
							// two found columns and nowhere else. Any mismatch breaks out, and
							// reaching column == PuzzleSize means the whole row matched.
							for (int column = 0; true; ++column)
							{
								if (column == state.PuzzleSize)
								{
									// Clears the value in the two columns of every other row. With
									// PuzzleSize 9, foundCells {1,6} and rows starting at 18 and
									// 54, cells 1 and 6, 10 and 15, 28 and 33 and so on lose it.
									for (int index = 0; index < state.CellNumber; index += state.PuzzleSize)
									{
										if (index != row && index != scndRow)
										{
											for (int found = 0; found < foundCount; ++found)
											{
												int scndColumn = index + foundCells[found];
												if (possibleCandidates[scndColumn][value])
												{
													// eliminiere den Kandidaten
													if (message != null)
													{
														// Preview: records and counts the cell, and tests
														// the cell's bits with the value cleared for a sole
														// candidate. The continue then skips the direct
														// clear.
														if (!doElimination)
														{
															if (eliminatedCells == null)
																eliminatedCells = new ArrayList();
															eliminatedCells.Add(scndColumn);
															if (soleFound == false)
															{
																FastBitArray cands = possibleCandidates[scndColumn];
																cands[value] = false;
																soleFound = CandidatesTechnique.IsSoleCandidateFound(cands);
															}
															++numberOfChanges;
															continue;
														}
														else
														{
															if (eliminatedCells == null)
																eliminatedCells = new ArrayList();
															eliminatedCells.Add(scndColumn);
														}
													}
													possibleCandidates[scndColumn][value] = false;
													if (!soleFound)
														soleFound = CandidatesTechnique.IsSoleCandidateFound(possibleCandidates[scndColumn]);
													++numberOfChanges;
												}
											}
										}
									}
									break;
								}
								else
								{
									if (possibleCandidates[column + scndRow][value] != ((column == foundCells[0] || column == foundCells[1])))
										break;
								}
							}
							// numberOfChanges only grows inside this pair's elimination, so a
							// positive value means this row pair removed something; otherwise the
							// next second row is tried.
							if (numberOfChanges > 0)
							{
								if (message != null)
								{
									// The pattern holds four cell indices: the two found columns
									// in the first row, then the same columns in the second row,
									// giving {19,24,55,60} for the example above.
									int foundCellLen = foundCells.Length;
									// while in the other direction we took two rows
									// we need to save all possible locations
									uint[] pattern = new uint[foundCellLen << 1];
									for (int foundCell = 0; foundCell < foundCellLen; ++foundCell)
										pattern[foundCell] = (uint)(foundCells[foundCell] + row);
									for (int foundCell = foundCellLen; foundCell < pattern.Length; ++foundCell)
										pattern[foundCell] = (uint)(foundCells[foundCell - foundCells.Length] + scndRow);
									TechniqueBase.SaveMessage(message, this, pattern, PuzzleUnit.Row, eliminatedCells, value + 1, null);
									// In preview the caller gets false regardless of soleFound.
									if (!doElimination)
										return false;
								}
								return soleFound;
							}
						}
					}
				}
				row += state.PuzzleSize;
			}

			// Kombination in einer Column
			for (int column = 0; column < state.PuzzleSize; column++)
			{
				for (int value = 0; value < state.PuzzleSize; ++value)
				{
					int foundCount = 0;
					// Records the row starts where the value sits in this column; as above, a
					// third hit ends the scan.
					for(int row2=0;row2<state.CellNumber;row2+=state.PuzzleSize)
					{
						if (possibleCandidates[row2 + column][value])
						{
							++foundCount;
							if (foundCount > foundCells.Length)
								break;
							else
								foundCells[foundCount - 1] = row2;
						}
					}
					if (foundCount == 2)
					{
						// Only columns to the right are paired.
						for (int scndColumn = column + 1; scndColumn < state.PuzzleSize; ++scndColumn)
						{
							int scndIndex = 0;
							while (true)
							{
								// scndIndex walks the row starts; reaching CellNumber means the
								// second column holds the value in exactly the two found rows.
								if (scndIndex == state.CellNumber)
								{
									for (int index = 0; index < state.PuzzleSize; ++index)
									{
										if (index != column && index != scndColumn)
										{

											// Here index is a column and foundCells hold row
											// starts, so index + foundCells[found] is a cell in a
											// found row, and scndRow names that cell index.
											for (int found = 0; found < foundCells.Length; ++found)
											{
												int scndRow = index + foundCells[found];
												if (possibleCandidates[scndRow][value])
												{
													// eliminiere den Kandidaten
													if (message != null)
													{
														if (!doElimination)
														{
															if (eliminatedCells == null)
																eliminatedCells = new ArrayList();
															eliminatedCells.Add(scndRow);
															if (soleFound == false)
															{
																FastBitArray cands = possibleCandidates[scndRow];
																cands[value] = false;
																soleFound = CandidatesTechnique.IsSoleCandidateFound(cands);
															}
															++numberOfChanges;
															continue;
														}
														else
														{
															if (eliminatedCells == null)
																eliminatedCells = new ArrayList();
															eliminatedCells.Add(scndRow);
														}
													}
													possibleCandidates[scndRow][value] = false;
													if (!soleFound)
														soleFound = CandidatesTechnique.IsSoleCandidateFound(possibleCandidates[scndRow]);
													++numberOfChanges;
												}
											}
										}
									}
									break;
								}
								else
								{
									if (possibleCandidates[scndIndex + scndColumn][value] != (scndIndex == foundCells[0] || scndIndex == foundCells[1]))
										break;
								}
								scndIndex += state.PuzzleSize;
							}
							if (numberOfChanges > 0)
							{
								if (message != null)
								{
									// The corners are the found rows in the first column, then the
									// same rows in the second column.
									int foundCellLen = foundCells.Length;
									// while in the other direction we took two columns
									// we need to save all possible locations
									uint[] pattern = new uint[foundCellLen << 1];
									for (int foundCell = 0; foundCell < foundCellLen; ++foundCell)
										pattern[foundCell] = (uint)(foundCells[foundCell] + column);
									for (int foundCell = foundCellLen; foundCell < pattern.Length; ++foundCell)
										pattern[foundCell] = (uint)(foundCells[foundCell - foundCells.Length] + scndColumn);
									TechniqueBase.SaveMessage(message, this, pattern, PuzzleUnit.Column, eliminatedCells, value + 1, null);
									if (!doElimination)
										return false;
								}
								return soleFound;
							}
						}
					}
				}
			}
			// Every elimination returns earlier, so soleFound is still false here.
			return soleFound;
		}
	}
}
