/*
 * Sets up the naked-subset search for two cells sharing two candidates, rated difficulty 4 and
 * named by the naked-pair text.
 */
namespace Syrobex.iSudoku.Techniques
{
    using Syrobex.iSudoku.Utilities;

    internal sealed class NakedPairTechnique : NakedSubsetTechnique
    {
        public NakedPairTechnique() : base(2) { }

        public override uint DifficultyLevel
        {
            get { return 4; }
        }

        public sealed override string ToString()
        {
            return ResourceHelper.NakedPairText;
        }
    }
}
