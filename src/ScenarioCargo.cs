/*
 * A cargo entry: the base class reads name, model and errors, then this adds weight, placement,
 * size, lashings and optional localized extra info. It also derives whether the friction mats are
 * missing, which Cargo uses to hide them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dratetia
{
	public class ScenarioCargo : ScenarioInspectable
	{
		const string kKeyWeight = "Weight";
		const string kKeyPosition = "Position";
		const string kKeySize = "Size";
		const string kKeyDisplaySize = "DisplaySize";
		const string kKeyCenterOfGravity = "CenterOfGravity";
		const string kKeyLashings = "Lashings";
		const string kKeyExtraInfo = "ExtraInfo";
		
		const string kTagFrictionMat = "Error_Cargo_FrictionMats";
		
		LocalizedString mExtraInfoString;
		
		public ScenarioCargo(Dictionary<string, object> data, Scenario scenario) : base(data, scenario)
		{
			Weight = DataParser.Get<int>(data, kKeyWeight);
			Position = DataParser.GetVector3(data, kKeyPosition);
			Size = DataParser.GetVector3(data, kKeySize);
			// Without a DisplaySize key, the physical Size is used for display.
			if (data.ContainsKey(kKeyDisplaySize))
			{
				DisplaySize = DataParser.GetVector3(data, kKeyDisplaySize);
			}
			else
			{
				DisplaySize = Size;
			}
			// Lashings are parsed with this cargo as their owner, so each ScenarioLashing can
			// reach its cargo.
			Lashings = DataParser.GetLashings(data, kKeyLashings, this, scenario);
			
			if (data.ContainsKey(kKeyCenterOfGravity))
			{
				CenterOfGravity = DataParser.GetVector3(data, kKeyCenterOfGravity);
			}
			else
			{
				// The default centre of gravity is half the display size; for example a display
				// size of (2, 1, 4) gives (1, 0.5, 2).
				CenterOfGravity = DisplaySize / 2f;
			}
			
			if (data.ContainsKey(kKeyExtraInfo))
			{
				ExtraInfo = TextManager.Get(DataParser.Get<string>(data, kKeyExtraInfo));
			}
			
			// Any error whose tag is the friction-mat tag sets the flag. Errors with an
			// out-of-range index have a null tag and never match.
			for (var i = 0; i < Errors.Length; ++i)
			{
				if (Errors[i].ErrorTag == kTagFrictionMat)
				{
					IsMissingFrictionMats = true;
					break;
				}
			}
		}
		
		public int Weight { get; private set; }
		public Vector3 Position { get; private set; }
		public Vector3 Size { get; private set; }
		public Vector3 DisplaySize { get; private set; }
		public Vector3 CenterOfGravity { get; private set; }
		public ScenarioLashing[] Lashings { get; private set; }
		public bool IsMissingFrictionMats { get; private set; }
		/// <summary>
		/// Null when the data has no ExtraInfo key.
		/// </summary>
		public string ExtraInfo { get; private set; }
	}
}
