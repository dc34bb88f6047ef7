/*
 * Base for selectable scene objects. Subclasses supply InspectionData and call
 * InitializeInspectable, which points every collider back to this object and prepares the flash
 * material. SetSelected maps selection and answer state to a highlight and plays the select sound
 * on selection.
 */
using UnityEngine;

namespace dratetia
{
	public abstract class Inspectable : MonoBehaviour
	{
		[SerializeField] protected FlashingMaterial mFlashMaterial;
		[SerializeField] bool mUseStrongHighlight;
		[SerializeField] InspectionCollider[] mColliders;
		[SerializeField] SoundSystem.Sound mSelectSound;
		
		static readonly Color kColorChecked = new Color(0.1f, 0.1f, 0.0f);
		static readonly Color kColorCheckedStrong = new Color(0.2f, 0.2f, 0.0f);
		
		public abstract ScenarioInspectable InspectionData { get; }
		
		protected void InitializeInspectable()
		{
			for (var i = 0; i < mColliders.Length; ++i)
			{
				mColliders[i].Initialize(this);
			}
			mFlashMaterial.Initialize();
		}
		
		/// <summary>
		/// Selected means flashing. Deselected after an answer (correct or faulty) means a fixed
		/// dim yellow emission, brighter when mUseStrongHighlight is set. Otherwise the flash fades
		/// out.
		/// </summary>
		public void SetSelected(bool isSelected)
		{
			if (mFlashMaterial != null)
			{
				if (isSelected)
				{
					mFlashMaterial.SetFlashing(true);
				}
				else if(InspectionData.InputCorrect || InspectionData.InputFaulty)
				{
					mFlashMaterial.SetStaticColor(mUseStrongHighlight ? kColorCheckedStrong : kColorChecked);
				}
				else
				{
					mFlashMaterial.SetFlashing(false);
				}
			}
			
			if (isSelected)
			{
				mSelectSound.Play();
			}
		}
	}
}
