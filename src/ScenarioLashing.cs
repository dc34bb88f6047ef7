/*
 * One lashing on a cargo, holding its owner and the lashing values. Optional fields get defaults:
 * Count 1, Angle and AngleBeta -1, LashingType None, StraightPosition zero. Each lashing also gets
 * a sequential SpriteSeed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dratetia
{
	public class ScenarioLashing : ScenarioInspectable
	{
		/// <summary>
		/// Static and never reset here, so seeds keep rising across every lashing built in the
		/// process, starting at 0.
		/// </summary>
		private static int mNextLashingSeed = 0;
		
		const string kKeyCount = "Count";
		const string kKeyCapacity = "Capacity";
		const string kKeyTension = "Tension";
		const string kKeyAngle = "Angle";
		const string kKeyAngleBeta = "AngleBeta";
		const string kKeyLashingType = "LashingType";
		const string kKeyStraightPosition = "StraightPosition";
		
		public ScenarioLashing(Dictionary<string, object> data, ScenarioCargo cargo, Scenario scenario) : base(data, scenario)
		{
			if (data.ContainsKey(kKeyCount))
			{
				Count = DataParser.Get<int>(data, kKeyCount);
			}
			else
			{
				Count = 1;
			}
			
			Cargo = cargo;
			Capacity = DataParser.Get<int>(data, kKeyCapacity);
			Tension = DataParser.Get<int>(data, kKeyTension);
			
			if (data.ContainsKey(kKeyAngle))
			{
				Angle = DataParser.Get<int>(data, kKeyAngle);
			}
			else
			{
				Angle = -1;
			}
			
			if (data.ContainsKey(kKeyAngleBeta))
			{
				AngleBeta = DataParser.Get<int>(data, kKeyAngleBeta);
			}
			else
			{
				AngleBeta = -1;
			}
			
			if (data.ContainsKey(kKeyLashingType))
			{
				LashingType lashing;
				// The success flag is not checked, and a warning is logged whenever the resulting
				// value is None.
				DataParser.TryParseEnum((string)data[kKeyLashingType], out lashing);
				LashingType = lashing;
				if (LashingType == LashingType.None)
				{
					Debug.LogWarning("Unknown LashingType: " + data[kKeyLashingType].ToString());
				}
			}
			else
			{
				LashingType = LashingType.None;
			}
			
			if (data.ContainsKey(kKeyStraightPosition))
			{
				StraightPosition = DataParser.GetVector3(data, kKeyStraightPosition);
			}
			
			SpriteSeed = mNextLashingSeed++;
		}
		
		public int Count { get; private set; }
		public ScenarioCargo Cargo { get; private set; }
		public int Capacity { get; private set; }
		public int Tension { get; private set; }
		public int Angle { get; private set; }
		public int AngleBeta { get; private set; }
		public LashingType LashingType { get; private set; }
		public Vector3 StraightPosition { get; private set; }
		
		public int SpriteSeed { get; private set; }
		
		/// <summary>
		/// Replaces the parsed angle after construction.
		/// </summary>
		public void SetAngle(int angle)
		{
			Angle = angle;
		}
		
	}
}
