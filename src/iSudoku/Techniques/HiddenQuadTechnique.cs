/*
 * Sets up the hidden-subset search for groups of four numbers. It ranks the technique at
 * difficulty 9 and takes its display name from ResourceHelper.
 */
namespace Syrobex.iSudoku.Techniques
{
    using Syrobex.iSudoku.Utilities;

    internal sealed class HiddenQuadTechnique : HiddenSubsetTechnique
    {

        public HiddenQuadTechnique() : base(4)
        {

        }
        
        public override uint DifficultyLevel
        {
            get
            {
                return 9;
            }
        }

        public override string ToString()
        {
            return ResourceHelper.HiddenQuadText;
        }
    }
}
