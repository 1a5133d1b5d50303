using System;
using System.Collections;
using System.Collections.Generic;

namespace Syrobex.iSuDoKu.ElementType
{
    /// <summary>
    /// This class holds every kind of possible message that a technique can provide
    /// </summary>
    public class SuDoKuMessage : ICloneable, IComparable, IDisposable
    {
        //Any technique that changes the state of the puzzle must provide us with this information
        #region Members
        /// <summary>
        /// the techique object that is the author of this message
        /// </summary>
        public object e = null;
        /// <summary>
        /// the cells affected by the technique if this makes sense (otherwise null)
        /// </summary>
        public uint[] positions;
        /// <summary>
        /// the unit in which the cells are relevant
        /// </summary>
        public PuzzleUnit puzzleUnit;
        /// <summary>
        /// for candidate techniques - a list of UnitNumberPairs that may be relevant
        /// </summary>
        public ArrayList affectedCells;
        /// <summary>
        /// the value to which a direct technique has set a cell
        /// </summary>
        public int value = -1;

        /// <summary>
        /// summary information of the techniques use, it is generally the clue that appeared
        /// in the hint window telling us what to do 
        /// </summary>
        public object additionalInfo;
        #endregion
        #region Construction
        /// <summary>
        /// make a (deep) copy of the passed-in message
        /// </summary>
        /// <param name="message"></param>
        public SuDoKuMessage(SuDoKuMessage message)
        {
            // The technique reference is shared, not copied, so both messages point at the same
            // technique object.
            e = message.e;

            // The positions array is cloned so that later edits to one message's positions do not
            // show in the other.
            if (message.positions != null)
                positions = (uint[])message.positions.Clone();
            else
                positions = null;
            
            // PuzzleUnit is a value type, so plain assignment is already an independent copy.
            puzzleUnit = message.puzzleUnit;

            // A fresh ArrayList is built, but its elements are added by reference, so the cells
            // inside are shared with the source message.
            if (message.affectedCells != null)
            {
                affectedCells = new ArrayList();
                for (int i = 0; i < message.affectedCells.Count; i++)
                    affectedCells.Add(message.affectedCells[i]);
            }
            else
                affectedCells = null;

            value = message.value;
            // Starts as null, so any additionalInfo type not matched below is dropped from the
            // copy instead of being shared.
            additionalInfo = null;

            object addInfo = message.additionalInfo;
            if (addInfo != null)
            {
                Type type = addInfo.GetType();
                // Exact type checks are used here, so a subclass of List<RelatedActions> falls
                // through and is not copied.
                if (type == typeof(string))
                    additionalInfo = ((string)message.additionalInfo).Clone();
                else if (type == typeof(int))
                    additionalInfo = (int)message.additionalInfo;
                else if (type == typeof(int[]))
                    additionalInfo = ((int[])message.additionalInfo).Clone();
                else if (type == typeof(List<RelatedActions>))
                {
                    // Each RelatedActions entry is cloned separately so the new list shares no
                    // entries with the source.
                    List<RelatedActions> addInfoToClone = new List<RelatedActions>();
                    List<RelatedActions> relatedActions = (List<RelatedActions>)message.additionalInfo;
                    for (int i = 0; i < relatedActions.Count; i++)
                    {
                        RelatedActions toClone = relatedActions[i].Clone();
                        addInfoToClone.Add(toClone);
                    }
                    additionalInfo = addInfoToClone;
                }
            }
        }

        public SuDoKuMessage()
        {
        }
        #endregion
        /// <summary>
        /// clear the message
        /// </summary>
        private void dtor()
        {
            Clear();
        }
        /// <summary>
        /// clears off the members of the storage class
        /// </summary>
        public void Clear()
        {
            // The technique object is disposed when it implements IDisposable, which ends its use
            // by every message that shares it.
            if (e != null)
            {
                if (e is IDisposable)
                    ((IDisposable)e).Dispose();
                e = null;
            }

            if (positions != null)
                positions = null;

            // Resetting every field to the same defaults that IsEmpty tests means a cleared
            // message always reports as empty.
            puzzleUnit = PuzzleUnit.Unknown;

            if (affectedCells != null)
            {
                if (affectedCells is IDisposable)
                    ((IDisposable)affectedCells).Dispose();
                affectedCells = null;
            }

            // -1 is the "no value" marker that IsEmpty checks for.
            value = -1;

            if (additionalInfo != null)
            {
                if (additionalInfo is IDisposable)
                    ((IDisposable)additionalInfo).Dispose();
                additionalInfo = null;
            }
        }

        /// <summary>
        /// adds the data that is provided to this message storage class
        /// </summary>
        /// <param name="technique">the techique object that is creating this storage instance</param>
        /// <param name="posColl">the relative positions affected</param>
        /// <param name="puzzleunit">the puzzle unit type that is relevant</param>
        /// <param name="affectedcells">the cells affected for the techique</param>
        /// <param name="theValue">the value associated with the techique</param>
        /// <param name="addinfo">additional info relevant to the technique</param>
        public void AddMessage(object technique, uint[] posColl, PuzzleUnit puzzleunit,
                    ArrayList affectedcells, int theValue, object addinfo)
        {
            // The arguments are stored by reference, with no copy, so the caller must not reuse
            // these arrays or lists for another message.
            e = technique;
            positions = posColl;
            puzzleUnit = puzzleunit;
            affectedCells = affectedcells;
            value = theValue;
            additionalInfo = addinfo;
        }
        /// <summary>
        /// is the Message empty
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // A freshly constructed message and a cleared message both satisfy this test,
                // because the field initialisers match the reset values in Clear.
                if (e == null && positions == null && puzzleUnit == PuzzleUnit.Unknown &&
                    affectedCells == null && value == -1 && additionalInfo == null)
                    return true;
                else
                    return false;
            }
        }

        #region ICloneable Members
        /// <summary>
        /// performs a deep copy of the class
        /// </summary>
        /// <returns>the cloned class</returns>
        public virtual object Clone()
        {
            SuDoKuMessage message = new SuDoKuMessage(this);
            return message;
        }
        #endregion

        #region IComparable Members
        /// <summary>
        /// compares two messages for equality
        /// </summary>
        /// <param name="obj">the passed in object to compare</param>
        /// <returns>1 if not equal else 0</returns>
        public virtual int CompareTo(object obj)
        {
            // Only the exact SuDoKuMessage type is accepted, so passing a derived message throws.
            // Passing null throws a NullReferenceException here.
            if (obj.GetType() == typeof(SuDoKuMessage))
            {
                SuDoKuMessage objSdkMessage = (SuDoKuMessage)obj;
                // Techniques are compared by reference, so two separate instances of the same
                // technique class count as different.
                if (e == objSdkMessage.e && puzzleUnit == objSdkMessage.puzzleUnit &&
                    value == objSdkMessage.value)
                {
                    if ((positions != null && objSdkMessage.positions == null) ||
                        (positions == null && objSdkMessage.positions != null))
                        return 1;

                    if (positions != null && objSdkMessage.positions != null)
                    {
                        if (positions.Length != objSdkMessage.positions.Length)
                            return 1;
                        for (int i = 0; i < positions.Length; i++)
                        {
                            if (positions[i] != objSdkMessage.positions[i])
                                return 1;
                        }
                    }

                    if ((affectedCells != null && objSdkMessage.affectedCells == null) ||
                        (affectedCells == null && objSdkMessage.affectedCells != null))
                        return 1;

                    if (affectedCells != null && objSdkMessage.affectedCells != null)
                    {
                        if (affectedCells.Count != objSdkMessage.affectedCells.Count)
                            return 1;
                        for (int i = 0; i < affectedCells.Count; i++)
                        {
                            // Cells are compared by their ToString text, so equality depends on
                            // how each element formats itself.
                            if (String.Compare(affectedCells[i].ToString(),
                                objSdkMessage.affectedCells[i].ToString()) != 0)
                                return 1;
                        }
                    }

                    if ((additionalInfo != null && objSdkMessage.additionalInfo == null) ||
                        (additionalInfo == null && objSdkMessage.additionalInfo != null) ||
                        (additionalInfo != null && objSdkMessage.additionalInfo != null &&
                        additionalInfo.GetType() != objSdkMessage.additionalInfo.GetType()))
                        return 1;
                    else if (additionalInfo != null)
                    {
                        // For an int or string, the signed difference is returned as it stands, so
                        // the result can be negative. For every other case the result is only 0 or
                        // 1.
                        if (additionalInfo is int)
                            return (int)additionalInfo - (int)objSdkMessage.additionalInfo;
                        else if (additionalInfo is string)
                            return String.Compare((string)additionalInfo, (string)objSdkMessage.additionalInfo);
                        else if (additionalInfo is int[])
                        {
                            int[] thisAddInfo = (int[])additionalInfo;
                            int[] thatAddInfo = (int[])objSdkMessage.additionalInfo;
                            if (thisAddInfo.Length != thatAddInfo.Length)
                                return 1;
                            for (int i = 0; i < thisAddInfo.Length; i++)
                            {
                                if (thisAddInfo[i] != thatAddInfo[i])
                                    return 1;
                            }
                        }
                        else if (additionalInfo is List<RelatedActions>)
                        {
                            List<RelatedActions> thisRelAction = (List<RelatedActions>)additionalInfo;
                            List<RelatedActions> thatRelAction = (List<RelatedActions>)objSdkMessage.additionalInfo;
                            if (thisRelAction.Count != thatRelAction.Count)
                                return 1;
                            for (int i = 0; i < thisRelAction.Count; i++)
                            {
                                if (thisRelAction[i].CompareTo(thatRelAction[i]) != 0)
                                    return 1;
                            }
                        }
                        else
                            return 1;
                    }

                    return 0;
                }
                return 1;
            }
            else
                throw new ArgumentException("object is not a SuDoKuMessage");
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the managed path runs Clear, since there is no finalizer to call this with
            // false.
            if (disposing)
                Clear();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
