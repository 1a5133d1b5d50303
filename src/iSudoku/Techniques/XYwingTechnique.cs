/*
 * Finds an XY-wing and removes z from cells that see both wings. The pattern is a two-candidate
 * pivot {x, y}, a wing {x, z} and a wing {y, z}, with each wing seeing the pivot. The first pass
 * takes the x/z wing from the pivot's row and looks for the y/z wing in the pivot's column or box.
 * The second pass takes the x/z wing from the pivot's column and looks only in the pivot's box.
 * CheckXyXzPattern aligns the arrays so x, y and z sit at fixed indices. The first pattern that
 * removes anything ends the search with a hint or with the eliminations.
 */
using System.Collections;
using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku.Techniques
{
	/// <summary>
	/// Summary description for XYwingTechnique.
	/// </summary>
	internal sealed class XYwingTechnique : CandidatesTechnique
	{
		/// <summary>
		/// Rank of this technique, one below the XYZ-wing's 12.
		/// </summary>
		public override uint DifficultyLevel
		{
			get
			{
				return 11;
			}
		}


		public sealed override string ToString()
		{
			return ResourceHelper.XYwingText;
		}


		/// <summary>
		/// Returns the IsSoleCandidateFound result for the changed cells, or false after filling a
		/// hint when a message is given without doElimination. numberOfChanges counts the removals
		/// for the one pattern acted on.
		/// </summary>
		public sealed override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, SudokuMessage message, bool doElimination)
		{
			int					i;
			int					puzzleSize;
			ArrayList			changedCells;
			bool				soleCandidateFound;

			numberOfChanges = 0;
			puzzleSize = state.PuzzleSize;
			changedCells = null;
			soleCandidateFound = false;
			for (i = 0; i < state.CellNumber; ++i)
			{
				if (!state[i].HasValue && possibleCandidates[i].CountSet == 2)
				{
					int			j;
					int			row, column;
					int[]		xyValues;
					int[]		xzValues;

					// row is the index of the first cell of the pivot's row; column is the pivot's
					// column index.
					row = (int)state.GetRow((uint)i) * puzzleSize;
					column = (int)state.GetColumn((uint)i);

					for (j = 0; j < puzzleSize; ++j)
					{
						int		j2;

						if (!state[row + j].HasValue && possibleCandidates[row + j].CountSet == 2)
						{
							// Requiring a different box also skips the pivot itself.
							if (!state.SameBox((uint)i, (uint)(row + j)))
							{
								xyValues = possibleCandidates[i].GetSetBits();
								xzValues = possibleCandidates[row + j].GetSetBits();

								// After this, xyValues is {x, y} and xzValues is {x, z}, with the
								// shared x at index 0 of both.
								if (!CheckXyXzPattern(ref xyValues, ref xzValues))
								{
									continue;
								}
								for (j2 = 0; j2 < state.CellNumber; j2 += puzzleSize)
								{
									// Column wing: bivalue, outside the pivot's box and holding y.
									// Holding z as well, tested next, makes it {y, z}.
									if (!state[j2 + column].HasValue && possibleCandidates[j2 + column].CountSet == 2 && !state.SameBox((uint)i, (uint)(j2 + column)) && possibleCandidates[j2 + column][xyValues[1] - 1] == true)
									{
										int		list;

										// Cell j + j2 lies in the column wing's row and the row
										// wing's column, so it sees both wings. It is never the
										// pivot, because column j is not the pivot's column.
										if (possibleCandidates[j2 + column][xzValues[1] - 1] == true && possibleCandidates[j + j2][xzValues[1] - 1] == true)
										{
											list = j + j2;
											if (message != null && !doElimination)
											{
												if (changedCells == null)
												{
													changedCells = new ArrayList();
												}
												changedCells.Add(list);
												if (!soleCandidateFound)
												{
													FastBitArray			candidatesForCell;

													candidatesForCell = possibleCandidates[list];
													candidatesForCell[xzValues[1] - 1] = false;
													soleCandidateFound = IsSoleCandidateFound(candidatesForCell);
												}
											}
											else
											{
												if (message != null)
												{
													if (changedCells == null)
													{
														changedCells = new ArrayList();
													}
													changedCells.Add(list);
												}
												possibleCandidates[list][xzValues[1] - 1] = false;
												if (!soleCandidateFound)
												{
													soleCandidateFound = IsSoleCandidateFound(possibleCandidates[list]);
												}
											}
											++numberOfChanges;
										}

										// This check sits inside the column-wing test but after
										// the z check, so a column wing with no target lets the
										// scan go on.
										if (numberOfChanges != 0)
										{
											if (message != null)
											{
												uint[]					positions;
												PuzzleUnit[]			units;

												positions = new uint[]{ (uint)i, (uint)(j + row), (uint)(j2 + column) };
												// Pivot, row wing and column wing, described as
												// Unknown, Row and Column.
												units = new PuzzleUnit[]{ PuzzleUnit.Unknown, PuzzleUnit.Row, PuzzleUnit.Column };

												SaveMessage(message, this, positions, units, changedCells, xzValues[1], null);
												if (!doElimination)
												{
													return false;
												}
											}
											return soleCandidateFound;
										}
									}
								}
								for (j2 = 0; j2 < puzzleSize; ++j2)
								{
									int		k;

									k = PuzzleState.boxIndex[state.GetBoxNumber((uint)i), j2];
									// Box wing: bivalue, in the pivot's box but not its row, and
									// holding both y and z.
									if (!state[k].HasValue && possibleCandidates[k].CountSet == 2 && state.GetRow((uint)k) * puzzleSize != (uint)row && possibleCandidates[k][xyValues[1] - 1] == true && possibleCandidates[k][xzValues[1] - 1] == true)
									{
										ArrayList	list;
										int			j3, m;

										list = new ArrayList();
										// First targets are cells in the pivot's row and box,
										// other than the pivot, that hold z. They see the row wing
										// through the row and the box wing through the box.
										for (j3 = 0; j3 < puzzleSize; ++j3)
										{
											m = row + j3;
											if (state.SameBox((uint)m, (uint)i) && m != i && possibleCandidates[m][xzValues[1] - 1] == true)
											{
												list.Add(m);
											}
										}
										// Second targets are cells in the box wing's row, inside
										// the row wing's box, that hold z. They see the box wing
										// through the row and the row wing through the box.
										for (j3 = 0; j3 < puzzleSize; ++j3)
										{
											m = (int)(state.GetRow((uint)k) * puzzleSize + (uint)j3);
											if (state.SameBox((uint)m, (uint)(row + j)) && possibleCandidates[m][xzValues[1] - 1] == true)
											{
												list.Add(m);
											}
										}
										// When list is empty nothing is counted, and the next box
										// cell is tried.
										if (list.Count > 0)
										{
											for (j3 = 0; j3 < list.Count; ++j3)
											{
												m = (int)list[j3];
												if (message != null && !doElimination)
												{
													if (changedCells == null)
													{
														changedCells = new ArrayList();
													}
													changedCells.Add(m);
													if (!soleCandidateFound)
													{
														FastBitArray			candidatesForCell;

														candidatesForCell = possibleCandidates[m];
														candidatesForCell[xzValues[1] - 1] = false;
														soleCandidateFound = IsSoleCandidateFound(candidatesForCell);
													}
												}
												else
												{
													if (message != null)
													{
														if (changedCells == null)
														{
															changedCells = new ArrayList();
														}
														changedCells.Add(m);
													}
													possibleCandidates[m][xzValues[1] - 1] = false;
													if (!soleCandidateFound)
													{
														soleCandidateFound = IsSoleCandidateFound(possibleCandidates[m]);
													}
												}
												++numberOfChanges;
											}
										}

										if (numberOfChanges != 0)
										{
											if (message != null)
											{
												uint[]					positions;
												PuzzleUnit[]			units;

												positions = new uint[]{ (uint)i, (uint)(j + row), (uint)k };
												// Pivot, row wing and box wing, described as Box,
												// Row and Unknown.
												units = new PuzzleUnit[]{ PuzzleUnit.Box, PuzzleUnit.Row, PuzzleUnit.Unknown };

												SaveMessage(message, this, positions, units, changedCells, xzValues[1], null);
												if (!doElimination)
												{
													return false;
												}
											}
											return soleCandidateFound;
										}
									}
								}
							}
						}
					}
				}
			}
			// Second pass: the x/z wing comes from the pivot's column and the y/z wing from its
			// box. A column wing paired with a row wing is already covered by the first pass.
			for (i = 0; i < state.CellNumber; ++i)
			{
				if (!state[i].HasValue && possibleCandidates[i].CountSet == 2)
				{
					int			j, j2;
					int			column2;
					int[]		xyValues;
					int[]		xzValues;

					column2 = (int)state.GetColumn((uint)i);
					// j steps by puzzleSize, so column2 + j walks down the pivot's column.
					for (j = 0; j < state.CellNumber; j += puzzleSize)
					{
						if (!state[column2 + j].HasValue && possibleCandidates[column2 + j].CountSet == 2)
						{
							if (state.SameBox((uint)i, (uint)(column2 + j)))
							{
								continue;
							}
							else
							{
								xyValues = possibleCandidates[i].GetSetBits();
								xzValues = possibleCandidates[column2 + j].GetSetBits();
								if (CheckXyXzPattern(ref xyValues, ref xzValues) == false)
								{
									continue;
								}
								for (j2 = 0; j2 < state.PuzzleSize; ++j2)
								{
									int		p, j3;

									p = PuzzleState.boxIndex[state.GetBoxNumber((uint)i), j2];
									// Box wing: bivalue, outside the pivot's column, and holding y
									// and z.
									if (!state[p].HasValue && possibleCandidates[p].CountSet == 2 && state.GetColumn((uint)p) != (uint)column2 && possibleCandidates[p][xyValues[1] - 1] == true && possibleCandidates[p][xzValues[1] - 1] == true)
									{
										ArrayList	list;
										int			list2, p2;

										list = new ArrayList();
										// First targets are cells in the pivot's column and box,
										// other than the pivot. Second targets are cells in the
										// box wing's column inside the column wing's box. Each
										// must hold z.
										for (j3 = 0; j3 < state.CellNumber; j3 += puzzleSize)
										{
											list2 = j3 + column2;
											if (state.SameBox((uint)list2, (uint)i) && list2 != i && possibleCandidates[list2][xzValues[1] - 1] == true)
											{
												list.Add(list2);
											}
										}
										for (j3 = 0; j3 < state.CellNumber; j3 += puzzleSize)
										{
											list2 = (int)state.GetColumn((uint)p) + j3;
											if (state.SameBox((uint)list2, (uint)(column2 + j)) && possibleCandidates[list2][xzValues[1] - 1] == true)
											{
												list.Add(list2);
											}
										}
										if (list.Count > 0)
										{
											for (j3 = 0; j3 < list.Count; ++j3)
											{
												p2 = (int)list[j3];
												if (message != null && !doElimination)
												{
													if (changedCells == null)
													{
														changedCells = new ArrayList();
													}
													changedCells.Add(p2);
													if (!soleCandidateFound)
													{
														FastBitArray			candidatesForCell;

														candidatesForCell = possibleCandidates[p2];
														candidatesForCell[xzValues[1] - 1] = false;
														soleCandidateFound = IsSoleCandidateFound(candidatesForCell);
													}
												}
												else
												{
													if (message != null)
													{
														if (changedCells == null)
														{
															changedCells = new ArrayList();
														}
														changedCells.Add(p2);
													}
													possibleCandidates[p2][xzValues[1] - 1] = false;
													if (!soleCandidateFound)
													{
														soleCandidateFound = IsSoleCandidateFound(possibleCandidates[p2]);
													}
												}
												++numberOfChanges;
											}
										}

										if (numberOfChanges != 0)
										{
											if (message != null)
											{
												uint[]					positions;
												PuzzleUnit[]			units;

												positions = new uint[]{ (uint)i, (uint)(j + column2), (uint)p };
												// Pivot, column wing and box wing, described as Box,
												// Column and Unknown.
												units = new PuzzleUnit[]{ PuzzleUnit.Box, PuzzleUnit.Column, PuzzleUnit.Unknown };

												SaveMessage(message, this, positions, units, changedCells, xzValues[1], null);
												if (!doElimination)
												{
													return false;
												}
											}
											return soleCandidateFound;
										}
									}
								}
							}
						}
					}
				}
			}
			// Each removal is followed by a return, so this is reached only with no change and
			// returns false.
			return soleCandidateFound;
		}


		/// <summary>
		/// Succeeds when the two cells share exactly one digit, swapping within each array so the
		/// shared x is at index 0 of both. Example: xy {3, 8} and xz {5, 3} match the second case,
		/// and xz becomes {3, 5}, so y is 8 and z is 5. Equal pairs such as {3, 8} and {3, 8} fail
		/// every case.
		/// </summary>
		private bool CheckXyXzPattern(ref int[] xy, ref int[] xz)
		{

			if (xy[0] == xz[0] && xy[1] != xz[1])
			{
				return true;
			}
			else if (xy[0] == xz[1] && xy[1] != xz[0])
			{
				int		t;

				t = xz[1];
				xz[1] = xz[0];
				xz[0] = t;
				return true;
			}
			else if (xy[1] == xz[0] && xy[0] != xz[1])
			{
				int		t;

				t = xy[1];
				xy[1] = xy[0];
				xy[0] = t;
				return true;
			}
			else if (xy[1] == xz[1] && xy[0] != xz[0])
			{
				int		t;

				t = xy[1];
				xy[1] = xy[0];
				xy[0] = t;
				t = xz[1];
				xz[1] = xz[0];
				xz[0] = t;
				return true;
			}
			return false;
		}
	}
}
