/*
 * A lashing error choice that also derives, from its exact data tag, which image type to show and
 * whether edge protection is present.
 */
using UnityEngine;

namespace dratetia
{
	public class LashingErrorAlternative : ErrorAlternative
	{
		private const string kNoEdgeProtection = "Error_Tool_EdgeProtection";
		private const string kStrapWorn = "Error_Tool_StrapWorn";
		private const string kStrapCut = "Error_Tool_StrapCut";
		private const string kStrapNoLabel = "Error_Tool_StrapNoLabel";
		private const string kStrapKnot = "Error_Tool_StrapKnot";
		private const string kChainWorn = "Error_Tool_ChainWorn";
		
		public LashingErrorAlternative(string dataTag) : base(dataTag)
		{
			LashingType = GetImageType(dataTag);
			// Only the edge-protection tag gives false; every other tag, including unknown ones,
			// counts as protected.
			HasEdgeProtection = (dataTag != kNoEdgeProtection);
		}
		
		public LashingImageType LashingType { get; private set; }
		public bool HasEdgeProtection { get; private set; }
		
		
		/// <summary>
		/// An exact string match maps the five tool tags to image types; anything else, the
		/// edge-protection tag included, gives None.
		/// </summary>
		private LashingImageType GetImageType(string dataTag)
		{
			switch(dataTag)
			{
			case kStrapWorn: return LashingImageType.StrapWorn;
			case kStrapCut: return LashingImageType.StrapCut;
			case kStrapNoLabel: return LashingImageType.StrapNoLabel;
			case kStrapKnot: return LashingImageType.StrapKnot;
			case kChainWorn: return LashingImageType.ChainWorn;
			default: return LashingImageType.None;
			}
		}
	}
}
