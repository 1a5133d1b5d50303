/*
 * Builds, once in the constructor, every k-element combination of the first n source values in
 * index order, each stored as its own int array.
 */
using System.Collections;

namespace Syrobex.iSudoku.Collections
{
	internal class CombinationCollection : CollectionBase
	{
		private int[] _sourceArray;
		private int _lengthOfSourceArray;
		private int _numberToChoose;

		public CombinationCollection(int[] sourceArray, int lengthOfSourceArray, int numberToChoose)
		{
			_sourceArray = sourceArray;
			_lengthOfSourceArray = lengthOfSourceArray;
			_numberToChoose = numberToChoose;

			CalculateCombinations();
		}

		private void CalculateCombinations() 
		{
			bool[] used = new bool[_lengthOfSourceArray];

			for (int i=0; i < (used.Length); i++)
			{
				used[i] = false;
			}

			int[] combinationArray = new int[_numberToChoose];
			
			DoCalculations(combinationArray, used, 0, 0);
		}

		private void DoCalculations(int[] combinationArray, bool[] used, int count, int start) 
		{
			int num = _numberToChoose;

			if (count == num) 
			{
				// The working array is overwritten on every branch, so it is cloned; otherwise
				// every entry would be the same array.
				int[] combination = (int[]) combinationArray.Clone();
				Add(combination);
			} 
			else
			{			
				// Passing i + 1 as start keeps indices rising, so no set repeats. For example,
				// {1,2,3} with k = 2 gives {1,2}, {1,3}, {2,3}; k = 0 gives one empty array; k > n
				// gives none.
				for (int i = start; i <= count-num+_lengthOfSourceArray; i++) 
				{
					if (!used[i]) 
					{
						combinationArray[count] = _sourceArray[i];
						used[i] = true;
						DoCalculations(combinationArray, used, count+1, i+1);
						used[i] = false;
					}
				}
			}
		}

		public virtual void Add(int[] combinationArray)
		{
			this.InnerList.Add(combinationArray);
		}

		public virtual int[] this[int index]
		{
			get
			{
				return((int[]) this.InnerList[index]);
			}
		}
	}
}
