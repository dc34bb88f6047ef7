/*
 * One error on a cargo or lashing: reads its index and severity, and resolves the index against
 * the scenario's lashing or cargo alternatives to get the matching text and tag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dratetia
{
	public class ScenarioError
	{
		const string kKeyError = "Error";
		const string kKeySeverity = "Severity";
		
		public ScenarioError(Dictionary<string, object> data, Scenario scenario, bool isLashing)
		{
			ErrorIndex = DataParser.Get<int>(data, kKeyError);
			FindCorrectAlternative(isLashing ? scenario.LashingErrorAlternatives : scenario.CargoErrorAlternatives);
			Severity = (ErrorSeverity)DataParser.Get<int>(data, kKeySeverity);
		}
		
		public int ErrorIndex { get; private set; }
		public string Error { get; private set; }
		public string ErrorTag { get; private set; }
		public ErrorAlternative CorrectAlternative { get; private set; }
		
		public ErrorSeverity Severity { get; private set; }
		
		/// <summary>
		/// A valid index is 0..Length-1; with 3 alternatives, index 3 is logged, and
		/// CorrectAlternative, Error and ErrorTag stay null.
		/// </summary>
		void FindCorrectAlternative(ErrorAlternative[] alternatives)
		{
			if (ErrorIndex < 0 || ErrorIndex >= alternatives.Length)
			{
				Debug.LogError("ErrorIndex out of range: " + ErrorIndex + "/" + alternatives.Length);
			}
			else
			{
				CorrectAlternative = alternatives[ErrorIndex];
				Error = CorrectAlternative.Text;
				ErrorTag = CorrectAlternative.DataTag;
			}
		}
	}
}
