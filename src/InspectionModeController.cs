/*
 * Runs one inspection session. BeginScenario activates the scenario data, wraps it in a Scenario,
 * has the builder spawn the scene, opens the inspection UI and switches the camera. Each frame a
 * press and release with little movement becomes a click, which is raycast into the scene and
 * either opens the inspection screen for the hit item or hides it on a miss. CheckCanFinish
 * requires every cargo and lashing to be marked before Finish hands the scenario to the result
 * screen. The static methods all go through one instance set in Awake, so exactly one controller
 * must be awake before any of them is called.
 */
using UnityEngine;

namespace dratetia
{
    public class InspectionModeController : MonoBehaviour
    {
        [SerializeField]
        private InspectionScenarioBuilder mScenarioBuilder = null;

        private Scenario mScenario;
        private Vector2 mInputStartPosition;
        private bool mPrevHasInput;
        private bool mIsClick;

        private bool mWasPopup;

        /// <summary>
        /// Set in Awake and dereferenced without checks by every static member, so calling them
        /// earlier throws.
        /// </summary>
        private static InspectionModeController Instance;

        public static Scenario CurrentScenario
        {
            get { return Instance.mScenario; }
        }

        private void Awake()
        {
            Instance = this;
        }

        public static void BeginScenario(int index)
        {
            ScenarioManager.SetActiveScenario(index);

            var initialData = ScenarioManager.GetScenarioData();

            Instance.Begin(new Scenario(initialData));
        }

        public static void Finish()
        {
            ScreenResult.Begin(Instance.mScenario);
        }

        public static void Clear()
        {
            Instance.mScenarioBuilder.Clear();
        }

        public static bool CheckCanFinish()
        {
            return CheckAllReported(Instance.mScenario);
        }

        /// <summary>
        /// Returns false at the first cargo or lashing with neither flag set; a scenario with no
        /// cargo counts as fully reported.
        /// </summary>
        private static bool CheckAllReported(Scenario scenario)
        {
            for (int i = 0; i < scenario.Cargo.Length; i++)
            {
                ScenarioCargo cargo = scenario.Cargo[i];

                if (!cargo.InputCorrect && !cargo.InputFaulty)
                {
                    return false;
                }

                for (int j = 0; j < cargo.Lashings.Length; j++)
                {
                    ScenarioLashing lashing = cargo.Lashings[j];

                    if (!lashing.InputCorrect && !lashing.InputFaulty)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void Begin(Scenario scenario)
        {
            mScenario = scenario;

            mScenarioBuilder.Build(mScenario);

            UIManager.Open(UILocation.Inspection, -1f);

            CameraController.SetMode(CameraController.Mode.Inspect);
        }

        private void Update()
        {
            // While there is no scenario, a popup or a UI transition, click tracking is reset so a
            // press begun during them can't complete as a click afterwards.
            if (mScenario == null || PopupManager.IsShowing || UIManager.IsTransition)
            {
                mIsClick = false;
                mPrevHasInput = false;

                // Remembers that a popup was showing so that the press which closed it is
                // swallowed once it is gone.
                mWasPopup = PopupManager.IsShowing;

                return;
            }

            if (mWasPopup)
            {
                // Eat this input because it was used to close a popup.
                mWasPopup = InspectionInput.HasInput();
            }
            else
            {
                UpdateClicking();
            }
        }

        private void UpdateClicking()
        {
            // Compares this frame with the last to detect three states: press start, press held,
            // and release.
            bool hasInput = InspectionInput.HasInput();

            if (!mPrevHasInput && hasInput)
            {
                // On input start.

                mInputStartPosition = InspectionInput.GetInput();
                mIsClick = true;
            }
            else if (mIsClick && mPrevHasInput && hasInput)
            {
                // Input during.
                Vector2 drag = InspectionInput.GetInput() - mInputStartPosition;

                // Dividing by screen size makes the threshold independent of resolution; on
                // 1920x1080, moving 100 px sideways and 50 px vertically gives 0.052 + 0.046 =
                // 0.098, above 0.075, so it becomes a drag and no click fires.
                drag.x /= Screen.width;
                drag.y /= Screen.height;

                float dragAmount = Mathf.Abs(drag.x) + Mathf.Abs(drag.y);

                if (dragAmount > 0.075f)
                {
                    // Not a click.
                    mIsClick = false;
                }
            }
            else if (mPrevHasInput && !hasInput && mIsClick)
            {
                // On input end.

                Click(InspectionInput.GetInput());
            }

            // Stored after the checks so the next frame can see the press edge.
            mPrevHasInput = hasInput;
        }

        private void Click(Vector2 screenPosition)
        {
            if (InspectionInput.IsAnyInputOnUI())
            {
                // Did not click in area.
                return;
            }

            Ray ray = CameraController.Cam.ScreenPointToRay(screenPosition);
            RaycastHit hit;

            bool hadInspectableHit = false;

            // Only the nearest collider is considered; if it has no InspectionCollider or no
            // connected item, the click counts as a miss.
            if (Physics.Raycast(ray, out hit))
            {
                InspectionCollider inspectable = hit.collider.GetComponent<InspectionCollider>();

                if (inspectable != null && inspectable.ConnectedTo != null)
                {
                    OnClickInspectable(inspectable.ConnectedTo);
                    hadInspectableHit = true;
                }
            }

            // Tapping empty scene closes an open inspection panel.
            if (!hadInspectableHit && ScreenInspection.IsInspecting)
            {
                ScreenInspection.Hide();
            }
        }

        private void OnClickInspectable(Inspectable inspectable)
        {
            ScreenInspection.Display(mScenario, inspectable);
        }
    }
}
