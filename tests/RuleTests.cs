/*
 * Checks the finer rules behind the jobs: key navigation and shortcuts, the editor case, accuracy
 * and official-level texts, the practice range and its floor preview, speed bounds and unparsable
 * input, listeners added once, and the settings screen. Each test starts from ModTest.Pause, some
 * with words that pick a level variant.
 */
using UnityEngine;
using Xunit;

namespace VisualPause.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests : ModTest
    {
        [Fact]
        public void Up_and_Down_wrap_around_the_overlay_buttons()
        {
            Pause();
            // Continue starts selected, Up wraps to quit, the last choice, and Down wraps back.
            // The selected label carries a "> " prefix.
            StandIn.Frame(KeyCode.UpArrow);
            Assert.Equal("> pauseMenu.quit", Choice("quit").Label.text);
            StandIn.Frame(KeyCode.DownArrow);
            Assert.Equal("> pauseMenu.continue", Choice("continue").Label.text);
        }

        [Theory]
        [InlineData(KeyCode.Q, "quit")]
        [InlineData(KeyCode.E, "edit")]
        [InlineData(KeyCode.R, "retry")]
        public void A_shortcut_key_selects_its_choice(KeyCode key, string choice)
        {
            Pause();
            // A shortcut key moves the selection onto its choice.
            StandIn.Frame(key);
            Assert.Equal("> pauseMenu." + choice, Choice(choice).Label.text);
        }

        [Fact]
        public void C_goes_to_calibration()
        {
            Pause();
            // C runs calibration in the frame it is pressed.
            Assert.Contains("GoToCalibration", Logged(() => StandIn.Frame(KeyCode.C)));
        }

        [Fact]
        public void In_the_editor_the_second_button_starts_selected_and_closing_settings_closes_the_pause_menu()
        {
            var controller = Pause("editor");
            Assert.Equal("> pauseMenu.retry", Choice("retry").Label.text);
            Click(Choice("settings").Button);
            // In the editor, Escape from settings closes the pause as well, not just the settings.
            StandIn.Frame(KeyCode.Escape);
            Assert.False(controller.paused);
            Assert.False(Overlay.gameObject.activeSelf);
        }

        [Fact]
        public void An_all_pure_perfect_run_shows_100_percent()
        {
            var controller = Pause();
            // With only Perfect hits, accuracy is 100% and marked pure. Show runs again because
            // the overlay reads the hits when it is shown.
            controller.mistakesManager.hits = new Dictionary<HitMargin, int> { [HitMargin.Perfect] = 10 };
            controller.pauseMenu.Show();
            Assert.Equal("100.00% (pure)", Overlay.AccuracyText.text);
        }

        [Fact]
        public void An_official_level_shows_its_song_and_loads_a_world_level_by_scene()
        {
            Pause("world");
            // For an official level, the artist line holds the level name and the song line holds
            // the song. A world level is loaded by setting GCS.sceneToLoad on the second click.
            Assert.Equal(("1-3", "Song 3"), (Overlay.ArtistText.text, Overlay.SongText.text));
            Assert.Equal("1-X Song X", Overlay.LevelBtns[3].OriginalName);
            Click(Overlay.LevelBtns[3].Button);
            Click(Overlay.LevelBtns[3].Button);
            Assert.Equal("1-X", GCS.sceneToLoad);
        }

        [Fact]
        public void Entering_practice_with_an_unchanged_range_keeps_the_level_and_a_changed_one_restarts()
        {
            var controller = Pause("practice");
            // The handles start at x -200 and -50, which gives start 10 and length 30, and calling
            // SetPositions with that range unchanged needs no restart.
            Assert.Equal((-200f, -50f), (Practice.StartHandle.Rect.anchoredPosition3D.x, Practice.EndHandle.Rect.anchoredPosition3D.x));
            controller.pauseMenu.practiceTimeline.SetPositions();
            Assert.False(controller.pauseMenu.requireRestart);
            Assert.Equal((10, 30), (GCS.checkpointNum, GCS.practiceLength));
            // EndPoint moves the range to start 80 with length 10, and this change does need a
            // restart.
            Click(Practice.EndPoint);
            controller.pauseMenu.practiceTimeline.SetPositions();
            Assert.True(controller.pauseMenu.requireRestart);
            Assert.Equal((80, 10), (GCS.checkpointNum, GCS.practiceLength));
        }

        [Fact]
        public void Shortcuts_start_ten_floors_before_the_limit_at_the_latest()
        {
            Pause("practice", "death");
            Assert.True(Practice.DeathPoint.gameObject.activeSelf);
            // With a death recorded, HalfPoint gives floors 50 to 90. EndPoint then starts at 90
            // minus 10, and DeathPoint also lands on 80, so no shortcut starts later than ten
            // floors before 90.
            Click(Practice.HalfPoint);
            Assert.Equal((50, 90), (Patch.PracticeStartIndex, Patch.PracticeEndIndex));
            Click(Practice.EndPoint);
            Assert.Equal(80, Patch.PracticeStartIndex);
            Click(Practice.StartPoint);
            Click(Practice.DeathPoint);
            Assert.Equal(80, Patch.PracticeStartIndex);
            // The shortcuts leave the overlay's selection on continue.
            Assert.Equal("> pauseMenu.continue", Choice("continue").Label.text);
        }

        [Fact]
        public void Practice_speed_stays_within_bounds_and_quitting_resets_the_practice_state()
        {
            Pause("practice", "death");
            // A hundred clicks stop at the x10.0 ceiling.
            for (int i = 0; i < 100; i++) Click(Practice.RightBtn);
            Assert.Equal("x10.0", Practice.SpeedText.text);
            Click(Choice("quit").Button);
            Assert.Equal((-1, 0.9f), (Patch.DeathIndex, Patch.Speed));
        }

        [Fact]
        public void ColorFloor_is_blocked_only_while_the_preview_holds_the_floors()
        {
            var controller = Pause("practice");
            var floor = ADOBase.lm.listFloors[3];
            void Recolour(float green) => floor.ColorFloor(TrackColorType.Stripes, new Color(0f, green, 0f), default, 0f, TrackColorPulse.None, 0f, 0, 0f, EasingCore.Ease.Linear);
            // Before any drag, the new colour goes through.
            Recolour(0.2f);
            Assert.Equal(0.2f, floor.tileColor.g);
            // While the dragged range is being previewed, the floor keeps the preview's green of
            // 0.5 and the 0.7 call is dropped.
            Drag(Practice.StartHandle, 10f);
            Recolour(0.7f);
            Assert.Equal(0.5f, floor.tileColor.g);
            // SetPositions ends the preview, and a zero drag followed by SetPositions also leaves
            // colouring free.
            controller.pauseMenu.practiceTimeline.SetPositions();
            Recolour(0.7f);
            Assert.Equal(0.7f, floor.tileColor.g);
            Drag(Practice.StartHandle, 0f);
            controller.pauseMenu.practiceTimeline.SetPositions();
            Recolour(0.9f);
            Assert.Equal(0.9f, floor.tileColor.g);
        }

        [Fact]
        public void Speed_trial_text_that_does_not_parse_keeps_the_value_and_none_goes_below_half()
        {
            Pause("speedtrial");
            // "fast" does not parse and leaves 1.2, while 0.1 parses but is raised to the 0.5
            // floor.
            foreach (var (text, speed) in new[] { ("fast", 1.2f), ("0.1", 0.5f) })
            {
                Overlay.SpeedTrialInput.text = text;
                Overlay.SpeedTrialInput.onEndEdit.Invoke(text);
                Assert.Equal(speed, GCS.nextSpeedRun);
            }
        }

        [Fact]
        public void Buttons_run_once_a_click_however_often_the_menu_was_shown()
        {
            var controller = Pause("speedtrial");
            // Showing the menu three times must not stack listeners: one right click gives 1.3,
            // not 1.5, and DiscrodBtn writes a single line.
            controller.pauseMenu.Show();
            controller.pauseMenu.Show();
            Click(Overlay.SpeedRightBtn);
            Assert.Equal(1.3f, GCS.nextSpeedRun, 3);
            Assert.Single(Logged(() => Click(Overlay.DiscrodBtn)).Split('\n', StringSplitOptions.RemoveEmptyEntries));
            // The same holds for practice after two shows, where one right click gives x1.1.
            Pause("practice").pauseMenu.Show();
            Click(Practice.RightBtn);
            Assert.Equal("x1.1", Practice.SpeedText.text);
        }

        [Fact]
        public void A_description_comes_from_the_mod_for_its_own_settings_else_from_the_game()
        {
            Pause();
            Click(Choice("settings").Button);
            // Item 1 is the mod's own antialiasing setting, described from VisualString and shown
            // without a preview image. Item 0 uses the game's description key, and item 2 shows an
            // animated preview.
            Click(Settings.ItemList[1].Button);
            Assert.Equal(VisualString.StringDic["antiAliasing"], Settings.DesText.text);
            Assert.False(Settings.ImageContainer.activeSelf);
            Click(Settings.ItemList[0].Button);
            Assert.Equal("settings.visualEffects.description", Settings.DesText.text);
            Click(Settings.ItemList[2].Button);
            Assert.True(Settings.Anim.enabled && Settings.ImageContainer.activeSelf);
        }

        [Fact]
        public void Up_with_no_item_selects_the_last_an_action_answers_Select_and_arrows_step_a_value()
        {
            Pause();
            Click(Choice("settings").Button);
            // On the third tab with no item selected, Up picks the last item. Return on that
            // action item runs it, and the left arrow steps the first item's value down to -1.
            Click(Settings.TabList[2].Button);
            StandIn.Frame(KeyCode.UpArrow);
            Assert.Same(Settings.ItemList[1], Settings.LastItem);
            Assert.Contains("SettingsMenu action calibration", Logged(() => StandIn.Frame(KeyCode.Return)));
            Click(Settings.ItemList[0].LeftArrow);
            Assert.Equal("-1", Settings.ItemList[0].ValueInput.text);
        }
    }
}
