/*
 * One entry of the undo and redo histories: the puzzle on the board, the candidates of every cell,
 * the status text, the hint message and the step that led to it. The constructor takes copies, so
 * later edits on the board leave the entry as it was.
 */
namespace Syrobex.iSudoku
{
    using System;
    using Syrobex.iSudoku.ElementType;

    public class CurrentPuzzleState : IComparable
    {
        private PuzzleState _state;
        private FastBitArray[] _possibleCandidates;
        private string _message;
        private SudokuMessage _sudokuMessage;
        private StepInformation _stepInfo;

        public CurrentPuzzleState(PuzzleState state, FastBitArray[] possibleCandidates, string statusText,
            SudokuMessage message, StepInformation stepInfo)
        {
            _state = (PuzzleState)state.Clone();
            _possibleCandidates = (FastBitArray[])possibleCandidates.Clone();
            _message = statusText;
            _sudokuMessage = message == null ? null : (SudokuMessage)message.Clone();
            _stepInfo = stepInfo;
        }

        public PuzzleState State
        {
            get { return _state; }
        }

        public FastBitArray[] PossibleCandidates
        {
            get { return _possibleCandidates; }
        }

        public string Message
        {
            get { return _message; }
        }

        public SudokuMessage SudokuMessage
        {
            get { return _sudokuMessage; }
        }

        public StepInformation StepInfo
        {
            get { return _stepInfo; }
        }

        /// <summary>
        /// 0 when both entries hold the same puzzle, candidates, status text and message; 1
        /// otherwise.
        /// </summary>
        public int CompareTo(object obj)
        {
            CurrentPuzzleState other = obj as CurrentPuzzleState;
            if (other == null || !_state.Equals(other._state) ||
                _possibleCandidates.Length != other._possibleCandidates.Length ||
                string.Compare(_message, other._message) != 0)
            {
                return 1;
            }
            for (int i = 0; i < _possibleCandidates.Length; i++)
            {
                if (_possibleCandidates[i] != other._possibleCandidates[i])
                    return 1;
            }
            if (_sudokuMessage == null || other._sudokuMessage == null)
                return _sudokuMessage == other._sudokuMessage ? 0 : 1;
            return _sudokuMessage.CompareTo(other._sudokuMessage) == 0 ? 0 : 1;
        }
    }
}
