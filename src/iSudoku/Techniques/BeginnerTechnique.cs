/*
 * The basic candidate bookkeeping that the techniques and the board share: putting a cell's sole
 * candidate into the puzzle, removing a placed number from the candidates of its row, column and
 * box, putting an erased number back, and telling whether the candidates still agree with the
 * numbers placed.
 */
namespace Syrobex.iSudoku.Techniques
{
    using Syrobex.iSudoku.ElementType;

    internal static class BeginnerTechnique
    {
        /// <summary>
        /// Puts the only candidate of the cell into the puzzle; a filled cell keeps no candidates.
        /// </summary>
        public static void SetSoleCandidate(PuzzleState state, FastBitArray[] possibleCandidates, uint pos)
        {
            state[(int)pos] = (byte)CandidatesTechnique.GetSoleCandidate(possibleCandidates[pos]);
            possibleCandidates[pos].SetAll(false);
        }

        /// <summary>
        /// Removes the number at pos from the candidates of its row, column and box, counting each
        /// removal; true when a cell is left with a sole candidate.
        /// </summary>
        public static bool DoColumnRowAndBlockElimination(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, uint pos)
        {
            int index = state[(int)pos].Value - 1;
            bool soleFound = false;
            for (uint other = 0; other < state.CellNumber; other++)
            {
                if (other != pos && possibleCandidates[other][index] && SameUnit(state, pos, other))
                {
                    possibleCandidates[other][index] = false;
                    numberOfChanges++;
                    soleFound |= CandidatesTechnique.IsSoleCandidateFound(possibleCandidates[other]);
                }
            }
            return soleFound;
        }

        public static void EliminateCandidateFromColumnRowAndBlock(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, uint pos)
        {
            DoColumnRowAndBlockElimination(state, possibleCandidates, ref numberOfChanges, pos);
        }

        /// <summary>
        /// After value was erased at pos, gives it back to the empty cells of its row, column and
        /// box that no other number blocks; the erased cell itself gets every number left open.
        /// </summary>
        public static void AddCandidatesInColumnRowAndBlock(PuzzleState state, FastBitArray[] possibleCandidates, uint pos, int value)
        {
            FastBitArray[] open = null;
            Solver.UpdateCurrentPossibleCandidates(state, ref open);
            for (uint cell = 0; cell < state.CellNumber; cell++)
            {
                if (cell == pos)
                    possibleCandidates[cell] = open[cell];
                else if (open[cell][value - 1] && SameUnit(state, pos, cell))
                    possibleCandidates[cell][value - 1] = true;
            }
        }

        /// <summary>
        /// True when every empty cell has candidates and none of them is a number already placed in
        /// its row, column or box.
        /// </summary>
        public static bool JudgeIfPossibleCandidatesAreUpdated(PuzzleState state, FastBitArray[] possibleCandidates)
        {
            FastBitArray[] open = null;
            Solver.UpdateCurrentPossibleCandidates(state, ref open);
            for (int cell = 0; cell < state.CellNumber; cell++)
            {
                if (state[cell].HasValue)
                    continue;
                if (!possibleCandidates[cell])
                    return false;
                for (int i = 0; i < state.PuzzleSize; i++)
                {
                    if (possibleCandidates[cell][i] && !open[cell][i])
                        return false;
                }
            }
            return true;
        }

        private static bool SameUnit(PuzzleState state, uint pos1, uint pos2)
        {
            return state.SameRow(pos1, pos2) || state.SameColumn(pos1, pos2) || state.SameBox(pos1, pos2);
        }
    }
}
