/*
 * Hidden-quad variant of the hidden-subset search: subsets of four values, rated difficulty 9.
 */
namespace Syrobex.iSuDoKu.Techniques
{
  internal sealed class HiddenQuadTechnique : HiddenSubsetTechnique
  {
    #region Constructors

    public HiddenQuadTechnique()
      : base(4)
    {
    }

    #endregion Constructors


    #region Properties

    public override uint DifficultyLevel { get { return 9; } }

    #endregion Properties
  }
}
