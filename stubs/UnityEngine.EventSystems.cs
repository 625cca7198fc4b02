// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, the EventSystem (the selected
// object with select/deselect events), BaseEventData / PointerEventData and the handler
// interfaces; plus the pointer part of the driving surface (UnityEngine.Driver), which plays the
// input module: it sends press, drag and click events to the first object from the pressed one up
// its parents that has a handler for them, and enter / exit to each object the pointer reaches or
// leaves (an object and its parents); always to every enabled handler component on that object.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface ISelectHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler { void OnDeselect(BaseEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
        public bool dragging { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        // The enabled event system (the scene has one).
        internal static EventSystem current;
        private GameObject selected;

        public GameObject currentSelectedGameObject { get { return selected; } }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        // Sends OnDeselect to the object selected so far and OnSelect to the new one; selecting
        // the object that is already selected does nothing.
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == this.selected) return;
            BaseEventData data = new BaseEventData();
            if (this.selected != null)
                Driver.Send<IDeselectHandler>(this.selected, h => h.OnDeselect(data));
            this.selected = selected;
            if (selected != null)
                Driver.Send<ISelectHandler>(selected, h => h.OnSelect(data));
        }
    }
}

namespace UnityEngine
{
    public static partial class Driver
    {
        private static PointerEventData pointer;
        private static GameObject pressed, pressHandler, clickHandler, dragHandler, hovered;

        // How many moves Drag makes, one frame apart.
        private const int DragMoves = 4;

        // A press on target at screen: enter (if the pointer was elsewhere), then pointer down to
        // the first handler up from target. A target that a pointer could not hit (inactive, a
        // graphic that is not a raycast target, a raycast filter that rejects the point) takes no
        // press.
        public static void PointerDown(GameObject target, Vector2 screen)
        {
            pressed = null;
            if (!Hit(target, screen)) return;
            pointer = new PointerEventData { position = screen, pointerEnter = target, pressEventCamera = Camera.main };
            SetPointer(screen);
            Hover(target);
            pressed = target;
            // A press elsewhere than on the selected object deselects it (a Selectable selects
            // itself in its OnPointerDown).
            EventSystem system = EventSystem.current;
            if (system != null && Handler<ISelectHandler>(target) != system.currentSelectedGameObject)
                system.SetSelectedGameObject(null);
            clickHandler = Handler<IPointerClickHandler>(target);
            dragHandler = Handler<IDragHandler>(target);
            pressHandler = Handler<IPointerDownHandler>(target) ?? clickHandler;
            Send<IPointerDownHandler>(pressHandler, h => h.OnPointerDown(pointer));
        }

        // Moves the pressed pointer to screen over `over` (the pressed target when null): the
        // first move begins the drag, every move drags.
        public static void PointerMove(Vector2 screen, GameObject over = null)
        {
            if (!MoveTo(screen, over)) return;
            if (dragHandler == null) return;
            if (!pointer.dragging)
            {
                pointer.dragging = true;
                Send<IBeginDragHandler>(dragHandler, h => h.OnBeginDrag(pointer));
            }
            Send<IDragHandler>(dragHandler, h => h.OnDrag(pointer));
        }

        // The pressed pointer goes to screen over `over` (the pressed target when null); false
        // when nothing is pressed.
        static bool MoveTo(Vector2 screen, GameObject over)
        {
            if (pressed == null) return false;
            pointer.position = screen;
            pointer.pointerEnter = over ?? pressed;
            SetPointer(screen);
            Hover(pointer.pointerEnter);
            return true;
        }

        // Releases the pointer at screen over `over` (the pressed target when null): pointer up to
        // the pressed handler, a click when released over the pressed object's click handler
        // without a drag, then the pointer leaves (as a finger lifting). No script here handles
        // the end of a drag, so none is sent.
        public static void PointerUp(Vector2 screen, GameObject over = null)
        {
            if (!MoveTo(screen, over)) return;
            Send<IPointerUpHandler>(pressHandler, h => h.OnPointerUp(pointer));
            if (!pointer.dragging && clickHandler != null && Handler<IPointerClickHandler>(pointer.pointerEnter) == clickHandler)
                Send<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(pointer));
            pressed = null;
            Hover(null);
        }

        public static void Tap(GameObject target)
        {
            Vector2 at = ScreenPoint(target);
            PointerDown(target, at);
            PointerUp(at);
        }

        public static void Drag(GameObject from, Vector2 toScreen, GameObject over = null)
        {
            Vector2 start = ScreenPoint(from);
            PointerDown(from, start);
            for (int i = 1; i <= DragMoves; i++)
            {
                Step();
                PointerMove(Vector2.Lerp(start, toScreen, (float)i / DragMoves), i == DragMoves ? over : null);
            }
            Step();
            PointerUp(toScreen, over);
        }

        public static Vector2 ScreenPoint(GameObject go) => Camera.WorldToScreen(go.transform.position);

        private static bool Hit(GameObject target, Vector2 screen)
        {
            if (target == null || !target.activeInHierarchy) return false;
            Graphic graphic = target.GetComponent<Graphic>();
            if (graphic != null && (!graphic.raycastTarget || !graphic.enabled)) return false;
            for (Transform t = target.transform; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (c is ICanvasRaycastFilter f && !f.IsRaycastLocationValid(screen, Camera.main)) return false;
            return true;
        }

        // Moves the pointer onto go: exit to the objects it leaves, enter to the ones it reaches
        // (go and its parents; the common parents get neither).
        private static void Hover(GameObject go)
        {
            List<GameObject> from = Chain(hovered), to = Chain(go);
            hovered = go;
            PointerEventData data = pointer;
            foreach (GameObject o in from)
                if (!to.Contains(o)) Send<IPointerExitHandler>(o, h => h.OnPointerExit(data));
            foreach (GameObject o in to)
                if (!from.Contains(o)) Send<IPointerEnterHandler>(o, h => h.OnPointerEnter(data));
        }

        private static List<GameObject> Chain(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                list.Add(t.gameObject);
            return list;
        }

        // The first object from go up its parents with an enabled T component.
        private static GameObject Handler<T>(GameObject go) where T : class
        {
            foreach (GameObject o in Chain(go))
                if (Handlers<T>(o).Count > 0) return o;
            return null;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
                if (c is T h && !(c is Behaviour b && !b.isActiveAndEnabled)) list.Add(h);
            return list;
        }

        // Calls every enabled T component of go (as Unity's ExecuteEvents.Execute).
        internal static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null) return;
            foreach (T h in Handlers<T>(go)) call(h);
        }

        // Called by Reset: no press, nothing hovered.
        static partial void ResetPointer()
        {
            pointer = null;
            pressed = pressHandler = clickHandler = dragHandler = hovered = null;
        }

        private static void SetPointer(Vector2 screen)
        {
            Input.mousePosition = new Vector3(screen.x, screen.y, 0f);
        }
    }
}
