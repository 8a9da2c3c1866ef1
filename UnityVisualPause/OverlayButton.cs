using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VisualPauseUnity
{
    /// <summary>One of the overlay's buttons; the selected one is marked and runs its action on Enter.</summary>
    public class OverlayButton : MonoBehaviour
    {
        public Text Label;
        public Button Button;
        [NonSerialized] public PauseController Controller;
        [NonSerialized] public string Key;
        [NonSerialized] public UnityAction Action;
        [NonSerialized] public UnityAction OnSelect;

        public void Select()
        {
            foreach (var button in Controller.Buttons) button.Label.text = button.Key;
            Label.text = "> " + Key;
            Controller.SelectedIndex = Controller.Buttons.IndexOf(this);
            OnSelect?.Invoke();
        }
    }
}
