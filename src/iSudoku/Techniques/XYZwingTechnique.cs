/*
 * Finds an XYZ-wing and removes its shared digit z from cells that see all three wing cells.
 * Execute tries each unsolved three-candidate cell as the pivot. It pairs the pivot with a
 * two-candidate cell in its box, then with a two-candidate cell in its row or column outside that
 * box. CheckXyzYzPattern and CheckXyzXzPattern test the digits and reorder the arrays so x, y and
 * z sit at fixed indices. The first pattern that removes anything ends the search, either as a
 * hint in the message or as eliminations.
 */
using System.Collections;
using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku.Techniques
{
	/// <summary>
	/// Summary description for XYZwingTechnique.
	/// </summary>
	internal sealed class XYZwingTechnique : CandidatesTechnique
	{
		/// <summary>
		/// Rank of this technique; 12 is one above the XY-wing's 11.
		/// </summary>
		public override uint DifficultyLevel
		{
			get
			{
				return 12;
			}
		}


		public sealed override string ToString()
		{
			return ResourceHelper.XYZwingText;
		}


		/// <summary>
		/// Returns whether IsSoleCandidateFound reported true for a changed cell, or false after
		/// filling a hint when a message is given without doElimination. numberOfChanges counts the
		/// removals for the one pattern acted on.
		/// </summary>
		public sealed override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, SudokuMessage message, bool doElimination)
		{
			int					i;
			int					puzzleSize;
			ArrayList			changedCells;
			bool				soleCandidateFound;

			numberOfChanges = 0;
			puzzleSize = state.PuzzleSize;
			soleCandidateFound = false;
			changedCells = null;
			for (i = 0; i < state.CellNumber; ++i)
			{
				if (!state[i].HasValue && possibleCandidates[i].CountSet == 3)
				{
					int			j2;
					int		boxNumber;
					int		j;
					int[]		xyzValues = null;
					int[]		yzValues = null;
					int[]		xzValues = null;

					boxNumber = state.GetBoxNumber((uint)i);
					for (j = 0; j < state.PuzzleSize; ++j)
					{
						int		list;
						int		k;

						k = PuzzleState.boxIndex[boxNumber, j];
						// A bivalue cell in the pivot's box is the y/z wing; it is never the
						// pivot, whose count is three.
						if (!state[k].HasValue && possibleCandidates[k].CountSet == 2)
						{
							// The returned values are used as digits whose bit index is the value
							// minus 1, as in xzValues[1] - 1 below.
							yzValues = possibleCandidates[k].GetSetBits();
							xyzValues = possibleCandidates[i].GetSetBits();
							// Passing leaves x, the digit not in yz, at xyzValues[0].
							if (CheckXyzYzPattern(ref xyzValues, ref yzValues) == false)
							{
								xyzValues = null;
								yzValues = null;
								continue;
							}
							else
							{
								// list is the index of the first cell of the pivot's row.
								list = (int)state.GetRow((uint)i) * puzzleSize;
								for (j2 = 0; j2 < puzzleSize; ++j2)
								{
									int		p;

									p = list + j2;
									// Row wing: bivalue and outside the pivot's box, so it can be
									// neither the pivot nor the box wing.
									if (!state[p].HasValue && possibleCandidates[p].CountSet == 2 && state.SameBox((uint)i, (uint)p) == false)
									{
										xzValues = possibleCandidates[p].GetSetBits();
										// On success xzValues is {x, z}, yzValues[1] is z and
										// xyzValues[2] is z, so xzValues[1] is the digit common to
										// all three cells.
										if (CheckXyzXzPattern(ref xyzValues, ref yzValues, ref xzValues))
										{
											int		j3;
											int		p2;

											// Targets lie in the pivot's row and box. They see the
											// pivot and the box wing through the box, and the row
											// wing through the row.
											for (j3 = 0, p2 = list; j3 < puzzleSize; ++j3, ++p2)
											{
												if (!state[p2].HasValue && state.SameBox((uint)i, (uint)p2) && i != p2 && k != p2 && possibleCandidates[p2][xzValues[1] - 1] == true)
												{
													int			cand;

													cand = xzValues[1] - 1;
													// Hint mode: the cell is recorded and, until a sole
													// candidate is seen, z is cleared on ca to test it.
													if (message != null && !doElimination)
													{
														if (changedCells == null)
														{
															changedCells = new ArrayList();
														}
														changedCells.Add(p2);
														if (!soleCandidateFound)
														{
															FastBitArray			ca;

															ca = possibleCandidates[p2];
															ca[cand] = false;
															soleCandidateFound = IsSoleCandidateFound(ca);
														}
													}
													else
													{
														// Elimination mode, or no message: z is cleared, and
														// cells are recorded only when a message will be
														// written.
														if (message != null)
														{
															if (changedCells == null)
															{
																changedCells = new ArrayList();
															}
															changedCells.Add(p2);
														}
														possibleCandidates[p2][cand] = false;
														if (!soleCandidateFound)
														{
															soleCandidateFound = IsSoleCandidateFound(possibleCandidates[p2]);
														}
													}
													++numberOfChanges;
												}
											}
											// Tested after each row wing, so a wing with no
											// targets lets the search go on.
											if (numberOfChanges != 0)
											{
												if (message != null)
												{
													uint[]					positions;
													PuzzleUnit[]			units;

													// Pivot, box wing and row wing, described as Box,
													// Box and Row.
													positions = new uint[]{ (uint) i, (uint) k, (uint) (j2 + list) };
													units = new PuzzleUnit[]{ PuzzleUnit.Box, PuzzleUnit.Box, PuzzleUnit.Row };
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
								// The same search down the pivot's column: j2 steps one row at a
								// time.
								for (j2 = 0; j2 < state.CellNumber; j2 += puzzleSize)
								{
									int		p;

									p = (int)state.GetColumn((uint)i) + j2;
									if (!state[p].HasValue && possibleCandidates[p].CountSet == 2 && !state.SameBox((uint)i, (uint)p))
									{
										xzValues = possibleCandidates[p].GetSetBits();
										if (CheckXyzXzPattern(ref xyzValues, ref yzValues, ref xzValues))
										{
											int		j3;
											int		p2;

											// p % puzzleSize is the column index, so p2 starts at
											// the column's top cell and visits each of its cells
											// once.
											for (j3 = 0, p2 = p % puzzleSize; j3 < state.CellNumber; j3 += puzzleSize, p2 = (p2 + puzzleSize) % state.CellNumber)
											{
												if (!state[p2].HasValue && state.SameBox((uint)i, (uint)p2) && i != p2 && k != p2 && possibleCandidates[p2][xzValues[1] - 1] == true)
												{
													int			cand;

													cand = xzValues[1] - 1;
													if (message != null && !doElimination)
													{
														if (changedCells == null)
														{
															changedCells = new ArrayList();
														}
														changedCells.Add(p2);
														if (!soleCandidateFound)
														{
															FastBitArray			ca;

															ca = possibleCandidates[p2];
															ca[cand] = false;
															soleCandidateFound = IsSoleCandidateFound(ca);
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
														possibleCandidates[p2][cand] = false;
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

													positions = new uint[]{ (uint) i, (uint) k, (uint) p };
													units = new PuzzleUnit[]{ PuzzleUnit.Box, PuzzleUnit.Box, PuzzleUnit.Column };
													// Here the message fields are set directly, with
													// units Box, Box and Column.
													message.e = this;
													message.positions = positions;
													message.puzzleUnits = units;
													message.affectedCells = changedCells;
													message.value = xzValues[1];
													message.additionalInfo = null;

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
						xyzValues = null;
						yzValues = null;
						xzValues = null;
					}
				}
			}
			// Every removal is followed by a return, so reaching here means nothing was removed
			// and the result is false.
			return soleCandidateFound;
		}

		/// <summary>
		/// Accepts when exactly two of the three xyz digits are in yz, and moves the other one, x,
		/// to xyz[0]. Example: xyz {2, 5, 9} with yz {2, 9} gives emptyPosition 1 and becomes {5,
		/// 2, 9}.
		/// </summary>
		private bool CheckXyzYzPattern(ref int[] xyz, ref int[] yz)
		{
			int		j;

			j = 0;
			int i = 0;
			int len = xyz.Length;
			int emptyPosition = 0;

			int yz0 = yz[0];

			while (i < len)
			{
				int v = xyz[i];
				if (v == yz0 || v == yz[1])
				{
					++j;
				}
				else
				{
					emptyPosition = i;
				}

				i++;
			}

			if (j != 2)
			{
				return false;
			}

			if (emptyPosition != 0)
			{
				int z1 = xyz[emptyPosition];
				xyz[emptyPosition] = xyz[0];
				xyz[0] = z1;
			}

			return true;
		}

		/// <summary>
		/// Requires xz to hold x = xyz[0] and its other digit z to be in yz. It reorders so xz is
		/// {x, z}, yz[1] is z and xyz[2] is z. Example: xyz {1, 4, 7}, yz {4, 7}, xz {7, 1} gives
		/// xz {1, 7} and z 7.
		/// </summary>
		private bool CheckXyzXzPattern(ref int[] xyz, ref int[] yz, ref int[] xz)
		{
			int		j;
			
			if (xz[0] != xyz[0] && xz[1] != xyz[0])
			{
				return false;
			}
			else
			{
				if ((j = xz[1]) == xyz[0])
				{
					int		j3;

					j3 = xz[0];
					xz[0] = j;
					xz[1] = j3;
				}
				if ((j = xz[1]) != yz[0] && j != yz[1])
				{
					return false;
				}
				else
				{
					if (j == yz[0])
					{
						int		j3;

						j3 = yz[0];
						yz[0] = yz[1];
						yz[1] = j3;
					}
					if ((j = xyz[1]) == xz[1])
					{
						int		j3;

						j3 = xyz[1];
						xyz[1] = xyz[2];
						xyz[2] = j3;
					}
				}
			}
			return true;
		}
	}
}
