/*
 * Parses "tag;text" lines into a dictionary. Tags and texts are trimmed, a literal \n in the text
 * becomes a line break, and blank, malformed or duplicate lines are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace dratetia
{
    public class TextFileLoader : ITextLoader
    {
        public Dictionary<string, string> Load(string textData)
        {
            // Splits on \n only, and a trailing \r is removed by the trims below. Empty entries
            // are dropped, so the line numbers in warnings count non-empty lines.
            string[] lines = textData.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

            Dictionary<string, string> textsData = new Dictionary<string, string>(lines.Length);

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                if (string.IsNullOrEmpty(line.Trim()))
                {
                    continue;
                }

                string[] separated = line.Split(new char[]{ ';' });

                // Text containing a ';' splits into three or more parts and is rejected, for
                // example "a;b;c".
                if (separated.Length != 2)
                {
                    Debug.LogWarning("Faulty text - line " + i + ": " + line);
                    continue;
                }

                string tag = separated[0].Trim();
                string text = separated[1].Replace("\\n", "\n").Trim();

                // The first occurrence of a tag wins.
                if (textsData.ContainsKey(tag))
                {
                    Debug.LogWarning("Duplicate tags - line " + i + ": " + tag);
                    continue;
                }

                textsData[tag] = text;
            }

            return textsData;
        }
    }
}
