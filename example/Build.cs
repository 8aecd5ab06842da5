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

        // A button whose click calls `call` with `arg` (default: the button's own object), as an inspector
        // call with an object argument; both sit on a component of the button, so a prefab copy calls its copies.
        public static Button Button<T>(string name, GameObject parent, float x, float y, UnityAction<T> call, T arg = null) where T : Object
        {
            var b = Ui<Button>(name, parent, x, y);
            var a = b.gameObject.AddComponent<ArgCall<T>>();
            a.call.AddListener(call);
            a.arg = arg ?? b.gameObject as T;
            b.onClick.AddListener(a.Invoke);
            return b;
        }

        public class ArgCall<T> : MonoBehaviour where T : Object
        {
            public UnityEvent<T> call = new UnityEvent<T>();
            public T arg;

            public void Invoke()
            {
                call.Invoke(arg);
            }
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

        // A drag tool (moved under dragParent while away, if given) that reports hovering over its targets.
        public static CollisionTriggerTool Drag(GameObject go, GameObject dragParent, params Collider2D[] targets)
        {
            var tool = go.AddComponent<CollisionTriggerTool>();
            tool.drager = go.AddComponent<UGUIDrag>();
            tool.drager.dragParent = dragParent != null ? dragParent.transform : null;
            tool.targetColliders = targets;
            return tool;
        }

        // The story subtitle box: a Text that shows the line, the speaker's head; a tap skips the line.
        public static SubtitleBox Subtitle(GameObject canvas)
        {
            var box = Text("Subtitle", canvas, 0, -4).gameObject.AddComponent<SubtitleBox>();
            box.text = box.GetComponent<Text>();
            box.headIcon = Ui("Head", box.gameObject, 5, 0);
            return box;
        }

        // A story on its own object, with the subtitle box and the speakers' heads (Head1, Head2...).
        public static T Story<T>(string name, GameObject parent, SubtitleBox box, int heads = 2) where T : LevelStoryBase
        {
            var story = Obj<T>(name, parent);
            story.bottomText = box;
            story.headIcons = new Sprite[heads];
            for (int i = 0; i < heads; i++)
                story.headIcons[i] = Resources.Load<Sprite>("Head" + (i + 1));
            return story;
        }

        public static GameObject Canvas()
        {
            return Place(new GameObject("Canvas", typeof(RectTransform)), null, 0, 0);
        }

        // What every level's page manager and UI controller look up: the three particles, the Canvas
        // with the top buttons and the hand tip (hidden).
        public static GameObject LevelCanvas()
        {
            foreach (var name in new[] { "leveldone", "tooldone_fullscreen", "tool_small" })
                Obj<ParticleSystem>(name);
            var canvas = Canvas();
            foreach (var name in new[] { "HomeBtn", "StoreBtn", "MoreBtnInGame" })
                Ui(name, canvas, 0, 60);
            Ui("HandUITip", canvas).gameObject.SetActive(false);
            return canvas;
        }

        // The UI controller's second bar, "Left_Anchor/SecondBar" with "ScrollBar/Viewport/Content".
        public static GameObject SecondBar(GameObject canvas)
        {
            var second = Ui("SecondBar", Obj("Left_Anchor", canvas), -120, 0).gameObject;
            Ui("Content", Ui("Viewport", Ui("ScrollBar", second).gameObject).gameObject);
            return second;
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
