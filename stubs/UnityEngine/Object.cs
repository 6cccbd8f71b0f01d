// Stand-in for the game engine's object model (UnityEngine): objects, game objects, components
// and transforms, as the scripts in src/ use them. Engine.cs runs the scene that holds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// False for null and for destroyed objects.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, transform =>
            {
                transform.position = position;
                transform.rotation = rotation;
            });
        }

        /// <summary>
        /// Happens at the end of the frame; Destroy(null) does nothing.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                Engine.pendingDestroys.Add(obj);
            }
        }

        public override string ToString()
        {
            // Only the name is returned in this stub, unlike Unity, which appends the type in
            // parentheses.
            return name;
        }

        /// <summary>
        /// Clones the whole hierarchy of the object, points the clones' fields that refer into it at
        /// the clones, and puts the clone into the scene.
        /// </summary>
        private static Object Clone(Object original, Action<Transform> place)
        {
            // Instantiate(null) fails here with a NullReferenceException, and any original that is
            // neither a GameObject nor a Component fails the cast. Unity throws an
            // ArgumentException for null and can clone any Object, a Material for one.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject copy = source.CloneInto(clones);

            foreach (Component component in clones.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = field.GetValue(component) as Object;
                        if (!ReferenceEquals(value, null) && clones.ContainsKey(value))
                        {
                            field.SetValue(component, clones[value]);
                        }
                    }
                }
            }

            copy.name = source.name + "(Clone)";
            if (place != null)
            {
                place(copy.transform);
            }

            Engine.roots.Add(copy);
            Engine.Refresh(copy);
            return clones[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;

        public int layer;
        public string tag = "Untagged";

        /// <summary>
        /// A new object is outside the scene, as a prefab is, until the host loads it.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public bool active
        {
            get { return activeSelf; }
            set
            {
                activeSelf = value;
                Engine.Refresh(this);
            }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (GameObject obj in Hierarchy())
            {
                obj.activeSelf = state;
            }

            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            Engine.Refresh(this);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object and all below it, parents first.
        /// </summary>
        public IEnumerable<GameObject> Hierarchy()
        {
            return new[] { this }.Concat(transform.children.ToList().SelectMany(child => child.gameObject.Hierarchy()));
        }

        internal GameObject CloneInto(Dictionary<Object, Object> clones)
        {
            GameObject copy = new GameObject(name) { activeSelf = activeSelf, layer = layer, tag = tag };
            clones[this] = copy;
            copy.components.Clear();

            foreach (Component component in components)
            {
                Component clone = component.Copy();
                clone.gameObject = copy;
                clones[component] = clone;
                copy.components.Add(clone);
            }

            foreach (Transform child in transform.children)
            {
                Transform childCopy = child.gameObject.CloneInto(clones).transform;
                childCopy.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy);
            }

            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform { get { return gameObject.transform; } }
        public Animation animation { get { return gameObject.animation; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Camera camera { get { return gameObject.camera; } }
        public GUIText guiText { get { return gameObject.GetComponent<GUIText>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// A copy of every field; components that own other objects copy those too.
        /// </summary>
        internal virtual Component Copy()
        {
            // MemberwiseClone copies every field, private and non-serialized ones included, unlike
            // Unity, whose Instantiate copies only serialized data.
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        /// <summary>
        /// Finds the IEnumerator method by name on this type or its bases.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null));
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }

    /// <summary>
    /// A position is the parent's position plus the local one; rotations and scales do not move
    /// children.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; }

        public Vector3 localEulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Setting it keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;

                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }

                Engine.roots.Remove(gameObject);
                parentTransform = value;
                // Setting the parent to null throws here, unlike Unity, where it detaches the
                // transform to the scene root.
                value.children.Add(this);
                position = worldPosition;
                Engine.Refresh(gameObject);
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            double pitch = -Math.Atan2(direction.y, Math.Sqrt(direction.x * direction.x + direction.z * direction.z));
            double yaw = Math.Atan2(direction.x, direction.z);
            localEulerAngles = new Vector3((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        internal override Component Copy()
        {
            Transform copy = (Transform)base.Copy();
            copy.parentTransform = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }
}
