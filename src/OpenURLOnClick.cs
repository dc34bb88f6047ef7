/*
 * Opens the inspector-set URL through Application.OpenURL when its button calls it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace dratetia
{
    public class OpenURLOnClick : MonoBehaviour
    {
        [SerializeField] private string mURL;

        public void ButtonOpenURL()
        {
            Application.OpenURL(mURL);
        }
    }
}
