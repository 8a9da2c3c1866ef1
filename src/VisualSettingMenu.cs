/*
 * Rebuilds the game's pause-menu settings as a separate panel driven by keyboard and mouse. Show
 * creates one tab per game tab and installs the panel's input handler. Opening a tab calls
 * CreateSettingItem to rebuild its rows, and every value change goes through UpdateSetting, which
 * forwards to the game's SettingsMenu. Show must run first, because it sets SettingControl and
 * SettingDic for the other methods.
 */
using HarmonyLib;
using SA.GoogleDoc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VisualPause;
using VisualPauseUnity;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace VisualPause
{
    public static class VisualSettingMenu
    {
        /// <summary>
        /// Created on the first Show and reused by later calls; closing the panel only deactivates
        /// it.
        /// </summary>
        public static SettingController SettingControl;

        /// <summary>
        /// Maps a row's position in the open tab to the game button it mirrors, and is rebuilt
        /// whenever a tab is opened.
        /// </summary>
        public static Dictionary<int, PauseSettingButton> SettingDic;

        public static void Show()
        {
            scrController controller = ADOBase.controller;
            // The game's pause menu is switched on while its settings data is read, and switched
            // off again at the end of Show.
            controller.pauseMenu.gameObject.SetActive(true);
            bool hasOverlay = Patch.PauseObject != null;
            // The existing pause overlay is hidden while this panel is open, and shown again when
            // the panel is closed with cancel.
            if (hasOverlay) Patch.PauseObject.gameObject.SetActive(false);
            if (SettingControl == null) SettingControl = Object.Instantiate(BundleManager.SettingObject, Vector2.zero, Quaternion.identity).GetComponent<SettingController>();
            SettingControl.gameObject.SetActive(true);
            // The background is copied from the overlay only when the overlay exists.
            if (hasOverlay)
            {
                SettingControl.BG.texture = Patch.PauseObject.BackGround.texture;
                SettingControl.BG.color = Patch.PauseObject.BackGround.color;
            }
            SettingControl.SettingText.text = RDString.Get("pauseMenu.settings");
            SettingControl.ImageContainer.SetActive(false);
            SettingControl.DesText.text = "";

            SettingDic = new Dictionary<int, PauseSettingButton>();

            SettingControl.ClearTabs();

            // tabButtons is a non-public field of the game's SettingsMenu, read by reflection with
            // AccessTools.all; each entry becomes one tab with the same label.
            FieldInfo tabButtonsInfo = typeof(SettingsMenu).GetField("tabButtons", AccessTools.all);
            List<SettingsTabButton> tabButtons = tabButtonsInfo?.GetValue(controller.pauseMenu.settingsMenu) as List<SettingsTabButton>;
            for (int i = 0; i < tabButtons.Count; i++)
            {
                SettingsTabButton tab = tabButtons[i];
                SettingTab tabObject = Object.Instantiate(SettingControl.TabObject, Vector2.zero, Quaternion.identity, SettingControl.TabContent);
                tabObject.Index = i;
                tabObject.Title.text = tab.label.text;
                // The listener calls Action instead of holding the logic itself, so the Action set
                // just below is what runs. Keyboard tab switching reaches the same code by
                // invoking onClick.
                tabObject.Button.onClick.AddListener(() => {
                    tabObject.Action?.Invoke();
                });
                tabObject.Action = () => {
                    // Switching tabs clears item focus, the preview image and the description
                    // before the rows are rebuilt.
                    SettingControl.FocusOnItem = false;
                    SettingControl.ImageContainer.SetActive(false);
                    SettingControl.DesText.text = "";
                    CreateSettingItem(tabObject.Index);

                    SettingControl.ItemContent.anchoredPosition3D = Vector3.zero;
                    controller.pauseMenu.PlayMenuSfx(SfxSound.midSFX, 1.5f);
                };
                SettingControl.TabList.Add(tabObject);
            }

            // Holds the panel's keyboard handling: Up and Down move between rows, Left and Right
            // switch tabs or change the focused value, Space or Return sends Select, and cancel
            // backs out.
            SettingControl.UpdateAction = () => {
                // With no selected row the index is -1, so Down asks PauseController.GetIndex for
                // 0 and Up asks for -2, each with Count - 1 as the upper bound.
                int index = (SettingControl.LastItem == null) ? -1 : SettingControl.LastItem.Index;

                if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    int target = PauseController.GetIndex(index - 1, SettingControl.ItemList.Count - 1);
                    SettingControl.ItemList[target].Select();
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    int target = PauseController.GetIndex(index + 1, SettingControl.ItemList.Count - 1);
                    SettingControl.ItemList[target].Select();
                }

                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    // FocusOnItem is set by a row's OnSelect. Without it, the arrows move to the
                    // previous or next tab through the same onClick path a mouse click uses.
                    if (!SettingControl.FocusOnItem)
                    {
                        int target = PauseController.GetIndex(SettingControl.LastTab.Index - 1, SettingControl.TabList.Count - 1);
                        SettingControl.TabList[target].Button.onClick.Invoke();
                    }
                    else
                    {
                        // With focus, the arrow changes the value of the last selected row, whose
                        // game button is found in SettingDic by its index.
                        UpdateSetting(SettingControl.LastItem, SettingDic[SettingControl.LastItem.Index], SettingsMenu.Interaction.Left);
                        SettingControl.LastItem.ValueInput.text = SettingDic[SettingControl.LastItem.Index].valueLabel.text;
                    }
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    if (!SettingControl.FocusOnItem)
                    {
                        int target = PauseController.GetIndex(SettingControl.LastTab.Index + 1, SettingControl.TabList.Count - 1);
                        SettingControl.TabList[target].Button.onClick.Invoke();
                    }
                    else
                    {
                        UpdateSetting(SettingControl.LastItem, SettingDic[SettingControl.LastItem.Index], SettingsMenu.Interaction.Right);
                        SettingControl.LastItem.ValueInput.text = SettingDic[SettingControl.LastItem.Index].valueLabel.text;
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
                {
                    if (SettingControl.LastItem != null)
                    {
                        SettingControl.LastItem.Progress++;
                        UpdateSetting(SettingControl.LastItem, SettingDic[SettingControl.LastItem.Index], SettingsMenu.Interaction.Select, 1);
                    }
                }
                // While the game's async input is active, the controller's input update is called
                // here, before RDInput.cancelPress is checked.
                if (AsyncInputManager.isActive)
                {
                    ADOBase.controller.UpdateInput();
                }
                if (RDInput.cancelPress)
                {
                    // The first cancel only leaves the focused row; a cancel with no row focused
                    // closes the panel.
                    if (SettingControl.FocusOnItem)
                    {
                        SettingControl.FocusOnItem = false;
                        SettingControl.FocusOnChange = false;
                        SettingControl.LastItem.DeSelect();
                        SettingControl.LastItem = null;
                    }
                    else
                    {
                        SettingControl.gameObject.SetActive(false);
                        if (Patch.PauseObject != null) Patch.PauseObject.gameObject.SetActive(true);
                        // In the level editor the game's pause menu is also hidden, and in either
                        // case Persistence.Save is then called.
                        if (ADOBase.isLevelEditor)
                        {
                            SettingControl.gameObject.SetActive(false);
                            scrController.instance.pauseMenu.Hide();
                        }
                        Persistence.Save();
                    }
                    
                }
            };

            // Opening the first tab builds its rows, so at least one tab must exist.
            SettingControl.TabList[0].Button.onClick.Invoke();

            LayoutRebuilder.ForceRebuildLayoutImmediate(SettingControl.TabContent);
            controller.pauseMenu.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces the rows with one SettingItem per game button in the chosen tab, read through
        /// the non-public settingsTabs field. tabIndex must be a valid index into that list.
        /// </summary>
        public static void CreateSettingItem(int tabIndex)
        {
            scrController controller = ADOBase.controller;
            FieldInfo settingsTabsInfo = typeof(SettingsMenu).GetField("settingsTabs", AccessTools.all);
            List<List<PauseSettingButton>> settingsTabs = settingsTabsInfo?.GetValue(controller.pauseMenu.settingsMenu) as List<List<PauseSettingButton>>;
            List<PauseSettingButton> settingButtons = settingsTabs[tabIndex];
            // Clearing both together keeps the SettingDic keys equal to the indices of the rows
            // now shown.
            SettingDic.Clear();
            SettingControl.ClearItems();
            for (int i = 0; i < settingButtons.Count; i++)
            {
                PauseSettingButton pauseButton = settingButtons[i];
                SettingItem item = Object.Instantiate(SettingControl.ItemObject, Vector2.zero, Quaternion.identity, SettingControl.ItemContent);
                item.Index = i;
                item.SettingText.text = pauseButton.label.text;
                // Rows of type Action show a centred label with no value control and send Select
                // when clicked; the arrow listeners are still added to them.
                if (settingButtons[i].type == "Action")
                {
                    item.SettingText.alignment = TextAnchor.MiddleCenter;
                    item.ControlContainer.SetActive(false);
                    item.ControlContainer.transform.localScale = Vector3.zero;
                    item.Button.onClick.AddListener(() => {
                        UpdateSetting(item, pauseButton, SettingsMenu.Interaction.Select);
                    });
                }
                item.LeftArrow.onClick.AddListener(() => {
                    UpdateSetting(item, pauseButton, SettingsMenu.Interaction.Left);
                });
                item.RightArrow.onClick.AddListener(() => {
                    UpdateSetting(item, pauseButton, SettingsMenu.Interaction.Right);
                });
                item.ValueInput.text = pauseButton.valueLabel.text;
                item.OnSelect = () => {
                    SettingControl.FocusOnItem = true;
                    // A description in VisualString.StringDic replaces the game's text for that
                    // setting name; other names use the localized string for descriptionKey.
                    if (VisualString.StringDic.ContainsKey(pauseButton.name)) {
                        SettingControl.DesText.text = VisualString.StringDic[pauseButton.name];
                    }
                    else {
                        SettingControl.DesText.text = RDString.Get(pauseButton.descriptionKey);
                    }
                    
                    // The animator stays off unless the animateSpeedChanges row is selected, and
                    // UnscaledTime lets it play even when Time.timeScale is zero.
                    SettingControl.Anim.enabled = false;
                    if (pauseButton.name == "animateSpeedChanges")
                    {
                        SettingControl.ImageContainer.SetActive(true);
                        SettingControl.Anim.enabled = true;
                        SettingControl.Anim.updateMode = AnimatorUpdateMode.UnscaledTime;
                    }
                    else
                    {
                        // For other rows, the image area is shown only when VisualImage returns a
                        // sprite for the name.
                        Sprite sprite = VisualImage.GetImage(pauseButton.name);
                        if (sprite != null)
                        {
                            SettingControl.ImageContainer.SetActive(true);
                            SettingControl.Image.sprite = sprite;
                        }
                        else
                        {
                            SettingControl.ImageContainer.SetActive(false);
                        }
                    }
                    controller.pauseMenu.PlayMenuSfx(SfxSound.midSFX, 1.5f);
                };
                item.OnDeSelect = () => {
                    // Leaving a row calls the game's StopMusicVolumePreview.
                    scrSfx.instance.StopMusicVolumePreview();
                };
                // The key is item.Index, the same index the keyboard handler uses to find the
                // row's game button.
                SettingDic.Add(item.Index, pauseButton);
                item.DeSelect();

                SettingControl.ItemList.Add(item);
            }
        }

        /// <summary>
        /// The game's SettingsMenu applies the change to its own button, and the new text of that
        /// button's valueLabel is then copied into the row.
        /// </summary>
        public static void UpdateSetting(SettingItem item, PauseSettingButton pauseButton, SettingsMenu.Interaction interaction, int targetProgress = 0)
        {
            SettingsMenu settingsMenu = scrController.instance.pauseMenu.settingsMenu;
            settingsMenu.UpdateSetting(pauseButton, interaction);
            item.ValueInput.text = pauseButton.valueLabel.text;
        }
    }
}
