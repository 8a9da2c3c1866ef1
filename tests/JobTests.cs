using UnityEngine;
using Xunit;

namespace VisualPause.Tests
{
    /// <summary>One short test a job of the mod.</summary>
    public class JobTests : ModTest
    {
        [Fact]
        public void Toggling_on_shows_the_overlay_and_toggling_off_the_stock_menu()
        {
            var controller = Pause();
            Assert.True(Overlay.gameObject.activeSelf);
            Assert.False(controller.pauseMenu.gameObject.activeSelf);
            controller.pauseMenu.Hide();
            // Switching the mod off is undone in finally, because the entry is shared and the
            // tests that follow expect the overlay.
            Toggle(false);
            try
            {
                controller.pauseMenu.Show();
                Assert.True(controller.pauseMenu.gameObject.activeSelf);
                Assert.False(Overlay.gameObject.activeSelf);
            }
            finally { Toggle(true); }
        }

        [Fact]
        public void The_overlay_shows_title_buttons_and_marked_build_text()
        {
            var controller = Pause();
            Assert.Equal("pauseMenu.title", Overlay.PauseText.text);
            Assert.Equal("pauseBackground", Overlay.BackGround.texture.name);
            Assert.Equal(new[] { "continue", "retry", "settings", "edit", "quit" }.Select(k => "pauseMenu." + k), Overlay.Buttons.Select(b => b.Label.text));
            var page = Overlay.BuildText.text;
            Assert.EndsWith(" (MODIFIED)", page);
            // Clicking the build text swaps it for other text, and the marker must survive the
            // swap.
            Click(Overlay.BuildText.GetComponent<UnityEngine.UI.Button>());
            Assert.NotEqual(page, Overlay.BuildText.text);
            Assert.EndsWith(" (MODIFIED)", Overlay.BuildText.text);
            // Hiding the stock menu hides the overlay with it.
            controller.pauseMenu.Hide();
            Assert.False(Overlay.gameObject.activeSelf);
        }

        [Fact]
        public void Keys_and_clicks_run_the_stock_choices()
        {
            var controller = Pause();
            // Logged catches what a click writes to the console, and the retry choice is expected
            // to write the game's Restart call.
            Assert.Contains("Restart", Logged(() => Click(Choice("retry").Button)));
            // Keys reach the menu only through StandIn.Frame, which holds them down for one round
            // of Update calls, so Down and Return each take a frame.
            StandIn.Frame(KeyCode.DownArrow);
            StandIn.Frame(KeyCode.Return);
            Assert.False(controller.paused);
            // A single click on quit is expected not to call QuitToMainMenu.
            Assert.DoesNotContain("QuitToMainMenu", Logged(() => Click(Choice("quit").Button)));
        }

        [Fact]
        public void The_overlay_shows_the_level_status()
        {
            var controller = Pause();
            Assert.Equal("The Artist", Overlay.ArtistText.text);
            Assert.Equal("The Song", Overlay.SongText.text);
            Assert.Equal("40 5 3 1 0 0 1 1 0", Overlay.DetailText.text);
            // Progress is one fraction shown twice: 0.25 appears as 25.00% in the text, with two
            // decimals, and as the image's fill.
            Assert.Equal("80.00%", Overlay.AccuracyText.text);
            Assert.Equal("25.00%", Overlay.ProgressText.text);
            Assert.Equal(0.25f, Overlay.ProgressImage.fillAmount);
            Assert.Equal("2", Overlay.CheckPointText.text);
            Assert.Same(Overlay.JudgeSprites[1], Overlay.JudgementIcon.sprite);
            Assert.False(Overlay.NoFailIcon.gameObject.activeSelf);
            GCS.useNoFail = true;
            // The no-fail icon follows GCS.useNoFail only when the menu is shown, so Show runs
            // again after the flag is set.
            controller.pauseMenu.Show();
            Assert.True(Overlay.NoFailIcon.gameObject.activeSelf);
        }

        [Fact]
        public void A_dragged_practice_range_and_speed_reach_GCS_on_unpause()
        {
            var controller = Pause("practice");
            var floors = ADOBase.lm.listFloors;
            Drag(Practice.EndHandle, 50f);
            Assert.Equal(50f, Practice.CurrentCam.transform.position.x);
            Assert.Equal(0f, floors[7].transform.position.y);
            Assert.Equal(256, Practice.CurrentCam.cullingMask);
            // Practice speed starts at 1.0 and each arrow steps it by 0.1, so one left click shows
            // x0.9.
            Click(Practice.LeftBtn);
            Assert.Equal("x0.9", Practice.SpeedText.text);
            // Escape leaves the pause and restarts the level because the range changed. GCS then
            // holds start floor 10, a length of 40 instead of the undragged 30, and speed 0.9.
            Assert.Contains("Restart", Logged(() => StandIn.Frame(KeyCode.Escape)));
            Assert.Equal((10, 40, 0.9f), (GCS.checkpointNum, GCS.practiceLength, GCS.currentSpeedTrial));
            Assert.False(controller.paused);
        }

        [Fact]
        public void Speed_trial_buttons_and_input_set_the_next_multiplier()
        {
            var controller = Pause("speedtrial");
            Assert.Equal("x1.2", Overlay.SpeedText.text);
            Assert.Same(Overlay.SpeedSprites[0], Overlay.SpeedIcon.sprite);
            Click(Overlay.SpeedRightBtn);
            // The comparison uses three decimals, since 1.2 plus 0.1 in float arithmetic is not
            // exactly 1.3.
            Assert.Equal(1.3f, GCS.nextSpeedRun, 3);
            Assert.True(controller.pauseMenu.requireRestart);
            // The text is set before onEndEdit fires, as typing would leave it. Once the value is
            // parsed, the field is rewritten as the multiplier label with that value.
            Overlay.SpeedTrialInput.text = "2.5";
            Overlay.SpeedTrialInput.onEndEdit.Invoke("2.5");
            Assert.Equal(2.5f, GCS.nextSpeedRun);
            Assert.Equal("levelSelect.multiplier multiplier=2.5", Overlay.SpeedTrialInput.text);
        }

        [Fact]
        public void A_level_of_a_pack_is_chosen_with_a_second_click()
        {
            Pause("pack");
            Assert.Equal(new[] { "First", "Second", "Third" }, Overlay.LevelBtns.Select(b => b.OriginalName));
            // The first click only selects the level, and the second loads it from checkpoint 0.
            Assert.DoesNotContain("StartLoadingScene", Logged(() => Click(Overlay.LevelBtns[1].Button)));
            Assert.Contains("StartLoadingScene Pack/Second.adofai from checkpoint 0", Logged(() => Click(Overlay.LevelBtns[1].Button)));
        }

        [Fact]
        public void A_completed_boss_level_shows_its_medals_and_warps()
        {
            Pause("boss");
            Assert.Equal(new[] { "medalSprites2", "medalSprites0", "medalSprites1" }, Overlay.MedalBtns.Select(b => b.Image.sprite.name));
            Assert.Contains("WarpToSection 1", Logged(() => Click(Overlay.MedalBtns[1].Button)));
        }

        [Fact]
        public void The_settings_screen_changes_a_value_and_saves_on_close()
        {
            var controller = Pause();
            Click(Choice("settings").Button);
            // Opening settings hides the overlay. Down then selects the first item, whose preview
            // is the visual-effects sprite, and Right raises its value to 1.
            Assert.False(Overlay.gameObject.activeSelf);
            StandIn.Frame(KeyCode.DownArrow);
            Assert.Same(Settings.visualEffectsSprite, Settings.Image.sprite);
            StandIn.Frame(KeyCode.RightArrow);
            Assert.Equal("1", Settings.ItemList[0].ValueInput.text);
            // The first Escape leaves the item, so the next Right moves to another tab, whose
            // first item is the hit-margin limit, instead of stepping a value.
            StandIn.Frame(KeyCode.Escape);
            StandIn.Frame(KeyCode.RightArrow);
            Assert.Equal("settings.hitMarginLimit", Settings.ItemList[0].SettingText.text);
            // The second Escape saves and closes the settings, bringing back the overlay with the
            // level still paused.
            Assert.Contains("Persistence.Save", Logged(() => StandIn.Frame(KeyCode.Escape)));
            Assert.False(Settings.gameObject.activeSelf);
            Assert.True(Overlay.gameObject.activeSelf);
            Assert.True(controller.paused);
        }
    }
}
