/*
 * Keeps puzzle states in the ordered list inherited from CollectionBase: Add and AddRange append
 * at the end, and the indexer casts items back on read.
 */
using System.Collections;

namespace Syrobex.iSudoku.Collections
{
	/// <summary>
	/// A collection of <see cref="PuzzleState"/> objects.
	/// </summary>
	internal sealed class PuzzleStateCollection : CollectionBase 
	{

		/// <summary>
		/// Creates an instance
		/// </summary>
		public PuzzleStateCollection() {}

		/// <summary>
		/// Adds a <see cref="PuzzleState"/> to the collection.
		/// </summary>
		/// <param name="state">The <see cref="PuzzleState"/> to add.</param>
		public void Add(PuzzleState state) 
		{
			// Duplicates are kept, and going through InnerList skips CollectionBase's OnInsert
			// hooks.
			this.InnerList.Add( state );
		}

		/// <summary>
		/// Adds the puzzles contained in a given <see cref="PuzzleStateCollection"/> to this one
		/// </summary>
		/// <param name="stateList">The list of puzzles to add</param>
		public void AddRange(PuzzleStateCollection stateList)
		{
			// Items keep their order from stateList; a null stateList throws
			// ArgumentNullException.
			this.InnerList.AddRange(stateList);
		}

		/// <summary>
		/// Gets a <see cref="PuzzleState"/> at a given location in the collection
		/// </summary>
		public PuzzleState this[int index]
		{
			// An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
			get { return (PuzzleState) this.InnerList[index]; }
		}

	} 
}
