/*
 * Replaces the game's pause menu with a custom canvas and adds a drag-based practice range picker,
 * all through Harmony patches on the game's own classes. When the menu shows, the original menu's
 * buttons are read by reflection and mirrored as labelled actions on the canvas. Choosing one
 * writes the menu's private selected index. Practice start, end and speed live in static fields:
 * they are seeded when practice mode is set and on each Show, edited by the timeline handles and
 * shortcut buttons, and written back to the game settings when the timeline would position itself.
 * Fail, quit and hide patches record the death floor, reset the fields and hide the canvas.
 */
using HarmonyLib;
using SA.GoogleDoc;
using VisualPauseUnity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace VisualPause
{
    public static class Patch
    {
        /// <summary>
        /// The instantiated canvas is created on the first Show and reused afterwards; it is hidden
        /// rather than destroyed when the menu hides.
        /// </summary>
        public static PauseController PauseObject;
        /// <summary>
        /// The practice range is held as absolute floor sequence IDs; the end is start plus
        /// practice length, not a length.
        /// </summary>
        public static int PracticeStartIndex;
        public static int PracticeEndIndex;
        /// <summary>
        /// Practice speed multiplier, stepped by 0.1 within 0.1 to 10 by the practice arrows and
        /// copied into the game's speed fields when the timeline commits.
        /// </summary>
        public static float Speed;
        /// <summary>
        /// True while the practice preview has recoloured the floors; it blocks ColorFloor and is
        /// cleared when the timeline commits.
        /// </summary>
        public static bool controlPractice;
        /// <summary>
        /// Maps each mirrored menu button type to its position in the canvas button list, rebuilt
        /// on every Show.
        /// </summary>
        public static Dictionary<PauseMenu.ButtonType, int> ButtonIndex;
        /// <summary>
        /// Sequence ID of the floor of the last failure; -1 means no death is recorded, which hides
        /// the death shortcut.
        /// </summary>
        public static int DeathIndex = -1;
        [HarmonyPatch(typeof(PauseMenu), "Hide")]
        public static class HidePatch
        {
            /// <summary>
            /// Runs before the game hides its menu so the custom canvas disappears with it; the
            /// null check covers a hide before any Show.
            /// </summary>
            public static void Prefix()
            {
                Debug.Log("Hide Prefix: " + scrController.instance.paused);
                if (PauseObject != null)
                    PauseObject.gameObject.SetActive(false);
            }
        }
        [HarmonyPatch(typeof(scrController), "QuitToMainMenu")]
        public static class QuitMainMenuPatch
        {
            /// <summary>
            /// Leaving to the main menu clears the death marker and practice state so the next
            /// level starts fresh.
            /// </summary>
            public static void Postfix()
            {
                DeathIndex = -1;
                PracticeStartIndex = 0;
                PracticeEndIndex = 0;
                Speed = 0.9f;
                controlPractice = false;
            }
        }
        [HarmonyPatch(typeof(scrFloor), "ColorFloor")]
        public static class ColorFloorPatch
        {
            /// <summary>
            /// Skipping the original while controlPractice is set keeps the single-colour practice
            /// preview from being repainted.
            /// </summary>
            public static bool Prefix(ref TrackColorType colorType, ref Color color1, ref Color color2, ref float animDuration, ref TrackColorPulse pulseType, ref float pulseLength, ref int startOfColorChange, ref float duration, ref EasingCore.Ease ease)
            {
                return !controlPractice;
            }
        }
        [HarmonyPatch(typeof(PauseMenu), "Show")]
        public static class ShowPatch
        {
            /// <summary>
            /// Runs after the game's Show has laid out its own menu, then fills the canvas from
            /// that menu and hides it.
            /// </summary>
            public static void Postfix(ref int selectedItem)
            {
                if (PauseObject == null)
                    PauseObject = UnityEngine.Object.Instantiate(BundleManager.PauseObject, Vector3.zero, Quaternion.identity).GetComponent<PauseController>();
                var control = scrController.instance;
                var menu = control.pauseMenu;

                PauseObject.gameObject.SetActive(true);
                PauseObject.BackGround.color = menu.background.color;
                PauseObject.BackGround.texture = menu.background.texture;

                // The version text component is added only once because the canvas survives
                // between pauses. Awake is invoked by reflection after the text is assigned, then
                // the tag is appended; a click refreshes the page and appends the tag again.
                if(!PauseObject.BuildText.TryGetComponent<scrVersionText>(out _))
                {
                    var buildTxt = PauseObject.BuildText.gameObject.AddComponent<scrVersionText>();
                    buildTxt.text = PauseObject.BuildText;
                    buildTxt.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => 
                    {
                        buildTxt.UpdatePage();
                        buildTxt.text.text += " (MODIFIED)";
                    });
                    typeof(scrVersionText).GetMethod("Awake", AccessTools.all)?.Invoke(buildTxt, null);
                    buildTxt.text.text += " (MODIFIED)";
                }

                // RefreshLayout is invoked before GetButtons reads the private button array.
                typeof(PauseMenu).GetMethod("RefreshLayout", AccessTools.all)?.Invoke(menu, null);

                var buttons = GetButtons();
                ButtonIndex = new Dictionary<PauseMenu.ButtonType, int>();
                PauseObject.ButtonActions = new Dictionary<string, UnityAction>();
                PauseObject.PauseText.text = RDString.Get("pauseMenu.title", null, default(LangSection));
                // index counts only mirrored buttons, so it matches the canvas list once
                // VersionInfo and EmptySpace are skipped. Example: types A, EmptySpace, Retry give
                // Retry index 1.
                int index = 0;
                PauseObject.LevelSelectUI.SetActive(!GCS.speedTrialMode);

                foreach (var btn in buttons)
                {
                    if (btn.buttonType == PauseMenu.ButtonType.VersionInfo || btn.buttonType == PauseMenu.ButtonType.EmptySpace)
                        continue;
                    ButtonIndex.Add(btn.buttonType, index);
                    // Actions are keyed by localized label, so two buttons with the same label
                    // would make Add throw. Settings opens the mod's settings menu; other buttons
                    // go through Choose only while the game still reports paused.
                    PauseObject.ButtonActions.Add(RDString.Get(btn.rdString, null, default(LangSection)), () =>
                    {
                        if(btn.buttonType == PauseMenu.ButtonType.Settings)
                        {
                            VisualSettingMenu.Show();
                        }
                        else
                        {
                            if (control.paused)
                                Choose(btn);
                        }
                    });
                    index++;
                }

                // The buttons live on between pauses, so the listeners of the last Show are removed.
                PauseObject.DiscrodBtn.onClick.RemoveAllListeners();
                PauseObject.TwitterBtn.onClick.RemoveAllListeners();
                PauseObject.YTBtn.onClick.RemoveAllListeners();
                PauseObject.DiscrodBtn.onClick.AddListener(() => menu.OpenDiscord());
                PauseObject.TwitterBtn.onClick.AddListener(() => menu.OpenTwitter());
                PauseObject.YTBtn.onClick.AddListener(() => menu.OpenYoutube());

                // Init runs after ButtonActions and the link listeners are set for this pause.
                PauseObject.Init();

                // The game's own menu is hidden only after its layout and buttons have been read.
                menu.gameObject.SetActive(false);
                PauseObject.SpeedTrailContainer.SetActive(GCS.speedTrialMode);
                foreach (var bn in PauseObject.Buttons)
                {
                    bn.OnSelect = () => { control.pauseMenu.PlayMenuSfx(SfxSound.SelectMenu, 1.5f); };
                }
                // Per-frame input hook. Cancel unpauses through the menu's private Unpause, and
                // quit, E or restart move selection to the matching button. Quit wins over the
                // other two in the same frame.
                PauseObject.UpdateAction = () =>
                {
                    if (AsyncInputManager.isActive)
                    {
                        ADOBase.controller.UpdateInput();
                    }
                    if (RDInput.cancelPress)
                    {
                        typeof(PauseMenu).GetMethod("Unpause", AccessTools.all)?.Invoke(menu, null);
                    }
                    if (RDInput.quitPress)
                    {
                        PauseObject.Buttons[ButtonIndex[PauseMenu.ButtonType.Quit]].Select();
                    }
                    else if (RDEditorUtils.CheckForKeyCombo(false, false, KeyCode.E))
                    {
                        if (ButtonIndex.ContainsKey(PauseMenu.ButtonType.Edit))
                            PauseObject.Buttons[ButtonIndex[PauseMenu.ButtonType.Edit]].Select();
                    }
                    else if (RDInput.restartPress)
                    {
                        if(ButtonIndex.ContainsKey(PauseMenu.ButtonType.Retry))
                            PauseObject.Buttons[ButtonIndex[PauseMenu.ButtonType.Retry]].Select();
                    }
                    // C opens calibration unless judge mode is on without debug; with the booth
                    // guard on, the key combo check must also pass.
                    if(UnityEngine.Input.GetKeyDown(KeyCode.C) && (!GCS.d_judges || RDC.debug) && (!GCS.d_boothDisablePossibleMessUpButtons || RDEditorUtils.CheckForKeyCombo(false, true, KeyCode.C)))
                    {
                        ADOBase.GoToCalibration();
                    }
                };
                if (ADOBase.isLevelEditor)
                {
                    PauseObject.Buttons[1].Select();
                }

                // Stats, practice, level and medal panels apply only in gameplay; elsewhere the
                // final else hides them.
                PauseObject.CurrentStatUI.SetActive(control.gameworld);
                if (control.gameworld)
                {
                    var perfect = control.mistakesManager.GetHits(HitMargin.Perfect);
                    var earlyPerfect = control.mistakesManager.GetHits(HitMargin.EarlyPerfect);
                    var latePerfect = control.mistakesManager.GetHits(HitMargin.LatePerfect);
                    var veryEarly = control.mistakesManager.GetHits(HitMargin.EarlyVeryEarly);
                    var veryLate = control.mistakesManager.GetHits(HitMargin.LateLate);
                    var tooEarly = control.mistakesManager.GetHits(HitMargin.EarlyTooEarly);
                    var tooLate = control.mistakesManager.GetHits(HitMargin.LateTooLate);
                    // caught reads LateTooLate, the same as tooLate.
                    var caught = control.mistakesManager.GetHits(HitMargin.LateTooLate);
                    var overload = control.mistakesManager.GetHits(HitMargin.Overload);
                    PauseObject.UpdateDetailText(perfect, earlyPerfect, latePerfect, veryEarly, veryLate, tooEarly, tooLate, caught, overload);
                    // CalculatePercentAcc is called before percentXAcc is read below.
                    control.mistakesManager.CalculatePercentAcc();
                    var allPure = control.mistakesManager.IsAllPurePerfect();
                    // An all-pure-perfect run shows 100 with the pure flag rather than the computed
                    // percentage.
                    PauseObject.UpdateAccuracyUI(allPure ? 100f : control.mistakesManager.percentXAcc * 100f, allPure);
                    // percentComplete is a 0 to 1 fraction; 0.4567 shows as 45.67%.
                    PauseObject.ProgressImage.fillAmount = control.percentComplete;
                    PauseObject.ProgressText.text = (control.percentComplete * 100f).ToString("F2") + "%";


                    // Official levels show the level name on the artist line. The song line is the
                    // localized name with that name removed and then its first remaining character
                    // dropped.
                    if (ADOBase.isOfficialLevel)
                    {
                        PauseObject.ArtistText.text = control.levelName;
                        var locName = ADOBase.GetLocalizedLevelName(control.levelName);
                        PauseObject.SongText.text = locName.Replace(control.levelName, "").Remove(0, 1);
                    }
                    else
                    {
                        PauseObject.ArtistText.text = ADOBase.customLevel.levelData.artist.RemoveRichTags();
                        PauseObject.SongText.text = ADOBase.customLevel.levelData.song.RemoveRichTags();
                    }

                    if (GCS.speedTrialMode)
                    {
                        // Sprite 0 marks speeds of 1 or more and sprite 1 slower ones; the speed
                        // shows with one decimal, such as x1.5.
                        PauseObject.SpeedIcon.sprite = GCS.currentSpeedTrial >= 1f ? PauseObject.SpeedSprites[0] : PauseObject.SpeedSprites[1];
                        PauseObject.SpeedText.text = "x" + GCS.currentSpeedTrial.ToString("F1");
                    }

                    PauseObject.PracticeUI.SetActive(GCS.practiceMode);
                    if (GCS.practiceMode)
                    {
                        var prc = PracticeController.Instance;
                        prc.Init();
                        var floors = ADOBase.lm.listFloors;
                        // Handles map a sequence ID onto a 500-wide track centred on 0: with 101
                        // floors, ID 50 gives 50/100*500-250 = 0 and ID 100 gives 250.
                        PracticeStartIndex = GCS.checkpointNum;
                        PracticeEndIndex = GCS.checkpointNum + GCS.practiceLength;
                        prc.StartHandle.Rect.anchoredPosition3D = new Vector3((float)PracticeStartIndex / (floors.Count - 1) * 500f - 250f, 0f, 0f);
                        prc.EndHandle.Rect.anchoredPosition3D = new Vector3((float)PracticeEndIndex / (floors.Count - 1) * 500f - 250f, 0f, 0f);
                        prc.Preview.gameObject.SetActive(false);

                        // Dragging the start handle picks the floor under it and clamps its x
                        // between -250 and 40 units left of the end handle, keeping the handles
                        // apart.
                        prc.StartHandle.OnDragging = () =>
                        {
                            var floor = GetPracticeFloor(prc.StartHandle);
                            PracticeStartIndex = floor.seqID;
                            prc.StartHandle.Rect.anchoredPosition3D = new Vector3(Mathf.Clamp(prc.StartHandle.Rect.anchoredPosition3D.x, -250f, prc.EndHandle.Rect.anchoredPosition3D.x - 40), 0f, 0f);
                        };

                        // spoilerStart is read by reflection and caps how far the end can go; a
                        // missing field yields null, which Convert turns into 0. limitRect is that
                        // floor's track position.
                        var spoilerStart = Convert.ToInt32(typeof(PracticeTimeline).GetField("spoilerStart", AccessTools.all)?.GetValue(menu.practiceTimeline));
                        var limitRect = ((float)spoilerStart / (floors.Count - 1)) * 500f - 250f;
                        var limit = spoilerStart;
                        prc.EndHandle.OnDragging = () =>
                        {
                            var floor = GetPracticeFloor(prc.EndHandle);
                            PracticeEndIndex = floor.seqID;
                            prc.EndHandle.Rect.anchoredPosition3D = new Vector3(Mathf.Clamp(prc.EndHandle.Rect.anchoredPosition3D.x, prc.StartHandle.Rect.anchoredPosition3D.x + 40, limitRect), 0f, 0f);
                        };
                        // Each shortcut sets the end to the limit and selects the first canvas
                        // button. Half: with 201 floors, floor(200/2) = 100, clamped to at most
                        // limit - 10.
                        prc.StartPoint.onClick.AddListener(() => 
                        {
                            PracticeStartIndex = 0;
                            PracticeEndIndex = limit;
                            PauseObject.Buttons[0].Select();
                        });
                        prc.HalfPoint.onClick.AddListener(() =>
                        {
                            PracticeStartIndex = Mathf.Clamp(Mathf.FloorToInt((floors.Count - 1) / 2f), 0, limit - 10);
                            PracticeEndIndex = limit;
                            PauseObject.Buttons[0].Select();
                        });
                        prc.EndPoint.onClick.AddListener(() =>
                        {
                            // With 201 floors the start is 191, clamped to limit - 10 so at least
                            // ten floors stay in range.
                            PracticeStartIndex = Mathf.Clamp(floors.Count - 10, 0, limit - 10);
                            PracticeEndIndex = limit;
                            PauseObject.Buttons[0].Select();
                        });

                        // The death shortcut shows only after a failure and starts ten floors
                        // before the death floor.
                        prc.DeathPoint.gameObject.SetActive(DeathIndex != -1);
                        prc.DeathPoint.GetComponent<RectTransform>().anchoredPosition3D = new Vector3((float)DeathIndex / (floors.Count - 1) * 500f - 250f, 0f, 0f);
                        prc.DeathPoint.onClick.AddListener(() => 
                        {
                            PracticeStartIndex = Mathf.Clamp(DeathIndex - 10, 0, limit - 10);
                            PracticeEndIndex = limit;
                            PauseObject.Buttons[0].Select();
                        });

                        // Speed steps by 0.1 and stays between 0.1 and 10.
                        prc.LeftBtn.onClick.AddListener(() => { Speed = Mathf.Clamp(Speed - 0.1f, 0.1f, 10f); prc.UpdateSpeedText(Speed); });
                        prc.RightBtn.onClick.AddListener(() => { Speed = Mathf.Clamp(Speed + 0.1f, 0.1f, 10f); prc.UpdateSpeedText(Speed); });
                        prc.UpdateSpeedText(Speed);
                    }

                    // Difficulties other than the three listed keep sprite 0.
                    var hardestJudge = scrMistakesManager.hardestDifficulty;
                    var judgeSprite = PauseObject.JudgeSprites[0];
                    switch (hardestJudge)
                    {
                        case Difficulty.Easy:
                            judgeSprite = PauseObject.JudgeSprites[0];
                            break;
                        case Difficulty.Normal:
                            judgeSprite = PauseObject.JudgeSprites[1];
                            break;
                        case Difficulty.Strict:
                            judgeSprite = PauseObject.JudgeSprites[2];
                            break;
                    }
                    PauseObject.JudgementIcon.sprite = judgeSprite;
                    PauseObject.CheckPointText.text = scrController.checkpointsUsed.ToString();
                    PauseObject.NoFailIcon.gameObject.SetActive(GCS.useNoFail);
                    PauseObject.ForceUpdate();


                    // Level buttons are rebuilt only in game scenes or official levels; the panel
                    // hides for single-level sets and speed trials.
                    if (ADOBase.isScnGame || ADOBase.isOfficialLevel)
                    {
                        PauseObject.ClearLevelBtns();
                        var levelCount = ADOBase.isOfficialLevel ? GCNS.worldData[scrController.currentWorldString].levelCount : GCS.customLevelPaths.Length;
                        PauseObject.LevelSelectUI.SetActive(levelCount != 1 && !GCS.speedTrialMode);
                        if (ADOBase.isOfficialLevel)
                        {
                            ADOBase.GetLevelNumber(scrController.instance.levelName);
                        }
                        for (int i = 0; i < levelCount; i++)
                        {
                            string officialName = "";
                            if (ADOBase.isOfficialLevel)
                            {
                                // Official names take the world string before its first dash plus
                                // the level number, and the last level is named X: five levels
                                // give prefix-1 to prefix-4 and prefix-X.
                                var levelString = scrController.currentWorldString.Split('-').First();
                                var levelNumString = i == levelCount - 1 ? "X" : (i + 1).ToString();
                                officialName = $"{levelString}-{levelNumString}";
                            }
                            var levelName = ADOBase.isOfficialLevel ? ADOBase.GetLocalizedLevelName(officialName) : ADOBase.GetCustomLevelName(GCS.customLevelPaths[i]);
                            var btn = PauseObject.CreateLevelBtn();
                            btn.OriginalName = levelName.RemoveRichTags();
                            btn.DeSelect();
                            btn.Index = i;
                            btn.Button.onClick.AddListener(() =>
                            {
                                btn.Select();
                            });
                            // Choosing a level sets the field read for this kind of level, resets
                            // the checkpoint to 0, then loads the scene.
                            btn.Action = () =>
                            {
                                if (ADOBase.isScnGame && !ADOBase.isOfficialLevel)
                                {
                                    GCS.customLevelIndex = btn.Index;
                                }
                                else if (ADOBase.isInternalLevel)
                                {
                                    GCS.internalLevelName = officialName;
                                }
                                else
                                {
                                    GCS.sceneToLoad = officialName;
                                }
                                GCS.checkpointNum = 0;
                                scrController.instance.StartLoadingScene();
                            };
                        }
                    }
                    PauseObject.ClearMedalBtns();
                    // Medals show only for a completed world's boss level in a scene IsTaro
                    // accepts. The run must be outside puzzle rooms, speed trial and practice, and
                    // the player must be in gameplay or on a freeroam floor.
                    var onFreeroamFloor = ADOBase.controller.currFloor && (ADOBase.controller.currFloor.freeroam || ADOBase.controller.currFloor.freeroamGenerated);
                    var inLevelOrFreeroam = ADOBase.controller.gameworld || onFreeroamFloor;
                    if (RDUtils.IsTaro(ADOBase.sceneName) && !ADOBase.controller.isPuzzleRoom && ADOBase.controller.isbosslevel && inLevelOrFreeroam && !GCS.speedTrialMode && !GCS.practiceMode && Persistence.IsWorldComplete(scrController.currentWorldString))
                    {
                        PauseObject.MedalContainer.SetActive(true);
                        if (TaroBGScript.instance != null && GCS.pauseMedalStatsCurrent != null)
                        {
                            var medals = TaroBGScript.instance.SaveMedals(scrController.currentWorldString, GCS.pauseMedalStatsCurrent);

                            for (int i = 0; i < medals.Length; i++)
                            {
                                var medalbtn = PauseObject.CreateMedalBtn();
                                var sprites = menu.pauseMedals.medalPrefab.GetComponent<MenuMedal>().medalSprites;
                                // medalIndex copies i so each closure warps to its own section
                                // rather than the loop's final value.
                                var medalIndex = i;
                                // medals holds indexes into the sprites of the game's medal
                                // prefab.
                                medalbtn.Image.sprite = sprites[medals[i]];
                                medalbtn.Action = () =>
                                {
                                    menu.pauseMedals.WarpToSection(medalIndex);
                                };
                            }
                            // This early return skips only the speed-trial block below, which the
                            // guard above already excludes.
                            return;
                        }
                    }
                    else
                    {
                        PauseObject.MedalContainer.SetActive(false);
                    }

                    if (GCS.speedTrialMode)
                    {
                        PauseObject.SpeedTrialInput.text = GetMultiplierString(true);
                        // Listeners are cleared before adding so repeated pauses don't stack speed
                        // handlers.
                        PauseObject.SpeedLeftBtn.onClick.RemoveAllListeners();
                        PauseObject.SpeedRightBtn.onClick.RemoveAllListeners();
                        PauseObject.SpeedTrialInput.onEndEdit.RemoveAllListeners();
                        PauseObject.SpeedLeftBtn.onClick.AddListener(() => { SetSpeed(-0.1f); });
                        PauseObject.SpeedRightBtn.onClick.AddListener(() => { SetSpeed(0.1f); });
                        // Ending an edit parses the typed value instead of stepping.
                        PauseObject.SpeedTrialInput.onEndEdit.AddListener((x) => { SetSpeed(0f, true); });
                    }
                }
                else
                {
                    PauseObject.LevelSelectUI.SetActive(false);
                    PauseObject.MedalContainer.SetActive(false);
                    PauseObject.PracticeUI.SetActive(false);
                }
            }
            /// <summary>
            /// Adds num to the next run's speed, or with useInput replaces it by the typed number;
            /// unparsable text keeps the current value because num is 0 there. The result clamps to
            /// 0.5 through 1e8 (0.55 - 0.1 gives 0.5), and the menu is flagged to need a restart.
            /// </summary>
            public static void SetSpeed(float num, bool useInput = false)
            {
                var menu = scrController.instance.pauseMenu;
                var speed = GCS.nextSpeedRun + num;
                if (useInput)
                {
                    if(float.TryParse(PauseObject.SpeedTrialInput.text, out float x))
                    {
                        speed = x;
                    }
                }
                GCS.nextSpeedRun = Mathf.Clamp(speed, 0.5f, 100000000f);
                PauseObject.SpeedTrialInput.text = GetMultiplierString();
                menu.requireRestart = true;
            }
            /// <summary>
            /// getCur picks the running speed, otherwise the queued one, formatted with one decimal
            /// (2.04 gives 2.0) inside the localized multiplier string.
            /// </summary>
            static string GetMultiplierString(bool getCur = false)
            {
                return RDString.Get("levelSelect.multiplier", new Dictionary<string, object> { { "multiplier", (getCur ? GCS.currentSpeedTrial.ToString("0.0") : GCS.nextSpeedRun.ToString("0.0")) } }, default(LangSection));
            }

            /// <summary>
            /// Maps a handle's fraction of the track to a floor: with 101 floors and 0.5,
            /// floor(100*0.5) = 50. It also moves the preview camera over that floor and flags a
            /// restart.
            /// </summary>
            public static scrFloor GetPracticeFloor(PracticeHandler handle)
            {
                var prc = PracticeController.Instance;
                float percent = handle.GetPercent();
                int targetSeqID = Mathf.FloorToInt((ADOBase.lm.listFloors.Count - 1) * percent);
                scrFloor targetFloor = ADOBase.lm.listFloors[targetSeqID];
                prc.CurrentCam.transform.position = new Vector3(targetFloor.transform.position.x, targetFloor.transform.position.y, -10f);
                scrController.instance.pauseMenu.requireRestart = true;
                // The first drag after a commit does three things: it flattens every floor to
                // floor 0's colour at full alpha, resets each floor's start position, rotation and
                // unit scale, and limits the camera to the floors' layer. controlPractice then
                // blocks recolouring until the timeline commits.
                if (!Patch.controlPractice)
                {
                    var floors = ADOBase.lm.listFloors;
                    foreach (scrFloor floor in floors)
                    {
                        floor.specialColorType = TrackColorType.Single;
                        floor.SetTileColor(floors[0].specialColor1.SetAlpha(1f));
                        floor.transform.position = floor.startPos;
                        floor.transform.localScale = Vector3.one;
                        floor.transform.localEulerAngles = floor.startRot;
                    }
                    var cam = prc.CurrentCam.GetComponent<Camera>();
                    cam.cullingMask = (1 << floors[0].gameObject.layer);
                    Patch.controlPractice = true;
                }
                return targetFloor;
            }

            public static void Choose(PauseButton button)
            {
                // Does nothing while the canvas is hidden.
                if (!PauseObject.gameObject.activeSelf)
                    return;
                var menu = scrController.instance.pauseMenu;
                // Writing the private selected index lets the game's own Choose carry out that
                // button's normal behaviour.
                typeof(PauseMenu).GetField("selectedIndex", AccessTools.all)?.SetValue(menu, button.index);
                menu.Choose();
            }
            /// <summary>
            /// Reads the menu's private button array in order and returns each entry's PauseButton
            /// component; this order defines the ButtonIndex positions.
            /// </summary>
            public static List<PauseButton> GetButtons()
            {
                var menu = scrController.instance.pauseMenu;
                var pauseButtons = typeof(PauseMenu).GetField("pauseButtons", AccessTools.all)?.GetValue(menu);
                var array = (pauseButtons as Array);
                var list = new List<PauseButton>();

                foreach (var obj in array)
                {
                    list.Add((obj as GeneralPauseButton).GetComponent<PauseButton>());
                }

                return list;
            }
        }
        [HarmonyPatch(typeof(scrController), "SetPracticeMode")]
        public static class SetPracticeModePatch
        {
            /// <summary>
            /// Seeds the range from the game's checkpoint and practice length, and the speed from
            /// the current speed trial.
            /// </summary>
            public static void Postfix(ref bool practice)
            {
                PracticeStartIndex = GCS.checkpointNum;
                // Stored as an absolute end index, like the pause menu.
                PracticeEndIndex = PracticeStartIndex + GCS.practiceLength;
                Speed = GCS.currentSpeedTrial;
            }
        }
        [HarmonyPatch(typeof(PracticeTimeline), "SetPositions")]
        public static class BlockPracticeTimeline
        {
            /// <summary>
            /// Always skips the original positioning. Outside practice it does nothing. Otherwise
            /// it clears controlPractice and, only if start, length or speed changed, writes them
            /// into the game settings and requests a restart. For example, start 20 and end 50 give
            /// length 30.
            /// </summary>
            public static bool Prefix()
            {
                if (!GCS.practiceMode)
                    return false;
                var length = PracticeEndIndex - PracticeStartIndex;
                var speed = Speed;
                controlPractice = false;
                if (GCS.checkpointNum == PracticeStartIndex && GCS.practiceLength == length && GCS.currentSpeedTrial == speed)
                    return false;
                ADOBase.controller.pauseMenu.requireRestart = true;
                GCS.checkpointNum = PracticeStartIndex;
                GCS.practiceLength = length;
                GCS.nextSpeedRun = speed;
                GCS.currentSpeedTrial = speed;
                return false;
            }
        }
        [HarmonyPatch(typeof(scrController), "FailAction")]
        public static class FailActionPatch
        {
            public static void Postfix(ref bool overload, ref bool multipress, ref string failMessage, ref bool hitbox)
            {
                // Records the floor the player failed on, for the death shortcut.
                DeathIndex = scrController.instance.currentSeqID;
            }
        }
    }
}
