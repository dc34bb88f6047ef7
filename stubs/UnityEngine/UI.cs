// Stand-in for Unity's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): graphics hold their colour, text and sprite; nothing is drawn.
// Buttons and toggles keep persistent listeners that Instantiate points at the clone.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>A listener set in the scene: a target and the name of its method to call.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object mTarget;
        public string mMethodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> mPersistentCalls = new List<PersistentCall>();

        /// <summary>Scene side: calls target's method by name when the event fires, as a scene's listener does.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            mPersistentCalls.Add(new PersistentCall { mTarget = target, mMethodName = methodName });
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in mPersistentCalls)
            {
                if (call.mTarget == null) continue;
                var method = call.mTarget.GetType().GetMethod(call.mMethodName, BindingFlags.Instance | BindingFlags.Public);
                method.Invoke(call.mTarget, method.GetParameters().Length == 0 ? null : args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { InvokePersistent(null); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { InvokePersistent(new object[] { arg0 }); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        [SerializeField] int mDragThreshold = 10;
        public int pixelDragThreshold { get { return mDragThreshold; } set { mDragThreshold = value; } }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        [SerializeField] Color mColor = Color.white;
        public virtual Color color { get { return mColor; } set { mColor = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float scaleFactor;
    }

    /// <summary>Measures text as if each character were half the font size wide.</summary>
    public class TextGenerator
    {
        public float GetPreferredWidth(string text, TextGenerationSettings settings)
        {
            return (text ?? string.Empty).Length * settings.fontSize * 0.5f * settings.scaleFactor;
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string mText = string.Empty;
        [SerializeField] int mFontSize = 14;
        TextGenerator mGenerator;

        public virtual string text { get { return mText; } set { mText = value ?? string.Empty; } }
        public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
        public TextGenerator cachedTextGeneratorForLayout { get { return mGenerator ?? (mGenerator = new TextGenerator()); } }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            // The extents are ignored and the scale is fixed at 1, while Unity fills these
            // settings from the text's font and style, the given extents and its pixels per unit.
            return new TextGenerationSettings { fontSize = mFontSize, scaleFactor = 1f };
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite mSprite;
        public Sprite sprite { get { return mSprite; } set { mSprite = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool mInteractable = true;
        public bool interactable { get { return mInteractable; } set { mInteractable = value; } }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent mOnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return mOnClick; } }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool mIsOn;
        [SerializeField] ToggleGroup mGroup;
        [SerializeField] ToggleEvent mOnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get { return mOnValueChanged; } }
        public ToggleGroup group { get { return mGroup; } set { mGroup = value; } }

        /// <summary>Turning a toggle of a group on turns the group's others off; a change calls the listeners.</summary>
        public bool isOn
        {
            get { return mIsOn; }
            set
            {
                // Unlike this setter, Unity's Toggle will not turn off a grouped toggle that is
                // the only one on when its group does not allow switching off; here any toggle can
                // be turned off.
                if (mIsOn == value) return;
                mIsOn = value;
                if (value && mGroup != null) mGroup.NotifyToggleOn(this);
                mOnValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal void NotifyToggleOn(Toggle toggle)
        {
            // Unity's ToggleGroup turns off the toggles registered with it through their group
            // property, wherever they sit; this stub reaches only toggles below the group's own
            // object, inactive ones included.
            foreach (var other in GetComponentsInChildren<Toggle>(true))
            {
                if (other != toggle && other.group == this) other.isOn = false;
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 mReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] float mMatchWidthOrHeight;
        public Vector2 referenceResolution { get { return mReferenceResolution; } set { mReferenceResolution = value; } }
        public float matchWidthOrHeight { get { return mMatchWidthOrHeight; } set { mMatchWidthOrHeight = value; } }
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] float mMinWidth = -1f;
        [SerializeField] float mMinHeight = -1f;
        public float minWidth { get { return mMinWidth; } set { mMinWidth = value; } }
        public float minHeight { get { return mMinHeight; } set { mMinHeight = value; } }
    }
}
