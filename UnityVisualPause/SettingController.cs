/*
 * Roots the settings screen and publishes itself as the static Instance that SettingItem and
 * SettingTab reach. Awake sets Instance and hides the tab and item templates. Each frame, Update
 * runs UpdateAction if one is set. TabList and ItemList hold the clones made from the templates.
 * ClearTabs and ClearItems destroy those clones, and ClearItems also drops LastItem, so the next
 * SettingItem.Select does not call DeSelect on a destroyed item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VisualPauseUnity
{
    /// <summary>
    /// Root script of the settings canvas. VisualSettingMenu makes its tabs and items and sets UpdateAction,
    /// which runs every frame while the screen is shown.
    /// </summary>
    public class SettingController : MonoBehaviour
    {
        public static SettingController Instance;
        public GameObject ImageContainer;
        public RawImage BG;
        public Text SettingText;
        public Text DesText;
        public Image Image;
        public Animator Anim;
        public SettingTab TabObject;
        public RectTransform TabContent;
        public SettingItem ItemObject;
        public RectTransform ItemContent;
        public Sprite visualEffectsSprite;
        public Sprite visualQualitySprite;
        public Sprite showXAccuracySprite;
        public Sprite languageSprite;
        public Sprite vsyncSprite;
        public Sprite multitapTileBehaviorSprite;
        public Sprite hitErrorMeterShapeSprite;
        public Sprite hitErrorMeterSizeSprite;
        public Sprite showDetailedResultsSprite;
        public Sprite hitMarginLimitSprite;
        public Sprite freeroamInvulnSprite;

        public List<SettingTab> TabList = new List<SettingTab>();
        public List<SettingItem> ItemList = new List<SettingItem>();
        /// <summary>
        /// LastTab is written by a SettingTab click, and LastItem is written by SettingItem.Select.
        /// </summary>
        [NonSerialized] public SettingTab LastTab;
        [NonSerialized] public SettingItem LastItem;
        [NonSerialized] public bool FocusOnItem;
        [NonSerialized] public bool FocusOnChange;
        [NonSerialized] public UnityAction UpdateAction;

        void Awake()
        {
            // Each Awake overwrites Instance, so the items and tabs reach whichever settings
            // canvas woke last.
            Instance = this;
            TabObject.gameObject.SetActive(false);
            ItemObject.gameObject.SetActive(false);
        }

        void Update()
        {
            UpdateAction?.Invoke();
        }

        public void ClearTabs()
        {
            foreach (var tab in TabList) Destroy(tab.gameObject);
            TabList.Clear();
        }

        public void ClearItems()
        {
            foreach (var item in ItemList) Destroy(item.gameObject);
            ItemList.Clear();
            LastItem = null;
        }
    }
}
