/*
 * Moves a UI rect so it follows the pointer while it is dragged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragUI : MonoBehaviour, IDragHandler
{
    [SerializeField]
    private RectTransform dragRectTransform;

    [SerializeField]
    private Canvas canvas;

    public void OnDrag(PointerEventData eventData)
    {
        // Dividing by scaleFactor turns the pointer's screen-pixel movement into canvas units.
        dragRectTransform.anchoredPosition += (eventData.delta / canvas.scaleFactor);

    }
}
