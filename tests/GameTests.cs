/*
 * Plays the example through Host.Start and Host.Do as a player would type, then checks the printed
 * screen or the live components that Player lists. Every test starts with Host.Start, whose frame
 * reloads scene 0 and clears the scene's objects, coroutines and pending destroys, before play
 * opens scene 1. Timing rests on Host.Run, which turns wait s into round(s / 0.02) frames, so
 * lives and moves are checked to within a frame or two. Costs and strengths come from Host.Level:
 * standard 200, missile 300, laser 400, a 90-unit path.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test plays the example's scenes from typed commands, as a player would.
public class GameTests
{
    static string Play(params string[] commands)
    {
        Host.Start();
        var screen = Host.Do("play");
        foreach (var command in commands) screen = Host.Do(command);
        return screen;
    }

    static List<T> All<T>() => Player.Live<T>();
    static GameObject Named(string name) => Player.Scene.FirstOrDefault(o => o.name == name);

    static GameObject Await(string name)
    {
        // Steps one 0.02 s frame at a time and gives up after 100 frames (2 s), then returning
        // null.
        for (int i = 0; i < 100 && Named(name) == null; i++) Host.Do("wait 0.02");
        return Named(name);
    }

    static void Lasts(GameObject o, float seconds)
    {
        // Alive after seconds - 0.02 and gone 0.04 s later: Lasts(o, 1) runs 49 frames, checks,
        // then runs 2 more.
        Host.Do($"wait {seconds - 0.02}");
        Assert.True(o != null);
        Host.Do("wait 0.04");
        Assert.True(o == null);
    }

    [Fact]
    public void MenuPlayOpensTheGameAndExitEndsIt()
    {
        Assert.StartsWith("scene 1\nmoney $1000", Play());
        Host.Start();
        Host.Do("exit");
        Assert.True(Player.quit);
    }

    [Fact]
    public void GameOverAgainStartsAfreshAndMenuGoesBack()
    {
        // One standard turret at (50, 20) is not enough; by 10 s the first enemy has finished its
        // 9 s walk.
        Assert.Contains("game over: 失 败", Play("click 50 20", "wait 10"));
        var screen = Host.Do("again");
        Assert.Contains("money $1000", screen);
        Assert.DoesNotContain("game over", screen);
        Assert.DoesNotContain("StandardTurret", screen);
        // menu acts only while game over shows, so the fresh run must fail again first.
        Host.Do("wait 10");
        Assert.StartsWith("scene 0", Host.Do("menu"));
    }

    /// <summary>
    /// Three builds cost 200 + 200 + 300 = 700 of the 1000; missile switches the toggle before the
    /// third click.
    /// </summary>
    [Fact]
    public void WavesEndInVictoryWhenTurretsKillEveryEnemy() =>
        Assert.Contains("game over: 胜 利", Play("click 10 10", "click 20 10", "missile", "click 40 20", "wait 20"));

    [Fact]
    public void AWaveSpawnsItsCountIntervalApartThenWaitsForAClearField()
    {
        Play("wait 0.9");
        Assert.Single(All<EnemyMove>());
        Host.Do("wait 0.2");
        var x = All<EnemyMove>().Select(e => e.transform.position.x).ToList();
        // One second between spawns becomes 10 units apart along the first leg, which runs along
        // x, so enemies move 10 a second.
        Assert.Equal(10, x[0] - x[1], 0.01f);
        Host.Do("wait 5");
        Assert.Equal(2, All<EnemyMove>().Count);
    }

    [Fact]
    public void EnemiesWalkTheWaypointsInOrderAndTheLastOneReachedFails()
    {
        // At 10 a second, 4.5 s puts the first enemy 45 along the path, 15 up the second leg at
        // (30, 15); the 90-unit walk ends between 8.9 s and 9.1 s.
        Play("wait 4.5");
        var p = All<EnemyMove>()[0].transform.position;
        Assert.Equal((30, 15), (System.MathF.Round(p.x), System.MathF.Round(p.z)));
        Assert.DoesNotContain("game over", Host.Do("wait 4.4"));
        Assert.Contains("game over: 失 败", Host.Do("wait 0.2"));
        Assert.Single(All<EnemyMove>());
    }

    [Fact]
    public void FailStopsTheSpawner()
    {
        // By 12 s the first wave has finished walking, so any enemy left would be from a wave
        // spawned after the fail.
        Play("wait 12");
        Assert.Empty(All<EnemyMove>());
    }

    [Fact]
    public void DamageLowersTheHealthBarAndKillsWithADieEffect()
    {
        Play("wait 0.1");
        var enemy = All<EnemyMove>()[0];
        enemy.Damage(75);
        // 75 leaving half the bar gives 150 health in all.
        Assert.Equal(0.5f, enemy.gameObject.GetComponentInChildren<UnityEngine.UI.Slider>().value);
        enemy.Damage(75);
        var effect = Named("DieEffect");
        Host.Do("wait 0.02");
        Assert.Empty(All<EnemyMove>());
        Assert.Equal(0, CreatEnemy.EnemyCount);
        // With the 0.02 s already waited, this checks a die effect of about 1.5 s.
        Lasts(effect, 1.48f);
    }

    [Fact]
    public void AStandardTurretFiresAtAttackrateWithItsHeadOnTheTarget()
    {
        Play("click 10 10");
        var shots = new HashSet<GameObject>();
        // 125 frames are 2.5 s, and the set keeps each bullet once however many frames it lives;
        // at 1 s between shots that is 3.
        for (int i = 0; i < 125; i++)
        {
            Host.Do("wait 0.02");
            shots.UnionWith(All<bullet>().Select(b => b.gameObject));
        }
        Assert.Equal(3, shots.Count);
        var head = All<Turret>()[0].head;
        var look = head.rotation * Vector3.forward;
        var aim = All<EnemyMove>()[0].transform.position - head.position;
        Assert.True((look - new Vector3(aim.x, 0, aim.z).normalized).magnitude < 0.05f);
    }

    [Fact]
    public void ALaserBurnsTheFirstEnemyInRangeAndDropsItWhenDead()
    {
        var screen = Play("laser", "click 10 10", "wait 1.2");
        Assert.Contains("laser lines on: 1", screen);
        Assert.Contains("LaserEffect x1", screen);
        var (first, second) = (All<EnemyMove>()[0], All<EnemyMove>()[1]);
        float hp = first.Hp;
        Host.Do("wait 0.5");
        // A level-1 laser at 60 a second takes 30 in 0.5 s.
        Assert.Equal(hp - 30, first.Hp, 0.01f);
        first.Damage(1000);
        Host.Do("wait 0.1");
        Assert.True(second.Hp < 150);
        screen = Host.Do("wait 2");
        Assert.DoesNotContain("laser", screen);
        Assert.DoesNotContain("LaserEffect", screen);
    }

    [Fact]
    public void ABulletHomesOnItsTargetAndHitsItWithABoom()
    {
        Play("click 10 10");
        var boom = Await("BoomEffect");
        // A standard bullet hurts 50: 150 down to 100.
        Assert.Equal(100, All<EnemyMove>()[0].Hp);
        Assert.Empty(All<bullet>());
        Lasts(boom, 1);
    }

    [Fact]
    public void ABulletWhoseTargetIsGoneIsRemoved()
    {
        Play("click 10 10", "wait 0.04");
        All<EnemyMove>()[0].Damage(1000);
        Assert.DoesNotContain("Bullet", Host.Do("wait 0.06"));
        Assert.DoesNotContain("BoomEffect", Host.Do("wait 0.5"));
    }

    [Fact]
    public void TheCameraPansAndRisesAndClicksLandWhereItPoints()
    {
        // From (0, 50, 0) the camera is expected at (30, 140, 30); the ray starts at the camera
        // plus the screen offset, so screen (-20, -20) falls on the tile at (10, 0, 10).
        Assert.Contains("camera (30, 140, 30)", Play("keys 1 1 0 0.5", "keys 0 0 1 1"));
        Assert.Contains("tile (10, 0, 10): StandardTurret", Host.Do("click -20 -20"));
    }

    [Fact]
    public void AToggleChoosesTheTurretThatAClickBuildsForItsCost()
    {
        var screen = Play("laser", "click 10 10");
        Assert.Contains("money $600", screen);
        Assert.Contains("tile (10, 0, 10): LaserTurret, white", screen);
        Lasts(Named("BuildEffect"), 1);
    }

    [Fact]
    public void WithTooLittleMoneyNothingIsBuiltOrUpgraded()
    {
        var screen = Play("laser", "click 10 10", "click 20 10", "click 40 20");
        // Two lasers take 800; the 200 left buys neither a third laser nor its 300 upgrade.
        Assert.Contains("money $200", screen);
        Assert.Contains("tile (40, 0, 20): empty", screen);
        Assert.Contains("triggers: NoMonemy", screen);
        Host.Do("click 10 10");
        screen = Host.Do("upgrade");
        Assert.Contains("money $200", screen);
        Assert.Contains("LaserTurret, ", screen);
        Assert.Contains("triggers: NoMonemy", screen);
        Assert.DoesNotContain("upgrade menu", screen);
    }

    [Fact]
    public void AClickOnUIBuildsNothingAndLightsNoTile() => Assert.Contains("tile (10, 0, 10): empty, white", Play("click 10 10 ui"));

    [Fact]
    public void ClickingABuiltTileShowsTheUpgradeMenuAndAgainHidesIt()
    {
        // The second click on a built tile opens the menu; the third fires Hide, whose end event
        // from Host.Level closes it in the same frame.
        Assert.Contains("upgrade menu at (10, 4, 10), upgrade button on", Play("click 10 10", "click 10 10"));
        var screen = Host.Do("click 10 10");
        Assert.Contains("triggers: Hide", screen);
        Assert.DoesNotContain("upgrade menu", screen);
    }

    [Fact]
    public void UpgradeSwapsInTheUpgradedTurretOnlyOnce()
    {
        var screen = Play("click 10 10", "click 10 10", "upgrade");
        Assert.Contains("money $600", screen);
        Assert.Contains("StandardTurretUpgraded", screen);
        Assert.DoesNotContain("upgrade menu", screen);
        Assert.Contains("upgrade button off", Host.Do("click 10 10"));
        // The button is off after an upgrade, so Host.Do skips the command.
        Assert.Contains("money $600", Host.Do("upgrade"));
    }

    [Fact]
    public void RemoveFreesTheTileWithoutRefund()
    {
        var screen = Play("click 10 10", "click 10 10", "remove");
        // 1000 - 200, and removing refunds nothing; both build effects are still inside their 1 s
        // life.
        Assert.Contains("money $800", screen);
        Assert.Contains("tile (10, 0, 10): empty", screen);
        Assert.Contains("BuildEffect x2", screen);
        Assert.Contains("tile (10, 0, 10): StandardTurret", Host.Do("click 10 10"));
    }

    [Fact]
    public void AnEmptyTileUnderTheMouseTurnsRedUntilItLeaves()
    {
        Assert.Contains("tile (20, 0, 10): empty, red", Play("hover 20 10"));
        Assert.Contains("tile (20, 0, 10): empty, white", Host.Do("hover 0 30"));
    }
}
