/*
 * Parses a scenario's JSON into the floor model name, the cargo and lashing error alternatives,
 * and the cargo list. The alternatives are read before the cargo because each cargo's errors, and
 * those of its lashings, resolve their indices against these arrays and size their input arrays
 * from them. A missing alternatives section is logged and leaves both arrays null.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace dratetia
{
	public class Scenario
	{
		const string kKeyFloorModel = "FloorModel";
		const string kKeyErrorAlternatives = "ErrorAlternatives";
		const string kKeyErrorCargo = "CargoErrors";
		const string kKeyErrorLashing = "LashingErrors";
		const string kKeyCargo = "Cargo";
		
		public Scenario(string jsonData)
		{
			var data = Json.Deserialize<Dictionary<string, object>>(jsonData);
			
			FloorName = DataParser.Get<string>(data, kKeyFloorModel);
			if (data.ContainsKey(kKeyErrorAlternatives))
			{
				var dict = data[kKeyErrorAlternatives] as Dictionary<string, object>;
				CargoErrorAlternatives = DataParser.GetErrorAlternatives(dict, kKeyErrorCargo);
				LashingErrorAlternatives = DataParser.GetLashingErrorAlternatives(dict, kKeyErrorLashing);
			}
			else
			{
				Debug.LogError("Scenario has no error alternatives!");
			}
			
			// The cargo list is read directly, without a key check, and each entry gets this
			// scenario so it can reach the alternatives.
			var cargoData = data[kKeyCargo] as List<object>;
			Cargo = new ScenarioCargo[cargoData.Count];
			for (var index = 0; index < Cargo.Length; ++index)
			{
				Cargo[index] = new ScenarioCargo(cargoData[index] as Dictionary<string, object>, this);
			}
		}
		
		public string FloorName { get; private set; }
		public ErrorAlternative[] CargoErrorAlternatives { get; private set; }
		public LashingErrorAlternative[] LashingErrorAlternatives { get; private set; }
		public ScenarioCargo[] Cargo { get; private set; }
	}
}
