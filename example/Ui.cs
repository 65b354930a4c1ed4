// The host's part: small helpers that make the objects a scene builder needs (as a scene file would).
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static class Ui
    {
        public static GameObject Node(Transform parent, string name, params Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        public static T Add<T>(Transform parent, string name) where T : Component => Node(parent, name, typeof(T)).GetComponent<T>();

        public static Transform Canvas(string name) => Node(null, name, typeof(Canvas), typeof(CanvasScaler)).transform;

        public static Text Label(Transform parent, string name, string text)
        {
            var t = Add<Text>(parent, name);
            t.text = text;
            return t;
        }

        public static TMP_Text TmpLabel(Transform parent, string name, string text = "")
        {
            var t = Add<TextMeshProUGUI>(parent, name);
            t.text = text;
            return t;
        }

        public static Image Image(Transform parent, string name, string sprite = null)
        {
            var i = Add<Image>(parent, name);
            if (sprite != null) i.sprite = Resources.Load<Sprite>(sprite);
            return i;
        }

        /// <summary>A button with a label child, its click wired to the listener.</summary>
        public static Button Button(Transform parent, string name, string label, UnityAction onClick)
        {
            var b = Node(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();
            if (label != null) Label(b.transform, "Text", label);
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        public static TMP_InputField TmpInput(Transform parent, string name) => Add<TMP_InputField>(parent, name);

        /// <summary>Sets a private or public field that a scene file would set (a serialized field).</summary>
        public static void Set(object target, string field, object value)
            => target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .SetValue(target, value);
    }
}
