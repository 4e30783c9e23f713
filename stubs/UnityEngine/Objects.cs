// Stand-in for the Unity engine: GameObject, its components and their hierarchy, with only the
// members that the game calls. Switching an object on or off and instantiating it print a line.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Rotation is ignored and position becomes localPosition; Unity applies the rotation
            // and sets the world position.
            GameObject copy = original.Copy();
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = position;
            Engine.Log(copy.name + " placed at " + position);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        private List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Log(name + (value ? " on at " + transform.localPosition : " off"));
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Register(behaviour);
            }
            return component;
        }

        // Copies this object with its children and their components, as Instantiate does.
        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name);
            copy.tag = tag;
            copy.activeSelf = activeSelf;
            copy.transform.localPosition = transform.localPosition;
            foreach (Component component in components)
            {
                if (!(component is Transform))
                {
                    // MemberwiseClone is shallow, so reference fields stay shared with the
                    // original, unlike Unity's copy of serialized arrays.
                    copy.Attach(component.Clone());
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy().transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            // Reparenting keeps localPosition; Unity's parent setter keeps the world position
            // instead.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Calls the named method of this behaviour if it has one, as Unity calls Awake, Start,
        // Update and OnMouseDown.
        public void SendMessage(string methodName)
        {
            // Only this behaviour is called, and a missing method is skipped; Unity's SendMessage
            // reaches every MonoBehaviour on the object and logs an error when there is no
            // receiver.
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine(methodName, null);
        }

        public void StartCoroutine(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object routine = method.Invoke(this, value == null ? null : new object[] { value });
            Engine.StartCoroutine(this, methodName, (System.Collections.IEnumerator)routine);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutine(this, methodName);
        }
    }
}
