/*
 * Implements a drag handle for the practice range. OnDrag moves the handle horizontally by the
 * pointer's delta, clamped to the track. It then shows the shared preview through
 * PracticeController.Instance and runs OnDragging. GetPercent turns the handle's position into a
 * fraction from 0 to 1.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace VisualPauseUnity
{
    /// <summary>A handle of the practice range, dragged along a track from x -250 to 250.</summary>
    public class PracticeHandler : MonoBehaviour, IDragHandler
    {
        [NonSerialized] public RectTransform Rect;
        [NonSerialized] public UnityAction OnDragging;

        void Awake()
        {
            Rect = GetComponent<RectTransform>();
        }

        public void OnDrag(PointerEventData eventData)
        {
            Rect.anchoredPosition3D = new Vector3(Mathf.Clamp(Rect.anchoredPosition3D.x + eventData.delta.x, -250f, 250f), 0f, 0f);
            PracticeController.Instance.Preview.gameObject.SetActive(true);
            OnDragging?.Invoke();
        }

        public float GetPercent()
        {
            // An x of -250 maps to 0, 0 maps to 0.5, and 250 maps to 1.
            return (Rect.anchoredPosition3D.x + 250f) / 500f;
        }
    }
}
