// Stand-in for Unity's canvas types (UnityEngine, UI module): Canvas (the UI root and its camera),
// CanvasGroup (alpha for a whole panel), CanvasRenderer (the per-graphic alpha that
// Graphic.CrossFadeAlpha animates) and ICanvasRaycastFilter (lets a component reject pointer hits;
// the pointer driver in UnityEngine.EventSystems.cs asks it).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class CanvasRenderer : Component
    {
        private float alpha = 1f;

        public void SetAlpha(float value) { alpha = value; }
        public float GetAlpha() { return alpha; }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
