/*
 * Scene cargo object: Initialize applies the parsed size and position, links colliders and the
 * flash material through the base class, and hides the optional friction-mat object when the data
 * marks the mats as missing. InspectionData stays null until Initialize has run.
 */
using UnityEngine;

namespace dratetia
{
	public class Cargo : Inspectable
	{
		[Header("Optional Friction Tools")]
		[SerializeField] GameObject mFrictionMats;
		
		public ScenarioCargo CargoData { get; private set; }
		public override ScenarioInspectable InspectionData { get { return CargoData; } }
		
		public void Initialize(ScenarioCargo data)
		{
			CargoData = data;
			var transform = this.transform;
			transform.localScale = CargoData.Size;
			transform.localPosition = CargoData.Position;
			InitializeInspectable();
			if (data.IsMissingFrictionMats && mFrictionMats != null) mFrictionMats.SetActive(false);
		}
	}
}
