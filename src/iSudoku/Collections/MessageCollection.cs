/*
 * Keeps SuDoKuMessage objects in a sealed CollectionBase list with append, positional insert and
 * typed read; no null check is made on either add path.
 */
using System.Collections;
using Syrobex.iSuDoKu.ElementType;
using Syrobex.iSuDoKu.Techniques;

namespace Syrobex.iSuDoKu.Collections
{
    sealed class MessageCollection : CollectionBase
    {
        // Create an instance of CollectionBase.
        public MessageCollection()
        {
        }
        public void Add(SuDoKuMessage sdkMessage)
        {
            InnerList.Add(sdkMessage);
        }

        /// <summary>
        /// Later entries move up one place; an index equal to Count appends, and one outside 0 to
        /// Count throws.
        /// </summary>
        public void Insert(int index, SuDoKuMessage sdkMessage)
        {
            InnerList.Insert(index, sdkMessage);
        }

        public SuDoKuMessage this[int index]
        {
            get
            {
                return ((SuDoKuMessage)InnerList[index]);
            }
        }
    }
}
