// Stand-in for the game's Assembly-CSharp (global namespace, SA.GoogleDoc, EasingCore): only the members that
// VisualPause calls, with plain bodies, plus StandInLevel, the one call that loads a small level. Links,
// calibration, scene loads, restarts and saves log one line each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SA.GoogleDoc;
using UnityEngine;
using UnityEngine.UI;

namespace SA.GoogleDoc
{
    public enum LangSection { Translations }
}

namespace EasingCore
{
    public enum Ease { Linear }
}

public enum SfxSound { SelectMenu, midSFX }
public enum HitMargin { EarlyTooEarly, EarlyVeryEarly, EarlyPerfect, Perfect, LatePerfect, LateLate, LateTooLate, Overload }
public enum Difficulty { Easy, Normal, Strict }
public enum TrackColorType { Single, Stripes }
public enum TrackColorPulse { None }

public static class GCS
{
    public static bool speedTrialMode, practiceMode, useNoFail, d_judges, d_boothDisablePossibleMessUpButtons;
    public static float currentSpeedTrial, nextSpeedRun;
    public static int checkpointNum, practiceLength, customLevelIndex;
    public static string[] customLevelPaths;
    public static string internalLevelName, sceneToLoad;
    public static int[] pauseMedalStatsCurrent;
}

public class WorldData
{
    public int levelCount;
}

public static class GCNS
{
    public static Dictionary<string, WorldData> worldData;
}

public static class RDC
{
    public static bool debug;
}

public static class AsyncInputManager
{
    public static bool isActive;
}

public static class RDInput
{
    public static bool cancelPress => Input.GetKeyDown(KeyCode.Escape);
    public static bool quitPress => Input.GetKeyDown(KeyCode.Q);
    public static bool restartPress => Input.GetKeyDown(KeyCode.R);
}

public static class RDEditorUtils
{
    public static bool CheckForKeyCombo(bool control, bool shift, KeyCode key) =>
        !control && (!shift || Input.GetKeyDown(KeyCode.LeftShift)) && Input.GetKeyDown(key);
}

public static class RDString
{
    /// <summary>Returns the key, with any parameter values.</summary>
    public static string Get(string key, Dictionary<string, object> parameters = null, LangSection section = default(LangSection)) =>
        key + string.Concat((parameters ?? new Dictionary<string, object>()).Select(p => $" {p.Key}={p.Value}"));
}

public static class RDUtils
{
    public static bool IsTaro(string sceneName) => sceneName.Contains("Taro");
    public static string RemoveRichTags(this string text) => Regex.Replace(text, "<[^>]*>", "");
    public static Color SetAlpha(this Color color, float alpha) => new Color(color.r, color.g, color.b, alpha);
}

public static class Persistence
{
    public static HashSet<string> completedWorlds = new HashSet<string>();
    public static bool IsWorldComplete(string world) => completedWorlds.Contains(world);
    public static void Save() => Debug.Log("Persistence.Save");
}

public class LevelData
{
    public string artist, song;
}

public class scnGame
{
    public LevelData levelData = new LevelData();
}

public class scrLevelMaker
{
    public List<scrFloor> listFloors = new List<scrFloor>();
}

public class scrMistakesManager
{
    public static Difficulty hardestDifficulty;
    public Dictionary<HitMargin, int> hits = new Dictionary<HitMargin, int>();
    public float percentXAcc;

    public int GetHits(HitMargin margin) => hits.TryGetValue(margin, out var count) ? count : 0;
    public bool IsAllPurePerfect() => hits.All(h => h.Key == HitMargin.Perfect || h.Value == 0);

    /// <summary>The share of pure perfect hits.</summary>
    public void CalculatePercentAcc()
    {
        var total = hits.Values.Sum();
        percentXAcc = total == 0 ? 1f : (float)GetHits(HitMargin.Perfect) / total;
    }
}

public class scrSfx
{
    public static scrSfx instance = new scrSfx();
    public void StopMusicVolumePreview() { }
}

public class TaroBGScript
{
    public static TaroBGScript instance;

    public int[] SaveMedals(string world, int[] stats)
    {
        Debug.Log("SaveMedals " + world);
        return stats;
    }
}

public class ADOBase : MonoBehaviour
{
    public static scrController controller => scrController.instance;
    public static scrLevelMaker lm;
    public static scnGame customLevel;
    public static bool isLevelEditor, isOfficialLevel, isScnGame, isInternalLevel;
    public static string sceneName;

    public static void GoToCalibration() => Debug.Log("GoToCalibration");
    public static string GetLocalizedLevelName(string level) => level + " Song " + level.Split('-').Last();
    public static int GetLevelNumber(string level) => int.TryParse(level.Split('-').Last(), out var number) ? number : 0;
    public static string GetCustomLevelName(string path) => Path.GetFileNameWithoutExtension(path);
}

public class scrController : ADOBase
{
    public static scrController instance;
    public static int checkpointsUsed;
    public static string currentWorldString;
    public PauseMenu pauseMenu;
    public scrFloor currFloor;
    public scrMistakesManager mistakesManager = new scrMistakesManager();
    public bool paused, gameworld, isPuzzleRoom, isbosslevel;
    public float percentComplete;
    public string levelName;
    public int currentSeqID;

    void Awake() => instance = this;
    public void UpdateInput() { }
    public void StartLoadingScene() => Debug.Log($"StartLoadingScene {GCS.sceneToLoad ?? GCS.internalLevelName ?? GCS.customLevelPaths[GCS.customLevelIndex]} from checkpoint {GCS.checkpointNum}");
    public void QuitToMainMenu() => Debug.Log("QuitToMainMenu");
    public void SetPracticeMode(bool practice) => GCS.practiceMode = practice;
    public void FailAction(bool overload = false, bool multipress = false, string failMessage = null, bool hitbox = false) => Debug.Log("FailAction");

    public void Restart()
    {
        pauseMenu.requireRestart = false;
        Debug.Log("Restart");
    }
}

public class scrFloor : MonoBehaviour
{
    public int seqID;
    public bool freeroam, freeroamGenerated;
    public TrackColorType specialColorType;
    public Color specialColor1, tileColor;
    public Vector3 startPos, startRot;

    public void SetTileColor(Color color) => tileColor = color;

    public void ColorFloor(TrackColorType colorType, Color color1, Color color2, float animDuration, TrackColorPulse pulseType, float pulseLength, int startOfColorChange, float duration, EasingCore.Ease ease)
    {
        specialColorType = colorType;
        SetTileColor(color1);
    }
}

public class GeneralPauseButton : MonoBehaviour { }

public class PauseButton : GeneralPauseButton
{
    public Text label;
    public PauseMenu.ButtonType buttonType;
    public string rdString;
    public int index;
}

public class PracticeTimeline : MonoBehaviour
{
    private int spoilerStart = 90;
    public void SetPositions() => Debug.Log("PracticeTimeline.SetPositions");
}

public class MenuMedal : MonoBehaviour
{
    public Sprite[] medalSprites = new Sprite[3];
}

public class PauseMedals : MonoBehaviour
{
    public MenuMedal medalPrefab;
    public void WarpToSection(int section) => Debug.Log("WarpToSection " + section);
}

public class PauseMenu : ADOBase
{
    public enum ButtonType { Continue, Retry, Settings, Edit, Quit, VersionInfo, EmptySpace }

    public RawImage background;
    public PracticeTimeline practiceTimeline;
    public SettingsMenu settingsMenu;
    public PauseMedals pauseMedals;
    public bool requireRestart;
    private GeneralPauseButton[] pauseButtons;
    private int selectedIndex;

    void Awake()
    {
        var types = (ButtonType[])Enum.GetValues(typeof(ButtonType));
        pauseButtons = new GeneralPauseButton[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            var button = StandInLevel.Make<PauseButton>(types[i].ToString(), transform);
            button.buttonType = types[i];
            button.rdString = "pauseMenu." + types[i].ToString().ToLower();
            button.label.text = RDString.Get(button.rdString);
            button.index = i;
            pauseButtons[i] = button;
        }
        gameObject.SetActive(false);
    }

    public void Show(int selectedItem = 0)
    {
        selectedIndex = selectedItem;
        controller.paused = true;
        gameObject.SetActive(true);
        if (GCS.practiceMode) practiceTimeline.SetPositions();
    }

    public void Hide()
    {
        controller.paused = false;
        gameObject.SetActive(false);
    }

    private void Unpause()
    {
        Hide();
        if (GCS.practiceMode) practiceTimeline.SetPositions();
        if (requireRestart) controller.Restart();
    }

    private void RefreshLayout() { }

    /// <summary>Runs the selected button.</summary>
    public void Choose()
    {
        var type = ((PauseButton)pauseButtons[selectedIndex]).buttonType;
        if (type == ButtonType.Continue) Unpause();
        else if (type == ButtonType.Retry) controller.Restart();
        else if (type == ButtonType.Quit) controller.QuitToMainMenu();
        else Debug.Log("PauseMenu.Choose " + type);
    }

    public void PlayMenuSfx(SfxSound sound, float volume) { }
    public void OpenDiscord() => Debug.Log("OpenDiscord");
    public void OpenTwitter() => Debug.Log("OpenTwitter");
    public void OpenYoutube() => Debug.Log("OpenYoutube");
}

public class scrVersionText : MonoBehaviour
{
    static readonly string[] pages = { "version 2.0", "build r100" };
    private int page;
    public Text text { get; set; }

    private void Awake()
    {
        text = GetComponent<Text>();
        text.text = pages[page];
    }

    public void UpdatePage()
    {
        page = (page + 1) % pages.Length;
        text.text = pages[page];
    }
}

public class SettingsTabButton : MonoBehaviour
{
    public Text label;
}

public class PauseSettingButton : MonoBehaviour
{
    public Text label, valueLabel;
    public string type, descriptionKey;
    public int value;
}

public class SettingsMenu : MonoBehaviour
{
    public enum Interaction { Left, Right, Select }

    private List<SettingsTabButton> tabButtons = new List<SettingsTabButton>();
    private List<List<PauseSettingButton>> settingsTabs = new List<List<PauseSettingButton>>();

    void Awake()
    {
        var tabs = new Dictionary<string, string[]>
        {
            ["graphics"] = new[] { "visualEffects", "antiAliasing", "animateSpeedChanges" },
            ["gameplay"] = new[] { "hitMarginLimit", "freeroamInvuln" },
            ["other"] = new[] { "language", "calibration" },
        };
        foreach (var tab in tabs)
        {
            var tabButton = StandInLevel.Make<SettingsTabButton>(tab.Key, transform);
            tabButton.label.text = RDString.Get("settings.tab." + tab.Key);
            tabButtons.Add(tabButton);
            settingsTabs.Add(tab.Value.Select(name =>
            {
                var setting = StandInLevel.Make<PauseSettingButton>(name, tabButton.transform);
                setting.type = name == "calibration" ? "Action" : "Int";
                setting.descriptionKey = "settings." + name + ".description";
                setting.label.text = RDString.Get("settings." + name);
                setting.valueLabel.text = setting.type == "Action" ? "" : "0";
                return setting;
            }).ToList());
        }
        gameObject.SetActive(false);
    }

    /// <summary>Steps the setting's value (an action item answers Select) and writes its value label.</summary>
    public void UpdateSetting(PauseSettingButton setting, Interaction action)
    {
        if (setting.type == "Action")
        {
            if (action == Interaction.Select) Debug.Log("SettingsMenu action " + setting.name);
            return;
        }
        setting.value += action == Interaction.Left ? -1 : action == Interaction.Right ? 1 : 0;
        setting.valueLabel.text = setting.value.ToString();
    }
}

/// <summary>The stand-in's own call: loads a small level, in the state that the words name.</summary>
public static class StandInLevel
{
    public static T Make<T>(string name, Transform parent) where T : Component
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        return gameObject.AddComponent<T>();
    }

    /// <param name="words">practice, death, speedtrial, editor, pack, world, boss</param>
    public static scrController Load(params string[] words)
    {
        GCS.speedTrialMode = GCS.practiceMode = GCS.useNoFail = false;
        GCS.currentSpeedTrial = GCS.nextSpeedRun = 1f;
        GCS.checkpointNum = GCS.practiceLength = GCS.customLevelIndex = 0;
        GCS.customLevelPaths = new[] { "Levels/level.adofai" };
        GCS.internalLevelName = GCS.sceneToLoad = null;
        GCS.pauseMedalStatsCurrent = null;
        GCNS.worldData = new Dictionary<string, WorldData> { ["1"] = new WorldData { levelCount = 4 }, ["T1"] = new WorldData { levelCount = 4 } };
        ADOBase.isLevelEditor = ADOBase.isOfficialLevel = ADOBase.isInternalLevel = false;
        ADOBase.isScnGame = true;
        ADOBase.sceneName = "scnGame";
        ADOBase.customLevel = new scnGame { levelData = { artist = "<color=#ff0000>The Artist</color>", song = "<b>The Song</b>" } };
        scrController.checkpointsUsed = 2;
        scrController.currentWorldString = "1";
        scrMistakesManager.hardestDifficulty = Difficulty.Normal;
        Persistence.completedWorlds.Clear();
        TaroBGScript.instance = new TaroBGScript();

        if (scrController.instance) UnityEngine.Object.Destroy(scrController.instance.gameObject);
        var controller = new GameObject("controller").AddComponent<scrController>();
        controller.gameworld = true;
        controller.levelName = "1-3";
        controller.percentComplete = 0.25f;
        controller.currentSeqID = 25;
        controller.pauseMenu.background.texture = new Texture { name = "pauseBackground" };
        controller.mistakesManager.hits = new Dictionary<HitMargin, int> { [HitMargin.Perfect] = 40, [HitMargin.EarlyPerfect] = 5, [HitMargin.LatePerfect] = 3, [HitMargin.EarlyVeryEarly] = 1, [HitMargin.LateTooLate] = 1 };

        foreach (var floor in ADOBase.lm?.listFloors ?? new List<scrFloor>()) UnityEngine.Object.Destroy(floor.gameObject);
        ADOBase.lm = new scrLevelMaker();
        for (int i = 0; i < 101; i++)
        {
            var floor = new GameObject("floor" + i) { layer = 8 }.AddComponent<scrFloor>();
            floor.seqID = i;
            floor.startPos = new Vector3(i, 0f, 0f);
            floor.transform.position = new Vector3(i, 1f, 0f);
            floor.specialColor1 = new Color(0.5f, 0.5f, 1f, 0.5f);
            ADOBase.lm.listFloors.Add(floor);
        }

        foreach (var word in words)
        {
            switch (word)
            {
                case "practice":
                    GCS.checkpointNum = 10;
                    GCS.practiceLength = 30;
                    controller.SetPracticeMode(true);
                    break;
                case "death":
                    controller.currentSeqID = 95;
                    controller.FailAction();
                    break;
                case "speedtrial":
                    GCS.speedTrialMode = true;
                    GCS.currentSpeedTrial = GCS.nextSpeedRun = 1.2f;
                    break;
                case "editor":
                    ADOBase.isLevelEditor = true;
                    ADOBase.isScnGame = false;
                    break;
                case "pack":
                    GCS.customLevelPaths = new[] { "Pack/First.adofai", "Pack/Second.adofai", "Pack/Third.adofai" };
                    break;
                case "world":
                case "boss":
                    ADOBase.isOfficialLevel = true;
                    ADOBase.isScnGame = false;
                    if (word == "world") break;
                    ADOBase.sceneName = "scnTaroBoss";
                    controller.levelName = "T1-X";
                    controller.isbosslevel = true;
                    scrController.currentWorldString = "T1";
                    Persistence.completedWorlds.Add("T1");
                    GCS.pauseMedalStatsCurrent = new[] { 2, 0, 1 };
                    break;
                default:
                    throw new ArgumentException("unknown word: " + word);
            }
        }
        return controller;
    }
}
