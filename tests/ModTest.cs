/*
 * The helpers wrap the mod's static objects: Overlay, Practice and Settings read singletons that
 * the mod creates, so each test sees what the previous one left. Parallel runs are turned off for
 * the whole assembly because of that shared state.
 */
using UnityEngine;
using UnityModManagerNet;
using VisualPauseUnity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VisualPause.Tests
{
    /// <summary>
    /// Goes in as the program joins it: Main.Setup with a ModEntry on the test output folder (the mod folder),
    /// toggled on once; each test loads the stand-in's small level and pauses it.
    /// </summary>
    public abstract class ModTest
    {
        static readonly UnityModManager.ModEntry Entry = new UnityModManager.ModEntry(new UnityModManager.ModInfo { Id = "VisualPause" }, AppContext.BaseDirectory);

        static ModTest()
        {
            Main.Setup(Entry);
            Entry.OnToggle(Entry, true);
        }

        protected static PauseController Overlay => Patch.PauseObject;
        protected static PracticeController Practice => PracticeController.Instance;
        protected static SettingController Settings => VisualSettingMenu.SettingControl;

        protected static void Toggle(bool on) => Entry.OnToggle(Entry, on);

        protected static scrController Pause(params string[] words)
        {
            // Pause clears Patch's death index and practice flag and hides any settings screen
            // left open, since these outlast each test. -1 is also the value that quitting resets
            // the death index to.
            Patch.DeathIndex = -1;
            Patch.controlPractice = false;
            if (Settings != null) Settings.gameObject.SetActive(false);
            var controller = StandInLevel.Load(words);
            controller.pauseMenu.Show();
            return controller;
        }

        protected static OverlayButton Choice(string key) => Overlay.Buttons.Single(b => b.Key == "pauseMenu." + key);

        protected static void Click(UnityEngine.UI.Button button) => button.onClick.Invoke();

        protected static void Drag(PracticeHandler handle, float dx) => handle.OnDrag(new UnityEngine.EventSystems.PointerEventData { delta = new Vector2(dx, 0f) });

        /// <summary>What the action logs.</summary>
        protected static string Logged(Action action)
        {
            // The console is restored in finally, so an action that throws does not leave output
            // captured.
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try { action(); }
            finally { Console.SetOut(console); }
            return log.ToString();
        }
    }
}
