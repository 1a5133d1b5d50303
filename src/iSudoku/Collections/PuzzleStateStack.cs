/*
 * The undo and redo histories of the main window: a stack of CurrentPuzzleState entries that holds
 * at most the capacity given (Preferences.MaxUndoSteps); a push past it drops the oldest entry.
 * ValueAt counts from the oldest entry, which the .isd writer saves first.
 */
namespace Syrobex.iSudoku.Collections
{
    using System.Collections.Generic;

    internal sealed class PuzzleStateStack
    {
        private readonly List<CurrentPuzzleState> _states = new List<CurrentPuzzleState>();
        private readonly uint _capacity;

        public PuzzleStateStack(uint capacity)
        {
            _capacity = capacity;
        }

        public int Count
        {
            get { return _states.Count; }
        }

        public void Push(CurrentPuzzleState state)
        {
            if (_capacity > 0 && _states.Count >= _capacity)
                _states.RemoveAt(0);
            _states.Add(state);
        }

        public CurrentPuzzleState Pop()
        {
            CurrentPuzzleState state = Peek();
            if (state != null)
                _states.RemoveAt(_states.Count - 1);
            return state;
        }

        public CurrentPuzzleState Peek()
        {
            return _states.Count == 0 ? null : _states[_states.Count - 1];
        }

        public void Clear()
        {
            _states.Clear();
        }

        public CurrentPuzzleState ValueAt(int index)
        {
            return _states[index];
        }
    }
}
