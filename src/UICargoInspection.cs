/*
 * Shows a sliding panel with the data of one selected cargo or lashing item and lets the user mark
 * it correct or faulty and pick error alternatives. Display fills the text fields and spawns one
 * alternative row per scenario error entry, but only once the slide element is fully out.
 * Otherwise it starts the slide-out, remembers the request, and LateUpdate calls Display again
 * each frame until the panel is out. Toggle clicks only raise a flag, and LateUpdate then copies
 * the toggle states into the item's InspectionData. The alternative rows write their own picks
 * straight into that same InspectionData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    /// <summary>
    /// Controls the little panel that appears while inspecting cargo
    /// and lashing. Also manages the wrong cargo alternatives.
    /// </summary>
    public class UICargoInspection : MonoBehaviour
    {
        //==============
        // Variables
        //==============
        // Editor
        [SerializeField] private ScreenInspection mScreen;
        [SerializeField] private UISlideElement mSlideElement;

        [SerializeField] private RectTransform mMainBox;
        [SerializeField] private RectTransform mSecondaryBox;

        [Header("Info")]
        [SerializeField] private Text mTitle;
        [SerializeField] private Text mInfoTitle;
        [SerializeField] private Text mInfoBody;
        [SerializeField] private Text mInfoFreeText;
        [SerializeField] private Image mLashingImage;

        [Header("Report Area")]
        [SerializeField] private Toggle mToggleError;
        [SerializeField] private Toggle mToggleCorrect;
        [SerializeField] private GameObject mErrorAlternativeList;
        [SerializeField] private UIErrorAlternative mErrorUIPrefab;

        // Private
        private Scenario mScenario;

        private Inspectable mCurrentInspectable;
        private bool mWantDisplay;
        private bool mNeedToggleUpdate;

        private UIErrorAlternative[] mAlternatives;

        //===========
        // Public
        //===========
        public float MainAreaWidth { get; private set; }
        public float SecondaryAreaWidth { get; private set; }

        public bool IsShowing { get { return mSlideElement.IsIn; } }
        public bool IsShowingLashing { get { return mLashingImage.enabled; } }

        //===========
        // Methods
        //===========
        private void Start()
        {
            // Calculate the width of the left and right boxes in world space
            RectTransform main = mMainBox.GetComponent<RectTransform>();
            RectTransform second = mSecondaryBox.GetComponent<RectTransform>();
            RectTransform panel = this.transform.GetComponent<RectTransform>();

            // Each width is the box's fraction of the panel width scaled to screen pixels. For
            // example, a 300-wide main box in a 1200-wide panel on a 1920-pixel screen gives 0.25
            // × 1920 = 480. The result matches on-screen pixels only when the panel spans the full
            // screen width.
            float mainWidth = main.rect.width / panel.rect.width;
            this.MainAreaWidth = mainWidth * Screen.width;

            float secondaryWidth = second.rect.width / panel.rect.width;
            this.SecondaryAreaWidth = secondaryWidth * Screen.width;
        }

        public void Display(Scenario scenario, Inspectable inspectable)
        {
            this.mScenario = scenario;

            // The previous item is deselected first, so only one item stays highlighted. A
            // repeated call for the same item deselects it here and selects it again further down.
            if (mCurrentInspectable != null)
            {
                mCurrentInspectable.SetSelected(false);
            }

            mCurrentInspectable = inspectable;

            // Building continues only when the panel is fully out, meaning not in and its motion
            // finished. Otherwise the panel slides out and the request is stored. LateUpdate then
            // repeats this call with the stored item until the condition holds, so the old content
            // always leaves before the new content slides in.
            if (!(!mSlideElement.IsIn && mSlideElement.IsDone))
            {
                mWantDisplay = true;
                mSlideElement.BeginMoveOut();
                mScreen.HideTableMenu();
                return;
            }

            mWantDisplay = false;

            // The previous item's alternative rows are destroyed before any new rows are built.
            Clear();

            mCurrentInspectable.SetSelected(true);

            if (mCurrentInspectable is Cargo)
            {
                BuildCargoInfo(mCurrentInspectable as Cargo);
                BuildInputArea(scenario.CargoErrorAlternatives, mCurrentInspectable.InspectionData);
            }
            else if (mCurrentInspectable is Lashing)
            {
                BuildLashingInfo(mCurrentInspectable as Lashing);
                BuildInputArea(scenario.LashingErrorAlternatives, mCurrentInspectable.InspectionData);
            }
            else
            {
                // No input area is built for other types. The panel still slides in and shows only
                // the type name as its title.
                Debug.LogError("Tried to display unknown data type: " + mCurrentInspectable.GetType().Name);
                mTitle.text = "<UNKNOWN: " + mCurrentInspectable.GetType().Name + ">";
                mInfoTitle.text = string.Empty;
                mInfoBody.text = string.Empty;
                mInfoFreeText.gameObject.SetActive(false);
            }
            
            mSlideElement.BeginMoveIn();
        }

        //--------------
        // Info
        //--------------
        private void BuildCargoInfo(Cargo cargo)
        {            ScenarioCargo data = cargo.CargoData;
            mTitle.text = data.Name;
            mInfoTitle.text = string.Empty;
            mInfoBody.text = string.Empty;

            // Each AddInfoEntry call appends one row to the parallel title and body columns.
            AddInfoEntry(TextManager.Get("Inspection_Weight"), data.Weight.ToString() + " " + TextManager.Get("Inspection_WeightUnit"));
            // The letter x in the localized label is replaced with the multiplication sign.
            AddInfoEntry(TextManager.Get("Inspection_Size").Replace("x", "×"), FormatVector(data.DisplaySize) + " " + TextManager.Get("Inspection_LengthUnit"));
            AddInfoEntry(TextManager.Get("Inspection_CenterOfGravity"), FormatVector(data.CenterOfGravity) + " " + TextManager.Get("Inspection_LengthUnit"));

            mLashingImage.enabled = false;

            string freeText = data.ExtraInfo;
            if (!string.IsNullOrEmpty(freeText))
            {
                mInfoFreeText.text = freeText;
                mInfoFreeText.gameObject.SetActive(true);
            }
            else
            {
                mInfoFreeText.gameObject.SetActive(false);
            }
        }

        private string FormatVector(Vector3 data)
        {
            // The components are printed in z, x, y order with default float formatting. For
            // example, (2, 3, 4) becomes "4 × 2 × 3".
            return data.z + " × " + data.x + " × " + data.y;
        }

        private void BuildLashingInfo(Lashing lashing)
        {
            ScenarioLashing data = lashing.LashingData;
            mTitle.text = data.Name;
            mInfoTitle.text = string.Empty;
            mInfoBody.text = string.Empty;

            AddInfoEntry(TextManager.Get("Inspection_Capacity"), data.Capacity.ToString() + " " + TextManager.Get("Inspection_CapacityUnit"));
            AddInfoEntry(TextManager.Get("Inspection_Tension"), data.Tension.ToString() + " " + TextManager.Get("Inspection_CapacityUnit"));
            // Angle rows are listed only for positive values. A zero or negative angle leaves its
            // row out.
            if (data.Angle > 0)
            {
                AddInfoEntry(TextManager.Get("Inspection_Angle"), data.Angle + "°");
            }
            if (data.AngleBeta > 0)
            {
                AddInfoEntry(TextManager.Get("Inspection_AngleBeta"), data.AngleBeta + "°");
            }

            mLashingImage.sprite = lashing.UISprite;
            // The image is hidden when the lashing has no sprite, so IsShowingLashing reports
            // false in that case.
            mLashingImage.enabled = mLashingImage.sprite != null;

            mInfoFreeText.gameObject.SetActive(false);
        }

        private void AddInfoEntry(string title, string body)
        {
            // A newline separator is added only when a row already exists. This keeps titles and
            // bodies line-aligned and avoids a blank first line. It relies on the Build*Info
            // methods emptying both texts first.
            if (!string.IsNullOrEmpty(mInfoTitle.text))
            {
                mInfoTitle.text += "\n";
                mInfoBody.text += "\n";
            }

            mInfoTitle.text += title;
            mInfoBody.text += body;
        }

        //--------------
        // Inputs
        //--------------
        private void BuildInputArea(ErrorAlternative[] errorAlternatives, ScenarioInspectable inspectable)
        {
            // Row i is tied to InspectionData.InputErrors[i] by index. InputErrors must therefore
            // hold at least as many entries as there are alternatives, because each row reads its
            // own entry during Initialize.
            mAlternatives = new UIErrorAlternative[errorAlternatives.Length];
            mToggleCorrect.isOn = inspectable.InputCorrect;
            mToggleError.isOn = inspectable.InputFaulty;
            
            // Schedules a sync so the error list visibility and the stored input match the
            // restored toggles on the next LateUpdate.
            mNeedToggleUpdate = true;

            // The prefab is a template that sits inside the list container. It is enabled while
            // cloning so the copies start active, then disabled again so the template itself never
            // shows.
            mErrorUIPrefab.gameObject.SetActive(true);
            RectTransform parent = mErrorUIPrefab.transform.parent.GetComponent<RectTransform>();

            // Resetting the container's vertical anchored position to 0 puts the new list back at
            // its top position.
            Vector2 pos = parent.anchoredPosition;
            pos.y = 0;
            parent.anchoredPosition = pos;


            for (int i = 0; i < mAlternatives.Length; i++)
            {
                mAlternatives[i] = Instantiate(mErrorUIPrefab, parent);
                mAlternatives[i].Initialize(errorAlternatives[i].Text, inspectable, i);
            }
            mErrorUIPrefab.gameObject.SetActive(false);
        }
        private void Clear()
        {
            // mAlternatives is null before the first build and after a previous Clear, so there is
            // nothing to destroy.
            if (mAlternatives == null) return;

            for (int i = 0; i < mAlternatives.Length; i++)
            {
                if (mAlternatives[i] != null)
                {
                    Destroy(mAlternatives[i].gameObject);
                }
            }

            mAlternatives = null;
        }

        //--------------
        // Ticks
        //--------------
        private void LateUpdate()
        {
            if (mWantDisplay)
            {
                // Retries a display that was deferred until the panel had finished sliding out.
                Display(mScenario, mCurrentInspectable);
            }

            if (mNeedToggleUpdate)
            {
                // The flag is cleared before the sync, so each request produces exactly one
                // update.
                mNeedToggleUpdate = false;
                UpdateToggledState();
            }
        }

        private void UpdateToggledState()
        {
            if (mCurrentInspectable == null) return;
            
            mCurrentInspectable.InspectionData.InputCorrect = mToggleCorrect.isOn;
            mCurrentInspectable.InspectionData.InputFaulty = mToggleError.isOn;
            // The error alternative list is visible only while the faulty toggle is on.
            mErrorAlternativeList.SetActive(mToggleError.isOn);

            // Choosing correct turns every alternative off. Through SetOn this also clears the
            // matching InputErrors entries.
            if (mToggleCorrect.isOn && mAlternatives != null)
            {
                for (int i = 0; i < mAlternatives.Length; i++)
                {
                    mAlternatives[i].SetOn(false);
                }
            }
        }

        //--------------
        // Actions
        //--------------
        public void ButtonHide()
        {
            mSlideElement.BeginMoveOut();
            if (mCurrentInspectable != null)
            {
                mCurrentInspectable.SetSelected(false);
                // With no current item, UpdateToggledState does nothing until another item is
                // displayed.
                mCurrentInspectable = null;
            }
            mScreen.HideTable();
            mScreen.HideTableMenu();
        }

        public void ButtonToggleReport()
        {
            // Reading the toggles is deferred to LateUpdate instead of being done inside the click
            // callback.
            mNeedToggleUpdate = true;
        }
    }
}
