/*
 * Loads semicolon-separated text tables for one language into static storage, keyed by each
 * table's top-left cell. The static lookups show the last successful Load and are null before any
 * Load.
 */
using UnityEngine;
using System.Collections.Generic;

namespace dratetia
{
	public class TableDataManager : MonoBehaviour
	{
		[System.Serializable]
		protected class TableData
		{
			public TextLangauge mLanguage;
			public TextAsset[] mTableData;
		}
		
		[SerializeField] TableData[] mData;
		
		static Dictionary<string, string[,]> mTables;
		static string[] mTableList;
		
		static readonly char[] kLineEnd = "\n".ToCharArray();
		static readonly char[] kLineSplit = ";".ToCharArray();
		
		/// <summary>
		/// Uses the first entry matching the language; if none matches, it logs an error and keeps
		/// the previous tables. A repeated table name overwrites the dictionary entry but appears
		/// twice in the list.
		/// </summary>
		public void Load(TextLangauge language)
		{
			TableData activeData = null;
			for (var i = 0; i < mData.Length; ++i)
			{
				if (mData[i].mLanguage == language)
				{
					activeData = mData[i];
					break;
				}
			}
			if (activeData == null)
			{
				Debug.LogError("Could not find table data for language: " + language);
				return;
			}
			
			mTables = new Dictionary<string, string[,]>(activeData.mTableData.Length);
			mTableList = new string[activeData.mTableData.Length];
			for (var i = 0; i < activeData.mTableData.Length; ++i)
			{
				var txtAsset = activeData.mTableData[i];
				var table = LoadTable(txtAsset.text);
				var tableName = table[0, 0];
				mTableList[i] = tableName;
				mTables[tableName] = table;
			}
		}
		
		/// <summary>
		/// Splits the text into lines, trims them (removing any trailing carriage return) and drops
		/// blank lines, then splits each line on ';' and trims every cell. The grid is indexed
		/// [column, row], its width is the longest row, and short rows are padded with null.
		/// Example: "Name;A;B\nX;1" gives 3 columns and 2 rows with [2,1] null.
		/// </summary>
		string[,] LoadTable(string data)
		{
			var strings = data.Split(kLineEnd, System.StringSplitOptions.RemoveEmptyEntries);
			var filteredLines = new List<string>(strings.Length);
			for (var i = 0; i < strings.Length; ++i)
			{
				var line = strings[i].Trim();
				if (!string.IsNullOrEmpty(line))
				{
					filteredLines.Add(line);
				}
			}
			strings = filteredLines.ToArray();
			
			var lines = new string[strings.Length][];
			var lineMax = 0;
			for (var i = 0; i < strings.Length; ++i)
			{
				lines[i] = strings[i].Split(kLineSplit);
				if (lines[i].Length > lineMax) lineMax = lines[i].Length;
				for (var j = 0; j < lines[i].Length; ++j)
				{
					lines[i][j] = lines[i][j].Trim();
				}
			}
			
			var dataTable = new string[lineMax, lines.Length];
			
			for(var ly = 0; ly < dataTable.GetLength(1); ++ly)
			{
				for(var lx = 0; lx < dataTable.GetLength(0); ++lx)
				{
					if (lx < lines[ly].Length)
					{
						dataTable[lx, ly] = lines[ly][lx];
					}
					else
					{
						dataTable[lx, ly] = null;
					}
				}
			}
			
			return dataTable;
		}
		
		public static string[] GetActiveTables()
		{
			return mTableList;
		}
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for an unknown table name.
		/// </summary>
		public static string[,] GetTable(string table)
		{
			return mTables[table];
		}
		
	}
}
