using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    /// <summary>
    /// This is the base class for all Techniques
    /// </summary>
    public abstract class TechniqueBase
    {
        /// <summary>
        /// DifficultyLevel specifies the difficulty of a technique which is used to categorise a Puzzle
        /// from easy(least > 0) to advanced
        /// </summary>
        public abstract uint DifficultyLevel { get;}

        public TechniqueBase()
        {
        }

        /// <summary>
        /// This method adds a message to the passed in SuDoKuMessage. this is the mechanism for
        /// the generation of the Hint
        /// </summary>
        /// <param name="message">the SuDoKuMessage object that we need to add to</param>
        /// <param name="e">the current technique object that is calling this method</param>
        /// <param name="positions">the active positions of the puzzle cells in one of 81, 27, 27 arrangement for rows, cols, and blocks</param>
        /// <param name="puzzleUnit">the puzzle unit type e.g. Row, Column, Block, Cell</param>
        /// <param name="affectedCells">an array of UnitNumberPair objects</param>
        /// <param name="soleValue">any relevant value associated with an event i.e. value2 is usually the candidate that has either been set and
        /// or been removed</param>
        /// <param name="additionalInfo">additional level specific information relevant to the particular puzzle level to write to file</param>
        public static void SaveMessage(SuDoKuMessage message, TechniqueBase e, uint[] positions, PuzzleUnit puzzleUnit,
                                       System.Collections.ArrayList affectedCells, int soleValue, object additionalInfo)
        {
            // A null message is ignored without an error, so callers may pass null when they do
            // not want hint output.
            if (message != null)
            {
                // This assigns fields directly, just as SuDoKuMessage.AddMessage does, and stores
                // the references without copying them.
                message.e = e;
                message.positions = positions;
                message.puzzleUnit = puzzleUnit;
                message.affectedCells = affectedCells;
                message.value = soleValue;
                message.additionalInfo = additionalInfo;
            }
        }

        /// <summary>
        /// each unit has an associated unit number - this method calculates the unit number for the
        /// PuzzleUnit this method will work for the PuzzleUnit row, column and block
        /// </summary>
        /// <param name="puzzleUnit">puzzleUnit is either a Row, Column or Block and no other option</param>
        /// <param name="pos">the position in the puzzle - from which the unit number will be calculated</param>
        /// <returns>a UnitNumberPair object tht holds the puzzle unit type and associated unit number</returns>
        public static UnitNumberPair GetUnitNumberPair(PuzzleState state, PuzzleUnit puzzleUnit, uint pos)
        {
            // puzzleUnit is stored even when it is not Row, Column or Box. In that case unitNumber
            // keeps the default value from the constructor.
            UnitNumberPair unp = new UnitNumberPair();
            unp.puzzleUnit = puzzleUnit;
            switch (puzzleUnit)
            {
                case PuzzleUnit.Row:
                    // GetRow and GetColumn return unsigned values, which are cast to int to fit
                    // the unitNumber field.
                    unp.unitNumber = (int)state.GetRow(pos);
                    break;
                case PuzzleUnit.Column:
                    unp.unitNumber = (int)state.GetColumn(pos);
                    break;
                case PuzzleUnit.Box:
                    unp.unitNumber = state.GetBoxNumber(pos);
                    break;
            }
            return unp;
        }
    }
}
