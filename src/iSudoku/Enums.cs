/*
 * Declares the shared enumerations of the Sudoku program, together with a two-int delegate and the
 * StepInformation record. The enumerations cover candidate edits, the creation, input and solving
 * modes, the number dialer, hints, difficulty, puzzle text formats and statuses, puzzle units,
 * registration and recorded user actions. Every member has an explicit value, so declaration order
 * never changes the numbers. The two [Flags] enums use distinct powers of two, so their members
 * can be combined with bitwise OR.
 */
using System;
using Syrobex.iSudoku.ElementType;

namespace Syrobex.iSudoku
{
    #region Public Enumerations

    public enum CandidateChanges
    {
        Changed     = 2,
        RemoveOne   = 1,
        AddOne      = 0
    }

    /// <summary>
    /// Each member is a distinct bit within the byte, so several changes combine into one value,
    /// e.g. UserSetCandidates | ClearAllCandidates = 4 | 8 = 12.
    /// </summary>
    [Flags]
    public enum CandidatesChanges : byte
    {
        ConvertedFromDirect     = 32,
        ConvertedFromCandidates = 16,
        ClearAllCandidates      = 8,
        UserSetCandidates       = 4,
        AutoSetCandidates       = 2,
        AutoUpdateCandidates    = 1
    }

    public enum CreateMode
    {
        DesignMode      = 1,
        NormalMode      = 0
    }
    
    public enum DialerAnimationType
    {
        Invalid         = 3,
        Spiral          = 2,
        Spoke           = 1,
        FadeInFadeOut   = 0
    }

    internal enum DialerNumberStatus
    {
        Changed         = 3, 
        Cancelled       = 2,
        Done            = 1,
        Unknown         = 0
    }

    public enum DialerType
    {
        Invalid         = 3,
        Square          = 2,
        Round           = 1,
        None            = 0
    }

    public delegate void Func(int p0, int p1);

    public enum HintOptions
    {
        Option4_1S      = 3,
        Option3_1H2S    = 2,
        Option2_1HT2S   = 1,
        Option1_1H2T3S  = 0
    }

    public enum InputMode
    {
        PencilMode      = 1,
        PenMode         = 0
    }
    
    public enum LanguageName
    {
        Unknown             = 3,
        TraditionalChinese  = 2,
        SimplifiedChinese   = 1,
        English             = 0,
    }

    public enum PuzzleDifficulty
    {
        /// <summary>
        /// Values rise from VeryEasy 0 to VeryHard 4, so numeric comparison follows difficulty;
        /// Invalid takes 5, outside that range.
        /// </summary>
        Invalid         = 5,
        VeryHard        = 4,
        Hard            = 3,
        Medium          = 2,
        Easy            = 1,
        VeryEasy        = 0
    }

    public enum PuzzleFormat
    {
        WithoutCandidates       = 3,
        WithCandidates          = 2,
        PuzzleSizexPuzzleSize   = 1,
        OneLineCellNumber       = 0
    }

    public enum PuzzleStatus
    {
        CannotBeSolved  = 3,
        Solved          = 2,
        InProgress      = 1,
        Unknown         = 0
    }

    internal enum PuzzleStatusEx
    {
        MultipleSolutionPuzzle  = 5,
        SoleSolutionPuzzle      = 4,
        UnsolvablePuzzle        = 3,
        SolvedPuzzle            = 2,        
        InvalidPuzzle           = 1,
        EmptyPuzzle             = 0        
    }

    public enum PuzzleUnit
    {
        /// <summary>
        /// This is not a flags enum: All is its own value 4 rather than a combination of Row,
        /// Column and Box.
        /// </summary>
        All     = 4,        
        Box     = 3,
        Column  = 2,
        Row     = 1,
        Unknown = 0
    }

    public enum RegistrationStatus
    {
        InvalidLicense  = 3,
        TrialExpired    = 2,
        Trial           = 1,
        Registered      = 0
    }

    public enum SolvingMode
    {
        CandidatesMode  = 1,
        DirectMode      = 0
    }
    
    /// <summary>
    /// One recorded step holds the cell Position, the affected Numbers and two byte fields;
    /// UserAction is wide enough to hold a UserActions value, whose underlying type is byte.
    /// </summary>
    public struct StepInformation
    {
        public byte         CandidatesAction;
        public ushort       Position;
        public FastBitArray Numbers;
        public byte         UserAction;

        public static class CandidatesActionType
        {
            /// <summary>
            /// Same value as CandidatesChanges.ClearAllCandidates, so a CandidatesAction byte
            /// compares equal to either constant.
            /// </summary>
            public const byte ClearAllCandidates = 8;
            public const byte ClearAll = 4;
        }
    }

    [Flags]
    public enum UserActions : byte
    {
        /// <summary>
        /// The eight members use every bit of the byte, 1 through 128, so any further flag would
        /// need a wider underlying type.
        /// </summary>
        EnterMultiCandidates    = 128,
        RemoveCandidate         = 64,
        EnterCandidate          = 32,
        RemoveCurrent           = 16,
        EnterAll                = 8,
        EnterCurrent            = 4,
        CandidatesHint          = 2,
        DirectHint              = 1
    }

    #endregion

    #region Internal Enumerations

    internal enum HintType
    {
        /// <summary>
        /// Values are not listed in order: EmptyPuzzle is 7 and Unknown is 11, so each number from
        /// 0 to 11 is used exactly once.
        /// </summary>
        UndoRedo                = 10,
        UpdateCandidates        = 9,
        SolvedByBruteForce      = 8,
        BeingSolvedByComputer   = 6,
        NoMoreHintsPossible     = 5,
        FinishedByComputerAndFail = 4,
        FinishedByComputerAndPass = 3,
        FinishedByUserAndFail   = 2,
        FinishedByUserAndPass   = 1,
        NewPuzzle               = 0,
        Unknown                 = 11,
        EmptyPuzzle             = 7,
    }

    #endregion
}
