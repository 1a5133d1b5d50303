/*
 * Finds hidden subsets in the candidate grid: a set of N values (N fixed by the derived class)
 * that, within one row, column or box, are confined to the same N cells, so every other candidate
 * in those cells can be removed. Execute goes through each index, taking the row, then the column,
 * then the box. It copies that unit's candidates into a scratch array and hands it to
 * EliminateHiddenSubsets. That method counts how often each value occurs, enumerates value
 * combinations, and validates the cells they occupy with the two Find helpers. It then clears the
 * extra candidates, or only records them. The first unit that yields an elimination writes its
 * candidates back and ends the call, so at most one subset is applied per Execute.
 */
using System;
using System.Collections;

using Syrobex.iSuDoKu.Collections;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
	internal abstract partial class HiddenSubsetTechnique : CandidatesTechnique
	{
		#region Fields

		/// <summary>
		/// Number of values, and of cells, that a subset must have; both the occurrence filter and
		/// the combination size use it.
		/// </summary>
		private int _subsetSize;
		/// <summary>
		/// Scratch buffer reused across calls for the in-unit cell positions a combination
		/// occupies; EliminateHiddenSubsets fills its leading entries, and the elimination loop
		/// walks the whole array.
		/// </summary>
		private int[] _foundLocations;

		#endregion Fields


		#region Methods

		/// <summary>
		/// Searches one unit's cells for a hidden subset of _subsetSize values and removes, or in
		/// preview records, the other candidates of its cells. Returns the count eliminated by the
		/// first combination that removes anything, or 0; soleFound is raised once a cell is left
		/// with a single candidate.
		/// </summary>
		private int EliminateHiddenSubsets(FastBitArray[] possibleCandidates, PuzzleUnit puzzleUnit, int unitNumber, ref bool soleFound, SuDoKuMessage message, bool doElimination)
		{
			int numEliminated = 0;
			ArrayList eliminatedCells = null;
			int[] foundLocations = this._foundLocations;
			int[] foundCandUnits = new int[possibleCandidates.Length];
			// Per value index, the number of cells of the unit that still hold that value.
			int[] occurances = new int[possibleCandidates.Length];
			for (int i = 0; i < occurances.Length; i++)
				occurances[i] = 0;

			for (int candUnit = 0; candUnit < possibleCandidates.Length; ++candUnit)
			{
				if (possibleCandidates[candUnit])
					for (int val = 0; val < possibleCandidates[candUnit].Length; ++val)
						if (possibleCandidates[candUnit][val])
							++occurances[val];
			}

			// Zaehle die Anzahl der Kombinationsmoeglichkeiten
			int foundCandCount = 0;
			for (int val = 0; val < occurances.Length; ++val)
			{
				int occurs = occurances[val];
				// A value in one cell only is a single, not part of a subset, and one in more than
				// _subsetSize cells cannot be confined to the subset; for a triple, values
				// occurring 2 or 3 times are kept and those occurring 1 or 4 times are dropped.
				if (occurs >= 2 && occurs <= this._subsetSize)
					foundCandUnits[foundCandCount++] = val;
			}
			// Values are gathered in ascending order; the BinarySearch further down depends on
			// each combination being sorted.
			foreach (int[] selCombination in new CombinationCollection(foundCandUnits, foundCandCount, this._subsetSize))
			{
				// gibt es fuer die aktuelle Kombination genuegend Kandidaten ?
				int foundLocationCount = 0;
				bool hasCandLeft = true;
				// Collects the cells with at least two candidates that hold any value of the
				// combination, skipping cells with fewer. Finding more than _subsetSize such cells
				// rules the combination out, since its values then spread over too many cells.
				for (int candUnit = 0; candUnit < possibleCandidates.Length; ++candUnit)
				{
					// pruefe in der aktuellen Kombination
					if (possibleCandidates[candUnit].CountSet >= 2 && CandidatesTechnique.AnyAreSet(selCombination, possibleCandidates[candUnit]))
					{
						if (foundLocationCount == this._subsetSize)
						{
							hasCandLeft = false;
							break;
						}
						else
						{
							foundLocations[foundLocationCount++] = candUnit;
						}
					}
				}
				// Example: for the pair {3,7}, if both values sit only in cells 1 and 5,
				// foundLocations gets 1 and 5 with a count of 2, and the combination passes on to
				// the checks below.
				if (hasCandLeft && foundLocationCount == this._subsetSize)
				{
					// Each value of the combination must appear in at least one found cell,
					// otherwise N values would not fill the N cells.
					if (FindAllCombinationNumbersInCandidates(selCombination, possibleCandidates, foundLocations, foundLocationCount))
					{
						// bei einem Hidden Quad reichen 3 Kandidaten in den 4 Locations um mehrere Kandidaten zu eleminieren
						if (FindAtLeast2CandidatesInCombination(selCombination, possibleCandidates, foundLocations, foundLocationCount))
						{
							// The found cells must hold the subset's values, so every candidate
							// outside the combination is removed from them.
							foreach (int region in foundLocations)
							{
								for (int index = 0; index < possibleCandidates[region].Length; ++index)
								{
									// BinarySearch gives a negative result when index is not in
									// the sorted combination.
									if (possibleCandidates[region][index] && (Array.BinarySearch(selCombination, index) < 0))
									{
										if (message != null)
										{
											// Preview: records and counts the cell, and tests the
											// cell's bits with the value cleared for a sole
											// candidate. The continue then skips the direct clear
											// below.
											if (!doElimination)
											{
												if (eliminatedCells == null)
													eliminatedCells = new ArrayList();
												eliminatedCells.Add(CandidatesTechnique.GetAbsolutePosition(possibleCandidates, (uint)region, puzzleUnit, unitNumber));
												if (soleFound == false)
												{
													FastBitArray cands = possibleCandidates[region];
													cands[index] = false;
													soleFound = CandidatesTechnique.IsSoleCandidateFound(cands);
												}
												++numEliminated;
												continue;
											}
											else
											{
												// With doElimination set, the cell is only recorded
												// for the message and the candidate is cleared
												// below.
												if (eliminatedCells == null)
													eliminatedCells = new ArrayList();
												eliminatedCells.Add(CandidatesTechnique.GetAbsolutePosition(possibleCandidates, (uint)region, puzzleUnit, unitNumber));
											}
										}
										possibleCandidates[region][index] = false;
										// Once a sole candidate has been seen, the test is skipped
										// for later cells.
										if (!soleFound)
											soleFound = CandidatesTechnique.IsSoleCandidateFound(possibleCandidates[region]);
										++numEliminated;
									}
								}
							}

							// Only the first combination that removes something is reported and
							// returned; otherwise the next combination is tried.
							if (numEliminated > 0)
							{
								if (message != null)
								{
									// The message lists the absolute grid positions of the
									// subset's cells.
									uint[] regionCandidates = new uint[foundLocations.Length];
									for (int region = 0; region < foundLocations.Length; region++)
									{
										regionCandidates[region] = CandidatesTechnique.GetAbsolutePosition(possibleCandidates, (uint)foundLocations[region], puzzleUnit, unitNumber);
									}

									int[] combination = (int[])selCombination.Clone();
									// Value indices are zero-based and the message shows them plus
									// one, so {2,6} becomes {3,7}.
									for (int i = 0; i < combination.Length; i++) combination[i] = combination[i] + 1;

									TechniqueBase.SaveMessage(message, this, regionCandidates, puzzleUnit, eliminatedCells, -1, combination);
								}
								return numEliminated;
							}
						}
					}
				}
			}
			// Reached only when no combination removed anything, so the result is 0.
			return numEliminated;
		}

		/// <summary>
		/// True when each combination value is a candidate in at least one of the first
		/// numLocations found cells; the scan for a value stops at its first hit.
		/// </summary>
		private bool FindAllCombinationNumbersInCandidates(int[] combination, FastBitArray[] possibleCandidates, int[] foundLocations, int numLocations)
		{
			bool[] combUsed = new bool[combination.Length];
			for (int i = 0; i < combUsed.Length; i++)
				combUsed[i] = false;

			for (int cmbIdx = 0; cmbIdx < combination.Length; cmbIdx++)
			{
				for (int locationIdx = 0; locationIdx < numLocations; locationIdx++)
				{
					if (possibleCandidates[foundLocations[locationIdx]][combination[cmbIdx]])
					{
						combUsed[cmbIdx] = true;
						break;
					}
				}
			}

			for (int i = 0; i < combUsed.Length; i++)
			{
				if (!combUsed[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// True when AreSet accepts every found cell for the combination with a count of 2; the
		/// first cell that fails rejects the subset.
		/// </summary>
		private bool FindAtLeast2CandidatesInCombination(int[] combination, FastBitArray[] possibleCandidates, int[] foundLocations, int numLocations)
		{
			for (int i = 0; i < numLocations; i++)
			{
				if (!CandidatesTechnique.AreSet(combination, possibleCandidates[foundLocations[i]], 2))
					return false;
			}

			return true;
		}

		/// <summary>
		/// numberOfChanges is reset first and then receives the count from the single unit that
		/// produced changes, whose candidates are written back before soleFound is returned.
		/// </summary>
		public override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, SuDoKuMessage message, bool doElimination)
		{
			numberOfChanges = 0;
			// bestimme den Loesungsstatus
			bool soleFound = false;

			// zuerst muessen die Attribute der Zeile/Spalte/Block besorgt werden
			FastBitArray[] myCandidates = new FastBitArray[state.PuzzleSize];
			for (int index = 0; index < state.PuzzleSize; ++index)
			{

				// Zeile
				CandidatesTechnique.GetRowPossibleNumbers(state, possibleCandidates, index, myCandidates);
				int rowChanges = this.EliminateHiddenSubsets(myCandidates, PuzzleUnit.Row, index, ref soleFound, message, doElimination);
				if (rowChanges > 0)
				{
					numberOfChanges += rowChanges;
					// bestimmte Kandidaten wieder im eigentlichen Arrays ablegen
					CandidatesTechnique.PutRowPossibleNumbers(state, possibleCandidates, index, myCandidates);
					// Returning here stops the scan at the first productive unit, so no later unit
					// is touched in this call.
					return soleFound;
				}

				// Spalte
				CandidatesTechnique.GetColumnPossibleNumbers(state, possibleCandidates, index, myCandidates);
				int columnChanges = this.EliminateHiddenSubsets(myCandidates, PuzzleUnit.Column, index, ref soleFound, message, doElimination);
				if (columnChanges > 0)
				{
					numberOfChanges += columnChanges;
					// bestimmte Kandidaten wieder im eigentlichen Arrays ablegen
					CandidatesTechnique.PutColumnPossibleNumbers(state, possibleCandidates, index, myCandidates);
					return soleFound;
				}

				// Block
				CandidatesTechnique.GetBoxPossibleNumbers(state, possibleCandidates, index, myCandidates);
				int boxChanges = this.EliminateHiddenSubsets(myCandidates, PuzzleUnit.Box, index, ref soleFound, message, doElimination);
				if (boxChanges > 0)
				{
					numberOfChanges += boxChanges;
					// bestimmte Kandidaten wieder im eigentlichen Arrays ablegen
					CandidatesTechnique.PutBoxPossibleNumbers(state, possibleCandidates, index, myCandidates);
					return soleFound;
				}
			}

			// No unit produced an elimination.
			return false;
		}

		#endregion Methods
	}
}
