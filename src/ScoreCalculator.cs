/*
 * Scores one inspection scenario and turns the result into zero to three stars. Calculate first
 * flattens every cargo and its lashings into one array. It then runs Evaluate on each entry, and
 * Evaluate sorts the user's marks against the real errors into outcome types. Those outcomes are
 * counted in the shared static mResult. Finally, each counted outcome other than Correct is
 * multiplied by its penalty from GetScore and subtracted from three. Evaluate writes only into
 * mResult, so it is only meaningful inside a Calculate call, which replaces mResult first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dratetia
{
    public static class ScoreCalculator
    {
        /// <summary>
        /// Replaced with a fresh instance at the start of every Calculate, so tallies never carry
        /// over between scenarios.
        /// </summary>
        private static ScoreResult mResult;

        /// <summary>
        /// Stars lost per occurrence of each outcome; a missed report costs nothing, the severity
        /// pairs cost 1, 2 and 3, and a FalseError costs what the WrongError of its severity does.
        /// </summary>
        private const int kFalseReport = 1;
        private const int kMissedReport = 0;
        private const int kMissedErrorLow = 1;
        private const int kMissedErrorMedium = 2;
        private const int kMissedErrorHigh = 3;
        private const int kWrongErrorLow = 1;
        private const int kWrongErrorMedium = 2;
        private const int kWrongErrorHigh = 3;

        public static ScoreResult Calculate(Scenario scenario)
        {
            mResult = new ScoreResult();
            ScenarioInspectable[] inspection = GatherInspectables(scenario);

            for (int i = 0; i < inspection.Length; i++)
            {
                Evaluate(inspection[i]);
            }

            //Left over stars count
            //Reduce stars and return out of 3
            int starCount = 3;
            // Example: two MissedErrorMedium (2 each) and one FalseReport (1) give 3 - 4 - 1 = -2,
            // which SetStarCount clamps to 0.
            foreach (KeyValuePair<ScoreBasisType, int> pair in mResult.ScoreBasis)
            {
                if (pair.Key != ScoreBasisType.Correct)
                {
                    starCount -= GetScore(pair.Key) * pair.Value;
                }
            }

            //No errors found? no stars.
            if (mResult.FoundErrors.Count == 0)
            {
                // FoundErrors is only filled when a real error was ticked, so a scenario with
                // nothing found scores zero even when no penalty was counted.
                starCount = 0;
            }

            mResult.SetStarCount(starCount);

            return mResult;
        }

        /// <summary>
        /// Each cargo is followed directly by its own lashings, and both are evaluated the same way
        /// through the shared inspectable fields.
        /// </summary>
        private static ScenarioInspectable[] GatherInspectables(Scenario scenario)
        {
            List<ScenarioInspectable> inspectables = new List<ScenarioInspectable>();

            for (int i = 0; i < scenario.Cargo.Length; i++)
            {
                ScenarioCargo cargo = scenario.Cargo[i];
                inspectables.Add(cargo);

                for (int j = 0; j < cargo.Lashings.Length; j++)
                {
                    ScenarioLashing lashing = cargo.Lashings[j];
                    inspectables.Add(lashing);
                }
            }

            return inspectables.ToArray();
        }

        /// <summary>
        /// The branches are checked in order and the first match returns, so the order decides
        /// which outcome a part gets.
        /// </summary>
        private static void Evaluate(ScenarioInspectable part)
        {
            //Check if part has any errors
            bool haveError = part.Errors.Length > 0;

            //Correct support without any errors.
            if (part.InputCorrect == true && haveError == false)
            {
                mResult.AddEvaluation(ScoreBasisType.Correct);
                return;
            }

            //Missed report: Not reported as faulty but also not reported as correct
            // or
            // No errors in supports but only partially faulty error report (0 errors marked)
            if (part.InputCorrect == false && part.InputFaulty == false)
            {
                // Unmarked parts land here before any error check, so a faulty part the user never
                // touched costs no stars.
                mResult.AddEvaluation(ScoreBasisType.MissedReport);
                return;
            }

            //False report: Reported as faulty but no error.
            if (part.InputFaulty == true && haveError == false)
            {
                mResult.AddEvaluation(ScoreBasisType.FalseReport);
                return;
            }


            //Missed errors: Not all errors were reported for faulty parts.
            if (part.InputCorrect == true && haveError == true)
            {
                //For every error present, add evaluation

                for (int i = 0; i < part.Errors.Length; i++)
                {
                    // One evaluation per actual error; an unknown severity logs and keeps the Low
                    // value.
                    ScoreBasisType error = ScoreBasisType.MissedErrorLow;

                    switch (part.Errors[i].Severity)
                    {
                        case ErrorSeverity.Low:
                            error = ScoreBasisType.MissedErrorLow;
                            break;
                        case ErrorSeverity.Medium:
                            error = ScoreBasisType.MissedErrorMedium;
                            break;
                        case ErrorSeverity.High:
                            error = ScoreBasisType.MissedErrorHigh;
                            break;
                        default:
                            Debug.LogError("Unhandled severity: " + part.Errors[i].Severity);
                            break;
                    }

                    mResult.AddEvaluation(error);
                }
                return;
            }

            //Faulty support, also mislabelled faulty errors
            //Faulty support, but not all faulty errors are marked or vice versa
            //Wrong errors: Not all errors were reported for faulty parts, 
            //Also give out missed report if there are no errors marked

            //Amount of errors reported by user.
            int amount = 0;
            // Reached only when the part has errors and was not marked correct, but was marked
            // faulty; this counts the user's ticks.
            for (int i = 0; i < part.InputErrors.Length; i++)
            {
                if (part.InputErrors[i] == true)
                {
                    amount++;
                }
            }

            //Iterate over errors reported opposed to iterating 
            //over actual errors to give out penalties once
            if (amount == 0)
            {
                //User has not said that there are any errors at all, yet there are.
                mResult.AddEvaluation(ScoreBasisType.MissedReport);
                return;
            }

            // Only the counts are compared here; which indices were ticked is checked per error
            // below.
            bool tooMany = amount > part.Errors.Length;
            bool tooFew = amount < part.Errors.Length;

            for (int i = 0; i < part.Errors.Length; i++)
            {
                ScenarioError error = part.Errors[i];

                // With too many ticks, every real error is penalised as a False type, even ticked
                // ones. Otherwise, only unticked real errors are penalised. Example: three errors
                // and one matching tick gives two WrongError entries and one Correct. With equal
                // counts, an unticked error gets a False type because tooFew is false. InputErrors
                // is indexed by ErrorIndex, so it must cover every error's index.
                if (tooMany == true || part.InputErrors[error.ErrorIndex] == false)
                {
                    //Penalty for wrong error
                    ScoreBasisType score = ScoreBasisType.WrongErrorLow;

                    switch (part.Errors[i].Severity)
                    {
                        case ErrorSeverity.Low:
                            score = tooFew ? ScoreBasisType.WrongErrorLow : ScoreBasisType.FalseErrorLow;
                            break;
                        case ErrorSeverity.Medium:
                            score = tooFew ? ScoreBasisType.WrongErrorMedium : ScoreBasisType.FalseErrorMedium;
                            break;
                        case ErrorSeverity.High:
                            score = tooFew ? ScoreBasisType.WrongErrorHigh : ScoreBasisType.FalseErrorHigh;
                            break;
                        default:
                            Debug.LogError("Unhandled severity: " + part.Errors[i].Severity);
                            break;
                    }

                    mResult.AddEvaluation(score);
                }
                else if (part.InputErrors[error.ErrorIndex] == true)
                {
                    //Correct, user has reported error correctly
                    mResult.AddEvaluation(ScoreBasisType.Correct);
                    // The only place found-error texts are added, and it feeds the zero-star check
                    // in Calculate.
                    mResult.AddFoundErrorText(error.Error);
                }
            }
        }

        /// <summary>
        /// Maps an outcome to stars lost; types with no case log an error and cost 0.
        /// </summary>
        public static int GetScore(ScoreBasisType type)
        {
            switch (type)
            {
                case ScoreBasisType.Correct:
                    return 0; //Stars gained, no penalty
                case ScoreBasisType.FalseReport:
                    return kFalseReport;
                case ScoreBasisType.MissedReport:
                    return kMissedReport;
                case ScoreBasisType.MissedErrorLow:
                    return kMissedErrorLow;
                case ScoreBasisType.MissedErrorMedium:
                    return kMissedErrorMedium;
                case ScoreBasisType.MissedErrorHigh:
                    return kMissedErrorHigh;
                case ScoreBasisType.WrongErrorLow:
                case ScoreBasisType.FalseErrorLow:
                    return kWrongErrorLow;
                case ScoreBasisType.WrongErrorMedium:
                case ScoreBasisType.FalseErrorMedium:
                    return kWrongErrorMedium;
                case ScoreBasisType.WrongErrorHigh:
                case ScoreBasisType.FalseErrorHigh:
                    return kWrongErrorHigh;
            }

            Debug.LogError("Unhandled ScoreErrorType: " + type);
            return 0;
        }
    }
}
