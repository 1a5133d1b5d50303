using System;
using System.Collections.Generic;
using System.Drawing;
using Syrobex.iSudoku.Utilities;
using Syrobex.iSudoku.ElementType;

namespace Syrobex.iSudoku.Techniques
{
    /// <summary>
    /// This class describes a rectangle pointing-out technique which 
    /// combines the ordinary pointing-out and the xy-wing technique together.
    /// </summary>
    internal sealed class RectanglePOETechnique : CombinedPOETechnique
    {
        // P'ublic members:
        /// <summary>
        /// Gets the difficulty level.
        /// </summary>
        /// <value>
        /// The difficulty level.
        /// </value>
        public override uint DifficultyLevel
        {
            get { return 6; }
        }
        /// <summary>
        /// Returns a string that represents a rectangle pointing-out technique.
        /// </summary>
        /// <returns>
        /// A string that represents a rectangle pointing-out technique.
        /// </returns>
        public sealed override string ToString()
        {
            return ResourceHelper.RectanglePOEText;
        }

        //strict rule: 
        //(1) two columns of UnfilledNumberLists are the same two rows.
        //(2) there are two blocks between UnfilledNumberLists.
        //(3) the two blocks are in the same row or column.
        //(4) boxes in step (3) must contain at least one unfilled list which are 
        //    both included in or both not included in the  UnfilledNumberLists.
        //e.g.
        // /-----------------------------\
        //| . 3 .| 9 . 2| . . . |
        //| . . 7| . . 1| 9 . . |
        //| 9 . 2| . 7 .| 3 . 8 |
        //|-------------------------------|
        //| . . 9| . 1 3| . 8 . |
        //| . . 3| . . 4| 6 . . |
        //| . 4 1| 7 8 .| 3 . . |
        //|-------------------------------|
        //| 6 2 .| . . .| 4 7 3 |
        //| 5 9 4| 3 . .| 8 . . |
        //| . 7 .| 8 5 9| . 6 . |
        //\-----------------------------/
        // (1) and (2) 
        //    Rows of box3 and box6 include rows of . 3 . in box3 and 9 in box 6.
        //    Column of box3 and box6 include columns of . . 7 in box3 and in box6.
        // (3) 
        //    Boxes in this case include all boxes  between (r1c2 or r2c2) 
        //    and (r1c8 or r2c8).
        // (4)
        //    Boxes include box 3, 4 and 7.
        //    Only box 4 includes both UnfilledNumberList in both UnfilledNumberLists.
        // /-------------------------------\
        // | . + A| B + . | . . . |
        // | .-|-+----|-+ .-|---|-----+
        // | . +-.-+----+-.-+ . | @ . | ?
        // |-------------------------------|
        // | C + D| E + . | . . . |
        // |-------------------------------|
        // | . + .| . + .-|---|-----+
        // | .-|-+----|-+ . | & . | #
        // | . +-F-+----+-G-+ . | % . |
        // \-------------------------------/
        /// <summary>
        /// Executes the rectangle pointing-out technique.
        /// </summary>
        /// <param name="state">The state of a puzzle.</param>
        /// <param name="message">A reference to the SudokuMessage class.</param>
        /// <param name="doElimination">
        /// Determines a value that, if true, indicates that an elimination is called.
        /// Otherwise, elimination is not called and a value 0 is executed.
        /// </param>
        /// <returns>
        /// true if the rectangle pointing-out technique is completed; otherwise, false.
        /// </returns>
        public sealed override bool Execute(PuzzleState state, SudokuMessage message,
            bool doElimination)
        {
            List<uint> unfRef, tunfRef = new List<uint>();
            
            unfRef = new List<uint>();
            Point lp, up;
            int nu;
            List<RelatedActions> r1 = null, r2 = null;
            IDisposable handler;
            lp = up = default(Point);

            for (nu = 0; nu < state.PuzzleSize; ++nu)
            {
                for (int x = 0; x < state.PuzzleSize; ++x)
                {
                    GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Row, x, nu, tunfRef);

                    if (tunfRef.Count == 0)
                        continue;

                    lp = new Point(0, x);
                    up = new Point(state.PuzzleSize - 1, x);

                    if (r1 != null)
                        r1.Clear();

                    if (tunfRef.Count != 2)
                        ProcessBasicElimination(state, tunfRef, ref r1, lp, up, nu);

                    if (tunfRef.Count == 2)
                    {
                        tunfRef.Sort();

                        for (int y = x + 1; y < state.PuzzleSize; ++y)
                        {
                            GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Row, y, nu, unfRef);

                            if (unfRef.Count == 0)
                                continue;

                            lp = new Point(0, y);
                            up = new Point(state.PuzzleSize - 1, y);

                            if (r2 != null)
                                r2.Clear();

                            if (unfRef.Count != 2)
                                ProcessBasicElimination(state, unfRef, ref r2, lp, up, nu);

                            if (unfRef.Count == 2)
                            {
                                unfRef.Sort();
                                if (state.GetColumn(unfRef[0]) == state.GetColumn(tunfRef[0])
                                    && state.GetColumn(unfRef[1]) == state.GetColumn(tunfRef[1]))
                                {
                                    // Prepares the blurry list.
                                    PrepareBlurryList(
                                        state, tunfRef, r1, unfRef, r2, PuzzleUnit.Row);

                                    List<uint> newUnfList = new List<uint>();

                                    for (int count = 0; count < state.PuzzleSize; ++count)
                                    {
                                        // Ensures two cells in each UnfilledNumberList are not 
                                        // in the same box.
                                        if (!(state.InBox(tunfRef[0], (byte)count))
                                            && !(state.InBox(tunfRef[1], (byte)count))
                                            && !(state.InBox(unfRef[0], (byte)count))
                                            && !(state.InBox(unfRef[1], (byte)count)))
                                        {
                                            GetAllUnfilledNumbersInUnit(state,
                                                PuzzleUnit.Box, count, nu, newUnfList);

                                            if (newUnfList.Count == 0)
                                                continue;

                                            state.GetBoxMinMaxPoint(count, ref lp, ref up);

                                            if (ProcessUnfilledNumbers
                                                (state, newUnfList, _blurryList, lp, up,
                                                PuzzleUnit.Box, nu, message, doElimination, true))
                                            {
                                                handler = newUnfList as IDisposable;

                                                if (handler != null)
                                                    handler.Dispose();

                                                return true;
                                            }
                                            
                                        }
                                    }

                                    handler = newUnfList as IDisposable;

                                    if (handler != null)
                                        handler.Dispose();
                                }
                            }
                        }
                    }
                }
            }

            if (unfRef != null)
                unfRef.Clear();

            if (tunfRef != null)
                tunfRef.Clear();

            if (r1 != null)
                r1.Clear();

            if (r2 != null)
                r2.Clear();

            for (int k = 0; k < state.PuzzleSize; ++k)
                for (int j = 0; j < state.PuzzleSize; ++j)
                {
                    GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Column, j, k, unfRef);

                    if (unfRef.Count == 0)
                        continue;

                    {
                        lp = new Point(j, 0);
                        up = new Point(j, state.PuzzleSize - 1);

                        if (r1 != null)
                            r1.Clear();

                        if (unfRef.Count != 2)
                        {
                            ProcessBasicElimination(state, unfRef, ref r1, lp, up, k);
                        }
                    }
                    // Check the second UnfilledNumber.
                    if (unfRef.Count == 2)
                    {
                        unfRef.Sort();

                        for (int x = j + 1; x < state.PuzzleSize; ++x)
                        {
                            GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Column, x, k, tunfRef);

                            if (tunfRef.Count == 0)
                                continue;

                            lp = new Point(x, 0);
                            up = new Point(x, state.PuzzleSize - 1);

                            if (r2 != null)
                                r2.Clear();

                            if (tunfRef.Count != 2)
                                ProcessBasicElimination(state, tunfRef, ref r2, lp, up, k);

                            if (tunfRef.Count == 2)
                            {
                                tunfRef.Sort();
                                if (state.GetRow(tunfRef[0]) == state.GetRow(unfRef[0])
                                    && state.GetRow(tunfRef[1]) == state.GetRow(unfRef[1]))
                                {
                                    // Prepares the blurry list.
                                    PrepareBlurryList(
                                        state, unfRef, r1, tunfRef, r2, PuzzleUnit.Column);

                                    List<uint> newUnfList = new List<uint>();

                                    for (int r = 0; r < state.PuzzleSize; ++r)
                                    {
                                        // Ensures two cells in each UnfilledNumberList 
                                        // are not in the same box.
                                        if (!(state.InBox(unfRef[0], (byte)r))
                                            && !(state.InBox(unfRef[1], (byte)r))
                                            && !(state.InBox(tunfRef[0], (byte)r))
                                            && !(state.InBox(tunfRef[1], (byte)r)))
                                        {
                                            GetAllUnfilledNumbersInUnit(state,
                                                PuzzleUnit.Box, r, k, newUnfList);

                                            if (newUnfList.Count == 0)
                                                continue;

                                            state.GetBoxMinMaxPoint(r, ref lp, ref up);

                                            if (ProcessUnfilledNumbers(state, newUnfList,
                                                _blurryList, lp, up, PuzzleUnit.Box, k,
                                                message, doElimination, true))
                                            {
                                                handler = newUnfList as IDisposable;

                                                if (handler != null)
                                                    handler.Dispose();

                                                return true;
                                            }
                                        }
                                    }

                                    handler = newUnfList as IDisposable;

                                    if (handler != null)
                                        handler.Dispose();
                                }
                            }
                        }
                    }
                }

            handler = unfRef as IDisposable;
            if (handler != null)
                handler.Dispose();

            handler = tunfRef as IDisposable;
            if (handler != null)
                handler.Dispose();

            handler = r1 as IDisposable;
            if (handler != null)
                handler.Dispose();

            handler = r2 as IDisposable;
            if (handler != null)
                handler.Dispose();

            return false;
        }
        /// <summary>
        /// Prepares the blurry list.
        /// </summary>
        /// <param name="state">The state of a puzzle.</param>
        /// <param name="unfilled">An UnfilledNumberList.</param>
        /// <param name="raList">A RelatedActions list.</param>
        /// <param name="unfilled2">An UnfilledNumberList.</param>
        /// <param name="raList2">A RelatedActions list.</param>
        /// <param name="unit">A puzzle unit.</param>
        /// <seealso cref="BlurryList"/>
        /// <seealso cref="BlurryStructure"/>
        public void PrepareBlurryList(
            PuzzleState state, 
            List<uint> unfilled, 
            List<RelatedActions> raList, 
            List<uint> unfilled2, 
            List<RelatedActions> raList2, 
            PuzzleUnit unit)
        {
            BlurryList blurryList = _blurryList;
            // Ensures only one blurry list in the pointing-out technique.
            if (blurryList == null)
                _blurryList = new BlurryList();
            else
                blurryList.Clear();

            // Prepares the first entry in the blurry list.
            BlurryStructure firstBS = new BlurryStructure();

            firstBS.RABlurryList = raList ?? new List<RelatedActions>();

            firstBS.UnfilledNumberList = new List<uint>();
            firstBS.UnfilledNumberList.Add(unfilled[0]);
            firstBS.UnfilledNumberList.Add(unfilled2[0]);

            if (unit == PuzzleUnit.Row)
            {
                firstBS.UNPair.puzzleUnit = PuzzleUnit.Column;
                firstBS.UNPair.unitNumber = (int)state.GetColumn(unfilled[0]);
            }
            else
            {
                firstBS.UNPair.puzzleUnit = PuzzleUnit.Row;
                firstBS.UNPair.unitNumber = (int)state.GetRow(unfilled[0]);
            }

            _blurryList.Add(firstBS);

            // Prepares the second entry in the blurry list.
            BlurryStructure secondBS = new BlurryStructure();

            secondBS.RABlurryList = raList2 ?? new List<RelatedActions>();

            secondBS.UnfilledNumberList = new List<uint>();
            secondBS.UnfilledNumberList.Add(unfilled[1]);
            secondBS.UnfilledNumberList.Add(unfilled2[1]);

            if (unit == PuzzleUnit.Row)
            {
                secondBS.UNPair.puzzleUnit = PuzzleUnit.Column;
                secondBS.UNPair.unitNumber = (int)state.GetColumn(unfilled[1]);
            }
            else
            {
                secondBS.UNPair.puzzleUnit = PuzzleUnit.Row;
                secondBS.UNPair.unitNumber = (int)state.GetRow(unfilled[1]);
            }

            _blurryList.Add(secondBS);
        }
        // P'rotected members:
        /// <summary>
        /// Invoked when this instance is being removed from memory by the garbage collector.
        /// </summary>
        /// <param name="b">true to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.</param>
        protected sealed override void Dispose(bool b)
        {
            if (b)
            {
                try { ClearBlurryListObj(); }
                finally { base.Dispose(true); }
            }
            else
                base.Dispose(false);
        }
        // Private members:
        /// <summary>
        /// Clears the memory of the _blurryList member.
        /// </summary>
        private void ClearBlurryListObj()
        {
            BlurryList tempRef = _blurryList;
            if (tempRef != null)
            {
                (tempRef as IDisposable).Dispose();
                _blurryList = null;
            }
        }
        // F#ields:
        /// <summary>
        /// A reference to the blurry list.
        /// </summary>
        private BlurryList _blurryList = null;
    }
}
