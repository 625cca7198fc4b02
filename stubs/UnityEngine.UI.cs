// Stand-in for Unity's UI package (UnityEngine.UI): graphics (Image, Text) with colour, raycast
// target and a CanvasRenderer alpha that CrossFadeAlpha fades over frames; selectables (Button,
// Toggle, InputField) with interactable, Button.onClick and Toggle.onValueChanged; ScrollRect.
// Nothing is drawn. Clicks reach Button and Toggle through IPointerClickHandler, sent by the
// pointer driver in UnityEngine.EventSystems.cs.
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        private int fadeId;

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer r = GetComponent<CanvasRenderer>();
                return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        // Fades the CanvasRenderer alpha from its current value to alpha over duration seconds,
        // one step per frame; a newer fade replaces a running one. On an inactive object the fade
        // jumps to its end, as no frames run there.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeId++;
            if (duration <= 0f || !isActiveAndEnabled)
            {
                canvasRenderer.SetAlpha(alpha);
                return;
            }
            StartCoroutine(Fade(fadeId, canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
        }

        private IEnumerator Fade(int id, float from, float to, float duration, bool ignoreTimeScale)
        {
            float t = 0f;
            while (t < duration)
            {
                yield return null;
                if (id != fadeId) yield break;
                t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, t / duration));
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    // Like Unity's Selectable it takes the pointer down of its object (so it does not go on to a
    // parent's handler; the pointer up goes where the down went) and becomes the selected object
    // when pressed while interactable. As a select handler it counts as selectable for the pointer
    // driver, which keeps the selection while the selected object is pressed again.
    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler
    {
        public bool interactable = true;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (interactable && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public void OnSelect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool on = true;

        // Setting a different value raises onValueChanged; setting the same value does nothing.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
                isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : UIBehaviour
    {
        // (0, 0) is the bottom left of the content, (1, 1) the top right.
        public Vector2 normalizedPosition = new Vector2(0f, 1f);
    }
}
