/*
 * Stores DirectTechnique objects in a non-generic CollectionBase list. Null entries are refused
 * both on construction and on Add. It offers typed index reads and in-place sorting with a
 * caller-supplied comparer.
 */
using System;
using Syrobex.iSuDoKu.Techniques;

namespace Syrobex.iSuDoKu.Collections
{
    class DirectTechniqueCollection : System.Collections.CollectionBase
    {
        public DirectTechniqueCollection(params DirectTechnique[] techniques)
        {
            if (techniques == null)
                throw new ArgumentNullException("techniques");

            // All elements are checked before AddRange, so one null entry throws and nothing is
            // stored.
            for (int i = 0; i < techniques.Length; i++)
            {
                if (techniques[i] == null)
                    throw new ArgumentNullException("techniques");
            }
            InnerList.AddRange(techniques);
        }

        // Create an instance of CollectionBase.
        public DirectTechniqueCollection()
        {
        }

        public void Add(DirectTechnique dt)
        {
            if (dt == null)
                throw new ArgumentNullException("DirectTechnique");

            InnerList.Add(dt);
        }

        public DirectTechnique this[int index]
        {
            get
            {
                return ((DirectTechnique)InnerList[index]);
            }
        }

        /// <summary>
        /// Sorting is in place; the comparer decides which technique later index reads return
        /// first.
        /// </summary>
        public void Sort(System.Collections.IComparer comparer)
        {
            InnerList.Sort(comparer);
        }
    }
}
