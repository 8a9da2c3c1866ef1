using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VisualPauseUnity
{
    /// <summary>A level in the level select: the first Select marks it, a Select on the marked one runs Action.</summary>
    public class LevelButton : MonoBehaviour
    {
        public Text Label;
        public Button Button;
        [NonSerialized] public string OriginalName;
        [NonSerialized] public int Index;
        [NonSerialized] public bool Selected;
        [NonSerialized] public UnityAction Action;
        [NonSerialized] public List<LevelButton> Group;

        public void Select()
        {
            if (Selected)
            {
                Action?.Invoke();
                return;
            }
            foreach (var button in Group) button.DeSelect();
            Selected = true;
            Label.text = "> " + OriginalName;
        }

        public void DeSelect()
        {
            Selected = false;
            Label.text = OriginalName;
        }
    }
}
