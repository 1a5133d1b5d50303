/*
 * Stores CandidatesTechnique objects in a non-generic CollectionBase list. Null entries are
 * refused both on construction and on Add. It offers typed index reads and in-place sorting with a
 * caller-supplied comparer.
 */
using System;
using Syrobex.iSuDoKu.Techniques;

namespace Syrobex.iSuDoKu.Collections
{
    class CandidatesTechniqueCollection : System.Collections.CollectionBase
    {
        public CandidatesTechniqueCollection(params CandidatesTechnique[] techniques)
        {
            if (techniques == null)
                throw new ArgumentNullException("techniques");

            // Every element is checked before AddRange, so a null at any index throws and nothing
            // is stored.
            for (int i = 0; i < techniques.Length; i++)
            {
                if (techniques[i] == null)
                    throw new ArgumentNullException("techniques");
            }
            InnerList.AddRange(techniques);
        }

        // Create an instance of CollectionBase.
        public CandidatesTechniqueCollection()
        {
        }

        public void Add(CandidatesTechnique elimination)
        {
            if (elimination == null)
                throw new ArgumentNullException("elimination");
            InnerList.Add(elimination);
        }

        public CandidatesTechnique this[int index]
        {
            get
            {
                return ((CandidatesTechnique)InnerList[index]);
            }
        }

        /// <summary>
        /// Reorders the stored items in place; the comparer is given CandidatesTechnique objects,
        /// and later index reads see the new order.
        /// </summary>
        public void Sort(System.Collections.IComparer comparer)
        {
            InnerList.Sort(comparer);
        }
    }
}
