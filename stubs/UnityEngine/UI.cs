// Stand-in of the Unity engine (not Unity's code): UI components and events. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<(Object target, string method)> persistent = new List<(Object, string)>();
        readonly List<UnityAction> listeners = new List<UnityAction>();

        // What a scene file holds: a target object and the name of its method. Host side.
        public void AddPersistentListener(Object target, string method) => persistent.Add((target, method));
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var (target, method) in persistent.Where(p => p.target != null).ToList())
                if (!Engine.Call(target, method)) Debug.LogError("Missing method " + method + " on " + target.name);
            foreach (UnityAction call in listeners.ToList()) call();
        }

        internal UnityEvent Copy(Func<Object, Object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            copy.persistent.AddRange(persistent.Select(p => (map(p.target), p.method)));
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    /// <summary>
    /// Nothing here reacts to pointer input: onClick runs only when something calls Invoke, whereas
    /// Unity's Button invokes it on a click when interactable.
    /// </summary>
    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
        Image targetImage;
        public Image image { get => targetImage ?? (targetImage = GetComponent<Image>()); set => targetImage = value; }
    }

    public class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;
        public float alpha { get => alphaValue; set => alphaValue = Mathf.Clamp01(value); }
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
