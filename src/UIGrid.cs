/*
 * Arranges the active children of this RectTransform into a grid of equal cells, filled along rows
 * or columns. Children passed to Add are laid out in the next LateUpdate, and ticking the editor
 * flag in the Inspector runs the layout once. Cells share either this rect's size or mBaseSize,
 * and a set LayoutElement gets the grid's extent as its minimum size.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace dratetia {
	[RequireComponent(typeof(RectTransform))]
	public class UIGrid : MonoBehaviour {

		public enum GridFillType {
			Rows,
			Columns
		}

		[SerializeField]
		private GridFillType mFillType = GridFillType.Rows;
		[SerializeField]
		private int mMaxElementsPerFill = 4;
		[SerializeField]
		private float mSpacing = 5.0f;
		[SerializeField]
		private bool mEditorLayout = false;

		[Header("Optional for dynamic size")]
		[SerializeField]
		private LayoutElement mSizeElement;
		[SerializeField]
		private Vector2 mBaseSize;

		/// <summary>
		/// Set by Add and cleared by PerformLayout, so several adds in one frame cause a single
		/// layout.
		/// </summary>
		bool mNeedLayout = false;

		RectTransform mTransform;
		RectTransform MyTransform {
			get {
				if( mTransform == null ) {
					mTransform = GetComponent<RectTransform>();
				}
				return mTransform;
			}
		}

		private void OnValidate() {
			if( mEditorLayout ) {
				// Reset first so the flag works as a one-shot button.
				mEditorLayout = false;
				PerformLayout();
			}
		}

		public void Add( RectTransform toAdd ) {
			toAdd.SetParent( MyTransform );
			mNeedLayout = true;
		}

		private void LateUpdate() {
			if ( mNeedLayout ) {
				PerformLayout();
			}
		}

		public void PerformLayout() {
			mNeedLayout = false;

			List<RectTransform> childTransforms = new List<RectTransform>( MyTransform.childCount );
			for( int i = 0; i < MyTransform.childCount; i++ ) {
				Transform t = MyTransform.GetChild( i );
				if ( t.gameObject.activeSelf ) {
					childTransforms.Add( t.GetComponent<RectTransform>() );
				}
			}

			RectTransform[] elements = childTransforms.ToArray();

			// Calculate amount of fill lines
			int fillLines = elements.Length/mMaxElementsPerFill;
			// Rounds up: 10 elements with 4 per fill give 2 full lines plus 1 for the remainder,
			// so 3.
			if ( elements.Length % mMaxElementsPerFill != 0 ) {
				fillLines++;
			}

			int[] rowsAndColumns = CalculateRowsAndColumns( fillLines );

			// Calculate size
			Vector2 size = Vector2.zero;
			Vector2 space = mSizeElement != null ? mBaseSize : MyTransform.rect.size;
			// Each cell gets an equal share of the space left after the gaps: width 100, 4 columns
			// and spacing 5 give (100 - 15) / 4 = 21.25.
			size.x = (space.x - mSpacing * (rowsAndColumns[0] - 1) )/rowsAndColumns[0];
			size.y = (space.y - mSpacing * (rowsAndColumns[1] - 1) )/rowsAndColumns[1];

			float maxRight = 0.0f;
			float maxBottom = 0.0f;

			for( int i = 0; i < elements.Length; i++ ) {
				RectTransform t = elements[i];
				// Set size, anchor and pivot
				t.anchorMin = Vector2.up;
				t.anchorMax = Vector2.up;
				// A top-left anchor and pivot make anchoredPosition the cell's top-left corner, so
				// rows go down as y turns negative.
				t.pivot = Vector2.up;
				t.sizeDelta = size;

				// Figure out grid position
				int[] gridPosition = CalculateGridPosition( i, fillLines );
				Vector2 pos = Vector2.zero;
				pos.x = gridPosition[0] * (size.x + mSpacing);
				pos.y = -gridPosition[1] * (size.y + mSpacing);
				t.anchoredPosition = pos;

				float right = t.anchoredPosition.x + size.x;
				float bottom = t.anchoredPosition.y - size.y;

				// Track the farthest right and lowest edges to size the LayoutElement.
				if ( right > maxRight ) {
					maxRight = right;
				}

				if ( bottom < maxBottom ) {
					maxBottom = bottom;
				}
			}

			if( mSizeElement != null ) {
				mSizeElement.minWidth = maxRight;
				// maxBottom is zero or negative, so its absolute value is the grid's height.
				mSizeElement.minHeight = Mathf.Abs( maxBottom );
			}
		}

		/// <summary>
		/// Returns {columns, rows}; in Rows mode each row holds mMaxElementsPerFill cells.
		/// </summary>
		private int[] CalculateRowsAndColumns( int fillLines ) {
			int[] rowsAndColumns = new int[2];
			switch ( mFillType ) {
				case GridFillType.Rows:
					rowsAndColumns[0] = mMaxElementsPerFill;
					rowsAndColumns[1] = fillLines;
					break;
				case GridFillType.Columns:
					rowsAndColumns[0] = fillLines;
					rowsAndColumns[1] = mMaxElementsPerFill;
					break;
				default:
					Debug.LogError( "Unhandled fill type: " + mFillType );
					break;
			}
			return rowsAndColumns;
		}

		/// <summary>
		/// Returns {column, row}: in Rows mode, index 5 with 4 per fill lands at column 1, row 1.
		/// </summary>
		private int[] CalculateGridPosition( int index, int fillLines ) {
			int[] pos = new int[2];
			switch ( mFillType ) {
				case GridFillType.Rows:
					pos[0] = index % mMaxElementsPerFill;
					pos[1] = index / mMaxElementsPerFill;
					break;
				case GridFillType.Columns:
					pos[0] = index / mMaxElementsPerFill;
					pos[1] = index % mMaxElementsPerFill;
					break;
				default:
					Debug.LogError( "Unhandled fill type: " + mFillType );
					break;
			}
			return pos;
		}


	}
}
