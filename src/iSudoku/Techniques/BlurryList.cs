/*
 * Owns an ordered chain of BlurryStructure links, kept in a list that is only created on the first
 * Add. Count and the indexer treat a missing list as empty. Clear disposes every stored link and
 * empties the list but keeps it for reuse, while Dispose does the same and then drops the list.
 * Because Clear disposes the entries, links added here belong to this list and should not be used
 * after Clear or Dispose.
 */
using System;
using System.Collections.Generic;

namespace Syrobex.iSudoku.Techniques
{
    /// <summary>
    /// Holds list of all link structures (BlurryStructure) forming one
    /// AIC together. All alternate inference chains with be inserted here
    /// after their detection in the game puzzle's state, to be used in
    /// the AIC technique elimination step.
    /// </summary>
    public sealed class BlurryList : IDisposable
    {
        #region fields
        /// <summary>
        /// the blurrys aka links of an AIC chain are in this list
        /// </summary>
        private List<BlurryStructure> _blurryList;
        #endregion

        /// <summary>
        /// Constructor only sets fields to zero / null.
        /// </summary>
        public BlurryList()
        {
            // Null until the first Add, so an unused chain allocates nothing.
            _blurryList = null;
        }

        /// <summary>
        /// Cleans reusable and growable objects.
        /// </summary>
        private void CleanUp()
        {
            Clear();
            if (_blurryList is IDisposable)
            {
                ((IDisposable) _blurryList).Dispose();
            }
            _blurryList = null;
        }

        /// <summary>
        /// Clears all elements in lists of elements and invalidates the single values.
        /// </summary>
        public void Clear()
        {
            if (_blurryList != null)
            {
                for (int i = 0; i < _blurryList.Count; i++)
                {
                    // Null slots, which the indexer setter can store, are skipped.
                    if (_blurryList[i] != null)
                    {
                        if (_blurryList[i] is IDisposable)
                        {
                            // Disposing clears each link's own lists and sets them to null, so any
                            // other reference to the same link sees an emptied structure.
                            _blurryList[i].Dispose();
                        }
                        _blurryList[i] = null;
                    }
                }
                // The emptied list object is kept, so an Add after Clear reuses it without
                // reallocating.
                _blurryList.Clear();
            }
        }

        /// <summary>
        /// Adds a new Blurry (a BlurryStructure) in the AIC. 
        /// </summary>
        /// <param name="blurryStructure">Blurry Structure to add to the AIC - in Alternate Inference
        /// Chain next to the existing list of blurrys (of nodes Blurry Structures)</param>
        public void Add(BlurryStructure blurryStructure)
        {
            if (_blurryList == null)
            {
                _blurryList = new List<BlurryStructure>();
            }

            _blurryList.Add(blurryStructure);
        }

        /// <summary>
        /// Gets the number of BlurryStructures (links / nodes) in this AIC.
        /// </summary>
        public Int32 Count
        {
            get
            {
                if (_blurryList == null)
                {
                    return 0;
                }
                return _blurryList.Count;
            }
        }

        /// <summary>
        /// Indexer for all elements in the chain of BlurryStructures.
        /// </summary>
        /// <param name="index">zero-based Index of the blurry in the chain of BlurryStructures</param>
        /// <returns>BlurryStructures / "blurries" AKA "nodes"</returns>
        public BlurryStructure this[int index]
        {
            get
            {
                // Negative indexes pass this test and are rejected by List itself with the same
                // exception type; an index at or past Count, or any index before the first Add,
                // throws here.
                if ((_blurryList != null) && (_blurryList.Count > index))
                {
                    return _blurryList[index];
                }
                throw new ArgumentOutOfRangeException("BlurryList");
            }
            set
            {
                if ((_blurryList != null) && (_blurryList.Count > index))
                {
                    // Replaces the entry without disposing the previous link, which the caller
                    // must then dispose.
                    _blurryList[index] = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("BlurryList");
                }
            }
        }
        #region IDisposable methods
        /// <summary>
        /// Dispose the "blurry list" of this structure.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                Clear();
                if (_blurryList is IDisposable)
                {
                    ((IDisposable) _blurryList).Dispose();
                }
                // After Dispose the object acts like a new one: Count is 0 and Add creates a fresh
                // list.
                _blurryList = null;
            }
        }

        /// <summary>
        /// Dispose the "blurry list" of this structure.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
