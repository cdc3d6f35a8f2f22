// Stand-in for UnityEngine.UI and UnityEngine.EventSystems: Text, Image and Button keep what is set
// on them; the EventSystem knows the pointer's UI target and the selected object. Engine's input
// helpers below play the player's fingers: a touch on the world, a click on a named button, a drag
// that starts on a named UI object, and keys.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
        public int pointerId { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class EventSystem : UIBehaviour
    {
        internal static GameObject s_pointerTarget;
        [NonSerialized] GameObject m_Selected;

        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get { return m_Selected != null && m_Selected.IsLive ? m_Selected : null; } }
        public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }

        /// <summary>Whether the pointer is down on a UI object that is shown.</summary>
        public bool IsPointerOverGameObject() { return s_pointerTarget != null && s_pointerTarget.IsLive; }
        public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        internal static void ResetState() { current = null; s_pointerTarget = null; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        public bool raycastTarget = true;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        internal override void FillOwnBlanks() { if (m_Sprite == null) m_Sprite = (Sprite)Serialization.Blank(typeof(Sprite), name); }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public int fontSize = 14;
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Selectable : UIBehaviour
    {
        bool m_Interactable = true;
        public Graphic targetGraphic;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        [NonSerialized] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>The screen point relative to the rectangle's pivot (the UI is laid out in screen pixels).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
    }

    public static partial class Engine
    {
        static GameObject s_dragTarget;

        static Vector2 ScreenCenter { get { return new Vector2(Screen.width / 2f, Screen.height / 2f); } }

        /// <summary>A finger goes down on the world (not on the UI); one frame runs.</summary>
        public static void Press()
        {
            EventSystem.s_pointerTarget = null;
            Input.Press(ScreenCenter);
            Step();
        }

        /// <summary>The finger lifts (ending a drag on the UI object it started on); one frame runs.</summary>
        public static void Release()
        {
            if (s_dragTarget != null)
            {
                GameObject target = s_dragTarget;
                s_dragTarget = null;
                PointerEventData ped = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
                Handle<IPointerUpHandler>(target, h => h.OnPointerUp(ped));
            }
            Input.Release();
            Step();
            EventSystem.s_pointerTarget = null;
        }

        /// <summary>Press, hold for the seconds, release.</summary>
        public static void Hold(float seconds)
        {
            Press();
            Run(seconds - FrameTime);
            Release();
        }

        /// <summary>A key goes down for one frame and comes up the next (KeyCode.Escape is the back key).</summary>
        public static void Key(KeyCode key)
        {
            Input.KeyDown(key); Step();
            Input.KeyUp(key); Step();
        }

        /// <summary>The shown, interactable buttons, in hierarchy order.</summary>
        public static IEnumerable<Button> Buttons()
        {
            foreach (Button b in LiveComponents<Button>()) if (b.enabled) yield return b;
        }

        /// <summary>Clicks the first shown button with this object name (\"name#N\": the Nth); one frame runs. False when there is none.</summary>
        public static bool Click(string name)
        {
            int nth = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
            foreach (Button b in Buttons())
            {
                if (b.name != name || --nth > 0) continue;
                if (!b.interactable) { Debug.Log("Button '" + name + "' is not interactable"); return false; }
                if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(b.gameObject);
                EventSystem.s_pointerTarget = b.gameObject;
                b.onClick.Invoke();
                EventSystem.s_pointerTarget = null;
                Step();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A finger goes down on the named UI object and moves by (dx, dy) pixels, staying down until Release;
        /// two frames run. False when no such object is shown.
        /// </summary>
        public static bool Drag(string name, float dx, float dy)
        {
            GameObject target = null;
            foreach (GameObject go in AllLiveObjects()) if (go.name == name && go.transform is RectTransform) { target = go; break; }
            if (target == null) return false;
            Vector2 start = ((RectTransform)target.transform).ScreenCenter;
            s_dragTarget = target;
            EventSystem.s_pointerTarget = target;
            PointerEventData down = new PointerEventData(EventSystem.current) { position = start };
            Handle<IPointerDownHandler>(target, h => h.OnPointerDown(down));
            Input.Press(start);
            Step();
            Vector2 end = new Vector2(start.x + dx, start.y + dy);
            Input.mousePosition = end;
            PointerEventData drag = new PointerEventData(EventSystem.current) { position = end };
            Handle<IDragHandler>(target, h => h.OnDrag(drag));
            Step();
            return true;
        }

        /// <summary>Sends an event to the first object from the target up its parents that handles it.</summary>
        static void Handle<T>(GameObject target, Action<T> call) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers) Guard(() => call(h), typeof(T).Name);
                return;
            }
        }
    }
}
