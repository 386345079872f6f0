/*
 * Checks the rooms and the core's depth handling on the default ship. SinkTo moves the whole ship
 * to a depth and runs a frame so that depth-driven texts, gauges and damage update. The cases
 * cover pressure limits, room cost and refunds, thruster facing and thrust, gun targeting under
 * power, pellets, energy rooms and the damage flash.
 */
using UnityEngine;
using Xunit;

public class RoomTests
{
    static void SinkTo(float depth)
    {
        GameObject.FindGameObjectWithTag("Ship").transform.position = new Vector3(0, depth, 0);
        Host.RunFrames(1);
    }

    [Fact]
    public void CoreFollowsDepthWarnsAndTakesPressureDamagePastALimitItCannotResist()
    {
        Play.Start();
        var core = Play.Core;
        SinkTo(-50);
        Assert.Equal(-50, core.Depth, 0);
        // The indicator's y falls linearly with depth from 180.
        Assert.Equal(180 - 50 / 7.352941f, core.DepthIndicator.GetComponent<RectTransform>().anchoredPosition.y, 0);
        Assert.False(core.WarningText.activeSelf || core.DangerText.activeSelf);
        // The warning appears at -80 and clears on returning to -50. Danger at -110 costs one
        // health at once, out of 20.
        SinkTo(-80);
        Assert.True(core.WarningText.activeSelf);
        SinkTo(-50);
        Assert.False(core.WarningText.activeSelf);
        SinkTo(-110);
        Assert.True(core.DangerText.activeSelf);
        Assert.Equal(19f, core.HealthVal);
        Assert.Equal(19f / 20f, core.HealthGague.fillAmount);
        // The next pressure hit comes between 245 and 255 frames later.
        Host.RunFrames(245);
        Assert.Equal(19f, core.HealthVal);
        Host.RunFrames(10);
        Assert.Equal(18f, core.HealthVal);

        // UpdatePressure adds to the resistance. With 10 more, -120 no longer shows danger.
        core.UpdatePressure(10);
        SinkTo(-120);
        Assert.False(core.DangerText.activeSelf);
        // Resistance is clamped between 10 and 700, and at 700 the depth gauge is full.
        core.UpdatePressure(1000);
        Assert.Equal((700f, 1f), (core.PressureRes, core.DepthGague.fillAmount));
        core.UpdatePressure(-1000);
        Assert.Equal(10f, core.PressureRes);

        // An explosion spawned on the core costs one health within 2 frames.
        Play.Spawn<Transform>("Explosion", core.transform.position);
        Host.RunFrames(2);
        Assert.Equal(17f, core.HealthVal);
    }

    [Fact]
    public void BulwarkAddsPressureAndPaysAndTakesThePressureBackWhenDestroyed()
    {
        Play.Start();
        var core = Play.Core;
        var (pressure, attached, scrap) = (core.PressureRes, core.NumAttatched, core.ScrapNum);
        // Attaching a bulwark costs 10 scrap and adds 10 pressure resistance and one attached
        // room.
        var bulwark = Play.Attach<Bulwark>(2, 0).GetComponent<Bulwark>();
        Assert.Equal((pressure + 10, attached + 1, scrap - 10), (core.PressureRes, core.NumAttatched, core.ScrapNum));
        // A bulwark starts at 10 health. Destroying it restores the pressure and count but not the
        // scrap, and frees its cell.
        bulwark.TakeDamage(4);
        Assert.Equal(6, bulwark.HealthVal);
        bulwark.TakeDamage(20);
        Host.RunFrames(1);
        Assert.True(bulwark == null);
        Assert.Equal((pressure, attached), (core.PressureRes, core.NumAttatched));
        Assert.Null(Play.Grid.GridToNode(new Vector2Int(2, 0)));
    }

    /// <summary>
    /// Each row lists which sides hold a neighbour (U, D, L, R), a GridPosition and the expected
    /// facing. With exactly one side open the thruster faces away from it, so DLR leaves Up open
    /// and expects Down. All four sides or none give None.
    /// </summary>
    [Theory]
    [InlineData("UDLR", 0, 0, ThrusterOrientation.None)]
    [InlineData("DLR", 0, 0, ThrusterOrientation.Down)]
    [InlineData("ULR", 0, 0, ThrusterOrientation.Up)]
    [InlineData("UDR", 0, 0, ThrusterOrientation.Right)]
    [InlineData("UDL", 0, 0, ThrusterOrientation.Left)]
    [InlineData("UD", 1, 1, ThrusterOrientation.Right)]
    [InlineData("UD", -1, 1, ThrusterOrientation.Left)]
    [InlineData("UD", 0, -1, ThrusterOrientation.Down)]
    [InlineData("LR", 1, 1, ThrusterOrientation.Up)]
    [InlineData("LR", 1, -1, ThrusterOrientation.Down)]
    [InlineData("LR", -1, 0, ThrusterOrientation.Left)]
    [InlineData("UL", 0, 0, ThrusterOrientation.Up)]
    [InlineData("DR", 0, 0, ThrusterOrientation.Down)]
    [InlineData("R", 0, 0, ThrusterOrientation.Right)]
    [InlineData("", 0, 0, ThrusterOrientation.None)]
    public void ThrusterFacesByItsNeighbours(string neighbours, int x, int y, ThrusterOrientation expected)
    {
        Play.Start();
        var node = Play.Grid.GridToNode(new Vector2Int(0, 1));
        var other = Play.Grid.Core;
        // The core stands in as the neighbour on every listed side.
        node.Above = neighbours.Contains('U') ? other : null;
        node.Below = neighbours.Contains('D') ? other : null;
        node.Left = neighbours.Contains('L') ? other : null;
        node.Right = neighbours.Contains('R') ? other : null;
        node.GridPosition = new Vector2Int(x, y);
        Host.RunFrames(1);
        Assert.Equal(expected, node.GetComponent<Thruster>().Orientation);
    }

    [Fact]
    public void ThrusterTurnsFadesItsTailAndSinksTheDefaultShip()
    {
        Play.Start();
        var thruster = Play.Grid.GridToNode(new Vector2Int(0, 1)).GetComponent<Thruster>();
        // The default thruster has only the core below, so it faces Down and is turned 180
        // degrees.
        Assert.Equal(ThrusterOrientation.Down, thruster.Orientation);
        Assert.Equal(180f, thruster.transform.localEulerAngles.z, 1);
        Host.RunFrames(30);
        // After 30 frames its tail is fully shown and the ship has sunk below -0.1.
        Assert.Equal(1f, thruster.TailSprite.color.a);
        Assert.True(Play.Core.Depth < -0.1f);

        var node = thruster.GetComponent<RoomNode>();
        // With all four sides closed, the tail fades to alpha 0 within 30 frames.
        node.Left = node.Right = node.Above = Play.Grid.Core;
        Host.RunFrames(30);
        Assert.Equal(0f, thruster.TailSprite.color.a);
        thruster.TakeDamage(10);
        Host.RunFrames(1);
        Assert.True(thruster == null);
    }

    [Fact]
    public void GunFiresAtAnEnemyInRangeOnlyWhilePowered()
    {
        Play.Start();
        var gun = Play.Grid.GridToNode(new Vector2Int(0, -1)).GetComponent<StandardGun>();
        // The enemy, 9 units right of the gun, becomes its target, but the unpowered gun fires
        // nothing and its base stays dim.
        var enemy = Play.Spawn<EnemyHaycheP>("ScrompleRay", gun.transform.position + new Vector3(9, 0, 0));
        Host.RunFrames(30);
        Assert.Same(enemy.gameObject, gun.CurrentTarget);
        Assert.Empty(Object.FindObjectsOfType<StandardGunPellet>());
        Assert.Equal($"{new Color(0.2f, 0.25f, 0.25f, 1f)}", $"{gun.BaseSprite.color}");

        // The energy room at (1,-1) powers the gun, which fires one pellet with sound on the next
        // frame.
        Play.Attach<EnergyBlock>(1, -1);
        Host.RunFrames(1);
        Assert.Single(Object.FindObjectsOfType<StandardGunPellet>());
        Assert.True(gun.GetComponent<AudioSource>().isPlaying);
        var aim = enemy.transform.position - gun.transform.position;
        // The cannon's z angle is the aim angle plus 270 degrees, within 2 degrees.
        var angle = Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg + 270f;
        Assert.InRange(gun.transform.Find("cannon").eulerAngles.z, angle - 2f, angle + 2f);
        Host.RunFrames(24);
        // Each pellet is either still flying or has taken one of the enemy's 4 health, so the two
        // always add up to 4.
        Assert.Equal(4, enemy.HealthVal + Object.FindObjectsOfType<StandardGunPellet>().Length);
        Assert.Equal($"{Color.white}", $"{gun.BaseSprite.color}");
        gun.TakeDamage(6);
        Host.RunFrames(1);
        Assert.True(gun == null);
    }

    [Fact]
    public void PelletDamagesTheEnemyItHitsAndLeavesItsTrail()
    {
        Play.Start();
        var enemy = Play.Spawn<EnemyHaycheP>("ScrompleRay", Play.Core.transform.position + new Vector3(20, 20, 0));
        var pellet = Play.Spawn<StandardGunPellet>("Pellet", enemy.transform.position + new Vector3(-3, 0, 0));
        var trail = pellet.GetComponentInChildren<TrailRenderer>();
        // Aimed 3 units straight right, the pellet moves at (20,0). It hits within 6 frames,
        // leaving 3 health, and its trail is detached and left behind.
        pellet.AFreshNewStart(enemy.transform.position);
        Assert.Equal(new Vector2(20, 0), pellet.GetComponent<Rigidbody2D>().velocity);
        Host.RunFrames(6);
        Assert.True(pellet == null);
        Assert.Equal(3, enemy.HealthVal);
        Assert.True(trail && trail.transform.parent == null);
    }

    [Fact]
    public void EnergyBlockPaysPowersItsNeighboursAndDies()
    {
        Play.Start();
        var scrap = Play.Core.ScrapNum;
        // An energy room costs 10 scrap and powers the thruster beside it. 3 damage destroys it
        // and the power goes away.
        var energy = Play.Attach<EnergyBlock>(1, 1).GetComponent<EnergyBlock>();
        Assert.Equal(scrap - 10, Play.Core.ScrapNum);
        Assert.True(Play.Grid.GridToNode(new Vector2Int(0, 1)).HasPower);
        energy.TakeDamage(3);
        Host.RunFrames(1);
        Assert.True(energy == null);
        Assert.False(Play.Grid.GridToNode(new Vector2Int(0, 1)).HasPower);
    }

    [Fact]
    public void ADamagedRoomFlashesRedAndFadesBackToWhite()
    {
        Play.Start();
        var bulwark = Play.Grid.GridToNode(new Vector2Int(1, 0)).GetComponent<Bulwark>();
        var sprite = bulwark.GetComponentInChildren<SpriteRenderer>();
        // One damage sets the colour to (1,0.5,0.5) at once. Green is partly back after 5 frames
        // and the colour is white again after 16.
        bulwark.TakeDamage(1);
        Assert.Equal($"{new Color(1f, 0.5f, 0.5f, 1f)}", $"{sprite.color}");
        Host.RunFrames(5);
        Assert.InRange(sprite.color.g, 0.6f, 0.99f);
        Host.RunFrames(11);
        Assert.Equal($"{Color.white}", $"{sprite.color}");
    }
}
