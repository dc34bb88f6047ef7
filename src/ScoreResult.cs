/*
 * Holds one scoring pass: a count per outcome type, the texts of correctly found errors kept
 * sorted, and a star count that cannot go below zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dratetia
{
    public class ScoreResult
    {
        public ScoreResult()
        {
            ScoreBasis = new Dictionary<ScoreBasisType, int>();
            FoundErrors = new List<string>();
        }

        public int StarCount { get; private set; }
        public int[] StarScoreRequirement { get; private set; }
        public Dictionary<ScoreBasisType, int> ScoreBasis { get; private set; }
        public List<string> FoundErrors { get; private set; }

        public void SetStarCount(int starCount)
        {
            // Negative totals from Calculate become 0.
            StarCount = Mathf.Max(0, starCount);
        }

        public void SetStarScoreRequirement(int[] score)
        {
            StarScoreRequirement = score;
        }

        public void AddEvaluation(ScoreBasisType error)
        {
            if (ScoreBasis.ContainsKey(error) == false)
                ScoreBasis[error] = 0;

            ScoreBasis[error]++;
        }

        public void AddFoundErrorText(string foundError)
        {
            FoundErrors.Add(foundError);
            // Re-sorted after every add, so the order is alphabetical regardless of inspection
            // order.
            FoundErrors.Sort();
        }
    }
}
