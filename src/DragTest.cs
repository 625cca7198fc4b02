/*
 * Lets a UI panel be dragged with the pointer. Pressing the panel raises it above its siblings and
 * records where the panel and the pointer started. Each drag then moves the panel by the pointer's
 * offset, measured in the grandparent's local space.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragTest : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {

	Vector2 mouseStartPosition;
	Vector3 panelStartlPosition;
	RectTransform panelRectTransform;
	RectTransform parentRectTransform;

	public bool isOnDrag = false;

	// Call only one Instance.
	static int siblingIndex = 0;

	void Awake() {
		panelRectTransform = transform as RectTransform;
		parentRectTransform = panelRectTransform.parent as RectTransform;
		// Overwrites the parent assignment just above, so offsets are measured in the
		// grandparent's rectangle.
		parentRectTransform = panelRectTransform.parent.parent as RectTransform;
	}

	public void OnPointerDown(PointerEventData data) {
		isOnDrag = true;
		siblingIndex ++;
		panelRectTransform.transform.SetSiblingIndex(siblingIndex);
		panelStartlPosition = panelRectTransform.anchoredPosition;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			parentRectTransform, data.position, data.pressEventCamera, out mouseStartPosition);
	}

	public void OnPointerUp(PointerEventData data) {
		isOnDrag = false;
		Debug.LogError("OnPointerUp");
	}

	public void OnDrag(PointerEventData data) {
		if (panelRectTransform == null || parentRectTransform == null) {
			return;
		}

			
		Vector2 mouseMovePosition = data.position;
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
			parentRectTransform, data.position, data.pressEventCamera, out mouseMovePosition)) {
			Vector3 offset = mouseMovePosition - mouseStartPosition;
			panelRectTransform.anchoredPosition = panelStartlPosition + offset;
		}
	}

}
