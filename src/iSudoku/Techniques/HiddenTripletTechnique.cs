/*
 * Sets up the hidden-subset search for groups of three numbers. It ranks the technique at
 * difficulty 8 and takes its display name from ResourceHelper.
 */
namespace Syrobex.iSudoku.Techniques
{
    using Syrobex.iSudoku.Utilities;

    internal sealed class HiddenTripletTechnique : HiddenSubsetTechnique
    {

        public HiddenTripletTechnique() : base(3)
        {

        }
      
        public override uint DifficultyLevel
        {
            get
            {
                return 8;
            }
        }

        public override string ToString()
        {
            return ResourceHelper.HiddenTripletText;
        }
    }
}
