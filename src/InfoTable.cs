/*
 * Builds a scrolling table from a string grid indexed [column, row] by cloning an entry prefab
 * into one generated container per column. Column 0 is built first and decides which rows are
 * section headers: rows whose other columns are all empty. Each column is sized to its widest
 * non-header cell. All columns then share the remaining root width equally, and header cells are
 * stretched across the full width and drawn on top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    public class InfoTable : MonoBehaviour
    {
        [SerializeField] private InfoTableEntry mEntryPrefab;
        [SerializeField] private Color mColorHeader;
        [SerializeField] private Color mColorHeaderText;
        [SerializeField] private Color mColorEntry1;
        [SerializeField] private Color mColorEntry2;
        [SerializeField] private Color mColorEntryText;
        [SerializeField] private float mEntrySpacing = 5f;

        private RectTransform mRoot;
        private float mRootWidth;
        private float mEntryHeight;
        private float mCanvasScale;

        private RectTransform[] mColumnRoots;

        private List<int> mHeaderLines;
        private List<InfoTableEntry> mHeaderEntries;

        private void Awake()
        {
            // Every row uses the prefab's height, so cells never grow taller for long text.
            mEntryHeight = mEntryPrefab.GetComponent<RectTransform>().sizeDelta.y;
        }

        public void Show(string[,] data)
        {
            ClearTable();
            BuildTable(data);
        }

        private void ClearTable()
        {
            if (mColumnRoots != null)
            {
                for (int i = 0; i < mColumnRoots.Length; i++)
                {
                    if (mColumnRoots[i] != null)
                        Destroy(mColumnRoots[i].gameObject);
                }
            }
        }

        private void BuildTable(string[,] data)
        {
            if (mRoot == null)
            {
                // The prefab's parent serves as the table root, and its width is read only once,
                // on the first build.
                mRoot = mEntryPrefab.transform.parent.GetComponent<RectTransform>();
                mRootWidth = mRoot.rect.width;
            }

            // An empty grid leaves the table cleared with nothing built.
            if (data.GetLength(0) == 0)
                return;

            //Reset position to top before pivoting
            Vector2 rootPos = mRoot.anchoredPosition;
            // Scrolls back to the top so a new table is not shown at the old scroll offset.
            rootPos.y = 0;
            mRoot.anchoredPosition = rootPos;

            mColumnRoots = new RectTransform[data.GetLength(0)];
            mHeaderLines = new List<int>();
            mHeaderEntries = new List<InfoTableEntry>();

            //Calculate correct sizes for scaled text.
            CanvasScaler scaler = GetComponentInParent<CanvasScaler>();
            if (scaler == null || scaler.enabled == false)
            {
                mCanvasScale = 1f;
            }
            else
            {
                // Converts measured text widths into canvas units by blending the width and height
                // ratios in log2 space as the scaler does. Example: reference 1920x1080 on a
                // 960x540 screen gives 2 either way.
                mCanvasScale = Mathf.Pow(2f, Mathf.Lerp(
                        Mathf.Log(scaler.referenceResolution.x / Screen.width, 2f),
                        Mathf.Log(scaler.referenceResolution.y / Screen.height, 2f),
                        scaler.matchWidthOrHeight));
            }

            //Build columns
            for (int i = 0; i < mColumnRoots.Length; i++)
            {
                RectTransform columnRoot = new GameObject("Column" + i).AddComponent<RectTransform>();
                columnRoot.SetParent(mRoot);
                columnRoot.localScale = Vector3.one;
                columnRoot.pivot = new Vector2(0, 1);
                columnRoot.anchorMin = new Vector2(0, 1);
                columnRoot.anchorMax = new Vector2(0, 1);
                columnRoot.anchoredPosition3D = Vector3.zero;

                mColumnRoots[i] = columnRoot;
            }

            // The prefab is enabled while cloning so that the clones start active, then hidden
            // again below.
            mEntryPrefab.gameObject.SetActive(true);
            float xOffset = 0f;
            float totalWidth = 0f;

            //Build each column and move by size
            for (int i = 0; i < data.GetLength(0); i++)
            {
                float width = BuildColumn(data, i, xOffset);
                // Example: widths 100 and 150 with spacing 5 give offsets 0 and 105 and a
                // totalWidth of 255.
                xOffset += width + mEntrySpacing;
                totalWidth += width;

                if (i < data.GetLength(0) - 1)
                    totalWidth += mEntrySpacing;
            }

            // Adjust root size to fit columns from left to right
            mRoot.sizeDelta = new Vector2(mRoot.sizeDelta.x, mColumnRoots[0].sizeDelta.y);

            //Adjust column widths to fit root
            float extraWidthPerColumn = mRootWidth - totalWidth;
            // The leftover width is split evenly and can be negative, which shrinks columns.
            // Example: root 400, total 255 and two columns give 72.5 extra each.
            extraWidthPerColumn /= data.GetLength(0);

            xOffset = 0f;
            // Columns are repositioned because every width changed.
            for (int i = 0; i < data.GetLength(0); i++)
            {
                float width = WidenColumn(i, xOffset, extraWidthPerColumn);
                xOffset += width + mEntrySpacing;
            }

            mEntryPrefab.gameObject.SetActive(false);

            //Put header column to last of siblings to render in front
            mColumnRoots[0].SetAsLastSibling();

            //Set pivot and anchor to get size
            for (int i = 0; i < mHeaderEntries.Count; i++)
            {
                // Collapsing the anchors makes sizeDelta.x an absolute width, and the top-left
                // pivot keeps the left edge fixed while the cell widens to the full root.
                RectTransform header = mHeaderEntries[i].MyRectTransform;
                header.anchorMax = header.anchorMin;
                header.pivot = Vector2.up;
                Vector2 size = header.sizeDelta;
                size.x = mRootWidth;
                header.sizeDelta = size;
            }
        }

        /// <summary>
        /// Stacks one column's cells downward and returns its width, which is the widest non-header
        /// cell.
        /// </summary>
        private float BuildColumn(string[,] data, int columnIndex, float xOffset)
        {
            RectTransform columnRoot = mColumnRoots[columnIndex];
            int entryCount = data.GetLength(1);

            float maxWidth = 0f;
            float entryOffset = 0f;

            for (int i = 0; i < entryCount; i++)
            {
                //Check for header lines in the grid
                bool isHeader = true;
                // Only column 0 detects header rows; later columns reuse mHeaderLines, so column 0
                // must be built first.
                if (columnIndex == 0)
                {
                    for (int j = 1; j < data.GetLength(0); j++)
                    {
                        if (string.IsNullOrEmpty(data[j, i]) == false)
                        {
                            isHeader = false;
                            break;
                        }
                    }

                    if (isHeader == true)
                        mHeaderLines.Add(i);
                }
                else
                {
                    isHeader = mHeaderLines.Contains(i);
                }

                InfoTableEntry entry = Instantiate(mEntryPrefab, columnRoot);

                //Decide the color pair
                Color lineColor = i == 0 ? mColorHeader : (i % 2 == 1 ? mColorEntry1 : mColorEntry2);
                Color lineTextColor = i == 0 ? mColorHeaderText : mColorEntryText;

                // Header styling applies only in column 0; that column's stretched cell covers the
                // other columns' cells in that row.
                if (isHeader == true && columnIndex == 0)
                {
                    mHeaderEntries.Add(entry);
                    lineColor = mColorHeader;
                    lineTextColor = mColorHeaderText;
                }

                float entryWidth = entry.Initialize(lineColor, lineTextColor, entryOffset, mEntryHeight, data[columnIndex, i]);

                //Adjust with scaler
                entryWidth *= mCanvasScale;

                //Add extra space because we are bad at adjusting
                entryWidth += 1f;

                entryOffset += mEntryHeight + mEntrySpacing;

                // Header text is left out, so long section titles do not widen column 0.
                if (entryWidth > maxWidth && isHeader == false)
                    maxWidth = entryWidth;
            }

            columnRoot.anchoredPosition = new Vector2(xOffset, 0f);
            // The height is n*(h+s)-s, with no spacing after the last cell. Example: 4 rows, h 30
            // and s 5 give 135.
            columnRoot.sizeDelta = new Vector2(maxWidth, entryCount * (mEntryHeight + mEntrySpacing) - mEntrySpacing);

            return maxWidth;
        }

        private float WidenColumn(int index, float x, float extraWidth)
        {
            RectTransform columnRoot = mColumnRoots[index];

            columnRoot.anchoredPosition = new Vector2(x, 0);
            Vector2 newSize = columnRoot.sizeDelta;
            newSize.x += extraWidth;
            columnRoot.sizeDelta = newSize;

            return newSize.x;
        }
    }
}
