using UnityEngine;

namespace dratetia
{
    /// <summary>
    /// Base class for screens
    /// </summary>
    public class ScreenBase : MonoBehaviour
    {
        //===========
        // Methods
        //===========
        /// <summary>
        /// Called after some data was changed and might need to be reflected on the UI
        /// </summary>
        public virtual void RefreshUI() { }
        /// <summary>
        /// Called after the screen has finished entering the screen
        /// </summary>
        public virtual void OnScreenEntered() { }
        /// <summary>
        /// Called after the screen has finished exiting the screen
        /// </summary>
        public virtual void OnScreenExited() { }
    }
}
