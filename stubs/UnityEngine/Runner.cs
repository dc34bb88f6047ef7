// Stand-in for Unity's player loop: keeps the scene's objects, runs Awake, Start, Update, coroutines
// and LateUpdate in Unity's order, destroys at the end of the frame and clones for Instantiate.
// The host calls Step once a frame; Loading holds Awake back while the host builds the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Runner
    {
        static readonly List<GameObject> sObjects = new List<GameObject>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<Object> sDestroyQueue = new List<Object>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> sMessages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static bool sLoading;

        enum Wait { Frame, Seconds, Routine, EndOfFrame }
        static readonly Dictionary<Coroutine, (Wait kind, float until, int frame, Coroutine child)> sWaits = new Dictionary<Coroutine, (Wait, float, int, Coroutine)>();

        /// <summary>While true, Awake waits, as it does while Unity loads a scene; setting it false wakes the scene.</summary>
        public static bool Loading
        {
            get { return sLoading; }
            set
            {
                sLoading = value;
                if (!value) foreach (var root in RootObjects) AwakenTree(root);
            }
        }

        /// <summary>The live root objects in creation order.</summary>
        public static List<GameObject> RootObjects
        {
            get { return sObjects.FindAll(o => !o.mDestroyed && o.transform.parent == null); }
        }

        /// <summary>Ends every object, coroutine and clock value, for a new scene in the same process.</summary>
        public static void Reset()
        {
            foreach (var o in sObjects.ToArray()) DestroyNow(o);
            sObjects.Clear();
            sCoroutines.Clear();
            sWaits.Clear();
            sDestroyQueue.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Input.Reset();
            Debug.Errors.Clear();
            Resources.Clear();
            Application.QuitRequested = false;
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Step(float deltaTime)
        {
            // The frame runs no FixedUpdate and no physics step, while Unity calls FixedUpdate
            // zero or more times before Update.
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;

            foreach (var b in Behaviours())
            {
                if (!b.mStarted && b.mAwoken && b.isActiveAndEnabled)
                {
                    b.mStarted = true;
                    Send(b, "Start");
                }
            }
            foreach (var b in Behaviours())
            {
                if (b.mStarted && b.isActiveAndEnabled) Send(b, "Update");
            }
            RunCoroutines(false);
            foreach (var b in Behaviours())
            {
                if (b.mStarted && b.isActiveAndEnabled) Send(b, "LateUpdate");
            }
            RunCoroutines(true);

            foreach (var o in sDestroyQueue.ToArray()) DestroyNow(o);
            sDestroyQueue.Clear();
            Input.EndFrame();
        }

        internal static void Register(GameObject gameObject) { sObjects.Add(gameObject); }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var root in RootObjects) Collect(root.transform, list);
            return list;
        }

        static void Collect(Transform t, List<MonoBehaviour> list)
        {
            if (!t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.GetComponents<MonoBehaviour>());
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), list);
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            var type = behaviour.GetType();
            if (!sMessages.TryGetValue(type, out var methods)) sMessages[type] = methods = new Dictionary<string, MethodInfo>();
            if (!methods.TryGetValue(message, out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                }
                methods[message] = method;
            }
            if (method == null || behaviour.mDestroyed) return;
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Awaken(Component component)
        {
            if (sLoading || !(component is MonoBehaviour b) || b.mAwoken || !b.gameObject.activeInHierarchy) return;
            b.mAwoken = true;
            // Only Awake is sent here, while Unity calls OnEnable right after Awake on an enabled
            // behaviour.
            Send(b, "Awake");
        }

        static void AwakenTree(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy) return;
            foreach (var c in gameObject.mComponents.ToArray()) Awaken(c);
            foreach (var child in gameObject.transform.mChildren.ToArray()) AwakenTree(child.gameObject);
        }

        internal static void OnActivationChanged(GameObject gameObject, bool wasActive)
        {
            bool isActive = gameObject.activeInHierarchy;
            // Reactivation wakes only behaviours that haven't woken before and never sends
            // OnEnable. Deactivation below does send OnDisable, while Unity sends the two as a
            // pair.
            if (isActive && !wasActive) AwakenTree(gameObject);
            if (!isActive && wasActive)
            {
                Disable(gameObject);
                foreach (var c in sCoroutines.ToArray())
                {
                    if (!c.mOwner.gameObject.activeInHierarchy) Finish(c);
                }
            }
        }

        static void Disable(GameObject gameObject)
        {
            foreach (var b in gameObject.GetComponents<MonoBehaviour>())
            {
                if (b.mAwoken && b.enabled) Send(b, "OnDisable");
            }
            foreach (var child in gameObject.transform.mChildren.ToArray())
            {
                if (child.gameObject.mActiveSelf) Disable(child.gameObject);
            }
        }

        // Coroutines ---------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { mOwner = owner, mRoutine = routine };
            sCoroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Finish(Coroutine c)
        {
            c.mDone = true;
            sCoroutines.Remove(c);
            sWaits.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.mRoutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more || c.mOwner.mDestroyed)
            {
                Finish(c);
                return;
            }
            object current = c.mRoutine.Current;
            if (current is WaitForSeconds seconds) sWaits[c] = (Wait.Seconds, Time.time + seconds.mSeconds, Time.frameCount, null);
            else if (current is WaitForEndOfFrame) sWaits[c] = (Wait.EndOfFrame, 0f, Time.frameCount, null);
            else if (current is Coroutine child) sWaits[c] = (Wait.Routine, 0f, Time.frameCount, child);
            else sWaits[c] = (Wait.Frame, 0f, Time.frameCount, null);
        }

        static bool IsReady(Coroutine c, bool endOfFrame)
        {
            var wait = sWaits[c];
            switch (wait.kind)
            {
                case Wait.EndOfFrame: return endOfFrame;
                case Wait.Routine: return wait.child.mDone;
                case Wait.Seconds: return !endOfFrame && Time.frameCount > wait.frame && Time.time >= wait.until - 1e-5f;
                default: return !endOfFrame && Time.frameCount > wait.frame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            // A coroutine waiting for another goes on in the same frame once that one ends.
            bool progressed = true;
            var advanced = new HashSet<Coroutine>();
            while (progressed)
            {
                progressed = false;
                foreach (var c in sCoroutines.ToArray())
                {
                    if (c.mDone || advanced.Contains(c)) continue;
                    if (c.mOwner.mDestroyed || !c.mOwner.gameObject.activeInHierarchy)
                    {
                        Finish(c);
                        continue;
                    }
                    if (!IsReady(c, endOfFrame)) continue;
                    advanced.Add(c);
                    Advance(c);
                    progressed = true;
                }
            }
        }

        // Destroy ------------------------------------------------------------------------------

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !sDestroyQueue.Contains(obj)) sDestroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            // Destroying sends neither OnDisable nor OnDestroy here, while Unity calls both on
            // behaviours that have awoken.
            if (obj.mDestroyed) return;
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.mChildren.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in gameObject.mComponents) c.mDestroyed = true;
                var parent = gameObject.transform.mParent;
                if (parent != null) parent.mChildren.Remove(gameObject.transform);
                gameObject.mDestroyed = true;
                sObjects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.mDestroyed = true;
                component.mGameObject.mComponents.Remove(component);
            }
            else
            {
                obj.mDestroyed = true;
            }
            foreach (var c in sCoroutines.ToArray())
            {
                if (c.mOwner.mDestroyed) Finish(c);
            }
        }

        // Instantiate --------------------------------------------------------------------------

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original is Component component ? component.gameObject : original as GameObject;
            if (source == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            }
            clone.name = source.name + "(Clone)";
            clone.transform.mParent = parent;
            parent.mChildren.Add(clone.transform);
            AwakenTree(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { mActiveSelf = source.mActiveSelf };
            map[source] = clone;
            foreach (var c in source.mComponents)
            {
                Component copy;
                if (c is Transform)
                {
                    if (c is RectTransform) clone.mComponents[0] = new RectTransform();
                    copy = clone.mComponents[0];
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    clone.mComponents.Add(copy);
                }
                copy.mGameObject = clone;
                map[c] = copy;
            }
            foreach (var child in source.transform.mChildren)
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform.mParent = clone.transform;
                clone.transform.mChildren.Add(childClone.transform);
            }
            return clone;
        }

        /// <summary>Copies what Unity serializes: public and [SerializeField] fields.</summary>
        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Readonly fields are still copied here, while Unity's serializer skips them,
                    // so a clone made by Unity keeps the value its own constructor set.
                    if ((field.Attributes & FieldAttributes.NotSerialized) != 0 || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false))) continue;
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object obj) return map.TryGetValue(obj, out var mapped) ? mapped : obj;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if ((type.Attributes & TypeAttributes.Serializable) != 0)
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map);
                return copy;
            }
            // Any other reference, such as a Dictionary, is shared with the original here. Unity
            // does not serialize such values, so its clone keeps whatever its own field
            // initializer made.
            return value;
        }
    }
}
