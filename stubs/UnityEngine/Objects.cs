// Stand-in for the Unity engine: the objects, components and behaviours that the game's scripts
// use, run by Host's frame loop. Only the members that src/, the player example and the tests call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool markedDestroyed;

        internal virtual bool destroyed => markedDestroyed;

        public static void Destroy(Object obj)
        {
            // Marks the object at once, so it equals null straight away; Unity destroys it after
            // the current Update loop, and this stub takes no delay argument.
            obj.markedDestroyed = true;
        }

        /// <summary>Keeps the target's object, and the objects inside it, through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).keep = true;
        }

        /// <summary>As in Unity, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o && this == o;

        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        internal bool keep;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal override bool destroyed => markedDestroyed || (transform.parent != null && transform.parent.gameObject.destroyed);
        internal bool kept => keep || (transform.parent != null && transform.parent.gameObject.kept);

        public void SetActive(bool value)
        {
            // Only sets the flag; Unity also calls OnEnable or OnDisable on the object's
            // behaviours, which this never does.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Host.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool destroyed => markedDestroyed || gameObject.destroyed;
    }

    public class Transform : Component
    {
        public Transform parent { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles { get; set; }

        public void Rotate(Vector3 eulers)
        {
            localEulerAngles += eulers;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Calls the script's method of that name after that much game time.</summary>
        public void Invoke(string methodName, float time)
        {
            Host.After(this, time, () => Call(methodName));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            // Returns nothing, whereas Unity returns a Coroutine that can be used to stop it.
            Host.Resume(this, routine);
        }

        internal void Call(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
