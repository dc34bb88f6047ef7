/*
 * Data common to cargo and lashings: localized name, model name and parsed errors. It also holds
 * the player's answer state, which Inspectable reads to choose a highlight.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dratetia
{
	public class ScenarioInspectable
	{
		const string kKeyName = "Name";
		const string kKeyError = "Error";
		const string kKeyModel = "ModelName";
		
		public ScenarioInspectable(Dictionary<string, object> data, Scenario scenario)
		{
			Name = TextManager.Get(DataParser.Get<string>(data, kKeyName));
			ModelName = DataParser.Get<string>(data, kKeyModel);
			
			// An exact runtime type check, so only ScenarioLashing itself uses the lashing
			// alternatives.
			var isLashing = (GetType() == typeof(ScenarioLashing));
			Errors = DataParser.GetErrors(data, kKeyError, scenario, isLashing);
			
			// One false flag per alternative in the matching list, so flag i lines up with
			// alternative i.
			InputErrors = new bool[isLashing ? scenario.LashingErrorAlternatives.Length : scenario.CargoErrorAlternatives.Length];
		}
		
		public string Name { get; private set; }
		public ScenarioError[] Errors { get; private set; }
		public string ModelName { get; private set; }
		
		public bool InputCorrect { get; set; }
		public bool InputFaulty { get; set; }
		public bool[] InputErrors { get; set; }
	}
}
