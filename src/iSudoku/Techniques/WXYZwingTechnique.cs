using System;
using System.Collections;

using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku.Techniques
{
	/// <summary>Implements the WXYZ-wing technique for SudokuEngine.</summary>
	internal sealed class WXYZwingTechnique : CandidatesTechnique
	{
		public override uint DifficultyLevel {get { return 14; }}

		/// <summary>Overridden from Object.ToString method</summary>
		/// <returns>A string representation of the object</returns>
		public sealed override string ToString() {
			return ResourceHelper.WXYZwingText;
		}//End of overrided method ToString()


		/// <summary>Executes the WXYZ-wing technique on the given PuzzleState.</summary>
		/// <param name="state">The PuzzleState to be used for the technique; is NOT allowed to be null.</param>
		/// <param name="possibleCandidates">The array containing the possible candidates for each cell on the PuzzleState;
		///		is NOT allowed to be null.</param>
		/// <param name="numberOfChanges">The number of changes which would be made or have been made due to execution of this method;
		///		must be zero or a positive value; can be changed ro any value, as soon as the method returns true; will be
		///		assigned zero at the beginning and will have the number of changes at the end, regardlessly of returned value.</param>
		/// <param name="message">The message receiving information about the first change found by this technique;
		///		can be null, in which case no message is saved.</param>
		/// <param name="doElimination">A bool determining whether elimination is to be performed, if search for the target 
		/// has not been successful</param>
		/// <returns>True, if the engine was able to find and execute the technique on the PuzzleState; false, if the
		///		engine wasn't able to find and execute the technique on the PuzzleState.</returns>
		/// <remarks>Will search the possibleCandidates for a cell with four candidates and a cell with two candidates in
		///		the same box, followed by two cells with two candidates in the row or column of the first cell;
		///		Uses only possibleCandidates of the four cells, to find the WXYZ-wing and to influence change;
		///		a PuzzleState can remain unchanged, even if the method returns true; method will search for one 
		///		change at a time and will return as soon as it finds one</remarks>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
		 "CA1502:AvoidExcessiveComplexity")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
		 "CA1506:AvoidExcessiveClassCoupling", Justification="refactoring planned")]
		public sealed override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates,
		 ref int numberOfChanges, SudokuMessage message, bool doElimination) {
			numberOfChanges = 0;
			bool firstPossibleCandidateFound = false;
			ArrayList fishCells = null;
			int[] wxyz = null; //Stores indices of wxyz
			int[] wz = null; //Stores indices of wz
			int[] xz = null; //Stores indices of xz
			int puzzleSize = (int) state.PuzzleSize;

			for (int MainLoop = 0; MainLoop < state.CellNumber; MainLoop++)
			{
				SudokuByte card1 = state[MainLoop];

				if (card1.HasValue == false && possibleCandidates[MainLoop].CountSet == 4)
				{
					//Search for wz in same box, but in another row
					int boxIndex = state.GetBoxNumber((uint) MainLoop);
					for (int cardIndex = 0; cardIndex < state.PuzzleSize; ++cardIndex)
					{
						int SecondLoop = PuzzleState.boxIndex[boxIndex, cardIndex];

						SudokuByte card2 = state[SecondLoop];
						if (card2.HasValue == false && possibleCandidates[SecondLoop].CountSet == 2 &&
						 state.GetRow((uint) SecondLoop) != state.GetRow((uint) MainLoop))
						{
							wxyz = possibleCandidates[MainLoop].GetSetBits();
							wz = possibleCandidates[SecondLoop].GetSetBits();
							if (!CheckWxyzWzPattern(wxyz, wz)) //To make sure no effort is made again for wz == xz
							{
								wxyz = null;
								wz = null;
								continue;
							}

							int firstDimension = (int) state.GetRow((uint) MainLoop) * puzzleSize;

							// Search for xz in same row
							for (int SecondIndex = firstDimension; SecondIndex < (firstDimension + puzzleSize); ++SecondIndex)
							{
								SudokuByte card3 = state[SecondIndex];
								if (card3.HasValue == false &&
								 possibleCandidates[SecondIndex].CountSet == 2 && state.SameBox((uint) MainLoop, (uint) SecondIndex) == false)
								{
									xz = possibleCandidates[SecondIndex].GetSetBits();
									if (!CheckWxyzWzXzPattern(ref wxyz, ref wz, ref xz))
									{
										continue;
									}

									//Search for yz further along the same row; yz must not be in the same box as wxyz
									for (int ThirdIndex = SecondIndex + 1;
									 ThirdIndex < (firstDimension + puzzleSize); ++ThirdIndex)
									{
										SudokuByte card4 = state[ThirdIndex];
										if (card4.HasValue == false && possibleCandidates[ThirdIndex].CountSet == 2 &&
										 state.SameBox((uint) MainLoop, (uint) ThirdIndex) == false)
										{
											int[] fthXZ = possibleCandidates[ThirdIndex].GetSetBits();
											if ((fthXZ[0] == wxyz[2] && fthXZ[1] == wxyz[3]) || (fthXZ[1] == wxyz[2] && fthXZ[0] == wxyz[3]))
											{
												//Search for z in the cells of the row inside the box of wxyz
												int Check = wxyz[3] - 1;
												for (int i = firstDimension; i < (firstDimension + puzzleSize); ++i)
												{
													SudokuByte card5 = state[i];
													if (card5.HasValue == false && state.SameBox((uint) MainLoop, (uint) i) &&
													 MainLoop != i && possibleCandidates[i][Check] == true)
													{
														int firstIndex = Check;
														if (message != null)
														{
															if (doElimination == false)
															{
																if (fishCells == null)
																{
																	fishCells = new ArrayList();
																}
																fishCells.Add(i);

																if (firstPossibleCandidateFound == false)
																{
																	FastBitArray holdTemp = possibleCandidates[i];
																	holdTemp[firstIndex] = false;
																	firstPossibleCandidateFound = IsSoleCandidateFound(holdTemp);
																}
																++numberOfChanges;
																continue;
															}
															else
															{
																if (fishCells == null)
																{
																	fishCells = new ArrayList();
																}
																fishCells.Add(i);
															}
														}

														possibleCandidates[i][firstIndex] = false;
														if (firstPossibleCandidateFound == false)
														{
															firstPossibleCandidateFound =
															 IsSoleCandidateFound(possibleCandidates[i]);
														}

														++numberOfChanges;
													}
												} //end of for loop for LeadZ

												if (numberOfChanges != 0)
												{
													if (message != null)
													{
														uint[] positions = new uint[4];
														PuzzleUnit[] units = new PuzzleUnit[4];

														positions[0] = (uint) MainLoop;
														positions[1] = (uint) SecondLoop;
														positions[2] = (uint) SecondIndex;
														positions[3] = (uint) ThirdIndex;
														units[0] = PuzzleUnit.Box;
														units[1] = PuzzleUnit.Box;
														units[2] = PuzzleUnit.Row;
														units[3] = PuzzleUnit.Row;

														SaveMessage(message, this, positions, units, fishCells, wxyz[3], null);

														if (doElimination == false)
														{
															return false;
														}
													}
													return firstPossibleCandidateFound;
												}
											}
										} //End of if
									}
								}
							}
							wxyz = null; wz = null; xz = null;
						}
					}
				}
			}//End of if() for Z-axis scan


			for (int MainLoop = 0; MainLoop < state.CellNumber; ++MainLoop)
			{
				SudokuByte card1 = state[MainLoop];
				if (card1.HasValue == false && possibleCandidates[MainLoop].CountSet == 4)
				{
					//Search for wz in same box, but in another column
					int boxIndex = state.GetBoxNumber((uint) MainLoop);
					for (int cardIndex = 0; cardIndex < state.PuzzleSize; ++cardIndex)
					{
						int SecondLoop = PuzzleState.boxIndex[boxIndex, cardIndex];
						SudokuByte card2 = state[SecondLoop];
						if (card2.HasValue == false && possibleCandidates[SecondLoop].CountSet == 2 &&
						 state.GetColumn((uint) SecondLoop) != state.GetColumn((uint) MainLoop))
						{
							wxyz = possibleCandidates[MainLoop].GetSetBits();
							wz = possibleCandidates[SecondLoop].GetSetBits();
							if (!CheckWxyzWzPattern(wxyz, wz)) //To make sure no effort is made again for wz == xz
							{
								wxyz = null;
								wz = null;
								continue;
							}

							int firstDimension = (int) state.GetColumn((uint) MainLoop);

							// Search for xz in same column
							for (int SecondIndex = 0; SecondIndex < state.CellNumber; SecondIndex += puzzleSize)
							{
								SudokuByte card3 = state[firstDimension + SecondIndex];
								if (card3.HasValue == false &&
								 possibleCandidates[firstDimension + SecondIndex].CountSet == 2 &&
								 state.SameBox((uint) MainLoop, (uint) (firstDimension + SecondIndex)) == false)
								{
									xz = possibleCandidates[firstDimension + SecondIndex].GetSetBits();
									if (!CheckWxyzWzXzPattern(ref wxyz, ref wz, ref xz))
									{
										continue;
									}

									//Search for yz further along the same column; yz must not be in the same box as wxyz
									for (int ThirdIndex = puzzleSize + SecondIndex;
									 ThirdIndex < state.CellNumber; ThirdIndex += puzzleSize)
									{
										SudokuByte card4 = state[firstDimension + ThirdIndex];
										if (card4.HasValue == false &&
										 possibleCandidates[firstDimension + ThirdIndex].CountSet == 2 &&
										 state.SameBox((uint) MainLoop, (uint) (firstDimension + ThirdIndex)) == false)
										{
											int[] fthXZ = possibleCandidates[firstDimension + ThirdIndex].GetSetBits();
											if ((fthXZ[0] == wxyz[2] && fthXZ[1] == wxyz[3]) || (fthXZ[1] == wxyz[2] && fthXZ[0] == wxyz[3]))
											{
												//Search for z in the cells of the column inside the box of wxyz
												int Check = wxyz[3] - 1;
												for (int i = 0; i < state.CellNumber; i += puzzleSize)
												{
													SudokuByte card5 = state[firstDimension + i];
													if (card5.HasValue == false &&
													 state.SameBox((uint) MainLoop, (uint) (firstDimension + i)) &&
													 MainLoop != firstDimension + i && possibleCandidates[firstDimension + i][Check] == true)
													{
														int firstIndex = Check;
														int holdi = firstDimension + i;
														if (message != null)
														{
															if (doElimination == false)
															{
																if (fishCells == null)
																{
																	fishCells = new ArrayList();
																}
																fishCells.Add(holdi);

																if (firstPossibleCandidateFound == false)
																{
																	FastBitArray holdTemp = possibleCandidates[holdi];
																	holdTemp[firstIndex] = false;
																	firstPossibleCandidateFound = IsSoleCandidateFound(holdTemp);
																}
																++numberOfChanges;
																continue;
															}
															else
															{
																if (fishCells == null)
																{
																	fishCells = new ArrayList();
																}
																fishCells.Add(holdi);
															}
														}

														possibleCandidates[holdi][firstIndex] = false;
														if (firstPossibleCandidateFound == false)
														{
															firstPossibleCandidateFound =
															 IsSoleCandidateFound(possibleCandidates[holdi]);
														}

														++numberOfChanges;
													}
												}//End of for Loop for LeadZ

												if (numberOfChanges != 0)
												{
													if (message != null)
													{
														uint[] positions = new uint[4];
														PuzzleUnit[] units = new PuzzleUnit[4];

														positions[0] = (uint) MainLoop;
														positions[1] = (uint) SecondLoop;
														positions[2] = (uint) (SecondIndex + firstDimension);
														positions[3] = (uint) (ThirdIndex + firstDimension);
														units[0] = PuzzleUnit.Box;
														units[1] = PuzzleUnit.Box;
														units[2] = PuzzleUnit.Column;
														units[3] = PuzzleUnit.Column;

														SaveMessage(message, this, positions, units, fishCells, wxyz[3], null);

														if (doElimination == false)
														{
															return false;
														}
													}
													return firstPossibleCandidateFound;
												}
											}
										} //End of if
									}
								}
							}
							wxyz = null; wz = null; xz = null;
						}
					}
				}
			}//End of if() for Y-Axis Scan

			return firstPossibleCandidateFound;
		}//End of Method Execute

		
		/// <summary>Checks for wwyz and wz patterns</summary>
		/// <param name="wxyz">the array storing the indices of wxyz</param>
		/// <param name="wz">the array storing the indices of wz</param>
		/// <remarks>source: http://hodoku.sourceforge.net/en/tech_wings.php </remarks>
		/// <returns>True if the pattern is valid otherwise false</returns>
		/// <remarks>Note that it doesn't check whether they are in one house or not.  </remarks>
		private bool CheckWxyzWzPattern(int[] wxyz, int[] wz)
		{
			int eliminators = 0;
			for (int i = 0, length = wxyz.Length; i < length; ++i)
			{
				int count = wxyz[i];
				if (count == wz[0] || count == wz[1])
				{
					++eliminators;
				}
			}

			if (eliminators == 2)
			{
				return true;
			}
			return false;
		}//End of Method
		
		
		/// <summary>Checks for wwyz, wz and xz patterns</summary>
		/// <param name="wxyz">the array storing the indices of wxyz</param>
		/// <param name="wz">the array storing the indices of wz</param>
		/// <param name="xz">the array storing the indices of xz</param>
		/// <remarks>source: http://hodoku.sourceforge.net/en/tech_wings.php </remarks>
		/// <returns>TRUE if the pattern is valid otherwise false</returns>
		/// <remarks>Note that it doesn't search for Z and doesn't check whether they are in the same house.</remarks>
		private bool CheckWxyzWzXzPattern(ref int[] wxyz, ref int[] wz, ref int[] xz)
		{
			int eleOne, eleTwo;
			int[] temp;
			if (wz[0] == xz[0] || wz[1] == xz[0])
			{
				eleOne = xz[0];
				eleTwo = xz[1];
			}
			else
			{
				if (wz[0] != xz[1] && wz[1] != xz[1])
				{
					return false;
				}
				eleOne = xz[1];
				eleTwo = xz[0];
			}

			int leadZ = (wz[0] == eleOne) ? wz[1] : wz[0];
			if (leadZ == eleTwo)
			{
				return false;
			}

			/*If successful, the elements are stored in the order w, x, y, z; z is the element shared by wz and xz */
			temp = wxyz;
			for (int i = 0, length = temp.Length; i < length; ++i)
			{
				if (temp[i] == eleTwo)
				{
					for (int Verify = 0; Verify < length; ++Verify)
					{
						if (temp[Verify] == eleTwo || temp[Verify] == leadZ || temp[Verify] == eleOne)
						{
							continue;
						}

						int Check = temp[Verify];
						temp[0] = leadZ;
						wxyz[1] = eleTwo;
						wxyz[2] = Check;
						wxyz[3] = eleOne;
						return true;
					}
				}
			}
			return false;
		}//End of Method
	}//End of class WXYZwingTechnique
}
