/*
 * Sets up the naked-subset search for three cells sharing three candidates, rated difficulty 5 and
 * named by the naked-triplet text.
 */
namespace Syrobex.iSudoku.Techniques
{
    using Syrobex.iSudoku.Utilities;

    internal sealed class NakedTripletTechnique : NakedSubsetTechnique
    {
        public NakedTripletTechnique() : base(3) { }

        public override uint DifficultyLevel
        {
            get { return 5; }
        }

        public sealed override string ToString()
        {
            return ResourceHelper.NakedTripletText;
        }
    }
}
