/*
 * One selectable error choice: keeps its data tag and the localized text looked up once from that
 * tag at construction.
 */
using UnityEngine;

namespace dratetia
{
	public class ErrorAlternative
	{
		public ErrorAlternative(string dataTag)
		{
			DataTag = dataTag;
			Text = TextManager.Get(DataTag);
		}
		
		public string Text { get; private set; }
		public string DataTag { get; private set; }
	}
}
