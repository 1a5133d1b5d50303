/*
 * Holds the data for one link of an alternate inference chain. That data is a list of cell and
 * candidate entries, a list of unfilled numbers, and a unit/number pair whose unit is Unknown when
 * unset. All three fields are public and start empty. ClearAll, which Dispose also calls, drops
 * both lists and resets the pair's unit, so a cleared structure can be refilled by assigning new
 * lists.
 */
using System;
using System.Collections.Generic;

namespace Syrobex.iSudoku.Techniques
{
    /// <summary>
    /// This structure and all its data is used to handle the Alternate Inference
    /// Chains. One such structure stands for a weak/strong link.
    /// Blurry is as "vague", "dim" or "fuzzy" in this context.
    /// </summary>
    public sealed class BlurryStructure : IDisposable
    {
        #region fields
        /// <summary>
        /// List of "RelatedActions" for the "Blurry" - the cells and candidate numbers
        /// in a blurry. We only use the cell index (to recreate the XY values) and
        /// the candidate number but not the used technique here.
        /// </summary>
        public List<RelatedActions> RABlurryList;

        /// <summary>
        /// List of unfilled numbers (1 to 9 or 1 to 16) where the cells or the
        /// candidate numbers must exist in the game puzzle state to be accepted
        /// as a link in an Alternate Inference Chain.
        /// </summary>
        public List<uint> UnfilledNumberList;

        /// <summary>
        /// Puzzle unit (Box, Column, Row) and candidate number of "Puzzle unit pair
        /// type" for a blurry in this AIC (only for UPair blurries).
        /// </summary>
        public UnitNumberPair UNPair;
        #endregion

        /// <summary>
        /// Constructor only sets fields to zero / null.
        /// </summary>
        public BlurryStructure()
        {
            RABlurryList = null;
            UnfilledNumberList = null;
            UNPair.puzzleUnit = PuzzleUnit.Unknown;
        }

        /// <summary>
        /// Cleans reusable and growable objects.
        /// </summary>
        private void CleanUp()
        {
            ClearAll();
        }

        /// <summary>
        /// Clears all elements in lists and invalidates the single values.
        /// </summary>
        public void ClearAll()
        {
            if (RABlurryList != null)
            {
                if (RABlurryList is IDisposable)
                {
                    ((IDisposable) RABlurryList).Dispose();
                }
                // Setting the field to null rather than calling Clear leaves the list's contents
                // intact for any other holder of the same reference; readers of this field must
                // handle null afterwards.
                RABlurryList = null;
            }
            if (UnfilledNumberList != null)
            {
                if (UnfilledNumberList is IDisposable)
                {
                    ((IDisposable) UnfilledNumberList).Dispose();
                }
                UnfilledNumberList = null;
            }
            // Resetting to Unknown returns the pair to the state the constructor gives it.
            UNPair.puzzleUnit = PuzzleUnit.Unknown;
        }
        #region IDisposable methods
        /// <summary>
        /// Dispose the fields (lists) of this structure.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearAll();
            }
        }

        /// <summary>
        /// Dispose the fields (lists) of this structure.
        /// </summary>
        public void Dispose()
        {
            // There is no finalizer, so ClearAll is only reached through explicit calls;
            // SuppressFinalize follows the usual dispose pattern.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
