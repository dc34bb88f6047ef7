/*
 * Runs the cargo inspection screen: camera mode and zoom buttons, the info-table menu and table
 * panels, the finish and exit flows, and a one-time table tutorial. Awake stores the instance in a
 * static field. Static properties read through it, so other classes can ask whether inspection or
 * a table is showing and how much screen width the UI occupies, and they get neutral values before
 * any instance exists. RefreshUI rebuilds one menu entry per active table, and each entry's index
 * is later used by ButtonTableMenu to pick the table to show. Escape closes the topmost open panel
 * first.
 */
using UnityEngine.UI;
using UnityEngine;

namespace dratetia
{
    public class ScreenInspection : ScreenBase
    {
        [SerializeField] private UISlideElement mLevelSlide;
        [SerializeField] private Text mLevelText;
        [SerializeField] private UICargoInspection mCargoInspectionUI;
        [SerializeField] private RectTransform mCameraControlArea;
        [SerializeField] private UISlideElement mTableMenuSlide;
        [SerializeField] private TableMenuEntry mTableMenuScenePrefab;
        [SerializeField] private UISlideElement mTableSlide;
        [SerializeField] private InfoTable mInfoTable;
        [SerializeField] private GameObject mTableTutorial;

        /// <summary>
        /// Pixel width and height of the screen not covered by the camera control area, computed
        /// once in Start.
        /// </summary>
        private Vector2 mControlArea;
        private string[] mActiveTables;
        private TableMenuEntry[] mTableMenuEntries;
        private bool mHasShownTableTutorial;

        private static ScreenInspection Instance;
        /// <summary>
        /// PlayerPrefs key. A stored value of 1 means the table tutorial has already been
        /// dismissed.
        /// </summary>
        private const string kPrefTableTutorial = "HasShownTableTutorial";

        public static bool IsInspecting { get { return Instance != null ? Instance.mCargoInspectionUI.IsShowing : false; } }
        public static bool IsShowingTable { get { return Instance != null ? Instance.mTableSlide.IsIn : false; } }
        public static Vector2 ControlScreenspaceArea { get { return Instance != null ? Instance.mControlArea : Vector2.zero; } }
        /// <summary>
        /// Width in pixels taken by the visible UI. It is the full screen while a table is shown,
        /// and the main plus secondary areas while the lashing view or the table menu is open.
        /// Otherwise it is the main area only.
        /// </summary>
        public static float ScreenspaceWidth
        {
            get
            {
                if (Instance == null)
                {
                    return 0f;
                }
                if(IsShowingTable)
                {
                    return Screen.width;
                }

                UICargoInspection inspectionUI = Instance.mCargoInspectionUI;

				return inspectionUI.IsShowingLashing || Instance.mTableMenuSlide.IsIn ? inspectionUI.MainAreaWidth + inspectionUI.SecondaryAreaWidth : inspectionUI.MainAreaWidth;	
			}
        }

        private void Awake()
        {
            Instance = this;
            mHasShownTableTutorial = PlayerPrefs.GetInt(kPrefTableTutorial, 0) == 1;
            mTableTutorial.SetActive(!mHasShownTableTutorial);
        }

        private void Start()
        {
            Rect rect = mCameraControlArea.rect;
            Rect parentRect = mCameraControlArea.parent.GetComponent<RectTransform>().rect;
            mControlArea = Vector2.zero;
            // The control area's share of its parent is scaled to pixels and subtracted. On a
            // 1920-wide screen with a 1440-wide control rect in a 1920-wide parent this gives 1920
            // - 1440 = 480.
            mControlArea.x = Screen.width - (Screen.width * rect.width / parentRect.width);
            mControlArea.y = Screen.height - (Screen.height * rect.height / parentRect.height);
        }
        public override void RefreshUI()
        {
            // Entries from the previous refresh are destroyed first, so repeated refreshes do not
            // pile up duplicates.
            for (int i = 0; mTableMenuEntries != null && i < mTableMenuEntries.Length; i++)
            {
                if (mTableMenuEntries[i] != null)
                {
                    Destroy(mTableMenuEntries[i].gameObject);
                }
            }
            mActiveTables = TableDataManager.GetActiveTables();
            mTableMenuEntries = new TableMenuEntry[mActiveTables.Length];
            Transform parent = mTableMenuScenePrefab.transform.parent;

            // The template is switched on only while cloning, so the clones start active while the
            // template itself stays hidden.
            mTableMenuScenePrefab.gameObject.SetActive(true);
            for (int i = 0; i < mActiveTables.Length; i++)
            {
                mTableMenuEntries[i] = Instantiate(mTableMenuScenePrefab, parent);
                // The loop index passed here comes back to ButtonTableMenu, which uses it to index
                // mActiveTables.
                mTableMenuEntries[i].Initialize(this, i, mActiveTables[i]);
            }
            mTableMenuScenePrefab.gameObject.SetActive(false);
        }

        public override void OnScreenEntered()
        {
            // The scenario number is shown 1-based, so index 0 reads as scenario 1.
            string body = "<color=#000000>" + TextManager.Get("Inspection_Scenario") + " " + (ScenarioManager.CurrentScenarioIndex + 1) + "</color>";
            body += "\n\n" + TextManager.Get("Popup_Tutorial");
            PopupManager.DisplayPopup(body, TextManager.Get("Popup_Inspect"), null);
        }

        public void HideTable()
        {
            mTableSlide.BeginMoveOut();
        }

        public void HideTableMenu()
        {
            mTableMenuSlide.BeginMoveOut();
        }

        public void ButtonChangeMode()
        {
            // Free switches to Locked, and any other mode switches to Free.
            CameraController.SetControlMode(CameraController.InspectMode == CameraController.InspectControlMode.Free ? CameraController.InspectControlMode.Locked : CameraController.InspectControlMode.Free);
        }

        public void ButtonFlipSide()
        {
            CameraController.FlipLockedSide();
        }

        public void ButtonZoomIn()
        {
            // The zoom step is 0.2, and ButtonZoomOut uses the same step negated.
            CameraController.Zoom(0.2f);
        }

        public void ButtonZoomOut()
        {
            CameraController.Zoom(-0.2f);
        }

        public void ButtonInfo()
        {
            PopupManager.DisplayPopup(TextManager.Get("Popup_Tutorial"), TextManager.Get("Popup_OK"));
        }

        public void ButtonTableMenu(int index)
        {
            string[,] table = TableDataManager.GetTable(mActiveTables[index]);
            mInfoTable.Show(table);
            mTableSlide.BeginMoveIn();
            mTableMenuSlide.BeginMoveOut();
        }

        public void ButtonTables()
        {
            // Any press of the tables button counts as dismissing the tutorial.
            ButtonClickTableTutorial();
            // If a table is open, pressing goes back to the menu. Otherwise the press opens the
            // menu when it is closed and closes it when it is open.
            if (mTableSlide.IsIn)
            {
                mTableSlide.BeginMoveOut();
                mTableMenuSlide.BeginMoveIn();
            }
            else if (!mTableMenuSlide.IsIn)
            {
                mTableMenuSlide.BeginMoveIn();
            }
            else
            {
                mTableMenuSlide.BeginMoveOut();
            }
        }

        public void ButtonMainMenu()
        {
            ShowExitPopup();
        }

        public void ButtonFinish()
        {
            // Finishing is allowed only when the controller agrees. Otherwise a popup about a
            // missed report is shown.
            if (InspectionModeController.CheckCanFinish())
            {
                InspectionModeController.Finish();
            }
            else
            {
                PopupManager.DisplayPopup(TextManager.Get("Inspection_MissedReport"), TextManager.Get("Popup_OK"));
            }
        }

        public void ButtonClickTableTutorial()
        {
            if (!mHasShownTableTutorial)
            {
                // Persisting the flag makes the next Awake keep the tutorial hidden.
                PlayerPrefs.SetInt(kPrefTableTutorial, 1);
                PlayerPrefs.Save();
                mTableTutorial.SetActive(false);
            }
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape closes the open table first, then the inspection panel, and only asks
                // about exiting when neither is open.
                if(mTableSlide.IsIn)
                {
                    mTableSlide.BeginMoveOut();
                }
                else if(mCargoInspectionUI.IsShowing)
                {
                    mCargoInspectionUI.ButtonHide();
                }
                else
                {
                    ShowExitPopup();
                }
            }
        }

        private void ShowExitPopup()
        {
            // Stops a second popup from stacking on one that is already open.
            if (PopupManager.IsShowing)
            {
                return;
            }
            PopupManager.DisplayPopup(TextManager.Get("Popup_ExitScenario"), TextManager.Get("Popup_Yes"), ExitToMainMenu, TextManager.Get("Popup_No"));
        }

        private void ExitToMainMenu()
        {
            UIManager.Open(UILocation.Main);
            InspectionModeController.Clear();
        }

        /// <summary>
        /// Unlike the static properties, these two assume Instance has been set by Awake.
        /// </summary>
        public static void Display(Scenario scenario, Inspectable inspectable)
        {
            Instance.mCargoInspectionUI.Display(scenario, inspectable);
        }

        public static void Hide()
        {
            Instance.mCargoInspectionUI.ButtonHide();
        }
    }
}
