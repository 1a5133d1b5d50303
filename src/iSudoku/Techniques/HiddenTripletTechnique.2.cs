/*
 * Hidden-triplet variant: subsets of three values, rated difficulty 8.
 */
namespace Syrobex.iSuDoKu.Techniques
{
  internal sealed class HiddenTripletTechnique : HiddenSubsetTechnique
	{
		public HiddenTripletTechnique() : base(3)
		{
		}

		public override uint DifficultyLevel { get { return 8; } }
	}
}
