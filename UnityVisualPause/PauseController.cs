/*
 * Builds and drives the pause overlay, which holds references to the canvas's texts, images and
 * buttons and makes its buttons by cloning hidden templates into their content rects.
 * ButtonActions must be filled before Init runs. Init rebuilds Buttons in the dictionary's
 * enumeration order and resets SelectedIndex, which OverlayButton.Select writes from then on. Each
 * frame, Update first runs the caller's UpdateAction. It then moves the selection with the arrow
 * keys, wrapping through GetIndex, or runs the selected button's Action on Return or Space.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VisualPauseUnity
{
    /// <summary>
    /// Root script of the pause canvas, the overlay shown in place of the stock pause menu. VisualPause fills
    /// its texts and ButtonActions; the buttons themselves are made by Init.
    /// </summary>
    public class PauseController : MonoBehaviour
    {
        public RawImage BackGround;
        public Text PauseText;
        public Text BuildText;
        public GameObject CurrentStatUI;
        public GameObject SpeedTrailContainer;
        public GameObject LevelSelectUI;
        public GameObject MedalContainer;
        public GameObject PracticeUI;
        public Text ArtistText;
        public Text SongText;
        public Text SpeedText;
        public Text ProgressText;
        public Text CheckPointText;
        public Text DetailText;
        public Text AccuracyText;
        public Image ProgressImage;
        public Image SpeedIcon;
        public Image JudgementIcon;
        public Image NoFailIcon;
        public Sprite[] SpeedSprites = new Sprite[2];
        public Sprite[] JudgeSprites = new Sprite[3];
        public Button DiscrodBtn;
        public Button TwitterBtn;
        public Button YTBtn;
        public Button SpeedLeftBtn;
        public Button SpeedRightBtn;
        public InputField SpeedTrialInput;
        public OverlayButton ButtonObject;
        public RectTransform ButtonContent;
        public LevelButton LevelBtnObject;
        public RectTransform LevelBtnContent;
        public MedalButton MedalBtnObject;
        public RectTransform MedalBtnContent;

        [NonSerialized] public Dictionary<string, UnityAction> ButtonActions;
        [NonSerialized] public UnityAction UpdateAction;
        [NonSerialized] public int SelectedIndex = -1;
        public List<OverlayButton> Buttons = new List<OverlayButton>();
        public List<LevelButton> LevelBtns = new List<LevelButton>();
        public List<MedalButton> MedalBtns = new List<MedalButton>();

        void Awake()
        {
            // The three templates are hidden, so only the copies made by Init, CreateLevelBtn and
            // CreateMedalBtn are meant to appear in the lists.
            ButtonObject.gameObject.SetActive(false);
            LevelBtnObject.gameObject.SetActive(false);
            MedalBtnObject.gameObject.SetActive(false);
        }

        /// <summary>Makes one button per ButtonActions entry, in order, labelled with its key.</summary>
        public void Init()
        {
            // Old copies are destroyed before the list is cleared, so calling Init again does not
            // leave the previous set of buttons on the canvas.
            foreach (var button in Buttons) Destroy(button.gameObject);
            Buttons.Clear();
            // The old index would point into a list that may now have a different length. A value
            // of -1 means nothing is selected, so Return and Space do nothing until an arrow key
            // or a Select sets it.
            SelectedIndex = -1;
            foreach (var pair in ButtonActions)
            {
                var button = Instantiate(ButtonObject, ButtonContent);
                button.Controller = this;
                button.Key = pair.Key;
                button.Label.text = pair.Key;
                button.Action = pair.Value;
                // A mouse click and the Enter path in Update run the same action, because it is
                // both added as a listener and kept in the button's Action.
                button.Button.onClick.AddListener(pair.Value);
                Buttons.Add(button);
            }
        }

        void Update()
        {
            UpdateAction?.Invoke();
            // From -1, UpArrow gives GetIndex(-2, Count-1), which is the last button, and
            // DownArrow gives GetIndex(0, ...), which is the first. With four buttons, DownArrow
            // at index 3 gives GetIndex(4, 3) = 0.
            if (Input.GetKeyDown(KeyCode.UpArrow))
                Buttons[GetIndex(SelectedIndex - 1, Buttons.Count - 1)].Select();
            else if (Input.GetKeyDown(KeyCode.DownArrow))
                Buttons[GetIndex(SelectedIndex + 1, Buttons.Count - 1)].Select();
            else if ((Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)) && SelectedIndex >= 0)
                Buttons[SelectedIndex].Action();
        }

        /// <summary>Wraps an index into 0..max: below 0 it becomes max, above max it becomes 0.</summary>
        public static int GetIndex(int index, int max)
        {
            // Only one step past either end wraps. For example, with max 3, -1 becomes 3 and 4
            // becomes 0, and any other value in range comes back unchanged.
            if (index < 0) return max;
            if (index > max) return 0;
            return index;
        }

        public void UpdateDetailText(int perfect, int earlyPerfect, int latePerfect, int veryEarly, int veryLate, int tooEarly, int tooLate, int caught, int overload)
        {
            // The nine counts are joined with single spaces in parameter order, for example "40 5
            // 3 1 0 0 1 0 0".
            DetailText.text = string.Join(" ", perfect, earlyPerfect, latePerfect, veryEarly, veryLate, tooEarly, tooLate, caught, overload);
        }

        public void UpdateAccuracyUI(float percent, bool pure)
        {
            // F2 keeps two decimals and follows the current culture, so 97.5 becomes "97.50%" or
            // "97,50%". A pure result appends " (pure)".
            AccuracyText.text = percent.ToString("F2") + "%" + (pure ? " (pure)" : "");
        }

        public void ForceUpdate()
        {
            // Rebuilds this canvas's layout at once, so sizes that depend on newly set texts are
            // correct in the same frame. The cast throws if this object has no RectTransform.
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
        }

        public void ClearLevelBtns()
        {
            foreach (var button in LevelBtns) Destroy(button.gameObject);
            LevelBtns.Clear();
        }

        public LevelButton CreateLevelBtn()
        {
            var button = Instantiate(LevelBtnObject, LevelBtnContent);
            // Every level button shares this same list as its Group, so LevelButton.Select can
            // clear the mark on all of its siblings. ClearLevelBtns empties this list object
            // rather than replacing it, so buttons made afterwards still share one group.
            button.Group = LevelBtns;
            LevelBtns.Add(button);
            return button;
        }

        public void ClearMedalBtns()
        {
            foreach (var button in MedalBtns) Destroy(button.gameObject);
            MedalBtns.Clear();
        }

        public MedalButton CreateMedalBtn()
        {
            var button = Instantiate(MedalBtnObject, MedalBtnContent);
            // Medal buttons get no group, because a click on one only runs its Action.
            MedalBtns.Add(button);
            return button;
        }
    }
}
