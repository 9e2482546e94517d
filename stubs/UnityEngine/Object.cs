// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour), written from what the game's scripts and the example's scenes call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here; Unity's HeaderAttribute keeps it in a header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The tooltip text is dropped here; Unity's TooltipAttribute keeps it in a tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    /// <summary>
    /// Base of every engine object; a destroyed object compares equal to null and is false in a
    /// condition.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool m_Destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => !IsNull(obj);

        /// <summary>
        /// This compares references only, so a destroyed object is not Equal to null here even
        /// though == says it is; Unity's Equals gives true in that case.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        static bool IsNull(Object obj) => obj is null || obj.m_Destroyed;

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Clone(original, parent);
            Engine.Activate(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Instantiate(original, position, rotation, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = Clone(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Activate(copy);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Anything but a GameObject is ignored, and destruction happens at once with no
            // OnDestroy call; Unity also destroys a component passed in, waits until the end of
            // the frame and calls OnDestroy.
            if (!(obj is GameObject gameObject) || gameObject.m_Destroyed)
                return;

            Transform parent = gameObject.transform.parent;
            if (parent is null)
                gameObject.scene?.m_Roots.Remove(gameObject);
            else
                parent.m_Children.Remove(gameObject.transform);

            foreach (GameObject part in gameObject.Hierarchy(false))
            {
                part.m_Destroyed = true;
                foreach (Component component in part.m_Components)
                {
                    component.m_Destroyed = true;
                    if (component is MonoBehaviour behaviour)
                        behaviour.m_RoutineEpoch++;
                }
            }
        }

        /// <summary>
        /// Copies the whole hierarchy with its components' serialized fields, pointing references
        /// inside the hierarchy at the copy's own parts; the caller wakes it once it is placed.
        /// </summary>
        static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    // Each field value is assigned as it stands, so lists and arrays are shared
                    // with the original and Object references inside them are not remapped;
                    // Unity's Instantiate copies them.
                    foreach (FieldInfo field in SerializedFields(from.GetType()))
                        field.SetValue(pair.Value, Remap(field.GetValue(from), map));
                }
            }

            Scene scene = parent is null ? SceneManager.activeScene : null;
            copy.transform.Attach(parent, scene);
            return copy;
        }

        static GameObject CopyHierarchy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform.GetType()) { tag = original.tag, layer = original.layer };
            copy.m_ActiveSelf = original.m_ActiveSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.m_Components.Skip(1))
                map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType(), true));
            foreach (Transform child in original.transform.m_Children)
                CopyHierarchy(child.gameObject, map).transform.Attach(copy.transform, null);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map) =>
            value is Object obj && map.TryGetValue(obj, out Object copy) ? copy : value;

        /// <summary>
        /// Unlike Unity, readonly fields, public fields marked [NonSerialized] and fields of types
        /// Unity cannot serialize, such as a Dictionary, all count here.
        /// </summary>
        internal static bool IsSerialized(FieldInfo field) =>
            !field.IsStatic && (field.IsPublic || field.IsDefined(typeof(SerializeField)));

        /// <summary>
        /// The fields a scene file holds: public or [SerializeField] ones, leaving out the engine's own
        /// bookkeeping in the base classes.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                        yield return field;
                }
            }
        }
    }

    /// <summary>
    /// Sets a serialized field by name, as a scene file does; any other name is refused.
    /// </summary>
    public static class SceneFile
    {
        public static T Set<T>(this T target, string field, object value) where T : Component
        {
            FieldInfo info = Object.SerializedFields(target.GetType()).FirstOrDefault(f => f.Name == field)
                ?? throw new ArgumentException($"{target.GetType().Name} has no serialized field {field}");
            info.SetValue(target, value is IConvertible && info.FieldType.IsPrimitive ? Convert.ChangeType(value, info.FieldType) : value);
            return target;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool m_ActiveSelf = true;
        internal readonly List<Component> m_Components = new List<Component>();
        internal Scene m_Scene;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Of the types passed, only RectTransform is looked at; Unity adds a component of
            // every listed type.
            Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
        }

        public Transform transform => (Transform)m_Components[0];

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy => m_ActiveSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal Scene scene
        {
            get
            {
                Transform root = transform;
                while (!(root.parent is null))
                    root = root.parent;
                return root.gameObject.m_Scene;
            }
        }

        internal bool IsLive => !m_Destroyed && activeInHierarchy && scene != null;

        public static GameObject Find(string name) => Engine.LiveObjects().FirstOrDefault(g => g.name == name);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;

            m_ActiveSelf = value;
            if (value)
            {
                Engine.Activate(this);
            }
            else
            {
                foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true))
                    behaviour.m_RoutineEpoch++;
            }
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Hierarchy(!includeInactive).SelectMany(g => g.m_Components.OfType<T>()).ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Add(new T());
            if (component is MonoBehaviour behaviour && IsLive)
                Engine.Awaken(behaviour);
            return component;
        }

        public void SendMessage(string methodName) => Engine.Message(this, methodName);

        public void SendMessage(string methodName, object value) => Engine.Message(this, methodName, value);

        internal T Add<T>(T component) where T : Component
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            return component;
        }

        /// <summary>
        /// This object and its descendants, depth first; activeOnly skips inactive branches.
        /// </summary>
        internal IEnumerable<GameObject> Hierarchy(bool activeOnly)
        {
            if (activeOnly && !m_ActiveSelf)
                yield break;
            yield return this;
            foreach (Transform child in transform.m_Children.ToList())
            {
                foreach (GameObject part in child.gameObject.Hierarchy(activeOnly))
                    yield return part;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject.transform;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
    }

    /// <summary>
    /// Position and rotation are kept local to the parent; rotation is about z, all the game uses.
    /// </summary>
    public class Transform : Component
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation;
        public Vector3 localScale = Vector3.one;
        Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Transform parent => m_Parent;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }

        public Vector3 position
        {
            // World position leaves out the parents' localScale, which Unity applies to the local
            // position.
            get => m_Parent is null ? m_LocalPosition : m_Parent.position + m_Parent.rotation * m_LocalPosition;
            set => m_LocalPosition = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
        }

        public Quaternion rotation
        {
            get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Vector3 up => rotation * new Vector3(0, 1, 0);

        public Transform GetChild(int index) => m_Children[index];

        /// <summary>
        /// Only direct children are matched, by whole name; Unity's Find also takes a
        /// slash-separated path down through grandchildren.
        /// </summary>
        public Transform Find(string name) => m_Children.FirstOrDefault(c => c.gameObject.name == name);

        /// <summary>
        /// Keeps the world position and rotation, as the engine's SetParent does by default.
        /// </summary>
        public void SetParent(Transform parent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Scene scene = gameObject.scene;
            if (m_Parent is null)
                scene?.m_Roots.Remove(gameObject);
            else
                m_Parent.m_Children.Remove(this);
            Attach(parent, scene);
            position = worldPosition;
            rotation = worldRotation;
        }

        internal void Attach(Transform parent, Scene scene)
        {
            m_Parent = parent;
            if (!(parent is null))
                parent.m_Children.Add(this);
            else if (scene != null)
                scene.Add(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so changing it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;

        internal bool isActiveAndEnabled => enabled && !m_Destroyed && gameObject.IsLive;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal int m_RoutineEpoch;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }
}
