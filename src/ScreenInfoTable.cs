/*
 * Returns to the main menu when Escape is pressed or the back button is used.
 */
using UnityEngine;

namespace dratetia {
public class ScreenInfoTable : MonoBehaviour
{
    void Update() {
		if ( Input.GetKeyDown( KeyCode.Escape ) ) {
			UIManager.Open( UILocation.Main, -1f );
		}
	}

	public void ButtonBack() {
		UIManager.Open( UILocation.Main, -1f );
	}
}
}
