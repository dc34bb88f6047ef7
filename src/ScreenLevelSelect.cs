/*
 * Builds the level grid. Enough copies of a row template are cloned to hold one element per
 * scenario, and their elements are collected into one flat array in row order. Slots past the
 * scenario count are shown empty. Each real level gets its star count and a lock state, and
 * clicking it starts that scenario through the inspection controller.
 */
using UnityEngine;

namespace dratetia
{
    public class ScreenLevelSelect : ScreenBase
    {
        [SerializeField] private LevelElementRow mRowPrefab;
        private LevelElementRow[] mRows;
        private LevelElement[] mLevelElements;

		public override void RefreshUI()
        {
            if (mRows != null)
            {
                for (int i = 0; i < mRows.Length; i++)
                {
                    if (mRows[i] != null)
                    {
                        Destroy(mRows[i].gameObject);
                    }
                }
            }
            int scenarioCount = ScenarioManager.ScenarioCount;
            int elementsPerRow = mRowPrefab.Elements.Length;
            // Ceiling division: 10 scenarios with 4 elements per row give (10 + 3) / 4 = 3 rows,
            // so 12 slots, of which the last 2 stay empty.
            int rowCount = (scenarioCount + elementsPerRow - 1) / elementsPerRow;
            mRows = new LevelElementRow[rowCount];
            mLevelElements = new LevelElement[mRows.Length * elementsPerRow];
            Transform parent = mRowPrefab.transform.parent;

            mRowPrefab.gameObject.SetActive(true);
            for (int i = 0; i < mRows.Length; i++)
            {
                mRows[i] = Instantiate(mRowPrefab, parent);
                for (int j = 0; j < mRows[i].Elements.Length; j++)
                {
                    // Row-major position, so element 1 of row 2 with 4 per row lands at index 9.
                    int index = (i * elementsPerRow) + j;
                    mLevelElements[index] = mRows[i].Elements[j];
                }
            }
            mRowPrefab.gameObject.SetActive(false);

            for (int i = 0; i < mLevelElements.Length; i++)
            {
                if (i >= scenarioCount)
                {
                    mLevelElements[i].InitializeEmpty();
                    continue;
                }

                int starCount = ScenarioManager.GetStarCount(i);
                // A level is locked only when it is not the first, has no stars, and the level
                // before it also has no stars. Level 0 is therefore never locked.
                bool locked = i > 0 && starCount <= 0 && !(ScenarioManager.GetStarCount(i - 1) > 0);
                mLevelElements[i].Initialize(OnClickLevel, i, locked, starCount);
            }
        }

        private void OnClickLevel(int index)
        {
            InspectionModeController.BeginScenario(index);
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                ButtonBack();
            }
        }

        public void ButtonBack()
        {
            UIManager.Open(UILocation.Main);
        }
    }
}
