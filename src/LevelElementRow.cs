/*
 * Exposes the level elements of one row, as assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    public class LevelElementRow : MonoBehaviour
    {
        [SerializeField] private LevelElement[] mElements;

        public LevelElement[] Elements { get { return mElements; } }
    }
}
