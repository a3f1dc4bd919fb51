/*
 * Tests that drive the game through the host's Run script of clicks, waits and field sets, then
 * check the game manager, menu and saved progress. Static counters such as gamemanager.diecount
 * and gamemanager.Kill, and PlayerPrefs, carry over between steps, so each test sets them before
 * it plays.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on.
public class RuleTests : GameTest
{
    [Fact]
    public void Each_level_has_its_target_label_and_extra_time_and_none_past_4()
    {
        // The expected timer is 2 plus extraTime and the spawn budget is 30 plus extraSpawning, so
        // level 2 expects 82 and 52.
        int[] extraTime = { 60, 60, 80, 80, 90 }, extraSpawning = { 2, 12, 22, 32, 42 };
        for (int level = 0; level < 5; level++)
        {
            PlayerPrefs.SetInt("LevelsCompleted", level);
            Host.Start();
            Run("click Play", "click Level" + (level + 1), "wait 0.02");
            var g = gamemanager.inctance;
            // The target is level plus 3, so level 0 shows "3/00".
            Assert.Equal(level + 3 + "/00", g.DIecount.text);
            Assert.Equal(2 + extraTime[level], g.TimeLeft, 0.1);
            Assert.Equal(30 + extraSpawning[level], g.Timeintentiate, 0.1);
            // The target point is hidden only on levels 1 and 4.
            Assert.Equal(level != 1 && level != 4, g.Targetpoint.activeSelf);
            Run("wait 5", "click OK");
            // One kill short of the target must not complete the level.
            gamemanager.diecount = level + 2;
            Run("wait 5");
            Assert.False(g.CompletPanal.activeSelf);
            gamemanager.diecount = level + 3;
            // The complete panel must appear between 3.9 and 4.1 seconds after the target is
            // reached.
            Run("wait 3.9");
            Assert.False(g.CompletPanal.activeSelf);
            Run("wait 0.2");
            Assert.True(g.CompletPanal.activeSelf);
            Assert.Equal(level + 1, PlayerPrefs.GetInt("LevelsCompleted"));
        }
        // OpenLevel 5 is past the last level, so seven kills update the label but never complete
        // it.
        Play(4);
        MainMenu.OpenLevel = 5;
        gamemanager.diecount = 7;
        Run("wait 5");
        Assert.Equal("7/00", gamemanager.inctance.DIecount.text);
        Assert.False(gamemanager.inctance.CompletPanal.activeSelf);
    }

    [Fact]
    public void Levels_completed_advances_only_from_the_furthest_level_reached()
    {
        // Replaying level 1 below the saved 2 leaves the save unchanged, while finishing level 2
        // raises it to 3.
        PlayerPrefs.SetInt("LevelsCompleted", 2);
        Play(1);
        gamemanager.diecount = 4;
        Run("wait 1");
        Assert.Equal(2, PlayerPrefs.GetInt("LevelsCompleted"));
        Play(2);
        gamemanager.diecount = 5;
        Run("wait 1");
        Assert.Equal(3, PlayerPrefs.GetInt("LevelsCompleted"));
    }

    [Fact]
    public void Fail_panel_comes_at_two_civilians_killed_not_one()
    {
        var g = Play(0);
        // One civilian killed shows no fail panel within 4 seconds, but two show it within 3.1.
        gamemanager.Kill = 1;
        Run("wait 4");
        Assert.False(g.FailPanl.activeSelf);
        gamemanager.Kill = 2;
        Run("wait 3.1");
        Assert.True(g.FailPanl.activeSelf);
    }

    [Fact]
    public void Whichever_of_fail_and_complete_is_scheduled_first_wins()
    {
        var g = Play(0);
        // The condition met 0.02 seconds later must lose to the one already scheduled.
        gamemanager.Kill = 2;
        Run("wait 0.02");
        gamemanager.diecount = 3;
        Run("wait 6");
        Assert.True(g.FailPanl.activeSelf);
        Assert.False(g.CompletPanal.activeSelf);
        g = Play(0);
        gamemanager.diecount = 3;
        Run("wait 0.02");
        gamemanager.Kill = 2;
        Run("wait 6");
        Assert.True(g.CompletPanal.activeSelf);
        Assert.False(g.FailPanl.activeSelf);
    }

    [Fact]
    public void Timer_shows_whole_minutes_and_seconds_and_stops_below_1()
    {
        var g = Play(0);
        // Seconds are truncated, so 75.42 becomes 01:15 and 9.99 becomes 00:09.
        foreach (var (left, text) in new[] { ("75.42", "01:15"), ("600.5", "10:00"), ("9.99", "00:09") })
        {
            Run("set gamemanager TimeLeft " + left);
            Assert.Equal(text, g.Timer.text);
        }
        // Below 1 the timer keeps its last text.
        Run("set gamemanager TimeLeft 0.5");
        Assert.Equal("00:09", g.Timer.text);
    }

    [Fact]
    public void Spawning_stops_when_Timeintentiate_runs_out()
    {
        Play(0);
        Run("set gamemanager Timeintentiate 0.5", "wait 20");
        Assert.Empty(Object.FindObjectsOfType<DragonAI>());
        Assert.Empty(Object.FindObjectsOfType<Civilenanim>());
    }

    [Fact]
    public void Level_buttons_past_the_levels_completed_are_locked()
    {
        PlayerPrefs.SetInt("LevelsCompleted", 2);
        Host.Start();
        // With 2 saved, only the first three buttons can be pressed.
        Assert.Equal(new[] { true, true, true, false, false }, MainMenu.instance.LevelsButton.Select(b => b.interactable));
        Run("click Play", "click Level4");
        // Clicking the locked Level4 leaves scene 1 loaded.
        Assert.Equal(1, Application.loadedLevel);
    }
}
