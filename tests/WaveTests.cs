/*
 * Checks the level and wave system: choosing a level by depth, the queued waves and upcoming
 * formations, timed formation spawning, swarm composition and placement, and the incoming-wave
 * cards. Tests run the scene through Play and Host frames, read LevelManager state, and in some
 * cases change the default level's assets (entry order, duration, count, frequency table) to set
 * up a case.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WaveTests
{
    /// <summary>
    /// Found on each access instead of being cached.
    /// </summary>
    static LevelManager Manager => Object.FindObjectOfType<LevelManager>();

    [Fact]
    public void LevelManagerQueuesTwoWavesByDepthAndRefreshesWhatIsComing()
    {
        Play.Start();
        var manager = Manager;
        // Two waves are queued, in this order, at the starting depth.
        Assert.Equal(new[] { "Delay 4", "Formations 24" }, manager.CurrentLevel.Waves.Select(wave => wave.name));
        Host.RunFrames(30);
        Assert.Equal(new[] { "Isopods left", "Mixed top" }, manager.UpcomingFormations.Select(entry => entry.Formation.name));
        // After 30 frames the first upcoming formation is due in 5.2 to 5.5 seconds.
        Assert.InRange(manager.UpcomingFormations[0].Time, 5.2f, 5.5f);
        var camera = Camera.main.transform.position;
        var spawn = manager.Spawnpoints.ToDictionary(point => point.Side, point => point.transform.position);
        // Every spawnpoint lies more than 5 units beyond the camera on its side.
        Assert.True(spawn[SpawnSide.Left].x < camera.x - 5 && spawn[SpawnSide.Right].x > camera.x + 5);
        Assert.True(spawn[SpawnSide.Bottom].y < camera.y - 5 && spawn[SpawnSide.Top].y > camera.y + 5);

        // Moving the ship to depth -70 and running 180 frames changes the queued waves, while the
        // upcoming formations stay the same.
        GameObject.FindGameObjectWithTag("Ship").transform.position = new Vector3(0, -70, 0);
        Host.RunFrames(180);
        Assert.Equal(new[] { "Formations 24", "Delay 3" }, manager.CurrentLevel.Waves.Select(wave => wave.name));
        Assert.Equal(new[] { "Isopods left", "Mixed top" }, manager.UpcomingFormations.Select(entry => entry.Formation.name));
    }

    [Fact]
    public void TheSwitcherPicksTheDefaultAboveEveryEntryElseTheDeepestPassed()
    {
        var switcher = ScriptableObject.CreateInstance<LevelDepthSwitcher>();
        LevelData shallow = ScriptableObject.CreateInstance<LevelData>(), mid = ScriptableObject.CreateInstance<LevelData>(),
            deep = ScriptableObject.CreateInstance<LevelData>();
        switcher.DefaultLevel = shallow;
        // Entries start at -50 and -150: -10 passes neither and gets the default, -100 passes only
        // -50 and gets mid, and -200 passes both and gets the deepest, deep.
        switcher.Entries = new List<LevelDepthSwitcher.Entry> {
            new LevelDepthSwitcher.Entry { MinimumDepth = -50, Level = mid },
            new LevelDepthSwitcher.Entry { MinimumDepth = -150, Level = deep } };
        Assert.Same(shallow, switcher.GetLevelForDepth(-10));
        Assert.Same(mid, switcher.GetLevelForDepth(-100));
        Assert.Same(deep, switcher.GetLevelForDepth(-200));
    }

    [Fact]
    public void WavesWaitThenSpawnEachFormationInTimeOrder()
    {
        Play.Start();
        var wave = (WaveSpawnFormations)Manager.DepthSwitcher.DefaultLevel.Waves[1];
        // No isopods after 290 frames, then three within the next 20.
        Host.RunFrames(290);
        Assert.Empty(Object.FindObjectsOfType<Isopod>());
        Host.RunFrames(20);
        Assert.Equal(3, Object.FindObjectsOfType<Isopod>().Length);
        Assert.Same(wave, Manager.CurrentLevel.CurrentWave);

        // The entries are reversed and the duration set to 3, then the wave runs directly; after
        // 105 frames three more isopods make six in total and no fish appear.
        wave.Entries = wave.Entries.Reverse().ToArray();
        wave.Duration = 3;
        Manager.StartCoroutine(wave.Execute(Manager));
        Host.RunFrames(105);
        Assert.Equal(6, Object.FindObjectsOfType<Isopod>().Length);
        Assert.Empty(Object.FindObjectsOfType<SplodeyFish>());
    }

    [Fact]
    public void SwarmCorrectsItsLargestShareAndSpawnsATriangleAtItsSide()
    {
        Play.Start();
        var swarm = (WaveFormationSwarm)((WaveSpawnFormations)Manager.DepthSwitcher.DefaultLevel.Waves[1]).Entries[1].Formation;
        // With Count 3 the swarm yields one isopod and two fish, placed at fixed offsets from the
        // top spawnpoint: 0.75 to the left and 1.5 above.
        swarm.Count = 3;
        swarm.Spawn(Manager);
        var top = Manager.SideToSpawnpoint(SpawnSide.Top).transform.position;
        var isopods = Object.FindObjectsOfType<Isopod>();
        var fish = Object.FindObjectsOfType<SplodeyFish>();
        Assert.Single(isopods);
        Assert.Equal(2, fish.Length);
        Assert.True(isopods[0].transform.position - top == new Vector3(-0.75f, 0, 0));
        Assert.True(fish[1].transform.position - top == new Vector3(0, 1.5f, 0));

        swarm.Count = 1;
        // Doubling the frequency table with Count 1 spawns one more creature, making 3 + 1 = 4.
        swarm.FrequencyTable.Entries = swarm.FrequencyTable.Entries.Concat(swarm.FrequencyTable.Entries).ToArray();
        swarm.Spawn(Manager);
        Assert.Equal(4, Object.FindObjectsOfType<Isopod>().Length + Object.FindObjectsOfType<SplodeyFish>().Length);
    }

    [Fact]
    public void CardsShowTheFormationsDueSoonStackedAtTheirSide()
    {
        Play.Start();
        var manager = Manager;
        Host.RunFrames(30);
        // A high RefreshTime keeps the hand-built list below in place while the cards are checked.
        manager.RefreshTime = 1000;
        var (left, top) = (manager.UpcomingFormations[0].Formation, manager.UpcomingFormations[1].Formation);
        manager.UpcomingFormations.Clear();
        // Four entries, two per formation, given out of time order (5, 30, 15, 2).
        foreach (var (formation, time) in new[] { (left, 5f), (top, 30f), (left, 15f), (top, 2f) })
            manager.UpcomingFormations.Add(new WaveSpawnFormations.Entry { Formation = formation, Time = time });
        Host.RunFrames(10);
        var cards = Object.FindObjectsOfType<IncomingWaveCard>().OrderBy(card => card.Index).ToArray();
        // Eight cards exist; among the first five, visibility follows the pattern below.
        Assert.Equal(8, cards.Length);
        Assert.Equal(new[] { true, false, true, true, false }, cards.Take(5).Select(card => card.Visible));
        Assert.Matches("^0[56][0-9][0-9]m$", cards[0].TimerText.text);
        Assert.Same(left.WaveIcon, cards[0].IconImage.sprite);
        // Card 3's arrow is rotated to 270 degrees; it is scaled larger than card 0, and card 0 is
        // more opaque than card 2.
        Assert.Equal(270f, cards[3].ArrowImage.transform.eulerAngles.z, 1);
        Assert.True(cards[3].transform.localScale.x > cards[0].transform.localScale.x);
        Assert.True(cards[0].Group.alpha > cards[2].Group.alpha);
        var leftSlot = GameObject.Find("Slot Left").transform.position;
        // Cards at the same side stack from the slot upward, 90 units apart.
        Assert.True(cards[0].transform.position == leftSlot && cards[2].transform.position == leftSlot + Vector3.up * 90);
    }
}
