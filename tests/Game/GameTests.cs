/*
 * Plays the game end to end through a separate host process. Most tests build a
 * semicolon-separated script, Host runs it as dotnet Host.dll with its own prefs file, and the
 * printed output is cut into one screen block per command, so s[i] is the screen after the i-th
 * command. Plane and Number pull the plane's fields out of a screen for numeric checks. Play,
 * Crash and LastLife are script prefixes that bring the game to a known point, and their commands
 * count toward every index after them. The last test instead drives the engine in process with two
 * registered scenes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Game
{
    // The game's jobs as a player meets them: Host runs in its own process (a fresh start each time)
    // with typed commands, and the test reads what its screen printed.
    public class GameTests
    {
        // Main menu to Level1; the plane has just been handed to the player, 15 m short of ring 1.
        private const string Play = "press 0; wait 6; ";
        /// <summary>
        /// Full down-stick for 2 s, then neutral: three commands, so three screen blocks. LastLife
        /// adds up to 16 commands, so in tests built on it block 16 is the screen after the final
        /// crash.
        /// </summary>
        private const string Crash = "axis Vertical -1; wait 2; axis Vertical 0; ";
        // Two crashes and retries (an ad after the first), then a crash on the last life.
        private const string LastLife = Play + Crash + "click RetryButton; ad close; wait 4.5; " + Crash +
                                        "click RetryButton; wait 4.5; " + Crash;

        // Block 0 is the screen at start, block i the screen after the i-th command.
        private static string[] Host(string commands, string prefs = null)
        {
            // A fresh temp file unless the caller passes one; it reaches the host through
            // UNITY_PLAYERPREFS, so each run starts with its own saved settings.
            string file = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            var start = new ProcessStartInfo("dotnet", "Host.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            start.Environment["UNITY_PLAYERPREFS"] = file;
            using Process host = Process.Start(start);
            // One trimmed command per line plus a final newline; an empty script still sends one
            // empty line. Closing stdin ends the script, and reading all output before WaitForExit
            // keeps a full pipe from stalling the child.
            host.StandardInput.Write(string.Join("\n", commands.Split(';').Select(c => c.Trim())) + "\n");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            // A caller's file is kept so a later run can read what this one saved.
            if (prefs == null) File.Delete(file);
            // Every line starting with "> " counts as a command echo and becomes a cut point, so
            // block 0 is whatever printed before the first command.
            return Regex.Split(output, @"^> .*\n", RegexOptions.Multiline);
        }

        private static Match Plane(string screen)
        {
            // Groups: 1 state, 2 to 4 position x, y, z, 5 speed, 6 roll, 7 engine clip, 8
            // propeller.
            return Regex.Match(screen, @"plane: (\w+) \((\S+), (\S+), (\S+)\) speed (\S+) roll (\S+) engine (\w+) propeller (\d+)");
        }

        private static float Number(Match plane, int group) => float.Parse(plane.Groups[group].Value);

        [Fact]
        public void Start_shows_the_main_menu_with_three_lives_and_loads_the_ads()
        {
            string screen = Host("")[0];
            Assert.Contains("scenes: MainMenu\n", screen);
            Assert.Contains("text Title: Rings", screen);
            Assert.Contains("text LifeCount: 3", screen);
            Assert.Contains("ads ready: interstitial, rewarded", screen);
        }

        [Fact]
        public void Play_loads_level1_behind_the_loading_screen_then_counts_down_and_hands_over_the_plane()
        {
            // Block 3 is after the second press and half a second, block 4 at 2.5 s, block 5 at
            // 5.5 s; block 7 follows a second of right stick, with roll (group 6) past -20.
            string[] s = Host("press 0; press 0; wait 0.5; wait 2; wait 3; axis Horizontal 1; wait 1");
            Assert.Contains("scenes: MainMenu, Loading\n", s[1]);
            Assert.Contains("text LoadingText: Loading...", s[3]);
            Assert.Contains("scenes: Loading, SharedBackground, Level1\n", s[4]);
            Assert.Contains("text CountdownText: 3", s[4]);
            Assert.Equal("AutoPilot", Plane(s[4]).Groups[1].Value);
            Assert.Contains("text CountdownText: Fly!", s[5]);
            Assert.Contains("joystick TouchJoystick", s[5]);
            Assert.Equal("Flying", Plane(s[5]).Groups[1].Value);
            Assert.Contains("text TimerText: 00:01.", s[7]);
            Assert.True(Number(Plane(s[7]), 6) < -20);
        }

        [Fact]
        public void The_control_choice_is_saved_switches_the_maps_and_is_shown_next_run()
        {
            // The same prefs file serves both runs, so the second host sees the choice the first
            // one saved.
            string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            string[] s = Host("press 1; click TouchControlsToggle; wait 2; wait 6; wait 6.5; click SaveButton", prefs);
            Assert.Contains("toggle KeyboardControlsToggle: on #33CC33", s[1]);
            Assert.Contains("toggle TouchControlsToggle: off #808080", s[1]);
            Assert.Contains("controls: keyboard\n", s[1]);
            Assert.Contains("toggle TouchControlsToggle: on #33CC33", s[2]);
            Assert.Contains("toggle KeyboardControlsToggle: off #808080", s[2]);
            Assert.Contains("controls: touch\n", s[2]);
            // The waits add up to 2, 8 and 14.5 s; the explanation shown goes Default, Reverse,
            // Default.
            Assert.Contains("explanation DefaultExplanation: border 1.00", s[3]);
            Assert.Contains("explanation ReverseExplanation: border 1.00", s[4]);
            Assert.Contains("explanation DefaultExplanation: border 1.00", s[5]);
            Assert.DoesNotContain("toggle", s[6]);
            Assert.DoesNotContain("SaveButton", s[6]);

            string next = Host("press 1", prefs)[1];
            File.Delete(prefs);
            Assert.Contains("toggle TouchControlsToggle: on", next);
            Assert.Contains("controls: touch\n", next);
        }

        [Fact]
        public void The_plane_steers_rolls_climbs_and_boosts_with_the_engine_clip()
        {
            string[] s = Host(Play + "axis Horizontal 1; wait 1; axis Horizontal 0; axis Vertical 1; wait 1; axis Vertical 0; key Space down; wait 1");
            // Blocks 2, 4, 7 and 10 are the screens after the wait that ends Play and after each
            // one-second wait of the steer, climb and boost.
            Match start = Plane(s[2]), steered = Plane(s[4]), climbed = Plane(s[7]), boosted = Plane(s[10]);
            Assert.True(Number(steered, 2) > 0.5f && Number(steered, 6) < -20, s[4]);
            Assert.True(Number(climbed, 3) > Number(steered, 3) + 3, s[7]);
            Assert.Equal("EngineLow", climbed.Groups[7].Value);
            Assert.True(Number(boosted, 5) > 15, s[10]);
            Assert.Equal("EngineHigh", boosted.Groups[7].Value);
            Assert.NotEqual(start.Groups[8].Value, steered.Groups[8].Value);
            // The camera's z comes from its own line; the plane must be 5 to 25 units ahead of it
            // in z.
            float cameraZ = float.Parse(Regex.Match(s[10], @"camera: \(\S+, \S+, (\S+)\)").Groups[1].Value);
            Assert.InRange(Number(boosted, 4) - cameraZ, 5, 25);
        }

        [Fact]
        public void Passing_the_lit_ring_counts_down_and_lights_the_next()
        {
            // Block 2 is the screen at the hand-over, block 3 two seconds later.
            string[] s = Host(Play + "wait 2");
            Assert.Contains("text RingCount: 3", s[2]);
            Assert.Contains("lit: Ring1\n", s[2]);
            Assert.Contains("text RingCount: 2", s[3]);
            Assert.Contains("lit: Ring2\n", s[3]);
            Assert.DoesNotContain("lit: Ring1", s[3]);
        }

        [Fact]
        public void The_last_ring_stops_the_plane_and_shows_the_time()
        {
            string[] s = Host(Play + "wait 7; wait 2");
            Assert.Equal("Stopped", Plane(s[4]).Groups[1].Value);
            Assert.Matches(@"text CompletionTime: Time: \d\.\d{3}s\n", s[4]);
            Assert.DoesNotContain("TimerText", s[4]);
            Assert.Contains("button NextLevelButton", s[4]);
        }

        [Fact]
        public void Next_level_shows_an_interstitial_loads_level2_and_after_it_the_main_menu()
        {
            // Block 3 is the ad after the first NextLevel click, 5 is Level2 loaded, 10 its finish
            // screen, 11 the second ad and 13 the menu that follows.
            string[] s = Host("press 0; wait 13; click NextLevelButton; ad close; wait 6; wait 4; axis Vertical 0.5; wait 1; " +
                              "axis Vertical 0; wait 6.5; click NextLevelButton; ad close; wait 3");
            Assert.Contains("ad: interstitial", s[3]);
            Assert.Contains("scenes: Loading, SharedBackground, Level2\n", s[5]);
            Assert.Contains("text RingCount: 4", s[5]);
            Assert.Contains("button NextLevelButton", s[10]);
            Assert.Contains("ad: interstitial", s[11]);
            Assert.Contains("scenes: Loading, MainMenu\n", s[13]);
            Assert.Contains("text LifeCount: 3", s[13]);
        }

        [Fact]
        public void Retry_after_a_crash_takes_a_life_and_resets_the_level_with_an_ad_only_when_due()
        {
            string[] s = Host(Play + "wait 2; " + Crash + "click RetryButton; ad close; wait 4.5; " + Crash + "click RetryButton");
            Assert.Contains("text RingCount: 2", s[3]);
            Assert.Equal("Crashed", Plane(s[5]).Groups[1].Value);
            Assert.Contains("text FailedText: Level failed", s[6]);
            Assert.Contains("button RetryButton", s[6]);
            Assert.Contains("ad: interstitial", s[7]);
            Assert.Contains("text LifeCount: 3", s[7]);
            // Block 8, after the ad closes, shows the level restarted with one life fewer.
            foreach (string reset in new[] { "text LifeCount: 2", "text TimerText: 00:00.000", "plane: AutoPilot (0.0, 5.0, 0.0)",
                         "text RingCount: 3", "lit: Ring1\n", "text CountdownText: 3" })
            {
                Assert.Contains(reset, s[8]);
            }

            Assert.DoesNotContain("FailedText", s[9]);
            Assert.DoesNotContain("ad:", s[13]);
            Assert.Contains("text LifeCount: 1", s[13]);
        }

        [Fact]
        public void The_last_life_offers_a_rewarded_ad_that_gives_two_lives_when_watched()
        {
            string[] s = Host(LastLife + "click SaveMeButton; ad watch");
            Assert.Contains("text LifeCount: 0", s[16]);
            Assert.Contains("button SaveMeButton", s[16]);
            // The pie's value must start with 0.1 to 0.9.
            Assert.Matches(@"pie SaveMePopup: 0\.[1-9]", s[16]);
            Assert.Contains("ad: rewarded", s[17]);
            Assert.DoesNotContain("SaveMeButton", s[17]);
            Assert.Contains("text LifeCount: 2", s[18]);
            Assert.Contains("text CountdownText: 3", s[18]);
            Assert.Equal("AutoPilot", Plane(s[18]).Groups[1].Value);
        }

        [Theory]
        [InlineData("click SaveMeButton; ad close; wait 4")]
        [InlineData("wait 5; wait 3")]
        public void The_last_life_goes_to_the_main_menu_when_the_ad_is_closed_early_or_the_pie_runs_out(string commands)
        {
            // Either closing the rewarded ad early and then waiting, or letting the pie run out
            // over 8 s; both must end on the menu with lives back at 3.
            string[] s = Host(LastLife + commands);
            Assert.Contains("scenes: Loading, MainMenu\n", s.Last());
            Assert.Contains("text LifeCount: 3", s.Last());
        }

        [Fact]
        public void The_shared_background_decor_turns()
        {
            string[] s = Host("press 0; wait 1; wait 0.5");
            // Blocks 2 and 3 come after wait 1 and wait 0.5; the first angle must be found and
            // differ from the second.
            string[] turns = s.Skip(2).Select(b => Regex.Match(b, @"decor Windmill: (\d+)°").Groups[1].Value).ToArray();
            Assert.NotEqual("", turns[0]);
            Assert.NotEqual(turns[0], turns[1]);
        }

        [Fact]
        public void PlayButton_loads_level1_directly()
        {
            // Resets the one shared world so earlier runs leave nothing behind.
            EngineHost.Reset();
            GameObject button = null;
            // button is assigned only when scene 0 is built, which the click below relies on
            // happening inside Start.
            EngineHost.RegisterScene(0, "Menu", () => button = new GameObject("PlayButton", typeof(RectTransform), typeof(PlayButton)));
            EngineHost.RegisterScene((int) eScene.Level1, "Level1", () => new GameObject("Level"));
            EngineHost.Start();
            ExecuteEvents.Execute(button, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            // One Step runs a frame so a queued load can take effect; one loaded scene means the
            // menu was unloaded, and 3 has to equal (int) eScene.Level1.
            EngineHost.Step();
            Assert.Equal(1, SceneManager.sceneCount);
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
