/*
 * Keeps the scenario JSON assets, the index of the active one, and the best star count per
 * scenario, saved to PlayerPrefs as a JSON array. The index is -1 after Awake, so
 * SetActiveScenario must come before GetScenarioData or ReportResult.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace dratetia
{
	public class ScenarioManager : MonoBehaviour
	{
		[SerializeField] TextAsset[] mScenarioData;
		
		const string kPrefScores = "StarData";
		
		public static int ScenarioCount { get { return Instance.mScenarioData.Length; } }
		
		public static int CurrentScenarioIndex { get; private set; }
		
		static ScenarioManager Instance;
		
		int[] mStars;
		
		void Awake()
		{
			Instance = this;
			CurrentScenarioIndex = -1;
			Load();
		}
		
		void Save()
		{
			PlayerPrefs.SetString(kPrefScores, Json.Serialize(mStars));
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// Entries past the current scenario count are ignored and missing ones stay 0; for example
		/// stored [3,2] with 4 scenarios gives [3,2,0,0]. MiniJSON returns numbers as long, hence
		/// the double cast.
		/// </summary>
		void Load()
		{
			mStars = new int[ScenarioCount];
			var data = PlayerPrefs.GetString(kPrefScores, string.Empty);
			if (!string.IsNullOrEmpty(data))
			{
				var list = Json.Deserialize<List<object>>(data);
				for (int i = 0; i < mStars.Length && i < list.Count; ++i)
				{
					mStars[i] = (int)(long)list[i];
				}
			}
		}
		
		public static void SetActiveScenario(int index)
		{
			CurrentScenarioIndex = index;
		}
		
		public static string GetScenarioData()
		{
			return Instance.mScenarioData[CurrentScenarioIndex].text;
		}
		
		public static int GetStarCount(int index)
		{
			return Instance.mStars[index];
		}
		
		/// <summary>
		/// Only a higher star count replaces the stored best, but the data is saved on every
		/// report.
		/// </summary>
		public static void ReportResult(ScoreResult result)
		{
			if (result.StarCount > Instance.mStars[CurrentScenarioIndex])
			{
				Instance.mStars[CurrentScenarioIndex] = result.StarCount;
			}
			Instance.Save();
		}
	}
}
