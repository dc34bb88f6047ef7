/*
 * Result screen type deriving from ScreenBase, declaring no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    public class ScreenSimulation : ScreenBase
    {
	}
}
