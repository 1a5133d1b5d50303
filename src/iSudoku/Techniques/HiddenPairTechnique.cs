/*
 * Sets up the hidden-subset search for groups of two numbers. It ranks the technique at difficulty
 * 7 and takes its display name from ResourceHelper.
 */
namespace Syrobex.iSudoku.Techniques
{
    using Syrobex.iSudoku.Utilities;

    internal sealed class HiddenPairTechnique : HiddenSubsetTechnique
    {

        public HiddenPairTechnique() : base(2)
        {

        }
       
        public override uint DifficultyLevel
        {
            get
            {
                return 7;
            }
        }

        public override string ToString()
        {
            return ResourceHelper.HiddenPairText;
        }
    }
}
