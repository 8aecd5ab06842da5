// Stand-in for Unity's Input (set by the host through Host.SetMouse/SetKey) and the EventSystems handler
// interfaces, which the host calls directly on the object that the typed input names.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static Vector3 pendingMouse;
        internal static bool pendingHeld;
        internal static readonly Dictionary<KeyCode, bool> pendingKeys = new Dictionary<KeyCode, bool>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp;

        // Screen and world coordinates are the same here (Camera.main maps 1:1).
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only the left button (0) ever reads as pressed in this stub; Unity also reports buttons
        /// 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        // Start of a frame: pending changes from the host show for this one frame.
        internal static void Update()
        {
            mousePosition = pendingMouse;
            mouseDown = pendingHeld && !mouseHeld;
            mouseUp = !pendingHeld && mouseHeld;
            mouseHeld = pendingHeld;
            down.Clear();
            up.Clear();
            foreach (var k in pendingKeys)
                if (k.Value ? held.Add(k.Key) : held.Remove(k.Key)) (k.Value ? down : up).Add(k.Key);
            pendingKeys.Clear();
        }

        internal static void Clear()
        {
            pendingMouse = mousePosition = Vector3.zero;
            pendingHeld = mouseHeld = mouseDown = mouseUp = false;
            pendingKeys.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>
    /// Unity's BaseEventData and PointerEventData take an EventSystem in their constructors; these
    /// take none.
    /// </summary>
    public class BaseEventData { }

    // Positions are world units here.
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int pointerId { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool dragging { get; set; }
    }
}
