using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VisualPauseUnity
{
    /// <summary>A medal of a boss level; a click runs Action.</summary>
    public class MedalButton : MonoBehaviour
    {
        public Image Image;
        public Button Button;
        [NonSerialized] public UnityAction Action;

        void Awake()
        {
            Button.onClick.AddListener(() => Action?.Invoke());
        }
    }
}
