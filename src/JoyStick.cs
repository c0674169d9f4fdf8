/*
 * Turns touch positions into an input vector clamped to the unit circle. A pointer down or drag
 * sets it, a pointer up clears it, and Horizontal and Vertical read it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JoyStick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public float radius = 100f;
    /// <summary>
    /// True between a pointer down and a pointer up. Host uses it to choose between a down and a
    /// drag.
    /// </summary>
    public bool isMove;
    private Vector2 input = Vector2.zero;

    public void OnPointerDown(PointerEventData eventData)
    {
        isMove = true;
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Drag relative to the stick's centre, one radius giving full input.
        input = (eventData.position - (Vector2)transform.position) / radius;
        // Example: a touch 200 px right of centre gives (2, 0), normalized to (1, 0). A touch 50
        // px right stays at (0.5, 0).
        if (input.magnitude > 1.0f)
        {
            input.Normalize();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isMove = false;
        input = Vector2.zero;
    }

    public float Horizontal()
    {
        return input.x;
    }

    public float Vertical()
    {
        return input.y;
    }
}
