/*
 * Represents one setting row, which wires its own Button to Select in Awake. The controller's
 * LastItem is the shared state that lets Select deselect the previous row. The OnSelect and
 * OnDeSelect callbacks let the owner change the row's look.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VisualPauseUnity
{
    /// <summary>One setting of the shown tab; a click on it selects it.</summary>
    public class SettingItem : MonoBehaviour
    {
        public GameObject ControlContainer;
        public Text SettingText;
        public Button Button;
        public Button LeftArrow;
        public Button RightArrow;
        public InputField ValueInput;
        [NonSerialized] public int Index;
        [NonSerialized] public int Progress;
        [NonSerialized] public UnityAction OnSelect;
        [NonSerialized] public UnityAction OnDeSelect;

        void Awake()
        {
            Button.onClick.AddListener(Select);
        }

        /// <summary>Deselects the previous LastItem, becomes LastItem and runs OnSelect.</summary>
        public void Select()
        {
            var controller = SettingController.Instance;
            // Selecting the row that is already LastItem first runs its own OnDeSelect and then
            // its OnSelect.
            if (controller.LastItem != null) controller.LastItem.DeSelect();
            controller.LastItem = this;
            OnSelect?.Invoke();
        }

        public void DeSelect()
        {
            OnDeSelect?.Invoke();
        }
    }
}
