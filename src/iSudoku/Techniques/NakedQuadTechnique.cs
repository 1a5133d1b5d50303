/*
 * Sets up the naked-subset search for four cells sharing four candidates, rated difficulty 6 and
 * named by the naked-quad text.
 */
namespace Syrobex.iSudoku.Techniques
{
    using Syrobex.iSudoku.Utilities;

    internal sealed class NakedQuadTechnique : NakedSubsetTechnique
    {
        public NakedQuadTechnique() : base(4) { }

        public override uint DifficultyLevel
        {
            get { return 6; }
        }

        public sealed override string ToString()
        {
            return ResourceHelper.NakedQuadText;
        }
    }
}
