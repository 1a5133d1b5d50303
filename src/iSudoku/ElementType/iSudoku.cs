/*
 * Records the result of one elimination step by a solving technique: which technique acted, the
 * grid positions and units involved, the cells changed, the number removed and any extra data. A
 * technique fills a message through TechniqueBase.SaveMessage or AddMessage, which store the
 * caller's arrays and list by reference. Callers can take a separate copy with Clone, test two
 * messages for equality with CompareTo, and reset one with Clear or Dispose, after which IsEmpty
 * reports true. The three collection classes wrap CollectionBase's ArrayList to give typed add,
 * index and sort; the technique collections refuse null entries, the message collection does not.
 * GetUnitNumberPair maps a grid position to its row, column or box number through the PuzzleState
 * passed in.
 */
using System;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Management;
using Syrobex;
using Syrobex.iSudoku;
using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Collections;
using Syrobex.iSudoku.Techniques;

namespace Syrobex.iSudoku.ElementType
{
	/// <summary>
	/// Reports information to calling application about the actions taken by the technique to eliminate candidates or values in a Sudoku puzzle
	/// </summary>
	public class SudokuMessage : ICloneable, IComparable, IDisposable
	{
		/// <summary>
		/// The technique that eliminated candidates or values
		/// </summary>
		public object e;

		/// <summary>
		/// The positions of the cells in the puzzle that affected elimination of candidates
		/// </summary>
		public uint[] positions;

		/// <summary>
		/// The units associated with the elimination of candidates or values of cells: row, column, 3x3 box, row or column out of a box
		/// </summary>
		public PuzzleUnit[] puzzleUnits;

		/// <summary>
		/// A list of cells having candidates eliminated or values removed
		/// </summary>
		public System.Collections.ArrayList affectedCells;

		/// <summary>
		/// The number to be removed as a candidate from the given cells
		/// </summary>
		public int value;

		/// <summary>
		/// Additional information that may be used by the calling program. An object that could contain different values depending upon the technique .
		/// </summary>
		public object additionalInfo;

		/// <summary>
		/// Constructor that initializes SudokuMessage object to contents of another SudokuMessage object
		/// </summary>
		/// <param name="message"></param>
		public SudokuMessage(SudokuMessage message) 
		{
			// The technique reference is shared, not copied, so both messages point at the same
			// technique object.
			this.e = message.e;
			if (message.positions != null) 
			{
				// Array Clone makes a new array with the same uint values, so later edits to
				// either message's positions do not reach the other.
				this.positions = (uint[])message.positions.Clone();
			} 
			else 
			{
				this.positions = null;
			}
			if (message.puzzleUnits != null) 
			{
				// Likewise a new array, so replacing a unit in one message leaves the other's
				// units unchanged.
				this.puzzleUnits = (PuzzleUnit[])message.puzzleUnits.Clone();
			} 
			else 
			{
				this.puzzleUnits = null;
			}
			if (message.affectedCells != null) 
			{
				// A new ArrayList holds the same cell objects: adding or removing cells in the
				// copy leaves the source list intact, but the cell objects themselves are shared.
				this.affectedCells = new ArrayList();
				for (int i = 0; i < message.affectedCells.Count; ++i) 
				{
					this.affectedCells.Add(message.affectedCells[i]);
				}
			} 
			else 
			{
				this.affectedCells = null;
			}
			this.value = message.value;
			// Starts null so that an additionalInfo of any type other than string, int, int[] or
			// List<RelatedActions> is not carried into the copy. The exact GetType() match means a
			// type derived from List<RelatedActions> also falls through and leaves it null.
			this.additionalInfo = null;
			if (message.additionalInfo != null) 
			{
				if (message.additionalInfo.GetType() == typeof(string)) 
				{
					// String.Clone returns the same instance, which cannot change, so sharing it
					// has the same effect as a copy.
					this.additionalInfo = ((string)message.additionalInfo).Clone();
				} 
				else if (message.additionalInfo.GetType() == typeof(int)) 
				{
					// Unboxing and reboxing gives the copy its own boxed int.
					this.additionalInfo = (int)message.additionalInfo;
				} 
				else if (message.additionalInfo.GetType() == typeof(int[])) 
				{
					this.additionalInfo = (int[])((int[])message.additionalInfo).Clone();
				}
				else if (message.additionalInfo.GetType() == typeof(List<RelatedActions>)) 
				{
					// Each RelatedActions entry is replaced by what its Clone returns, so the copy
					// gets its own list and list order is kept.
					List<RelatedActions> rac = new List<RelatedActions>();
					List<RelatedActions> racOriginal = (List<RelatedActions>)message.additionalInfo;
					for (int i = 0; i < racOriginal.Count; ++i) 
					{
						rac.Add(racOriginal[i].Clone());
					}
					this.additionalInfo = rac;
				}
			}
		}

		/// <summary>
		/// Constructor that initializes SudokuMessage object to an empty (default) state
		/// </summary>
		public SudokuMessage()
		{
			this.e = null;
			this.positions = null;
			this.puzzleUnits = null;
			this.affectedCells = null;
			// -1 is the marker for no value; IsEmpty tests for it and Clear restores it.
			this.value = -1;
			this.additionalInfo = null;
		}

		/// <summary>
		/// Reinitializes the SudokuMessage object to an empty (default) state
		/// </summary>
		private void privateCleanUp() 
		{
			// Dispose(true) reaches Clear through this method.
			Clear();
		}
	
		/// <summary>
		/// Reinitializes the SudokuMessage object to an empty (default) state
		/// </summary>
		public void Clear() 
		{
			// Each reference field whose object implements IDisposable is disposed before being
			// set to null, so the technique object in e is disposed as well as dropped.
			if (this.e != null) 
			{
				IDisposable disposable = this.e as IDisposable;
				if (disposable != null) 
				{
					disposable.Dispose();
				}
				this.e = null;
			}
			if (this.positions != null) 
			{
				this.positions = null;
			}
			if (this.puzzleUnits != null) 
			{
				this.puzzleUnits = null;
			}
			if (this.affectedCells != null) 
			{
				IDisposable disposable2 = this.affectedCells as IDisposable;
				if (disposable2 != null) 
				{
					disposable2.Dispose();
				}
				this.affectedCells = null;
			}
			// With every field reset, IsEmpty now returns true.
			this.value = -1;
			if (this.additionalInfo != null) 
			{
				IDisposable disposable2 = this.additionalInfo as IDisposable;
				if (disposable2 != null) 
				{
					disposable2.Dispose();
				}
				this.additionalInfo = null;
			}
		}
	
		/// <summary>
		/// Stores a messgae that contains the eliminated candidates
		/// </summary>
		/// <param name="technique">Calling technique reporting the eliminations</param>
		/// <param name="posColl">Positions in the Sudoku grid that affected the eliminations</param>
		/// <param name="puzzleunits"></param>
		/// <param name="affectedcells"></param>
		/// <param name="theValue">Number eliminated as a candidate</param>
		/// <param name="addinfo">Additional information passed to the calling program</param>
		public void AddMessage(object technique, uint[] posColl, PuzzleUnit[] puzzleunits, System.Collections.ArrayList affectedcells, int theValue, object addinfo) 
		{
			// The arrays and list are stored by reference with no copy, so later changes the
			// caller makes to them show up in this message; Clone gives a separate copy.
			this.e = technique;
			this.positions = posColl;
			this.puzzleUnits = puzzleunits;
			this.affectedCells = affectedcells;
			this.value = theValue;
			this.additionalInfo = addinfo;
		}

		public bool IsEmpty 
		{
			get 
			{
				// True only when every field holds the default set by the parameterless
				// constructor or Clear. A message saved with value -1 and all nulls also counts as
				// empty, while any set field, even a zero-length array, makes it non-empty.
				if (this.e == null
					&& this.positions == null
					&& this.puzzleUnits == null
					&& this.affectedCells == null
					&& this.value == -1
					&& this.additionalInfo == null)
				{
					return true;
				} 
				else 
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Clones the SudokuMessage object
		/// </summary>
		/// <returns>A copy of the SudokuMessage object</returns>
		public virtual object Clone() 
		{
			// Goes through the copy constructor, so the same mix applies: new arrays and list,
			// shared technique and cell objects, and additionalInfo kept only for the four handled
			// types.
			return new SudokuMessage(this);
		}

		/// <summary>
		/// Compares SudokuMessage objects with each other
		/// </summary>
		/// <param name="obj">SudokuMessage object to compare</param>
		/// <returns>An int value indicating the result of the comparison </returns>
		public virtual int CompareTo(object obj) 
		{
			// Exact type check: an instance of a class derived from SudokuMessage is rejected with
			// ArgumentException rather than compared.
			if (obj.GetType() == typeof(SudokuMessage)) 
			{
				SudokuMessage sm = (SudokuMessage)obj;
				// The technique is matched by reference, so two instances of the same technique
				// class count as different. Apart from the int and string additionalInfo cases
				// below, any mismatch returns 1, never -1, so the result serves as an equality
				// test rather than an ordering; 0 means every field matched.
				if (this.e == sm.e
					&& this.value == sm.value)
				{
					// Null matches only null; two arrays match only with the same length and equal
					// elements in the same order, so {3, 10} and {10, 3} differ.
					if ((this.positions != null && sm.positions == null)
						|| (this.positions == null && sm.positions != null)) 
					{
						return 1;
					} 
					else if (this.positions != null && sm.positions != null) 
					{
						if (this.positions.Length != sm.positions.Length) 
						{
							return 1;
						} 
						else 
						{
							for (int j = 0; j < this.positions.Length; ++j) 
							{
								if (this.positions[j] != sm.positions[j]) 
								{
									return 1;
								}
							}
						}
					}
					if ((this.puzzleUnits != null && sm.puzzleUnits == null)
						|| (this.puzzleUnits == null && sm.puzzleUnits != null)) 
					{
						return 1;
					}
					else if (this.puzzleUnits != null && sm.puzzleUnits != null) 
					{
						if (this.puzzleUnits.Length != sm.puzzleUnits.Length) 
						{
							return 1;
						} 
						else 
						{
							for (int j = 0; j < this.puzzleUnits.Length; ++j) 
							{
								if (this.puzzleUnits[j] != sm.puzzleUnits[j]) 
								{
									return 1;
								}
							}
						}
					}
					if ((this.affectedCells != null && sm.affectedCells == null)
						|| (this.affectedCells == null && sm.affectedCells != null)) 
					{
						return 1;
					}
					else if (this.affectedCells != null && sm.affectedCells != null) 
					{
						if (this.affectedCells.Count != sm.affectedCells.Count) 
						{
							return 1;
						}
						else 
						{
							for (int j = 0; j < this.affectedCells.Count; ++j) 
							{
								// Cells are compared by their ToString text, position by position,
								// so two distinct cell objects that print the same text count as
								// equal.
								if (string.Compare(this.affectedCells[j].ToString(), sm.affectedCells[j].ToString()) != 0) 
								{
									return 1;
								}
							}
						}
					}

					// additionalInfo is the last field checked, so each branch below can return
					// its result directly.
					if ((this.additionalInfo == null && sm.additionalInfo != null)
						||(this.additionalInfo != null && sm.additionalInfo == null)) 
					{
						return 1;
					} 
					else if (this.additionalInfo != null
						&& sm.additionalInfo != null
						&& this.additionalInfo.GetType() != sm.additionalInfo.GetType()) 
					{
						return 1;
					} 
					else if (this.additionalInfo != null && sm.additionalInfo != null) 
					{
						// For int and string the result is a signed comparison, for example 5
						// against 2 gives 3 and 2 against 5 gives -3; these are the only paths
						// that can return a negative number.
						if (this.additionalInfo.GetType() == typeof(int)) 
						{
							return (int)this.additionalInfo - (int)sm.additionalInfo;
						} 
						else if (this.additionalInfo.GetType() == typeof(string)) 
						{
							return string.Compare((string)this.additionalInfo, (string)sm.additionalInfo);
						} 
						else if (this.additionalInfo.GetType() == typeof(int[])) 
						{
							int[] cells1 = (int[])this.additionalInfo;
							int[] cells2 = (int[])sm.additionalInfo;
							if (cells1.Length != cells2.Length) 
							{
								return 1;
							} 
							else 
							{
								for (int j = 0; j < cells1.Length; ++j) 
								{
									if (cells1[j] != cells2[j]) 
									{
										return 1;
									}
								}
							}
						}
						else if (this.additionalInfo.GetType() == typeof(List<RelatedActions>)) 
						{
							List<RelatedActions> ra1 = (List<RelatedActions>)this.additionalInfo;
							List<RelatedActions> ra2 = (List<RelatedActions>)sm.additionalInfo;
							if (ra1.Count != ra2.Count) 
							{
								return 1;
							} 
							else 
							{
								for (int i = 0; i < ra1.Count; ++i) 
								{
									// Relies on RelatedActions.CompareTo returning 0 for matching
									// entries; entries are paired by index, so order in the lists
									// matters.
									if (ra1[i].CompareTo(ra2[i]) != 0) 
									{
										return 1;
									}
								}
							}
						} 
						else 
						{
							// Any other additionalInfo type counts as different, even when both
							// messages hold the very same object, so such messages never compare
							// equal.
							return 1;
						}
					}
					return 0;
				}
				else 
				{
					return 1;
				}
			} 
			else 
			{
				throw new ArgumentException("object is not a SudokuMessage");
			}
		}

		/// <summary>
		/// Clears the SudokuMessage object when called explicitly.
		/// </summary>
		/// <param name="disposing">Boolean value indicating if the call to dispose was requested by the garbage collector or explicitly called</param>
		protected virtual void Dispose(bool disposing) 
		{
			// Only an explicit Dispose call clears the fields; disposing set to false does
			// nothing.
			if (disposing) 
			{
				this.privateCleanUp();
			}
		}
	
		/// <summary>
		/// Clears the SudokuMessage object and disposese the object explicity. This method calls Dispose(bool diposing) where the disposing paramter is set to true.
		/// </summary>
		public void Dispose() 
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}	
	}
}

namespace Syrobex.iSudoku.Collections 
{
	/// <summary>
	/// Internal collection of SudokuMessage objects
	/// </summary>
	internal sealed class MessageCollection : CollectionBase 
	{
		public MessageCollection() 
		{
		}

		/// <summary>
		/// Add a SudokuMessage to collection
		/// </summary>
		/// <param name="sdkMessage">A SudokuMessage object</param>
		public void Add(SudokuMessage sdkMessage) 
		{
			// Adds the reference itself, with no null check and no copy, so later changes to the
			// message, or a Clear on it, show through the collection. Writing to InnerList skips
			// CollectionBase's OnInsert and OnValidate hooks.
			this.InnerList.Add(sdkMessage);
		}

		/// <summary>
		/// Insert a SudokuMessage into collection by index
		/// </summary>
		/// <param name="index">Index number of object in collection</param>
		/// <param name="sdkMessage">SudokuMessage object to be inserted.</param>
		public void Insert(int index, SudokuMessage sdkMessage) 
		{
			this.InnerList.Insert(index, sdkMessage);
		}

		/// <summary>
		/// The value or SudokuMessage object by index number
		/// </summary>
		public SudokuMessage this[int index] 
		{
			get 
			{
				// Read-only indexer; removal goes through CollectionBase's RemoveAt and Clear, and
				// an index out of range throws from ArrayList.
				return (SudokuMessage)this.InnerList[index];
			}
		}
	}
}

namespace Syrobex.iSudoku.Techniques 
{
	/// <summary>
	/// Abstract class for SudokuTechniques derived from TechniqueBase class
	/// </summary>
	public abstract class TechniqueBase 
	{
		/// <summary>
		/// A readonly abstract property that must be implemented by classes inherited from the TechniqueBase class to get the difficulty level for the technique
		/// </summary>
		public abstract uint DifficultyLevel 
		{
			get;
		}

		public TechniqueBase() 
		{
		}

		/// <summary>
		/// Povides a central method to store messages for resulting from eliminations in class that derive from TechniqueBase class
		/// </summary>
		/// <param name="message">SudokuMessage object that holds a description of eliminations</param>
		/// <param name="e">Esentially the reference to the object that has inherited TechniqueBase class</param>
		/// <param name="positions">The positions in the puzzle that caused the elimiation of candidates</param>
		/// <param name="puzzleUnits">Rows, column or 3x3 boxes in the puzzle </param>
		/// <param name="affectedCells">List of cells having eliminations or candidate removal</param>
		/// <param name="soleValue">Number of value eliminated</param>
		/// <param name="additionalInfo">An data object that may or may not be necessary in the message</param>
		public static void SaveMessage(SudokuMessage message, Syrobex.iSudoku.Techniques.TechniqueBase e, uint[] positions,
			PuzzleUnit[] puzzleUnits, ArrayList affectedCells, int soleValue, object additionalInfo) 
		{
			// A null message is skipped without error, so the call then has no effect. As in
			// AddMessage, the arrays and list are stored by reference.
			if (message != null) 
			{
				message.e = e;
				message.positions = positions;
				message.puzzleUnits = puzzleUnits;
				message.affectedCells = affectedCells;
				message.value = soleValue;
				message.additionalInfo = additionalInfo;
			}
		}

		/// <summary>
		/// Given a PuzzleUnit and Bitlist position, this method returns row, column or 3x3 box of bit
		/// </summary>
		/// <param name="state"></param>
		/// <param name="puzzleUnit"></param>
		/// <param name="pos"></param>
		/// <returns>A struct containing the PuzzleUnit and UnitNumberPair value.</returns>
		public static UnitNumberPair GetUnitNumberPair(PuzzleState state, PuzzleUnit puzzleUnit, uint pos) 
		{
			UnitNumberPair unp = new UnitNumberPair();
			unp.puzzleUnit = puzzleUnit;
			// Row and Column come from state.GetRow and GetColumn cast to int, Box from
			// GetBoxNumber; any other PuzzleUnit value leaves unitNumber as new UnitNumberPair()
			// set it.
			switch(puzzleUnit) 
			{
				case PuzzleUnit.Row : 
					unp.unitNumber = (int)state.GetRow(pos);
					break;
				case PuzzleUnit.Column :
					unp.unitNumber = (int)state.GetColumn(pos);
					break;
				case PuzzleUnit.Box :
					unp.unitNumber = state.GetBoxNumber(pos);
					break;
			}
			return unp;
		}

	}
}

namespace Syrobex.iSudoku.Collections 
{
	/// <summary>
	/// Collection for CandidatesTechnique
	/// </summary>
	internal class CandidatesTechniqueCollection : CollectionBase 
	{
		/// <summary>
		/// Constructor a CandidatesTechnique objects
		/// </summary>
		/// <param name="techniques"></param>
		public CandidatesTechniqueCollection(params CandidatesTechnique [] techniques) 
		{
			//check preconditions
			if (techniques == null)
				throw new ArgumentNullException("techniques");
			//each must be not null
			for (int i = 0; i < techniques.Length; i++)
			{
				// Every entry is checked before AddRange, so one null element throws and leaves
				// the collection empty; the exception names the whole array parameter.
				if (techniques[i] == null)
					throw new ArgumentNullException("techniques");
			}
			//add the techniques to the collection
			base.InnerList.AddRange(techniques);
		}

		public CandidatesTechniqueCollection() 
		{
		}

		/// <summary>
		/// Method Allows us to add a CandidatesTechnique object to CandidatesTechniqueCollection
		/// </summary>
		/// <param name="elimination"></param>
		public void Add(CandidatesTechnique elimination) 
		{
			//check preconditions
			if (elimination == null)
				throw new ArgumentNullException("elimination"); 
            // Nulls are refused here too, so every element the indexer casts is a
            // CandidatesTechnique.
            InnerList.Add(elimination);
		}

		public CandidatesTechnique this[int index]
		{
			get { return (CandidatesTechnique)base.InnerList[index]; }
		}

		public void Sort(IComparer comparer) 
		{
			// Sorts in place with the given comparer; with a null comparer, ArrayList.Sort uses
			// each element's IComparable, which the elements must then implement.
			base.InnerList.Sort(comparer);
		}
	}
}

namespace Syrobex.iSudoku.Collections 
{
	/// <summary>
	/// This is an internal collection of DirectTechnique objects
	/// </summary>
	internal class DirectTechniqueCollection : CollectionBase 
	{

		/// <summary>
		/// Constructor for DirectTechniqueCollection
		/// </summary>
		/// <param name="techniques"></param>
		public DirectTechniqueCollection(params DirectTechnique [] techniques) 
		{
			//check preconditions
			if (techniques == null)
				throw new ArgumentNullException("techniques");
			//each must be not null
			for (int i = 0; i < techniques.Length; i++)
			{
				// Same all-or-nothing check as the candidates collection: a single null element
				// stops the whole AddRange.
				if (techniques[i] == null)
					throw new ArgumentNullException("techniques");
			}
			//add the techniques to the collection
			base.InnerList.AddRange(techniques);
		}

		public DirectTechniqueCollection() 
		{
		}
	
		/// <summary>
		/// Method allows us to add a DirectTechnique object to collection
		/// </summary>
		/// <param name="dt"></param>
		public void Add(DirectTechnique dt) 
		{
			//check preconditions
			if (dt == null)
				throw new ArgumentNullException("DirectTechnique");
            // A null dt throws with the parameter named after the type rather than dt.
            InnerList.Add(dt);
		}

		/// <summary>
		/// This is a property of the class and represents the data element.
		/// </summary>
		public DirectTechnique this[int index]
		{
			get { return (DirectTechnique)base.InnerList[index]; }
		}

		/// <summary>
		/// Sort method of the class
		/// </summary>
		/// <param name="comparer"></param>
		public void Sort(IComparer comparer) 
		{
			// Reorders the same list the indexer reads, so indexes taken before sorting no longer
			// point at the same techniques.
			base.InnerList.Sort(comparer);
		}
	}
}
