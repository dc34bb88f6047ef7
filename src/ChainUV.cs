/*
 * At start, sets the chain material's horizontal texture scale to the larger of the grandparent's
 * x and z scale, so the tiling follows the scaled length; other texture scale components are kept.
 */
using UnityEngine;

namespace dratetia
{
	[RequireComponent(typeof(Renderer))]
	public class ChainUV : MonoBehaviour
	{
		void Start()
		{
			var material = GetComponent<Renderer>().material;
			var scale = material.mainTextureScale;
			var part = transform.parent.parent.localScale;
			scale.x = Mathf.Max(part.x, part.z);
			material.mainTextureScale = scale;
		}
	}
}
