/*
 * Holds one screen for each UILocation and shows only the open one. Opening a screen refreshes it at
 * once; when the transition has run its time, the old screen hears that it has exited and the new
 * one that it has entered. The main menu opens when the game starts.
 */
using System;
using System.Collections;
using UnityEngine;

namespace dratetia
{
    public class UIManager : MonoBehaviour
    {
        [Serializable]
        public class ScreenEntry
        {
            public UILocation mLocation;
            public ScreenBase mScreen;
        }

        [SerializeField] private ScreenEntry[] mScreens;
        [SerializeField] private float mTransitionTime = 0.25f;

        private UILocation mCurrent = UILocation.None;
        private int mTransitions;

        private static UIManager Instance;

        public static bool IsTransition { get { return Instance != null && Instance.mTransitions > 0; } }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            Open(UILocation.Main);
        }

        public static void Open(UILocation location)
        {
            Open(location, -1f);
        }

        /// <summary>
        /// A negative time uses the default transition time.
        /// </summary>
        public static void Open(UILocation location, float transitionTime)
        {
            Instance.StartCoroutine(Instance.Transition(location, transitionTime < 0f ? Instance.mTransitionTime : transitionTime));
        }

        private IEnumerator Transition(UILocation location, float transitionTime)
        {
            mTransitions++;
            ScreenBase previous = GetScreen(mCurrent);
            ScreenBase next = GetScreen(location);
            mCurrent = location;

            for (int i = 0; i < mScreens.Length; i++)
            {
                mScreens[i].mScreen.gameObject.SetActive(mScreens[i].mScreen == next);
            }
            if (next != null)
            {
                next.RefreshUI();
            }

            yield return new WaitForSeconds(transitionTime);

            mTransitions--;
            if (previous != null && previous != next)
            {
                previous.OnScreenExited();
            }
            if (next != null)
            {
                next.OnScreenEntered();
            }
        }

        private ScreenBase GetScreen(UILocation location)
        {
            for (int i = 0; i < mScreens.Length; i++)
            {
                if (mScreens[i].mLocation == location)
                {
                    return mScreens[i].mScreen;
                }
            }
            return null;
        }
    }
}
