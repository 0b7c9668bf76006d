// Stand-in for the Unity engine: the host's handle on it (frame loop, messages by name, Invoke timers,
// destroys, Instantiate cloning and the serializer's part).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        private sealed class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly standIn = typeof(Object).Assembly;
        private static readonly Type[] baseTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(object) };
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static Collider2D mouseOver;
        private static Collider2D mouseDown;
        internal static bool inFrame;

        public static List<Exception> Errors { get; } = new List<Exception>();

        public static List<GameObject> Objects => objects.Where(o => !o.destroyed).ToList();

        public static void Step(float deltaTime)
        {
            if (inFrame)
            {
                throw new InvalidOperationException("EngineHost.Step called from inside a frame");
            }
            inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                Activate(comps.Where(c => !c.awakened && !c.destroyed && c.go.activeInHierarchy).ToList(), true);
                foreach (Component c in comps.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.started && mb.onEnabled && !mb.destroyed)
                    {
                        mb.started = true;
                        Call(mb, "Start", 0, null);
                    }
                }
                // As in the engine, no physics step runs while time stands still.
                if (Time.deltaTime > 0f)
                {
                    // One Simulate covers the whole frame time, and FixedUpdate is never sent.
                    // Unity instead steps physics and FixedUpdate at a fixed interval, zero or
                    // more times per frame.
                    Physics2D.Simulate(Time.deltaTime);
                }
                MouseMessages();
                RunAll("Update");
                RunInvokes();
                RunAll("LateUpdate");
                RunDestroys();
            }
            finally
            {
                Input.EndFrame();
                inFrame = false;
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
            }
            foreach (Component c in comps)
            {
                c.destroyed = true;
            }
            objects.Clear();
            comps.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            mouseOver = null;
            mouseDown = null;
            inFrame = false;
            Physics2D.ResetContacts();
            Time.ResetTime();
            Input.ResetInput();
            Errors.Clear();
        }

        public static void SetField(object target, string fieldName, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(fieldName, Fields);
                if (field != null)
                {
                    field.SetValue(target, ConvertTo(value, field.FieldType));
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            MethodInfo op = type.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (op != null)
            {
                return op.Invoke(null, new[] { value });
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, value);
            }
            if (value is IEnumerable items && (type.IsArray || IsList(type)))
            {
                Type element = ElementType(type);
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (object item in items)
                {
                    list.Add(ConvertTo(item, element));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return Convert.ChangeType(value, type);
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        // Lifecycle and activation

        internal static void AttachComponent(GameObject go, Component c)
        {
            c.go = go;
            go.comps.Add(c);
            comps.Add(c);
            if (c is Transform t)
            {
                go.tf = t;
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform))
            {
                return go.tf;
            }
            if (type == typeof(RectTransform))
            {
                return MakeRect(go);
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                throw new ArgumentException("AddComponent: " + type + " is not a concrete component type");
            }
            if (typeof(UI.Graphic).IsAssignableFrom(type))
            {
                MakeRect(go);
            }
            Component c = (Component)CreateObject(type);
            AttachComponent(go, c);
            ApplyDefaults(c, 0);
            // Outside Step, a component added to an active object gets no Awake or OnEnable until
            // the next Step begins. Unity calls both before AddComponent returns.
            if (inFrame && go.activeInHierarchy)
            {
                Activate(new List<Component> { c }, true);
            }
            return c;
        }

        internal static RectTransform MakeRect(GameObject go)
        {
            if (go.tf is RectTransform rect)
            {
                return rect;
            }
            Transform old = go.tf;
            rect = new RectTransform { localPos = old.localPos, localRot = old.localRot, localScl = old.localScl, parentTf = old.parentTf, awakened = old.awakened, go = go };
            rect.children.AddRange(old.children);
            rect.children.ForEach(child => child.parentTf = rect);
            if (old.parentTf != null)
            {
                old.parentTf.children[old.parentTf.children.IndexOf(old)] = rect;
            }
            go.comps[go.comps.IndexOf(old)] = rect;
            comps[comps.IndexOf(old)] = rect;
            go.tf = rect;
            old.destroyed = true;
            return rect;
        }

        internal static ScriptableObject CreateScriptable(Type type)
        {
            ScriptableObject so = (ScriptableObject)CreateObject(type);
            ApplyDefaults(so, 0);
            Call(so, "Awake", 0, null);
            Call(so, "OnEnable", 0, null);
            return so;
        }

        private static object CreateObject(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static void Reparent(Transform child, Transform parent)
        {
            child.parentTf?.children.Remove(child);
            child.parentTf = parent;
            parent?.children.Add(child);
        }

        internal static void CollectTree(Transform t, List<GameObject> into)
        {
            into.Add(t.go);
            foreach (Transform child in t.children)
            {
                CollectTree(child, into);
            }
        }

        // Runs a change of activeSelf or parent, then OnEnable/OnDisable (and Awake inside a frame) where
        // activeInHierarchy changed.
        internal static void ChangeHierarchy(Transform root, Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(root, tree);
            bool[] was = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            List<Component> turnedOn = new List<Component>();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now && !was[i])
                {
                    turnedOn.AddRange(tree[i].comps);
                }
                else if (!now && was[i])
                {
                    foreach (Component c in tree[i].comps.ToArray())
                    {
                        if (c.onEnabled)
                        {
                            c.onEnabled = false;
                            Call(c, "OnDisable", 0, null);
                        }
                    }
                }
            }
            if (turnedOn.Count > 0)
            {
                // Outside Step, objects never awakened get neither Awake nor OnEnable until the
                // next Step, because Activate enables only awakened components. Unity runs both at
                // once when SetActive or a reparent activates them.
                Activate(turnedOn, inFrame);
            }
        }

        // Awake for those not yet awakened (when allowed), then OnEnable for the enabled ones.
        internal static void Activate(List<Component> list, bool allowAwake)
        {
            if (allowAwake)
            {
                foreach (Component c in list)
                {
                    if (!c.awakened && !c.destroyed && c.go.activeInHierarchy)
                    {
                        c.awakened = true;
                        Call(c, "Awake", 0, null);
                    }
                }
            }
            foreach (Component c in list)
            {
                if (c is Behaviour b && b.awakened && !b.destroyed && b.enabledField && !b.onEnabled && b.go.activeInHierarchy)
                {
                    b.onEnabled = true;
                    Call(b, "OnEnable", 0, null);
                }
            }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledField == value)
            {
                return;
            }
            b.enabledField = value;
            if (!b.awakened || b.destroyed)
            {
                return;
            }
            if (value && !b.onEnabled && b.go.activeInHierarchy)
            {
                b.onEnabled = true;
                Call(b, "OnEnable", 0, null);
            }
            else if (!value && b.onEnabled)
            {
                b.onEnabled = false;
                Call(b, "OnDisable", 0, null);
            }
        }

        private static void RunAll(string method)
        {
            foreach (Component c in comps.ToArray())
            {
                if (c is MonoBehaviour mb && mb.started && mb.onEnabled && !mb.destroyed)
                {
                    Call(mb, method, 0, null);
                }
            }
        }

        // Messages by name

        // mode 0: no parameter (lifecycle, Invoke); 1: message with an argument; 2: message without one.
        private static MethodInfo FindMethod(Type type, string name, int mode)
        {
            if (methods.TryGetValue((type, name, mode), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && !baseTypes.Contains(t); t = t.BaseType)
            {
                MethodInfo zero = null;
                MethodInfo one = null;
                foreach (MethodInfo m in t.GetMethods(Fields))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition)
                    {
                        int count = m.GetParameters().Length;
                        zero = count == 0 ? zero ?? m : zero;
                        one = count == 1 ? one ?? m : one;
                    }
                }
                found = mode == 0 ? zero : mode == 1 ? one ?? zero : zero ?? one;
            }
            methods[(type, name, mode)] = found;
            return found;
        }

        internal static bool Call(object target, string name, int mode, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, mode);
            if (m == null)
            {
                return false;
            }
            object[] args = null;
            ParameterInfo[] parameters = m.GetParameters();
            if (parameters.Length == 1)
            {
                Type type = parameters[0].ParameterType;
                if (arg == null && type.IsValueType)
                {
                    arg = Activator.CreateInstance(type);
                }
                if (arg != null && !type.IsInstanceOfType(arg))
                {
                    Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the parameter does not match");
                    return true;
                }
                args = new[] { arg };
            }
            try
            {
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                // Unity prints such an exception to its console and carries on. Here it is
                // collected in Errors and written to standard error, and the caller likewise
                // continues.
                Report(e);
            }
            return true;
        }

        internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
        {
            if (!Deliver(go, name, hasArg ? 1 : 2, arg, broadcast) && options == SendMessageOptions.RequireReceiver && go.activeInHierarchy)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        private static bool Deliver(GameObject go, string name, int mode, object arg, bool broadcast)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go.comps.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    received |= Call(c, name, mode, arg);
                }
            }
            if (broadcast)
            {
                foreach (Transform child in go.tf.children.ToArray())
                {
                    received |= Deliver(child.go, name, mode, arg, true);
                }
            }
            return received;
        }

        /// <summary>
        /// Only Enter, Exit, Down and Up for button 0 are sent here; Unity also sends OnMouseOver,
        /// OnMouseDrag and OnMouseUpAsButton.
        /// </summary>
        private static void MouseMessages()
        {
            Camera camera = Camera.main ?? Camera.FindAny();
            Collider2D top = null;
            if (camera != null)
            {
                List<RaycastHit2D> hits = Physics2D.Query(camera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f, Physics2D.AllLayers);
                top = hits.Count > 0 ? hits[0].collider : null;
            }
            if (!ReferenceEquals(top, mouseOver))
            {
                if (mouseOver)
                {
                    Send(mouseOver.go, "OnMouseExit", null, false, SendMessageOptions.DontRequireReceiver, false);
                }
                mouseOver = top;
                if (top)
                {
                    Send(top.go, "OnMouseEnter", null, false, SendMessageOptions.DontRequireReceiver, false);
                }
            }
            if (Input.GetMouseButtonDown(0) && top)
            {
                mouseDown = top;
                Send(top.go, "OnMouseDown", null, false, SendMessageOptions.DontRequireReceiver, false);
            }
            if (Input.GetMouseButtonUp(0) && (object)mouseDown != null)
            {
                Collider2D down = mouseDown;
                mouseDown = null;
                if (down)
                {
                    Send(down.go, "OnMouseUp", null, false, SendMessageOptions.DontRequireReceiver, false);
                }
            }
        }

        // Invoke timers (scaled time; they fire on disabled components too, never after destroy)

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new PendingInvoke { target = target, method = method, time = Time.time + delay });
        }

        internal static void CancelInvokes(MonoBehaviour target)
        {
            invokes.RemoveAll(p => ReferenceEquals(p.target, target));
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke p in invokes.Where(p => p.time <= Time.time).OrderBy(p => p.time).ToList())
            {
                if (invokes.Remove(p) && !p.target.destroyed && !Call(p.target, p.method, 0, null))
                {
                    Debug.LogError("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
                }
            }
        }

        // Destroys

        internal static void QueueDestroy(Object obj)
        {
            if ((object)obj != null && !obj.destroyed && !obj.destroyQueued)
            {
                obj.destroyQueued = true;
                destroyQueue.Add(obj);
            }
        }

        private static void RunDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> batch = destroyQueue.ToList();
                destroyQueue.Clear();
                batch.ForEach(DestroyNow);
            }
            objects.RemoveAll(o => o.destroyed);
            comps.RemoveAll(c => c.destroyed);
            invokes.RemoveAll(p => p.target.destroyed);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed, destroy the GameObject instead");
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            if (obj is GameObject root)
            {
                CollectTree(root.tf, tree);
            }
            List<Component> dying = obj is Component single ? new List<Component> { single } : tree.SelectMany(g => g.comps).ToList();
            Physics2D.ExitContacts(new HashSet<Component>(dying));
            foreach (Component c in dying.Where(c => c.onEnabled))
            {
                c.onEnabled = false;
                Call(c, "OnDisable", 0, null);
            }
            foreach (Component c in dying.Where(c => c.awakened))
            {
                Call(c, "OnDestroy", 0, null);
            }
            if (obj is GameObject go)
            {
                go.tf.parentTf?.children.Remove(go.tf);
            }
            else if (obj is Component component)
            {
                component.go.comps.Remove(component);
            }
            dying.ForEach(c => c.destroyed = true);
            tree.ForEach(g => g.destroyed = true);
            obj.destroyed = true;
        }

        // Instantiate

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)CreateObject(so.GetType());
                CopyFields(so, copy, map, 0);
                ApplyDefaults(copy, 0);
                copy.name = so.name + "(Clone)";
                Call(copy, "Awake", 0, null);
                Call(copy, "OnEnable", 0, null);
                return copy;
            }
            GameObject source = original is GameObject g ? g : ((Component)original).go;
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject clone = CloneTree(source, null, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map, 0);
                ApplyDefaults(to, 0);
            }
            Transform t = clone.tf;
            Transform s = source.tf;
            if (parent != null)
            {
                Reparent(t, parent);
            }
            else
            {
                t.localPos = s.position;
                t.localRot = s.rotation;
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation;
            }
            if (clone.activeInHierarchy)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(t, tree);
                Activate(tree.SelectMany(o => o.comps).ToList(), true);
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = source.tf is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.active = source.active;
            Transform t = go.tf;
            t.localPos = source.tf.localPos;
            t.localRot = source.tf.localRot;
            t.localScl = source.tf.localScl;
            if (t is RectTransform rect)
            {
                rect.rect = ((RectTransform)source.tf).rect;
            }
            Reparent(t, parent);
            map[source] = go;
            map[source.tf] = t;
            foreach (Component c in source.comps.Where(c => !(c is Transform)).ToList())
            {
                Component copy = (Component)CreateObject(c.GetType());
                AttachComponent(go, copy);
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledField = b.enabledField;
                }
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.tf.children.ToList())
            {
                CloneTree(child.go, t, map, pairs);
            }
            return go;
        }

        // The serializer's rules

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; !baseTypes.Contains(t) && t != typeof(ValueType); t = t.BaseType)
            {
                bool ours = t.Assembly == standIn;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsLiteral)
                    {
                        continue;
                    }
                    bool marked = f.IsDefined(typeof(SerializeField));
                    if (ours || (!f.IsInitOnly && (marked || (f.IsPublic && !f.Name.StartsWith("<"))) && IsSerializable(f.FieldType)))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        private static Type ElementType(Type arrayOrList) => arrayOrList.IsArray ? arrayOrList.GetElementType() : arrayOrList.GetGenericArguments()[0];

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray || IsList(type))
            {
                Type element = ElementType(type);
                return (!type.IsArray || type.GetArrayRank() == 1) && !element.IsArray && !IsList(element) && IsSerializable(element);
            }
            if (type.IsGenericType || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            return type.Assembly == standIn || (type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false));
        }

        private static bool IsSerializableClass(Type type) => type.IsClass && !type.IsArray && !IsList(type) && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && IsSerializable(type);

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        // References into the cloned tree point at the clones; arrays, lists, serializable classes and the
        // stand-in's own data are copied deeply.
        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object clone) ? clone : o;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string)
            {
                return value;
            }
            if (value is Delegate d)
            {
                return d.Target is Object target && map.TryGetValue(target, out Object newTarget) ? Delegate.CreateDelegate(d.GetType(), newTarget, d.Method) : d;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (value is IList list && IsList(type))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth));
                }
                return copy;
            }
            if (value is IDictionary dictionary && type.Assembly == typeof(object).Assembly)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy[entry.Key] = CopyValue(entry.Value, map, depth);
                }
                return copy;
            }
            if (IsSerializableClass(type) && depth < 10)
            {
                // The copy keeps the value's runtime type. Without SerializeReference, Unity's
                // serializer stores such a field by its declared type, so a derived instance would
                // come back as the declared type.
                object copy = CreateObject(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        // Null serialized strings, arrays, lists and serializable class instances start empty, as the
        // engine's serializer leaves them.
        private static void ApplyDefaults(object target, int depth)
        {
            Type type = target.GetType();
            if (type.Assembly == standIn || depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(type))
            {
                object value = f.GetValue(target);
                Type ft = f.FieldType;
                if (value == null)
                {
                    if (ft == typeof(string))
                    {
                        value = "";
                    }
                    else if (ft.IsArray)
                    {
                        value = Array.CreateInstance(ft.GetElementType(), 0);
                    }
                    else if (IsList(ft) || IsSerializableClass(ft))
                    {
                        value = CreateObject(ft);
                    }
                    f.SetValue(target, value);
                }
                if (value != null && IsSerializableClass(ft))
                {
                    ApplyDefaults(value, depth + 1);
                }
                else if (value is IList items && !typeof(Object).IsAssignableFrom(ElementType(ft)))
                {
                    Type element = ElementType(ft);
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (IsSerializableClass(element))
                        {
                            items[i] ??= CreateObject(element);
                            ApplyDefaults(items[i], depth + 1);
                        }
                        else if (element == typeof(string))
                        {
                            items[i] ??= "";
                        }
                    }
                }
            }
        }
    }
}
