/*
 * Passes a subset size of 3 to the NakedSubsetTechnique constructor and reports difficulty level
 * 5, between pairs and quads.
 */
using Syrobex.iSuDoKu.Collections;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    /// <summary>
    /// Defines the Naked Triplet technique
    /// </summary>
    internal sealed class NakedTripletTechnique : NakedSubsetTechnique
    {
        #region Constructors
        public NakedTripletTechnique() : base(3)
        { }
        #endregion

        #region Properties
        public override uint DifficultyLevel => 5;
        #endregion
    }
}
