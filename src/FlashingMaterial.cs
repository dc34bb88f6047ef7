/*
 * Pulses the emission colour of a set of renderers between each one's starting emission and
 * mFlashColor. Initialize copies the renderer list into per-renderer material instances, so
 * AddRenderers must come before it. The component enables itself only while it animates:
 * SetFlashing(true) loops, and SetFlashing(false) lets the timer run back to 0 at double speed and
 * then disables it. SetStaticColor stops the animation and sets a fixed emission.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dratetia
{
	public class FlashingMaterial : MonoBehaviour
	{
		[SerializeField] List<Renderer> mRenderers;
		Material[] mMaterials;
		Color[] mStartColors;
		bool mIsFlashing;
		float mTimer;
		bool mIsNegative;
		const string kEmissionColor = "_EmissionColor";
		
		[SerializeField] float mFlashSpeed = 2f;
		[SerializeField] Color mFlashColor = Color.blue;
		
		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor, filling the list
		/// with every child renderer.
		/// </summary>
		void Reset()
		{
			mRenderers = new List<Renderer>(GetComponentsInChildren<Renderer>());
		}
		
		public void Initialize()
		{
			mMaterials = new Material[mRenderers.Count];
			mStartColors = new Color[mMaterials.Length];
			for (var i = 0; i < mMaterials.Length; ++i)
			{
				// Renderer.material gives each renderer its own instance, so emission changes stay
				// local; the starting emission is saved to lerp back to.
				mMaterials[i] = mRenderers[i].material;
				mStartColors[i] = mMaterials[i].GetColor(kEmissionColor);
				mMaterials[i].EnableKeyword("_EMISSION");
				enabled = false;
			}
		}
		
		public void AddRenderers(Renderer[] renderers)
		{
			mRenderers.AddRange(renderers);
		}
		
		public void SetFlashing(bool isFlashing)
		{
			mIsFlashing = isFlashing;
			enabled = true;
			if (mIsFlashing)
			{
				mTimer = 0f;
				mIsNegative = false;
			}
			else
			{
				mIsNegative = true;
			}
		}
		
		public void SetStaticColor(Color color)
		{
			// With the timer at 0 and direction negative, a later SetFlashing(false) drops below 0
			// on its first frame, restores the start colours and disables itself.
			mTimer = 0f;
			enabled = false;
			mIsNegative = true;
			for (var i = 0; i < mMaterials.Length; ++i)
			{
				mMaterials[i].SetColor(kEmissionColor, color);
			}
		}
		
		void Update()
		{
			// Example: with speed 2 a rise from 0 to 1 takes 0.5 s, so a full pulse is 1 s, and a
			// fade-out from 1 takes 0.25 s.
			mTimer += Time.deltaTime * mFlashSpeed * (mIsNegative ? -1f : 1f) * (mIsFlashing ? 1f : 2f);
			// The timer bounces at 0 and 1 and stops only when it falls below 0 while not
			// flashing; Color.Lerp clamps, so overshoot never passes the end colours.
			if ((mTimer < 0 && mIsNegative) || (mTimer > 1 && !mIsNegative))
			{
				mIsNegative = !mIsNegative;
				if (mTimer < 0 && !mIsFlashing)
				{
					enabled = false;
				}
			}
			for (var i = 0; i < mMaterials.Length; ++i)
			{
				mMaterials[i].SetColor(kEmissionColor, Color.Lerp(mStartColors[i], mFlashColor, mTimer));
			}
		}
	}
}
