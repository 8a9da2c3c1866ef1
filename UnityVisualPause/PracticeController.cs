using UnityEngine;
using UnityEngine.UI;

namespace VisualPauseUnity
{
    /// <summary>The practice range on the pause canvas: two handles over the track, shortcuts and the speed.</summary>
    public class PracticeController : MonoBehaviour
    {
        public static PracticeController Instance;
        public PracticeHandler StartHandle;
        public PracticeHandler EndHandle;
        public RawImage Preview;
        public Button StartPoint;
        public Button HalfPoint;
        public Button EndPoint;
        public Button DeathPoint;
        public Button LeftBtn;
        public Button RightBtn;
        public Camera CurrentCam;
        public Text SpeedText;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>Removes the buttons' listeners, which each Show wires again.</summary>
        public void Init()
        {
            foreach (var button in new[] { StartPoint, HalfPoint, EndPoint, DeathPoint, LeftBtn, RightBtn })
                button.onClick.RemoveAllListeners();
        }

        public void UpdateSpeedText(float speed)
        {
            SpeedText.text = "x" + speed.ToString("0.0");
        }
    }
}
