/*
 * Reads the pointer from the first touch, or else from the left mouse button, and decides whether
 * a screen point is covered by interface rather than the 3D scene: an open popup, the inspection
 * panel strip on the left, or the control area.
 */
using UnityEngine;

namespace dratetia
{
    public static class InspectionInput
    {
        public static bool HasInput()
        {
            if (Input.touchCount > 0)
            {
                return true;
            }

            return Input.GetMouseButton(0);
        }

        public static Vector2 GetInput()
        {
            if (Input.touchCount > 0)
            {
                return Input.touches[0].position;
            }

            return Input.mousePosition;
        }

        public static bool IsAnyInputOnUI()
        {
            if (PopupManager.IsShowing)
            {
                return true;
            }

            var input = GetInput();

            if (ScreenInspection.IsInspecting && input.x < ScreenInspection.ScreenspaceWidth)
            {
                return true;
            }

            // Unity screen coordinates start at the bottom left, so this area is the region above
            // and to the right of the stored corner.
            if (input.x > ScreenInspection.ControlScreenspaceArea.x)
            {
                if (input.y > ScreenInspection.ControlScreenspaceArea.y)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
