using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VisualPauseUnity
{
    /// <summary>A tab of the settings screen; a click makes it the controller's LastTab.</summary>
    public class SettingTab : MonoBehaviour
    {
        public Text Title;
        public Button Button;
        [NonSerialized] public int Index;
        [NonSerialized] public UnityAction Action;

        void Awake()
        {
            Button.onClick.AddListener(() => SettingController.Instance.LastTab = this);
        }
    }
}
