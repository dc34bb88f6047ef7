/*
 * A PropertyAttribute marker with no fields, for tagging serialized fields.
 */
using UnityEngine;

namespace dratetia
{
    public class TextTagAttribute : PropertyAttribute
    {
        public TextTagAttribute() { }
    }
}
