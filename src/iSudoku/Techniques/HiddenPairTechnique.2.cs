/*
 * Hidden-pair variant of the hidden-subset search: subsets of two values, rated difficulty 7.
 */
namespace Syrobex.iSuDoKu.Techniques
{
	internal sealed class HiddenPairTechnique : HiddenSubsetTechnique
	{
		#region Constructors

		public HiddenPairTechnique()
			: base(2)
		{
		}

		#endregion Constructors


		#region Properties

		public override uint DifficultyLevel { get { return 7; } }

		#endregion Properties
	}
}
