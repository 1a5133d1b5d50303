/*
 * Passes a subset size of 2 to the NakedSubsetTechnique constructor and reports difficulty level
 * 4.
 */
using Syrobex.iSuDoKu.Collections;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    /// <summary>
    /// Defines the Naked Pair Technique
    /// </summary>
    internal sealed class NakedPairTechnique : NakedSubsetTechnique
    {
        #region Constructors
        public NakedPairTechnique() : base(2)
        { }
        #endregion

        #region Properties
        public override uint DifficultyLevel => 4;
        #endregion
    }
}
