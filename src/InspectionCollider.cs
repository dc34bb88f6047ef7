/*
 * Holds a back-reference from a collider to the Inspectable that owns it; ConnectedTo is null
 * until that Inspectable calls Initialize.
 */
using UnityEngine;

namespace dratetia
{
	[RequireComponent(typeof(Collider))]
	public class InspectionCollider : MonoBehaviour
	{
		public Inspectable ConnectedTo { get; private set; }
		
		public void Initialize(Inspectable inspectable)
		{
			ConnectedTo = inspectable;
		}
	}
}
