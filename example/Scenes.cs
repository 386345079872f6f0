// The host's part: builds in code the assets and the two scenes that the Unity editor would hold.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // The inactive holder of the prefabs.
    public static GameObject Assets { get; private set; }
    static PlayerBindings _bindings;
    static RoomDescriptor[] _rooms;
    static LevelDepthSwitcher _switcher;
    static IncomingWaveCard _card;
    static BigScrapBall _bigScrap;

    public static void Register()
    {
        Assets = new GameObject("Assets");
        Assets.SetActive(false);
        Object.DontDestroyOnLoad(Assets);
        Host.AddLayer("Ship");
        _bindings = ScriptableObject.CreateInstance<PlayerBindings>();
        Host.RegisterAsset("Mander/EspirituSanto0", new Sprite { name = "EspirituSanto0" });
        Host.RegisterAsset("Mander/EspirituSanto1", new Sprite { name = "EspirituSanto1" });

        var scrap = Make("Scrap", Assets.transform);
        scrap.AddComponent<Scraps>();
        Collider(scrap, 0.3f);

        _rooms = new[] { Bulwark(), Thruster(), Gun(), Energy() };
        foreach (var room in _rooms)
        {
            Host.RegisterAsset("Rooms/" + room.name, room.gameObject);
        }

        var isopod = Enemy("Isopod", "GrimlinKilled", scrap, 3, 0.8f);
        var isopodAi = isopod.gameObject.AddComponent<Isopod>();
        isopodAi.ChaseDistance = 40;
        var ray = Enemy("ScrompleRay", "ScrompleKilled", scrap, 4, 0.8f);
        var rayAi = ray.gameObject.AddComponent<ScrompleRay>();
        rayAi.Horizontal = true;
        rayAi.MinMove = -15;
        rayAi.MaxMove = 15;
        rayAi.Scrompjectile = Shot("Scrompjectile", 1);
        var lurker = Enemy("Lurker", "LurkerKilled", scrap, 6, 1f);
        var lurkerAi = lurker.gameObject.AddComponent<LurkerAI>();
        lurkerAi.ViewDistance = 40;
        lurkerAi.ShootDistance = 14;
        lurkerAi.SuperShot = Shot("SuperShot", 3);
        lurker.gameObject.AddComponent<SpriteRenderer>();
        var fish = Enemy("SplodeyFish", "GrimlinKilled", scrap, 2, 0.8f);
        var explosion = Make("Explosion", Assets.transform, "Damaging thing tag");
        Collider(explosion, 2f);
        fish.gameObject.AddComponent<SplodeyFish>().Explosion = explosion;

        _bigScrap = Make("BigScrapBall", Assets.transform).AddComponent<BigScrapBall>();
        _bigScrap.Scrap = scrap;
        Collider(_bigScrap.gameObject, 1.5f);

        var shallow = Level("Shallows",
            Delay(4),
            Formations(24, (2, Swarm("Isopods left", SpawnSide.Left, 3, (isopod, 1f))),
                (12, Swarm("Mixed top", SpawnSide.Top, 4, (isopod, 0.5f), (fish, 0.5f)))));
        var deep = Level("Deep",
            Delay(3),
            Formations(30, (2, Swarm("Rays right", SpawnSide.Right, 2, (ray, 1f))),
                (14, Swarm("Lurkers bottom", SpawnSide.Bottom, 3, (lurker, 0.34f), (isopod, 0.66f)))));
        _switcher = ScriptableObject.CreateInstance<LevelDepthSwitcher>();
        _switcher.DefaultLevel = shallow;
        _switcher.Entries = new List<LevelDepthSwitcher.Entry> { new LevelDepthSwitcher.Entry { MinimumDepth = -60, Level = deep } };

        _card = Make("IncomingWaveCard", Assets.transform).AddComponent<IncomingWaveCard>();
        _card.MaxShowTime = 20;
        _card.Group = _card.gameObject.AddComponent<CanvasGroup>();
        _card.Group.alpha = 0;
        _card.TimerText = Make("Timer", _card.transform).AddComponent<TMP_Text>();
        _card.ArrowImage = Make("Arrow", _card.transform).AddComponent<Image>();
        _card.IconImage = Make("Icon", _card.transform).AddComponent<Image>();

        Host.RegisterScene("Title Screen", TitleScreen);
        Host.RegisterScene("SampleScene", SampleScene);
    }

    static void TitleScreen()
    {
        var title = Make("TitleManager").AddComponent<TitleManager>();
        title.MainStuff = Make("MainStuff");
        title.MainStuff.AddComponent<Animator>();
        Label("Title", title.MainStuff.transform, "Submarine: press A to dive, B for help, q to quit");
        title.HelpStuff = Make("HelpStuff");
        title.HelpStuff.AddComponent<Animator>();
        Label("Help", title.HelpStuff.transform, "Walk with the stick; at a room's edge A builds, in an edge room A moves it; B cancels");
    }

    static void SampleScene()
    {
        var ship = Make("Ship", null, "Ship");
        var body = ship.AddComponent<Rigidbody2D>();
        body.mass = 10;
        body.drag = 1;
        var grid = Make("RoomGrid", ship.transform).AddComponent<RoomGrid>();
        grid.CreateDefaultShip = true;
        grid.RoomSize = new Vector2(4, 4);

        var core = Make("Core", grid.transform, "Core").AddComponent<Core>();
        core.gameObject.layer = LayerMask.NameToLayer("Ship");
        core.ScrapNum = 110;
        core.Ship = ship;
        core.WarningText = Label("WarningText", null, "Warning: pressure rising").gameObject;
        core.WarningText.SetActive(false);
        core.DangerText = Label("DangerText", null, "Danger: hull breaking").gameObject;
        core.DangerText.SetActive(false);
        core.HealthGague = Make("HealthGague").AddComponent<Image>();
        core.DepthIndicator = Make("DepthIndicator").AddComponent<Image>();
        core.DepthIndicator.gameObject.AddComponent<RectTransform>();
        core.DepthGague = Make("DepthGague").AddComponent<Image>();
        core.gameObject.AddComponent<RoomNode>();
        core.gameObject.AddComponent<RoomVfx>();
        Make("Sprite", core.transform).AddComponent<SpriteRenderer>();
        Collider(core.gameObject, 2f);
        grid.Core = core.GetComponent<RoomNode>();

        var player = Make("Player", ship.transform).AddComponent<Player>();
        player.Bindings = _bindings;
        player.MoveSpeed = 4.7f;
        player.ReticleSpeed = 8;
        player.BuildEdgeDistance = 0.5f;
        player.CanWalk = player.MoveAllowed = player.BuildAllowed = true;
        player.gameObject.AddComponent<AudioSource>();

        var moveHelper = Make("MoveHelper").AddComponent<MoveHelper>();
        moveHelper.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        moveHelper.StatusText = Make("StatusText", moveHelper.transform).AddComponent<TMP_Text>();
        moveHelper.StatusText.text = "Move the room with the stick: A places it, B cancels";
        moveHelper.Player = player;

        var buildGrid = Make("BuildGrid").AddComponent<BuildGrid>();
        buildGrid.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        buildGrid.Player = player;
        buildGrid.MinimumInput = 0.5f;
        buildGrid.TitleText = Make("RoomTitle", buildGrid.transform).AddComponent<TMP_Text>();
        buildGrid.DescriptionText = Make("RoomDescription", buildGrid.transform).AddComponent<TMP_Text>();
        buildGrid.PriceText = Make("RoomPrice", buildGrid.transform).AddComponent<TMP_Text>();
        buildGrid.CenterSlot = Make("CenterSlot", buildGrid.transform).AddComponent<Image>();
        buildGrid.SlotDirectionOrder = new Image[8];
        for (int i = 0; i < 8; i++)
        {
            buildGrid.SlotDirectionOrder[i] = Make("Slot" + i, buildGrid.transform).AddComponent<Image>();
        }
        buildGrid.SlotFillOrder = buildGrid.SlotDirectionOrder;

        var hud = Make("PlayerHud").AddComponent<PlayerHud>();
        Set(hud, "_moveFromSprite", Make("MoveFrom").AddComponent<SpriteRenderer>());
        Set(hud, "_moveToSmoothSprite", Make("MoveToSmooth").AddComponent<SpriteRenderer>());
        Set(hud, "_moveToSnappedSprite", Make("MoveToSnapped").AddComponent<SpriteRenderer>());
        Set(hud, "_moveToGoodColor", new Color(0.5f, 1f, 0.5f));
        Set(hud, "_moveToBadColor", new Color(1f, 0.4f, 0.4f));
        Set(hud, "_buildSprite", Make("BuildSprite").AddComponent<SpriteRenderer>());
        Set(hud, "_moveHelper", moveHelper);
        Set(hud, "_buildGrid", buildGrid);
        Set(hud, "_player", player);

        var manager = Make("GameManager").AddComponent<GameManager>();
        manager.HealthText = Label("HealthText", null, "");
        manager.PressureText = Label("PressureText", null, "");
        manager.ScrapText = Label("ScrapText", null, "");
        manager.DepthText = Label("DepthText", null, "");
        manager.GameOverUI = Make("GameOverUI");
        Label("GameOverText", manager.GameOverUI.transform, "Game over: A dives again, t goes to the title");
        manager.GameOverUI.SetActive(false);

        var camera = Make("Main Camera", null, "MainCamera");
        camera.transform.position = new Vector3(0, 0, -20);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>().BaseFractionOfScreen = new AnimationCurve(new Keyframe(1, 0.4f), new Keyframe(8, 0.8f));
        camera.AddComponent<SeaAppearance>();
        Make("Background", camera.transform).AddComponent<GradButNotTween>();

        var levelManager = Make("LevelManager").AddComponent<LevelManager>();
        levelManager.DepthSwitcher = _switcher;
        levelManager.RefreshTime = 0.5f;
        levelManager.UpcomingFormations = new List<WaveSpawnFormations.Entry>();
        levelManager.Spawnpoints = new Spawnpoint[4];
        var levelUi = Make("LevelUi").AddComponent<LevelUi>();
        levelUi.CardPrefab = _card;
        levelUi.WaveCardSlots = new LevelWaveCardSlot[4];
        for (int i = 0; i < 4; i++)
        {
            var side = (SpawnSide)i;
            levelManager.Spawnpoints[i] = Make("Spawn " + side, levelManager.transform).AddComponent<Spawnpoint>();
            levelManager.Spawnpoints[i].Side = side;
            levelUi.WaveCardSlots[i] = Make("Slot " + side, levelUi.transform).AddComponent<LevelWaveCardSlot>();
            levelUi.WaveCardSlots[i].Side = side;
        }

        var spawner = Make("BigScrapSpawner").AddComponent<BigScrapSpawner>();
        spawner.Prefab = _bigScrap;
        spawner.Indicator = Make("BigScrapIndicator", spawner.transform).AddComponent<BigScrapBallIndicator>();
        spawner.Indicator.TimerText = spawner.Indicator.gameObject.AddComponent<TMP_Text>();
        spawner.Indicator.gameObject.AddComponent<CanvasGroup>();
        spawner.Spawnpoint = Make("BigScrapSpawnpoint", ship.transform).transform;
        spawner.Spawnpoint.localPosition = new Vector3(12, -8, 0);
        spawner.Depths = new List<float> { -20, -80, -150 };
        spawner.RandomOffsets = new List<Vector2> { Vector2.zero, new Vector2(3, 2), new Vector2(-3, 2) };

        var vfx = Make("ParticleVfx").AddComponent<ParticleVfx>();
        vfx.GrimlinKilled = Make("GrimlinKilled", vfx.transform).AddComponent<ParticleSystem>();
        vfx.ScrompleKilled = Make("ScrompleKilled", vfx.transform).AddComponent<ParticleSystem>();
        vfx.LurkerKilled = Make("LurkerKilled", vfx.transform).AddComponent<ParticleSystem>();
        Make("RoomGridTest").AddComponent<RoomGridTest>();
    }

    static RoomDescriptor Room<T>(string name, string tag, int price, string description) where T : Component
    {
        var room = Make(name, Assets.transform, tag);
        room.layer = LayerMask.NameToLayer("Ship");
        var descriptor = room.AddComponent<RoomDescriptor>();
        descriptor.Price = price;
        descriptor.Title = name;
        descriptor.Description = description;
        descriptor.Icon = new Sprite { name = name + " icon" };
        room.AddComponent<RoomNode>();
        room.AddComponent<RoomVfx>();
        Make("Sprite", room.transform).AddComponent<SpriteRenderer>();
        Collider(room, 2f);
        room.AddComponent<T>();
        return descriptor;
    }

    static RoomDescriptor Bulwark() => Room<Bulwark>("Bulwark", "Bulwark", 10, "Armour: +10 pressure resistance");

    static RoomDescriptor Thruster()
    {
        var room = Room<Thruster>("Thruster", "Thruster", 40, "Pushes the ship away from its open side");
        room.GetComponent<Thruster>().TailSprite = Make("Tail", room.transform).AddComponent<SpriteRenderer>();
        return room;
    }

    static RoomDescriptor Gun()
    {
        var room = Room<StandardGun>("StandardGun", "Gun", 25, "Shoots the nearest enemy while powered");
        var gun = room.GetComponent<StandardGun>();
        room.gameObject.AddComponent<AudioSource>();
        Collider(room.gameObject, 12f).isTrigger = true;
        gun.BaseSprite = room.GetComponentInChildren<SpriteRenderer>();
        gun.TurretSprite = Make("cannon", room.transform).AddComponent<SpriteRenderer>();
        gun.PowerSprite = Make("Power", room.transform).AddComponent<SpriteRenderer>();
        var pellet = Make("Pellet", Assets.transform, "PBullet");
        pellet.AddComponent<StandardGunPellet>();
        pellet.AddComponent<Rigidbody2D>();
        Collider(pellet, 0.3f);
        Make("Trail", pellet.transform).AddComponent<TrailRenderer>();
        gun.Bullets = pellet;
        return room;
    }

    static RoomDescriptor Energy() => Room<EnergyBlock>("EnergyBlock", "Energy", 10, "Powers the rooms beside it");

    static EnemyDescriptor Enemy(string name, string particles, GameObject scrap, int health, float radius)
    {
        var enemy = Make(name, Assets.transform, "Enemy");
        var descriptor = enemy.AddComponent<EnemyDescriptor>();
        descriptor.Title = name;
        descriptor.Icon = new Sprite { name = name + " icon" };
        var hp = enemy.AddComponent<EnemyHaycheP>();
        hp.HealthVal = health;
        hp.Scrap = scrap;
        hp.ScrapAmount = 2;
        enemy.AddComponent<AudioSource>();
        Collider(enemy, radius);
        enemy.AddComponent<ParticlesOnDeath>().ParticlesName = particles;
        return descriptor;
    }

    static GameObject Shot(string name, int damage)
    {
        var shot = Make(name, Assets.transform);
        shot.AddComponent<EnemyShot>().DamageVal = damage;
        Collider(shot, 0.3f);
        return shot;
    }

    static LevelData Level(string name, params Wave[] waves)
    {
        var level = ScriptableObject.CreateInstance<LevelData>();
        level.name = name;
        level.Waves = new List<Wave>(waves);
        return level;
    }

    static WaveTimeDelay Delay(float duration)
    {
        var wave = ScriptableObject.CreateInstance<WaveTimeDelay>();
        wave.name = "Delay " + duration;
        wave.Duration = duration;
        return wave;
    }

    static WaveSpawnFormations Formations(float duration, params (float time, WaveFormation formation)[] entries)
    {
        var wave = ScriptableObject.CreateInstance<WaveSpawnFormations>();
        wave.name = "Formations " + duration;
        wave.Duration = duration;
        wave.Entries = new WaveSpawnFormations.Entry[entries.Length];
        for (int i = 0; i < entries.Length; i++)
        {
            wave.Entries[i] = new WaveSpawnFormations.Entry { Time = entries[i].time, Formation = entries[i].formation };
        }
        return wave;
    }

    static WaveFormationSwarm Swarm(string name, SpawnSide side, int count, params (EnemyDescriptor enemy, float frequency)[] enemies)
    {
        var swarm = ScriptableObject.CreateInstance<WaveFormationSwarm>();
        swarm.name = name;
        Set(swarm, "_side", side);
        swarm.Count = count;
        swarm.WaveIcon = enemies[0].enemy.Icon;
        swarm.FrequencyTable = ScriptableObject.CreateInstance<EnemyFrequencyTable>();
        swarm.FrequencyTable.name = name + " table";
        swarm.FrequencyTable.Entries = new EnemyFrequencyTable.Entry[enemies.Length];
        for (int i = 0; i < enemies.Length; i++)
        {
            swarm.FrequencyTable.Entries[i] = new EnemyFrequencyTable.Entry { Enemy = enemies[i].enemy, Frequency = enemies[i].frequency };
        }
        return swarm;
    }

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent, false);
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static CircleCollider2D Collider(GameObject go, float radius)
    {
        var collider = go.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        return collider;
    }

    // Sets a serialized private field, as the scene file would.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
