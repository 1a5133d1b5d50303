// SKELETON: to be written (issue 2)
namespace Syrobex.iSudoku.Techniques
{
    using System;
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
            throw new NotImplementedException();
        }
    }
}
