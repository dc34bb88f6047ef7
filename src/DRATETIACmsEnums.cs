/*
 * Shared enumerations and one interface for the game: error severities, lashing and lashing-image
 * kinds, movement modes, scoring outcomes, text languages and UI screens, plus a loader that turns
 * raw string data into a key-to-text dictionary.
 */
namespace dratetia {

    /// <summary>
    /// Numbered from 1, so the default value 0 of this enum matches no named member.
    /// </summary>
    public enum ErrorSeverity {
        Low = 1,
        Medium = 2,
        High = 3
    }

    public interface ITextLoader {
        System.Collections.Generic.Dictionary<string, string> Load(string data);
    }

    public enum LashingImageType {
        None,
        Strap,
        StrapKnot,
        StrapNoLabel,
        StrapWorn,
        Chain,
        ChainWorn,
        StrapCut
    }

    public enum LashingType {
        None,
        TopOver,
        Loop,
        ForwardSpring,
        BackwardSpring,
        Straight,
        StraightCross,
        TopOver_WideProtector
    }

    public enum MoveType {
        Lerp,
        Boing,
        Ease
    }

    /// <summary>
    /// Values are set explicitly and run 0 to 11 without gaps, so any int in that range casts to a
    /// named member.
    /// </summary>
    public enum ScoreBasisType {
        FalseReport = 0,
        MissedReport = 1,
        MissedErrorLow = 2,
        MissedErrorMedium = 3,
        MissedErrorHigh = 4,
        WrongErrorLow = 5,
        WrongErrorMedium = 6,
        WrongErrorHigh = 7,
        Correct = 8,
        FalseErrorLow = 9,
        FalseErrorMedium = 10,
        FalseErrorHigh = 11
    }

    public enum TextLangauge {
        English,
        German,
        French,
        Hungarian
    };


    public enum UILocation {
        None,
        Main,
        LevelSelect,
        Inspection,
        Simulation,
        Result
    }
}
