/*
 * Spawns a formation's enemies in a triangle at one side's spawnpoint. Spawn splits Count across
 * the frequency table, builds one local slot per enemy, then spawns each enemy type its counted
 * number of times into consecutive slots. The spawner and slot list are kept in fields, so the
 * public Spawn must run before the private overload reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "Swarm", menuName = "Wave/Formation: Swarm")]
public class WaveFormationSwarm : WaveFormation
{
    /// <summary>
    /// FormerlySerializedAs keeps side values that were saved under the old field name "Side".
    /// </summary>
    [FormerlySerializedAs("Side")][SerializeField] private SpawnSide _side;
    public Vector2 Spacing = new Vector2(1.5f, 1.5f);
    public int Count;
    public EnemyFrequencyTable FrequencyTable;
    
    private LevelManager _spawner;
    private List<Vector2> _localPositions;

    public override SpawnSide Side => _side;
    public override int Size => Count;

    public override void Spawn(LevelManager spawner)
    {
        Debug.LogFormat("Formation {0}: Swarm {1} enemies w/ freq. table {2}", name, Size, FrequencyTable.name);

        _spawner = spawner;

        var counts = GenerateCounts(FrequencyTable, Size);
        _localPositions = GetTrianglePositions(Size);

        // i runs across all enemy types, giving each spawned enemy its own triangle slot.
        int i = 0;
        foreach (var count in counts)
        {
            for (int n = 0; n < count.Value; ++n)
            {
                Spawn(count.Enemy, i);
                i++;
            }
        }
    }

    void Spawn(EnemyDescriptor enemyPrefab, int index)
    {
        var spawnpoint = _spawner.SideToSpawnpoint(_side);
        var instance = Instantiate(enemyPrefab);
        // Slots are local to the spawnpoint, so TransformPoint applies its position, rotation and
        // scale to the whole triangle.
        instance.transform.position = spawnpoint.transform.TransformPoint(_localPositions[index]);
        Debug.LogFormat("Spawn {0} at {1}", enemyPrefab, index);
    }

    List<Vector2> GetTrianglePositions(int count)
    {
        List<Vector2> positions = new List<Vector2>();

        if (count <= 0)
        {
            return positions;
        }

        int n = 0;
        bool breakLoop = false;
        // Row j holds j slots, placed j-1 rows up. With count 4 and spacing 1.5, the slots are
        // (-0.75, 0), (-1.5, 1.5), (0, 1.5) and (-2.25, 3).
        for (float j = 1; ; ++j)
        {
            for (float i = 0; i < j; ++i)
            {
                float y = j - 1;
                float x = i - j / 2f;
                positions.Add(new Vector2(x * Spacing.x, y * Spacing.y));
                // The outer loop has no exit condition, so this flag is the only way out once
                // count slots are added.
                if (++n == count)
                {
                    breakLoop = true;
                    break;
                }
            }

            if (breakLoop)
            {
                break;
            }
        }

        return positions;
    }
}
