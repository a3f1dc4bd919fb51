/*
 * Drives the game through the example host's commands and checks what a player would see: panels,
 * unlocked levels, time scale, printed ad and browser calls, saved ints, and the spawned dragons
 * and civilians. Each test begins at the menu that the GameTest constructor built with empty
 * PlayerPrefs. Play restarts the host into a level, and WaitFor advances 0.02 s frames until a
 * condition holds. Timing checks bracket an event between two waits and count the frame that each
 * command itself runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of ../shared/JOBS.md, through the example's scenes.
public class JobTests : GameTest
{
    /// <summary>
    /// Dragons in the order Shoot first saw them. xUnit makes a new instance for each test, so the
    /// list starts empty every time.
    /// </summary>
    readonly List<DragonAI> dragons = new List<DragonAI>();

    // Plays the player's weapon: every dragon but the second is shot as it comes, so that one dragon hunts.
    bool Shoot()
    {
        // FindObjectsOfType returns only live dragons, and Except compares by reference, so each
        // clone is handled once.
        foreach (var d in Object.FindObjectsOfType<DragonAI>().Except(dragons).ToList())
        {
            dragons.Add(d);
            if (dragons.Count != 2)
                d.Health = 5;
        }
        // Returning true lets Shoot lead an && chain in WaitFor, which calls it before each frame.
        return true;
    }

    static string SoundSprite() => MainMenu.instance.SoundBtn.GetComponent<Image>().sprite.name;

    [Fact]
    public void Menu_opens_with_banner_saved_sound_and_levels_up_to_those_completed()
    {
        // The banner request was printed while the constructor started the host, before any
        // command.
        Assert.Contains("ads: ShowBannerAtTop", output.ToString());
        Assert.Equal("SoundOn", SoundSprite());
        // With LevelsCompleted never saved, GetInt gives 0 and only Level1 is open.
        Assert.Equal(new[] { true, false, false, false, false }, MainMenu.instance.LevelsButton.Select(b => b.interactable));
        PlayerPrefs.SetInt("Sound", 0);
        // Host.Start rebuilds the menu, which reads the saved setting again.
        Host.Start();
        Assert.Equal("SoundOff", SoundSprite());
    }

    [Fact]
    public void Sound_button_flips_the_setting_and_pauses_audio_in_menu_and_level()
    {
        // Sound is on at start, off after the first click (saved 0, audio paused), on after the
        // second and off again after the third. The level that Play then opens keeps audio paused.
        Run("click Settings", "click Sound");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal("SoundOff", SoundSprite());
        Assert.True(AudioListener.pause);
        Run("click Sound");
        Assert.Equal("SoundOn", SoundSprite());
        Assert.False(AudioListener.pause);
        Run("click Sound");
        Play(0);
        Assert.True(AudioListener.pause);
    }

    [Fact]
    public void Play_opens_level_selection_with_an_interstitial_and_Back_returns()
    {
        var menu = MainMenu.instance;
        Run("click Play");
        Assert.True(menu.LevelSelectionPanel.activeSelf);
        Assert.False(menu.mainPanel.activeSelf);
        Assert.Contains("ads: ShowInterstitial", output.ToString());
        Run("click Back");
        Assert.True(menu.mainPanel.activeSelf);
    }

    [Fact]
    public void Settings_opens_its_panel_with_an_interstitial_and_Back_closes_it()
    {
        var menu = MainMenu.instance;
        Run("click Settings");
        Assert.True(menu.SettingsPanel.activeSelf);
        Assert.Contains("ads: ShowInterstitial", output.ToString());
        Run("click Back");
        Assert.False(menu.SettingsPanel.activeSelf);
        Assert.True(menu.mainPanel.activeSelf);
    }

    [Fact]
    public void Choosing_a_level_shows_loading_and_loads_the_level_scene_with_it()
    {
        var menu = MainMenu.instance;
        // The level scene is built at the end of the click's frame, yet menu still holds the old
        // MainMenu, whose fields stay readable though it now compares equal to null.
        Run("click Play", "click Level1");
        Assert.True(menu.loadingPanel.activeSelf);
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(0, MainMenu.OpenLevel);
    }

    [Fact]
    public void Quit_dialog_opens_on_Escape_or_Quit_and_No_closes_it()
    {
        var menu = MainMenu.instance;
        // The Escape press counts only for the frame that Run then advances.
        Run("key Escape");
        Assert.True(menu.QuitPanal.activeSelf);
        Run("click No");
        Assert.False(menu.QuitPanal.activeSelf);
        Assert.Contains("ads: Level_Exit_CB_Unity_Admob", output.ToString());
        Run("click Quit");
        Assert.True(menu.QuitPanal.activeSelf);
        Run("click Yes");
        // Application.quit is static and stays true for later tests. Only the console program
        // reads it.
        Assert.True(Application.quit);
        Assert.False(menu.QuitPanal.activeSelf);
    }

    [Fact]
    public void Rate_privacy_and_more_open_their_addresses()
    {
        // Only the start of each printed address is checked.
        Run("click Rate", "click Privacy", "click More");
        Assert.Contains("open https://play.google.com/store/apps/details?id=", output.ToString());
        Assert.Contains("open https://samplemaker.example/", output.ToString());
        Assert.Contains("open https://play.google.com/store/apps/developer?id=", output.ToString());
    }

    [Fact]
    public void Rewarded_video_in_the_menu_asks_for_a_rewarded_ad()
    {
        Run("click Rewarded");
        Assert.Contains("ads: ShowUnityRewardedAdd", output.ToString());
    }

    [Fact]
    public void Level_start_shows_the_level_and_instructions_then_slows_until_OK()
    {
        // A saved 1 unlocks Level2, index 1.
        PlayerPrefs.SetInt("LevelsCompleted", 1);
        Host.Start();
        Run("click Play", "click Level2", "wait 3");
        var g = gamemanager.inctance;
        // Only the chosen level's holder is active, and the player stands on its PlayerPos, at
        // (10, 2, -40) from the host.
        Assert.Equal(new[] { false, true, false, false, false }, Enumerable.Range(0, 5).Select(i => g.Levels.transform.GetChild(i).gameObject.activeSelf));
        Assert.Equal(g.Levels.transform.GetChild(1).GetChild(0).position, g.Player.transform.position);
        Assert.True(g.InstractionPanl1.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Run("wait 1.1");
        // After another 1.1 s with the instructions still up, the game has slowed to 0.001.
        Assert.Equal(0.001f, Time.timeScale);
        Run("click OK");
        Assert.False(g.InstractionPanl1.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Pressing OK at 3 s, before the slowdown, leaves the speed at 1 two seconds later.
        Host.Start();
        Run("click Play", "click Level2", "wait 3", "click OK", "wait 2");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Countdown_shows_minutes_and_seconds_and_fails_the_level_3_s_after_running_out()
    {
        Run("click Play", "click Level1", "wait 0.1");
        var g = gamemanager.inctance;
        Assert.Equal("01:01", g.Timer.text);
        // Set runs one frame itself, so the fail panel is checked 3.92 s and 4.12 s after TimeLeft
        // becomes 2.
        Run("wait 5", "click OK", "set gamemanager TimeLeft 2", "wait 3.9");
        Assert.False(g.FailPanl.activeSelf);
        Run("wait 0.2");
        Assert.True(g.FailPanl.activeSelf);
        Assert.Contains("ads: Level_Fail_CB_Unity_Admob", output.ToString());
    }

    [Fact]
    public void Civilians_and_dragons_spawn_at_random_points_with_random_skins()
    {
        // Play has already waited 5 s and pressed OK, and nothing has spawned at that moment.
        var g = Play(0);
        Assert.Empty(Object.FindObjectsOfType<Civilenanim>());
        Run("wait 1");
        var civilian = Object.FindObjectsOfType<Civilenanim>().Single();
        // Single proves there is exactly one civilian, and it stands within 1 unit of a waypoint.
        Assert.Contains(g.WayPoints, w => Vector3.Distance(w.transform.position, civilian.transform.position) < 1);
        Assert.Empty(Object.FindObjectsOfType<DragonAI>());
        Run("wait 5");
        var dragon = Object.FindObjectsOfType<DragonAI>().Single();
        // The 3-unit margin allows for the flight since the dragon spawned.
        Assert.Contains(g.intantiatepoint, p => Vector3.Distance(p.transform.position, dragon.transform.position) < 3);
        // Body is the dragon's child 0, and its texture must be one of the two host textures.
        Assert.Contains(dragon.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material.mainTexture, g.metirals);
    }

    [Fact]
    public void Reaching_the_kill_target_completes_the_level_and_unlocks_the_next()
    {
        var g = Play(0);
        // The text is 3, a slash, then the kills padded to two digits.
        Assert.Equal("3/00", g.DIecount.text);
        for (int killed = 1; killed <= 3; killed++)
        {
            WaitFor(() => Find("Dragon(Clone)") != null);
            // Each round sets the clone's Health to 5 through the set command and gives 5 s for
            // the death to register.
            Run("set Dragon(Clone) Health 5", "wait 5");
            Assert.Equal("3/0" + killed, g.DIecount.text);
        }
        WaitFor(() => g.CompletPanal.activeSelf);
        // Finishing level index 0 saves LevelsCompleted 1.
        Assert.Equal(1, PlayerPrefs.GetInt("LevelsCompleted"));
        Assert.Contains("ads: Level_Clear_CB_Unity_Admob", output.ToString());
    }

    [Fact]
    public void Two_civilians_killed_fail_the_level_3_s_later()
    {
        var g = Play(0);
        // A large TimeLeft keeps the countdown from failing the level first.
        Run("set gamemanager TimeLeft 200");
        // Only the second dragon is left to hunt, and WaitFor allows up to 70 s for two civilian
        // deaths.
        WaitFor(() => Shoot() && gamemanager.Kill == 2, 70);
        // The fail panel must appear between 2.9 s and 3.1 s after the second death.
        Run("wait 2.9");
        Assert.False(g.FailPanl.activeSelf);
        Run("wait 0.2");
        Assert.True(g.FailPanl.activeSelf);
    }

    [Fact]
    public void Pause_all_but_stops_the_game_and_Resume_restores_it()
    {
        var g = Play(0);
        Run("click Pause");
        Assert.True(g.Pusepanal.activeSelf);
        // Pause slows time to 0.0001 rather than stopping it, so scaled timers still creep
        // forward, which the decal test relies on.
        Assert.Equal(0.0001f, Time.timeScale);
        Assert.Contains("ads: Level_Pause_Unity_CB_Admob", output.ToString());
        Run("click Resume");
        Assert.False(g.Pusepanal.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Restart_reloads_the_level_Home_opens_the_menu_and_Next_the_level_selection()
    {
        var g = Play(1);
        // TimeLeft 0.5 plus 3.1 s gets past the fail. Restart then reloads the level scene at the
        // end of its frame, which makes a new gamemanager.
        Run("set gamemanager TimeLeft 0.5", "wait 3.1", "click Restart", "wait 0.1");
        Assert.NotSame(g, gamemanager.inctance);
        Assert.True(gamemanager.inctance.Levels.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(gamemanager.inctance.InstractionPanl1.activeSelf);
        // Home works from the pause panel too.
        Run("click Pause", "click Home", "wait 0.1");
        Assert.True(MainMenu.instance.mainPanel.activeSelf);
        Play(1);
        // diecount is static, so it can be set straight to 4 without any kills. The click on Next
        // lands only if the complete panel is live 4.1 s later.
        gamemanager.diecount = 4;
        Run("wait 4.1", "click Next", "wait 0.1");
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(MainMenu.instance.LevelSelectionPanel.activeSelf);
        Assert.False(MainMenu.instance.mainPanel.activeSelf);
        // Finishing index 1 unlocks Level3, button 2.
        Assert.True(MainMenu.instance.LevelsButton[2].interactable);
        Assert.Equal(0, PlayerPrefs.GetInt("next"));
    }

    [Fact]
    public void Rewarded_in_a_level_asks_for_a_rewarded_ad()
    {
        Play(0);
        Run("click Rewarded");
        Assert.Contains("ads: ShowUnityRewardedAdd", output.ToString());
    }

    [Fact]
    public void Dragon_without_attack_patrols_the_first_three_waypoints()
    {
        Play(0);
        WaitFor(() => Find("Dragon(Clone)") != null);
        // attack is a public field, so set can switch it off on the live clone.
        Run("set Dragon(Clone) attack false", "wait 0.1");
        var dragon = Object.FindObjectsOfType<DragonAI>().Single();
        var visited = new List<string>();
        // Each change of Target is logged once. The five entries show the dragon looping over
        // WayPoint0 to WayPoint2, at (0,0,0), (30,0,0) and (0,0,30).
        WaitFor(() =>
        {
            if (visited.LastOrDefault() != dragon.Target.name)
                visited.Add(dragon.Target.name);
            return visited.Count == 5;
        }, 30);
        Assert.Equal(new[] { "WayPoint0", "WayPoint1", "WayPoint2", "WayPoint0", "WayPoint1" }, visited);
        // IsPlaying stays true for the last clip that was played.
        Assert.True(dragon.GetComponent<Animation>().IsPlaying("FlyForward"));
    }

    [Fact]
    public void Dragon_flames_a_civilian_to_death_counts_it_and_takes_another()
    {
        Play(0);
        // This waits until two dragons have come, with the second left alive. 0.1 s later that
        // dragon has chosen its targets.
        WaitFor(() => Shoot() && dragons.Count == 2);
        Run("wait 0.1");
        var dragon = dragons[1];
        Assert.Equal(2, dragon.targets.Count);
        // final_Target holds a Transform, so prey.GetChild(0) is the civilian's Burning child.
        var prey = dragon.final_Target;
        WaitFor(() => Shoot() && dragon.ParticalFir.activeSelf);
        // While flaming, the dragon stays between 40 and 45 units up.
        Assert.InRange(dragon.transform.position.y, 40f, 45f);
        Assert.Equal("Flame", dragon.audiosource.clip.name);
        Assert.True(dragon.GetComponent<Animation>().IsPlaying("FlyFlameAttack"));
        Assert.True(prey.GetComponent<DamageManager>().hp < 100);
        WaitFor(() => Shoot() && !dragon.ParticalFir.activeSelf);
        Assert.Equal("FlameEnd", dragon.audiosource.clip.name);
        // After the flame stops, the civilian's Burning child stays shown.
        Assert.True(prey.GetChild(0).gameObject.activeSelf);
        WaitFor(() => Shoot() && gamemanager.Kill == 1);
        // One more frame is enough for the burnt civilian to be removed and to compare equal to
        // null.
        Run("wait 0.02");
        Assert.True(prey == null);
        Assert.True(dragon.final_Target != null);
        // Two dragons burning one civilian count its death once.
        Play(0);
        WaitFor(() => Find("Dragon(Clone)") != null);
        var first = Object.FindObjectsOfType<DragonAI>().Single();
        // Instantiate copies the prefab straight into the scene, and the copy starts in the next
        // frame.
        var second = Object.Instantiate(gamemanager.inctance.Dragon[0], first.transform.position, Quaternion.identity).GetComponent<DragonAI>();
        Run("wait 0.02");
        prey = first.final_Target;
        WaitFor(() => Vector3.Distance(second.transform.position, prey.position) <= second.AttackingDistance);
        // With hp at 0.1, the next damage ends the civilian while both dragons are within attack
        // range, and the count still rises by only one.
        prey.GetComponent<DamageManager>().hp = 0.1f;
        WaitFor(() => prey == null);
        Assert.Equal(1, gamemanager.Kill);
    }

    [Fact]
    public void Dragon_at_health_10_dies_once_and_is_removed_4_s_later()
    {
        Play(0);
        WaitFor(() => Find("Dragon(Clone)") != null);
        var dragon = Object.FindObjectsOfType<DragonAI>().Single();
        // Counting set's own frame, death is checked 1.02 s after Health becomes 10. Removal is
        // bracketed between 3.92 s and 4.12 s.
        Run("wait 1", "set Dragon(Clone) Health 10", "wait 1");
        Assert.Equal("Die", dragon.audiosource.clip.name);
        Assert.True(dragon.GetComponent<Animation>().IsPlaying("Die"));
        // The host's prefab has no Rigidbody, so the game adds the one read here.
        Assert.Equal(40f, dragon.GetComponent<Rigidbody>().mass);
        Assert.Equal(1, gamemanager.diecount);
        Run("wait 2.9");
        Assert.True(dragon != null);
        Run("wait 0.2");
        Assert.True(dragon == null);
        // Health stays at 10 the whole time, yet the death is counted once.
        Assert.Equal(1, gamemanager.diecount);
    }

    [Fact]
    public void Civilian_walks_the_five_waypoints_and_is_removed_at_hp_0()
    {
        Play(0);
        WaitFor(() => Find("Civilian(Clone)") != null);
        // speed 20 shortens the walk so that a full round fits in 30 s.
        Run("set Civilian(Clone) speed 20");
        var civilian = Object.FindObjectsOfType<Civilenanim>().Single();
        var visited = new List<string>();
        WaitFor(() =>
        {
            if (visited.LastOrDefault() != civilian.Target.name)
                visited.Add(civilian.Target.name);
            return visited.Count == 6;
        }, 30);
        // The civilian walks all five waypoints in order, then returns to the first.
        Assert.Equal(new[] { "WayPoint0", "WayPoint1", "WayPoint2", "WayPoint3", "WayPoint4", "WayPoint0" }, visited);
        Assert.True(civilian.anim.IsPlaying("run"));
        // Set runs one frame: DamageManager's LateUpdate asks for destruction, and the frame's end
        // removes the civilian, so it is gone when Run returns.
        Run("set Civilian(Clone) hp 0");
        Assert.True(civilian == null);
    }

    [Fact]
    public void Decal_removes_itself_after_its_lifetime_of_scaled_time()
    {
        Play(0);
        // A new GameObject is live from the next frame, when its component gets Awake and Start.
        var decal = new GameObject("Decal").AddComponent<DecalDestroyer>();
        decal.lifeTime = 1;
        // Game time before the first check is 0.9, then about 0.0002 over 101 frames at scale
        // 0.0001, then 0.02 in Resume's frame, about 0.92 in all. The next 0.2 s takes it past 1.
        Run("wait 0.9", "click Pause", "wait 2", "click Resume");
        Assert.True(decal != null);
        Run("wait 0.2");
        Assert.True(decal == null);
    }
}
