/*
 * Plays enemies, scrap, projectiles and big scrap in a live scene and checks their effects. Each
 * case spawns prefabs through Play.Spawn, mostly at offsets from the core, and advances time with
 * Host.RunFrames. It then asserts on health, positions, sprites and the objects left behind. Every
 * case calls Play.Start first, so no state carries between cases. The timing checks count frames,
 * so changing how long a behaviour takes will move them.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// The offset is taken from the core's current position, so spawn points follow the ship
    /// instead of the world origin.
    /// </summary>
    static Vector3 NearCore(float x, float y) => Play.Core.transform.position + new Vector3(x, y, 0);

    [Fact]
    public void AnEnemyHitToDeathDropsItsScrapAndPlaysItsParticlesWhereItDied()
    {
        Play.Start();
        // The ScrompleRay prefab carries both EnemyHaycheP and ScrompleRay, so one prefab serves
        // both kinds of check.
        var enemy = Play.Spawn<EnemyHaycheP>("ScrompleRay", NearCore(20, 40));
        // One frame runs before any damage so that the enemy's start-up has run.
        Host.RunFrames(1);
        enemy.TakeDamage(1);
        // One damage leaving 3 shows the prefab starts at 4 health, so the following 5 overshoots
        // and kills it.
        Assert.Equal(3, enemy.HealthVal);
        Assert.True(enemy.GetComponent<AudioSource>().isPlaying);
        enemy.TakeDamage(5);
        // The position is read before the frame that destroys the enemy, because it can't be read
        // afterwards.
        var place = enemy.transform.position;
        Host.RunFrames(1);
        // Unity's overloaded == reports a destroyed object as null, which is how destruction is
        // detected here and in the other cases.
        Assert.True(enemy == null);
        var scraps = Object.FindObjectsOfType<Scraps>();
        Assert.Equal(2, scraps.Length);
        Assert.All(scraps, scrap => Assert.InRange((scrap.transform.position - place).magnitude, 0f, 1.5f));
        var particles = GameObject.Find("ScrompleKilled").GetComponent<ParticleSystem>();
        Assert.True(particles.isPlaying);
        Assert.InRange((particles.transform.position - place).magnitude, 0f, 0.1f);
    }

    [Fact]
    public void ScrapNearTheCoreDriftsInAndAddsItsValueOnTouchingTheShip()
    {
        Play.Start();
        var scrapNum = Play.Core.ScrapNum;
        var far = Play.Spawn<Scraps>("Scrap", NearCore(0, 45));
        var near = Play.Spawn<Scraps>("Scrap", NearCore(0, -12));
        // After 20 frames the scrap that started 12 units away sits 10 to 11 units out, while the
        // one at 45 units has not moved to the nearest unit, so only nearby scrap is pulled in.
        Host.RunFrames(20);
        Assert.InRange((near.transform.position - Play.Core.transform.position).magnitude, 10f, 11f);
        Assert.Equal(45f, (far.transform.position - Play.Core.transform.position).magnitude, 0);
        // After another 100 frames the near scrap has touched the ship, been destroyed and added
        // exactly one to ScrapNum.
        Host.RunFrames(100);
        Assert.True(near == null);
        Assert.Equal(scrapNum + 1, Play.Core.ScrapNum);
    }

    [Fact]
    public void IsopodChasesTheCoreAndBitesWhatItTouchesEveryFourSeconds()
    {
        Play.Start();
        // This isopod starts far from the core at world (0,60,0) and is checked later to have
        // stayed exactly there.
        var idle = Play.Spawn<Isopod>("Isopod", new Vector3(0, 60, 0));
        Play.Spawn<Isopod>("Isopod", NearCore(-10, 0));
        // This one overlaps the core and bites within 2 frames (20 to 19). The health is unchanged
        // 195 frames later but has dropped again 10 frames after that, so the next bite falls
        // between frames 197 and 207.
        Play.Spawn<Isopod>("Isopod", NearCore(1.9f, 1.9f));
        Host.RunFrames(2);
        Assert.Equal(19f, Play.Core.HealthVal);
        Host.RunFrames(195);
        Assert.Equal(19f, Play.Core.HealthVal);
        Assert.True(idle.transform.position == new Vector3(0, 60, 0));
        // The isopod started at (-10,0) has moved in and bitten the bulwark at cell (-1,0), taking
        // it from 10 to 9.
        Assert.Equal(9, Play.Grid.GridToNode(new Vector2Int(-1, 0)).GetComponent<Bulwark>().HealthVal);
        Host.RunFrames(10);
        Assert.Equal(18f, Play.Core.HealthVal);
    }

    [Fact]
    public void LurkerSwimsInChargesBlinkingAndFires()
    {
        Play.Start();
        var lurker = Play.Spawn<LurkerAI>("Lurker", NearCore(-16, 0));
        var render = lurker.GetComponent<SpriteRenderer>();
        // In 70 frames the lurker swims from 16 units out to between 13.5 and 14.1.
        Host.RunFrames(70);
        Assert.InRange((lurker.transform.position - Play.Core.transform.position).magnitude, 13.5f, 14.1f);
        var seen = new System.Collections.Generic.HashSet<string>();
        int frames = 0;
        // Counts frames until the first EnemyShot exists, capped at 600, and records every sprite
        // name shown meanwhile; ?. allows a frame with no sprite.
        for (; frames < 600 && !Object.FindObjectOfType<EnemyShot>(); frames++)
        {
            Host.RunFrames(1);
            seen.Add(render.sprite?.name);
        }
        // The first shot comes 480 to 500 frames after the swim. Both blink sprites must have
        // appeared, and frame 0 must be showing when it fires.
        Assert.InRange(frames, 480, 500);
        Assert.Contains("EspirituSanto0", seen);
        Assert.Contains("EspirituSanto1", seen);
        Assert.Equal("EspirituSanto0", render.sprite.name);
        seen.Clear();
        // Within the next 200 frames the blink starts again.
        for (int i = 0; i < 200; i++)
        {
            Host.RunFrames(1);
            seen.Add(render.sprite.name);
        }
        Assert.Contains("EspirituSanto1", seen);
    }

    [Fact]
    public void ScrompleRayPatrolsClosesInAndStrafesFiring()
    {
        Play.Start();
        // The patrol spawns far away at (14,60). After 40 frames it faces 180 degrees and has
        // drifted to x 13.5 to 13.7, while the ray placed 25.5 units out closes to 23 to 24.2.
        var patrol = Play.Spawn<ScrompleRay>("ScrompleRay", new Vector3(14, 60, 0));
        var ray = Play.Spawn<ScrompleRay>("ScrompleRay", NearCore(0, 25.5f));
        Host.RunFrames(40);
        Assert.Equal(180f, patrol.transform.eulerAngles.z, 0);
        Assert.InRange(patrol.transform.position.x, 13.5f, 13.7f);
        Assert.InRange((ray.transform.position - Play.Core.transform.position).magnitude, 23f, 24.2f);
        // A ray spawned 8.7 units left of the core turns to 80 to 90 degrees and fires exactly one
        // shot within 3 frames.
        var striker = Play.Spawn<ScrompleRay>("ScrompleRay", NearCore(-8.7f, 0));
        Host.RunFrames(3);
        Assert.InRange(striker.transform.eulerAngles.z, 80f, 90f);
        Assert.Single(Object.FindObjectsOfType<EnemyShot>());
    }

    [Fact]
    public void SplodeyFishBobsSpinsAndExplodesOnTheShip()
    {
        Play.Start();
        // At (30,30), far from the ship, 50 frames of bobbing and spinning bring y to 30.2 and z
        // rotation to 12.35 degrees.
        var fish = Play.Spawn<SplodeyFish>("SplodeyFish", new Vector3(30, 30, 0));
        Host.RunFrames(50);
        Assert.Equal(30.2f, fish.transform.position.y, 2);
        Assert.Equal(12.35f, fish.transform.eulerAngles.z, 1);
        // A fish spawned 6.5 units above the core is gone after one frame and has left an object
        // tagged as damaging.
        var diver = Play.Spawn<SplodeyFish>("SplodeyFish", NearCore(0, 6.5f));
        Host.RunFrames(1);
        Assert.True(diver == null);
        Assert.True(GameObject.FindGameObjectWithTag("Damaging thing tag"));
    }

    [Fact]
    public void EnemyShotFliesAtWhereTheCoreWasAndDamagesTheRoomItHits()
    {
        Play.Start();
        var bulwark = Play.Grid.GridToNode(new Vector2Int(1, 0)).GetComponent<Bulwark>();
        // Spawned 12 units right of the core; after 2 frames its x offset is 11.2, so it has
        // travelled 0.8 units toward the core.
        var shot = Play.Spawn<EnemyShot>("Scrompjectile", NearCore(12, 0));
        Host.RunFrames(2);
        Assert.Equal(11.2f, (shot.transform.position - Play.Core.transform.position).x, 1);
        Host.RunFrames(20);
        Assert.True(shot == null);
        // After 20 more frames the shot has hit the bulwark at (1,0) and been destroyed, costing
        // it one health.
        Assert.Equal(9, bulwark.HealthVal);
    }

    [Fact]
    public void BigScrapSpawnsAsTheShipPassesEachDepthAndDropsScrapWhenShot()
    {
        Play.Start();
        var spawner = Object.FindObjectOfType<BigScrapSpawner>();
        var ship = GameObject.FindGameObjectWithTag("Ship").transform;
        Host.RunFrames(10);
        // The indicator shows the depth plus 20, times 12.134, rounded and padded to four digits
        // with an "m" suffix.
        Assert.Equal($"{Mathf.RoundToInt((Play.Core.Depth + 20) * 12.134f):0000}m", spawner.Indicator.TimerText.text);
        // Putting the ship at y -21 spawns one ball in a single frame, at the spawn point plus one
        // of the entries in RandomOffsets.
        ship.position = new Vector3(0, -21, 0);
        Host.RunFrames(1);
        var ball = Object.FindObjectOfType<BigScrapBall>();
        var offset = ball.transform.position - spawner.Spawnpoint.position;
        Assert.Contains(new Vector2(offset.x, offset.y), spawner.RandomOffsets);
        // At y -200 three balls exist in total and the indicator is hidden.
        ship.position = new Vector3(0, -200, 0);
        Host.RunFrames(3);
        Assert.Equal(3, Object.FindObjectsOfType<BigScrapBall>().Length);
        Assert.False(spawner.Indicator.gameObject.activeSelf);

        var y = ball.transform.position.y;
        // Within 10 frames of a pellet appearing 20 units up and right of the ball, the ball has
        // risen and turned.
        Play.Spawn<StandardGunPellet>("Pellet", ball.transform.position + new Vector3(20, 20, 0));
        Host.RunFrames(10);
        Assert.True(ball.transform.position.y > y && ball.transform.eulerAngles.z > 0);
        // A pellet placed right on the ball breaks it within one frame, leaving exactly one
        // Scraps.
        Play.Spawn<StandardGunPellet>("Pellet", ball.transform.position);
        Host.RunFrames(1);
        Assert.Single(Object.FindObjectsOfType<Scraps>());
    }
}
