/*
 * Finds the first empty cell that has only one candidate left and puts that number into it,
 * removing it from the candidates of the cell's row, column and box. With a message and no
 * elimination it only reports the cell, so the same call serves as a hint.
 */
namespace Syrobex.iSudoku.Techniques
{
    using System.Collections;
    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Utilities;

    internal sealed class NakedSingleTechnique : CandidatesTechnique
    {
        public override uint DifficultyLevel
        {
            get { return 1; }
        }

        public sealed override string ToString()
        {
            return ResourceHelper.NakedSingleText;
        }

        public sealed override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, SudokuMessage message, bool doElimination)
        {
            numberOfChanges = 0;
            for (uint pos = 0; pos < state.CellNumber; pos++)
            {
                if (state[(int)pos].HasValue || !IsSoleCandidateFound(possibleCandidates[pos]))
                    continue;

                if (message != null)
                {
                    ArrayList changedPositions = new ArrayList();
                    changedPositions.Add((int)pos);
                    TechniqueBase.SaveMessage(message, this, new uint[] { pos }, new PuzzleUnit[] { PuzzleUnit.All },
                        changedPositions, (int)GetSoleCandidate(possibleCandidates[pos]), null);

                    numberOfChanges = 1;
                    if (!doElimination)
                        return false;
                }

                numberOfChanges++;
                BeginnerTechnique.SetSoleCandidate(state, possibleCandidates, pos);
                return BeginnerTechnique.DoColumnRowAndBlockElimination(state, possibleCandidates, ref numberOfChanges, pos);
            }
            return false;
        }
    }
}
