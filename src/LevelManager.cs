/*
 * Runs the waves. Start builds a buffer LevelData holding two waves picked by the Core's depth and
 * starts its Execute coroutine; Update refills the buffer whenever a wave finishes. Each depth
 * level hands out its waves round-robin through _levelIndexMap. Every RefreshTime seconds it
 * rebuilds UpcomingFormations from the current and next wave and moves the four spawnpoints just
 * outside the screen edges. Between refreshes, each listed time counts down by frame time for
 * IncomingWaveCard.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public Core Core;
    public LevelDepthSwitcher DepthSwitcher;
    private Dictionary<SpawnSide, Spawnpoint> _spawnpointMap;
    private Dictionary<LevelData, int> _levelIndexMap;
    public Spawnpoint[] Spawnpoints;
    public LevelData CurrentLevel;
    private CameraController _camera;

    [Space]
    public List<WaveSpawnFormations.Entry> UpcomingFormations;

    public float RefreshTimer;
    public float RefreshTime;

    public Spawnpoint SideToSpawnpoint(SpawnSide side) {
        // The dictionary indexer throws KeyNotFoundException for a side with no spawnpoint.
        return _spawnpointMap[side];
    }

	private void MoveSpawnpointsWithCamera()
	{
		float distance = _camera.TargetDistance;

		// Screen-edge midpoints at the camera's target distance, each pushed 5 world units outward
		// so spawns appear just off screen; all four sides must exist in _spawnpointMap.
		Vector2 spawnLeft = Camera.main.ScreenToWorldPoint(new Vector3(0f, Screen.height / 2f, distance)) + Vector3.left * 5;
		Vector2 spawnRight = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2f, distance)) + Vector3.right * 5;
		Vector2 spawnTop = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height, distance)) + Vector3.up * 5;
		Vector2 spawnBottom = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, 0f, distance)) + Vector3.down * 5;
		_spawnpointMap[SpawnSide.Top].transform.position = spawnTop;
		_spawnpointMap[SpawnSide.Bottom].transform.position = spawnBottom;
		_spawnpointMap[SpawnSide.Left].transform.position = spawnLeft;
		_spawnpointMap[SpawnSide.Right].transform.position = spawnRight;
	}

    private void PushNextWave() {
        var depth = Core.Depth;
        var selectedLevel = DepthSwitcher.GetLevelForDepth(depth);

        // A level's first use starts at its wave 0.
        if (!_levelIndexMap.TryGetValue(selectedLevel, out var levelIndex)) {
            levelIndex = _levelIndexMap[selectedLevel] = 0;
        }

        // Advances per level and wraps: with 3 waves, the picks go 0, 1, 2, 0.
        _levelIndexMap[selectedLevel] = (levelIndex + 1) % selectedLevel.Waves.Count;
        CurrentLevel.Waves.Add(selectedLevel.Waves[levelIndex]);
    }

    private void Awake() {
        _levelIndexMap = new Dictionary<LevelData, int>();
        // ToDictionary throws if two spawnpoints share a Side.
        _spawnpointMap = Spawnpoints.ToDictionary(spawn => spawn.Side);
        UpcomingFormations.Clear();
    }

    void Start()
    {
        _camera = FindObjectOfType<CameraController>();
        Core = FindObjectOfType<RoomGrid>().Core.GetComponent<Core>();
        CurrentLevel = ScriptableObject.CreateInstance<LevelData>();
        // The buffer is a fresh runtime LevelData, so Execute removing finished waves changes only
        // this list, not the depth levels' lists.
        CurrentLevel.Waves = new List<Wave>(capacity: 2);
        CurrentLevel.name = "Buffer Level";
        // Two waves are queued so the next wave exists for the preview as soon as the coroutine
        // starts.
        PushNextWave();
        PushNextWave();
        StartCoroutine(CurrentLevel.Execute(this));
    }

    void Update()
    {
        // LevelData.Execute removes each finished wave, so this tops the buffer back up to two
        // with a wave picked at the current depth.
        if (CurrentLevel.Waves.Count < 2) {
            PushNextWave();
        }

        // RefreshTimer starts at 0, so the first frame refreshes at once.
        if ((RefreshTimer -= Time.deltaTime) < 0) {
            RefreshTimer = RefreshTime;
            RefreshFormationList();
			MoveSpawnpointsWithCamera();
        }

        foreach (var formation in UpcomingFormations) {
            formation.Time -= Time.deltaTime;
        }
    }

    private void RefreshFormationList() {
        UpcomingFormations.Clear();

        if (CurrentLevel == null || CurrentLevel.CurrentWave == null) {
            return;
        }

        if (CurrentLevel.CurrentWave is WaveSpawnFormations wave) {
            // For the running wave, time left is each entry's scheduled time minus the wave's
            // Countup.
            UpcomingFormations.AddRange(wave.Entries.Select(entry => new WaveSpawnFormations.Entry {
                Formation = entry.Formation,
                Time = entry.Time - wave.Countup
            }));
        }

        // The next wave starts after the running wave's Countdown; wave types other than these two
        // give an offset of 0.
        var firstOffset = 0f;
        if (CurrentLevel.CurrentWave is WaveSpawnFormations) {
            firstOffset = ((WaveSpawnFormations)CurrentLevel.CurrentWave).Countdown;
        } else if (CurrentLevel.CurrentWave is WaveTimeDelay) {
            firstOffset = ((WaveTimeDelay)CurrentLevel.CurrentWave).Countdown;
        }

        // With the two-wave buffer, index 0 has a next wave at index 1; its entries shift by the
        // offset, e.g. Countdown 12 and entry time 3 show as 15.
        if (CurrentLevel.CurrentWaveIndex < CurrentLevel.Waves.Count - 1) {
            if (CurrentLevel.Waves[CurrentLevel.CurrentWaveIndex + 1] is WaveSpawnFormations wave2) {
                UpcomingFormations.AddRange(wave2.Entries.Select(entry => new WaveSpawnFormations.Entry {
                    Time = entry.Time + firstOffset,
                    Formation = entry.Formation
                }));
            }
        }
    }
}
