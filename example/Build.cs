using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    // Small helpers for the scene and prefab builders. Positions are local to the parent, in world
    // units. In a prefab builder, wire events with methods of the prefab's own components (not
    // lambdas), so that the copies call the copies.
    public static class Build
    {
        public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
        {
            return Place(new GameObject(name), parent, x, y);
        }

        public static T Obj<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component
        {
            return Obj(name, parent, x, y).AddComponent<T>();
        }

        // A UI element: RectTransform and Image.
        public static Image Ui(string name, GameObject parent = null, float x = 0, float y = 0)
        {
            return Place(new GameObject(name, typeof(RectTransform)), parent, x, y).AddComponent<Image>();
        }

        public static T Ui<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component
        {
            return Ui(name, parent, x, y).gameObject.AddComponent<T>();
        }

        public static Text Text(string name, GameObject parent, float x = 0, float y = 0, string text = "")
        {
            var t = Place(new GameObject(name, typeof(RectTransform)), parent, x, y).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Button Button(string name, GameObject parent, float x, float y, UnityAction onClick)
        {
            var b = Ui<Button>(name, parent, x, y);
            b.onClick.AddListener(onClick);
            return b;
        }

        // A sprite showing the blank placeholder named `sprite` (default: the object's name).
        public static SpriteRenderer Sprite(string name, GameObject parent = null, float x = 0, float y = 0, string sprite = null)
        {
            var r = Obj<SpriteRenderer>(name, parent, x, y);
            r.sprite = Resources.Load<Sprite>(sprite ?? name);
            return r;
        }

        public static BoxCollider2D Box(GameObject go, float w = 1, float h = 1, bool trigger = false)
        {
            var c = go.AddComponent<BoxCollider2D>();
            c.size = new Vector2(w, h);
            c.isTrigger = trigger;
            return c;
        }

        public static GameObject Canvas()
        {
            return Place(new GameObject("Canvas", typeof(RectTransform)), null, 0, 0);
        }

        static GameObject Place(GameObject go, GameObject parent, float x, float y)
        {
            if (parent != null)
                go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }
    }
}
