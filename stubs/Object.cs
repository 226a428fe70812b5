// Stand-in for the Unity engine, which is not on these machines: objects, components, the
// transform tree and the script life cycle, written from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(GameObject go)
        {
            if (go == null) return;
            if (go.activeInHierarchy) go.Propagate(false);
            go.transform.parent = null;
            // Destruction happens at once here; Unity defers Destroy to the end of the frame.
            go.Forget();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, Quaternion.identity, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        // A prefab is an inactive object that the host keeps out of play; its copies come out active.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = Copy(original, parent);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.SetActive(true);
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.activeSelf = false;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                // A shallow copy: fields that point at the original or its children still point
                // there, whereas Unity's Instantiate redirects such references to the copy.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) behaviour.Reset();
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform).activeSelf = child.gameObject.activeSelf;
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // A Transform added here, a RectTransform say, becomes the object's transform.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour) behaviour.Activate(true);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Propagate(value);
        }

        internal void Propagate(bool active)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) behaviour.Activate(active);
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) child.gameObject.Propagate(active);
            }
        }

        // Scripts that woke hear OnDestroy before their object is gone.
        internal void Forget()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>()) if (behaviour.awoken) behaviour.Send("OnDestroy");
            destroyed = true;
            Engine.objects.Remove(this);
            foreach (Component component in components) component.destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.Forget();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            // Parent rotation and scale are ignored, so a child's world position is just the
            // parent's plus localPosition; Unity rotates and scales it.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles
        {
            get => parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles;
            set => localEulerAngles = parent == null ? value : value - parent.eulerAngles;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string name)
        {
            // Matches direct children only; Unity's Find also follows paths such as a/b.
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + translation;
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        private List<Routine> routines = new List<Routine>();

        private class Routine
        {
            public IEnumerator body;
            public int frame;
            public float wake;
        }

        internal void Reset()
        {
            awoken = started = false;
            routines = new List<Routine>();
        }

        internal void Activate(bool active)
        {
            if (this == null) return;
            if (active && !awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled && this != null) Send(active ? "OnEnable" : "OnDisable");
            if (!active) routines.Clear();
        }

        // Calls the message by name, private ones too; like the engine, an exception is logged
        // and the frame goes on.
        internal void Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Advance(new Routine { body = routine });
        }

        private void Advance(Routine routine)
        {
            routines.Remove(routine);
            if (!routine.body.MoveNext()) return;
            routine.frame = Time.frameCount;
            // Anything other than WaitForSeconds, a nested IEnumerator included, waits one frame;
            // Unity waits for a yielded nested coroutine to finish.
            routine.wake = Time.time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0);
            routines.Add(routine);
        }

        internal void RunCoroutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (this != null && routine.frame < Time.frameCount && routine.wake <= Time.time) Advance(routine);
            }
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
