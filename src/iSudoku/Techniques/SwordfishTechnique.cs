using System;
using System.Collections;

using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku.Techniques {
    /// <summary>Implements the advanced SwordfishTechnique for SudokuEngine.</summary>
    internal sealed class SwordfishTechnique : CandidatesTechnique {
        public override uint DifficultyLevel { get { return 13; } }

        /// <summary>Overridden from Object.ToString method</summary>
        /// <returns>A string representation of the object</returns>
        public sealed override string ToString() {
            return ResourceHelper.SwordfishText;
        }//End of overrided method ToString()


        /// <summary>Executes the Swordfish technique on the given PuzzleState.</summary>
        /// <param name="state">The PuzzleState to be used for the technique; is NOT allowed to be null.</param>
        /// <param name="possibleCandidates">The array containing the possible candidates for each cell on the PuzzleState;
        ///		is NOT allowed to be null.</param>
        /// <param name="numberOfChanges">The number of changes which would be made or have been made due to execution of this method;
        ///		must be zero or a positive value; can be changed to any value, as soon as the method returns true; will be
        ///		assigned zero at the beginning and will have the number of changes at the end, regardlessly of returned value.</param>
        /// <param name="message">The message receiving information about the first change found by this technique;
        ///		can be null, in which case no message is saved.</param>
        /// <param name="doElimination">A bool determining whether elimination is to be performed, if search for the target 
        /// has not been successful</param>
        /// <returns>True, if the engine was able to find and execute the technique on the PuzzleState; false, if the
        ///		engine wasn't able to find and execute the technique on the PuzzleState.</returns>
        /// <remarks>Will search the possibleCandidates for three rows (or columns) where the possible candidate
        ///		only appears 2 or 3 times, and which together cover only three columns (or rows). It will then try to
        ///		eliminate the candidate from these columns (or rows) in all other rows (or columns); a PuzzleState can
        ///		remain unchanged, even if the method returns true; method will search for one change at a time and
        ///		will return as soon as it finds one</remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
         "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability",
         "CA1506:AvoidExcessiveClassCoupling")]
        public sealed override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates,
         ref int numberOfChanges, SudokuMessage message, bool doElimination) {
            numberOfChanges = 0;
            bool firstPossibleCandidateFound = false;
            ArrayList fishCells = null;
            int puzzleSize = (int) state.PuzzleSize;

            int[,] uniquePositions = new int[3, 3];
            int[,] foundCols = (int[,]) uniquePositions.Clone();

            // Search for rows in which 'index' appears in two or three columns
            for (int row = 0; row < state.CellNumber; row += puzzleSize) {
                for (int index = 0; index < state.PuzzleSize; ++index) {
                    int matchCount = 0;

                    //Reset the columns found in the first row
                    for (int j = 0; j < 3; ++j) {
                        foundCols[0, j] = -1;
                    }

                    for (int col = 0; col < state.PuzzleSize; ++col) {
                        if (possibleCandidates[col + row][index]) {
                            ++matchCount;

                            if (matchCount > 3) {
                                break;
                            }

                            foundCols[0, matchCount - 1] = col;
                        }
                    }

                    if (matchCount <= 3 && matchCount >= 2) {
                        for (int SecondLoop = puzzleSize + row; SecondLoop < state.CellNumber; SecondLoop += puzzleSize) {
                            for (int secondIndex = 0; secondIndex < 3; ++secondIndex) {
                                foundCols[1, secondIndex] = -1;
                            }

                            matchCount = 0;
                            for (int SecondCol = 0; SecondCol < state.PuzzleSize; ++SecondCol) {
                                if (possibleCandidates[SecondCol + SecondLoop][index]) {
                                    ++matchCount;

                                    if (matchCount > 3) {
                                        break;
                                    }

                                    foundCols[1, matchCount - 1] = SecondCol;
                                }
                            }

                            if (matchCount <= 3 && matchCount >= 2 && IsValid(foundCols, 2)) {
                                for (int thirdDimension = SecondLoop + puzzleSize; thirdDimension < state.CellNumber;
                                 thirdDimension += puzzleSize) {
                                    for (int secondIndex = 0; secondIndex < 3; ++secondIndex) {
                                        foundCols[2, secondIndex] = -1;
                                    }

                                    matchCount = 0;
                                    for (int thirdCol = 0; thirdCol < state.PuzzleSize; ++thirdCol) {
                                        if (possibleCandidates[thirdCol + thirdDimension][index]) {
                                            ++matchCount;

                                            if (matchCount > 3) {
                                                break;
                                            }

                                            foundCols[2, matchCount - 1] = thirdCol;
                                        }
                                    }

                                    if (matchCount <= 3 && matchCount >= 2 && IsValid(foundCols, 3)) {
                                        int[] check = GetUniqueNumberArray(foundCols);
                                        if (check == null)
                                            continue;

                                        for (int CheckRow = 0; CheckRow < state.CellNumber;
                                         CheckRow += puzzleSize) {
                                            if (CheckRow != row && CheckRow != SecondLoop && CheckRow != thirdDimension) {
                                                //Now that this part of the CheckLoop is over clear 
                                                //the column of the potential candidate
                                                for (int secondIndex = 0; secondIndex < 3; ++secondIndex) {
                                                    int tmpIndex =
													 CheckRow + (check[secondIndex]);

                                                    if (possibleCandidates[tmpIndex][index]) {
                                                        int i = tmpIndex;
                                                        if (message != null) {
                                                            if (doElimination == false) {
                                                                if (fishCells == null) {
                                                                    fishCells = new ArrayList();
                                                                }
                                                                fishCells.Add(i);

                                                                if (firstPossibleCandidateFound == false) {
                                                                    FastBitArray holdTemp = possibleCandidates[i];
                                                                    holdTemp[index] = false;
                                                                    firstPossibleCandidateFound =
																	 IsSoleCandidateFound(holdTemp);
                                                                }
                                                                ++numberOfChanges;
                                                                continue;
                                                            } else {
                                                                if (fishCells == null) {
                                                                    fishCells = new ArrayList();
                                                                }
                                                                fishCells.Add(i);
                                                            }
                                                        }

                                                        possibleCandidates[i][index] = false;

                                                        if (firstPossibleCandidateFound == false) {
                                                            firstPossibleCandidateFound =
															 IsSoleCandidateFound(possibleCandidates[i]);
                                                        }
                                                        ++numberOfChanges;
                                                    }
                                                } //End of for() for Check Index Loop
                                            }
                                        }

                                        if (numberOfChanges != 0) {
                                            if (message != null) {
                                                uint[] positions = new uint[foundCols.Length];
                                                PuzzleUnit[] units = new PuzzleUnit[foundCols.Length];

                                                int j = 0;
                                                for (int col = 0; col < 3; ++col) {
                                                    for (int k = 0; k < 3; ++k) {
                                                        if (foundCols[col, k] != -1) {
                                                            if (col == 0) {
                                                                positions[j] = (uint) (foundCols[0, k] + row);
                                                                units[j] = PuzzleUnit.Row;
                                                            } else if (col == 1) {
                                                                positions[j] = (uint) (foundCols[1, k] + SecondLoop);
                                                                units[j] = PuzzleUnit.Row;
                                                            } else if (col == 2) {
                                                                positions[j] = (uint) (foundCols [2, k] + thirdDimension);
                                                                units[j] = PuzzleUnit.Row;
                                                            }
                                                        } else {
                                                            positions[j] = uint.MaxValue;
                                                            units[j] = PuzzleUnit.Unknown;
                                                        }
                                                        ++j;
                                                    }
                                                }

                                                SaveMessage(message, this, positions, units, fishCells, index + 1, null);

                                                if (doElimination == false) {
                                                    return false;
                                                }
                                            }

                                            return firstPossibleCandidateFound;
                                        }
                                    }
                                }
                            }
                        }
                    } //if
                }
            }

            int[,] foundRows = (int[,]) uniquePositions.Clone();

            // Search for columns in which 'index' appears in two or three rows
            for (int column = 0; column < state.PuzzleSize; ++column) {
                for (int index = 0; index < state.PuzzleSize; ++index) {
                    int matchCount = 0;

                    //Reset the rows found in the first column
                    for (int j = 0; j < 3; ++j) {
                        foundRows[0, j] = -1;
                    }

                    for (int rowStart = 0; rowStart < state.CellNumber; rowStart += puzzleSize) {
                        if (possibleCandidates[rowStart + column][index]) {
                            ++matchCount;

                            if (matchCount > 3) {
                                break;
                            }

                            foundRows[0, matchCount - 1] = rowStart;
                        }
                    }

                    if (matchCount <= 3 && matchCount >= 2) {
                        for (int secondColumn = column + 1; secondColumn < state.PuzzleSize; ++secondColumn) {
                            for (int secondIndex = 0; secondIndex < 3; ++secondIndex) {
                                foundRows[1, secondIndex] = -1;
                            }

                            matchCount = 0;
                            for (int secondRow = 0; secondRow < state.CellNumber; secondRow += puzzleSize) {
                                if (possibleCandidates[secondRow + secondColumn][index]) {
                                    ++matchCount;

                                    if (matchCount > 3) {
                                        break;
                                    }

                                    foundRows[1, matchCount - 1] = secondRow;
                                }
                            }

                            if (matchCount <= 3 && matchCount >= 2 && IsValid(foundRows, 2)) {
                                for (int thirdColumn = secondColumn + 1; thirdColumn < state.PuzzleSize; ++thirdColumn) {
                                    for (int secondIndex = 0; secondIndex < 3; ++secondIndex) {
                                        foundRows[2, secondIndex] = -1;
                                    }

                                    matchCount = 0;
                                    for (int thirdRow = 0; thirdRow < state.CellNumber; thirdRow += puzzleSize) {
                                        if (possibleCandidates[thirdRow + thirdColumn][index]) {
                                            ++matchCount;

                                            if (matchCount > 3) {
                                                break;
                                            }

                                            foundRows[2, matchCount - 1] = thirdRow;
                                        }
                                    }

                                    if (matchCount <= 3 && matchCount >= 2 && IsValid(foundRows, 3)) {
                                        int[] check = GetUniqueNumberArray(foundRows);
                                        if (check == null)
                                            continue;

                                        for (int checkColumn = 0; checkColumn < state.PuzzleSize; ++checkColumn) {
                                            if (checkColumn != column && checkColumn != secondColumn && checkColumn != thirdColumn) {
                                                //Clear the row of the potential candidate
                                                for (int secondIndex = 0; secondIndex < 3; ++secondIndex) {
                                                    int tmpIndex = checkColumn + (check[secondIndex]);

                                                    if (possibleCandidates[tmpIndex][index]) {
                                                        int i = tmpIndex;
                                                        if (message != null) {
                                                            if (doElimination == false) {
                                                                if (fishCells == null) {
                                                                    fishCells = new ArrayList();
                                                                }
                                                                fishCells.Add(i);

                                                                if (firstPossibleCandidateFound == false) {
                                                                    FastBitArray holdTemp = possibleCandidates[i];
                                                                    holdTemp[index] = false;
                                                                    firstPossibleCandidateFound =
                                                                     IsSoleCandidateFound(holdTemp);
                                                                }
                                                                ++numberOfChanges;
                                                                continue;
                                                            } else {
                                                                if (fishCells == null) {
                                                                    fishCells = new ArrayList();
                                                                }
                                                                fishCells.Add(i);
                                                            }
                                                        }

                                                        possibleCandidates[i][index] = false;

                                                        if (firstPossibleCandidateFound == false) {
                                                            firstPossibleCandidateFound =
                                                             IsSoleCandidateFound(possibleCandidates[i]);
                                                        }
                                                        ++numberOfChanges;
                                                    }
                                                } //End of for() for Check Index Loop
                                            }
                                        }

                                        if (numberOfChanges != 0) {
                                            if (message != null) {
                                                uint[] positions = new uint[foundRows.Length];
                                                PuzzleUnit[] units = new PuzzleUnit[foundRows.Length];

                                                int j = 0;
                                                for (int part = 0; part < 3; ++part) {
                                                    for (int k = 0; k < 3; ++k) {
                                                        if (foundRows[part, k] != -1) {
                                                            if (part == 0) {
                                                                positions[j] = (uint) (foundRows[0, k] + column);
                                                                units[j] = PuzzleUnit.Column;
                                                            } else if (part == 1) {
                                                                positions[j] = (uint) (foundRows[1, k] + secondColumn);
                                                                units[j] = PuzzleUnit.Column;
                                                            } else if (part == 2) {
                                                                positions[j] = (uint) (foundRows[2, k] + thirdColumn);
                                                                units[j] = PuzzleUnit.Column;
                                                            }
                                                        } else {
                                                            positions[j] = uint.MaxValue;
                                                            units[j] = PuzzleUnit.Unknown;
                                                        }
                                                        ++j;
                                                    }
                                                }

                                                SaveMessage(message, this, positions, units, fishCells, index + 1, null);

                                                if (doElimination == false) {
                                                    return false;
                                                }
                                            }

                                            return firstPossibleCandidateFound;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return firstPossibleCandidateFound;
        }//End of Execute


        /// <summary>A method to check for the validity of the pattern</summary>
        /// <param name="foundColumns">the array to be used and verified</param>
        /// <param name="numbersToCompare">the number of rows to take into consideration while checking</param>
        /// <returns>true of array's specified properties are fulfilled</returns>
        /// <remarks>method needs length 2 to length 4</remarks>
        public Boolean IsValid(int[,] foundColumns, int numbersToCompare) {
            int[] unique = new int[4];
            int count_i = 0;
            for (int i = 0; i < numbersToCompare; ++i) {
                for (int j = 0; j < 3 && foundColumns[i, j] != -1; ++j) {
                    bool alreadyFound = false;
                    for (int k = 0; k < count_i; ++k) {
                        if (unique[k] == foundColumns[i, j]) {
                            alreadyFound = true;
                            break;
                        }
                    }

                    if (alreadyFound == false) {
                        unique[count_i] = foundColumns[i, j];
                        ++count_i;

                        if (count_i == 4) {
                            return false;
                        }
                    }
                }
            }

            return true;
        }//End of IsValid Method


        /// <summary>A method to get the unique points of the array</summary>
        /// <param name="foundPositions">the array from which to get the unique positions</param>
        /// <returns>an array containing the unique positions else 
        ///		null</returns>
        /// <remarks>method only works when array found positions contains 3 unique positions</remarks>
        public int[] GetUniqueNumberArray(int[,] foundPositions) {
            int[] uniquePositions = new int[3];
            int tmpIndex = 0;
            for (int num = 0, Index = 0; num < 3; ++num) {
                for (Index = 0; Index < 3; ++Index) {
                    if (foundPositions[num, Index] != -1) {
                        //Now check whether the position matches with any of the previously found positions
                        bool alreadyFound = false;
                        for (int loop = 0; loop < tmpIndex; ++loop) {
                            if (uniquePositions[loop] == foundPositions[num, Index]) {
                                alreadyFound = true;
                                break;
                            }
                        }

                        if (alreadyFound == false) {
                            uniquePositions[tmpIndex] = foundPositions[num, Index];
                            ++tmpIndex;
                        }
                    }
                }
            }

            if (tmpIndex != 3) {
                return null;
            }

            return uniquePositions;
        }//End of GetUniqueNumberArra Method
    }//End of SwordfishTechnique class
}
