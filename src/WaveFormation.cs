using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Random = UnityEngine.Random;

/// <summary>
/// Base for formation assets that spawn groups of enemies from one SpawnSide. GenerateCounts splits
/// a formation's size across a frequency table's enemies, so subclasses can spawn each enemy type
/// the right number of times.
/// </summary>
public abstract class WaveFormation : ScriptableObject
{
    public Sprite WaveIcon;
    
    public abstract SpawnSide Side { get; }
    public abstract int Size { get; }
    
    public abstract void Spawn(LevelManager spawner);
    
    protected static List<EnemyCount> GenerateCounts(EnemyFrequencyTable table, int count)
    {
        List<EnemyCount> counts = new List<EnemyCount>();
        int generateCount = 0;
        foreach (var entry in table.Entries)
        {
            // Rounding up can overshoot. For example, count 10 with frequencies 0.5, 0.25 and 0.25
            // gives 5, 3 and 3, a total of 11.
            int numToSpawn = Mathf.CeilToInt(count * entry.Frequency);
            generateCount += numToSpawn;
            counts.Add(new EnemyCount(entry.Enemy, numToSpawn));
        }

        foreach (var maxEntry in counts.OrderByDescending(entry => entry.Value))
        {
            // Largest counts absorb the difference first, floored at zero. In the example, 5
            // becomes 4 and the others then get a zero adjustment, giving 4, 3, 3, a total of 10.
            int value = Mathf.Max(0, maxEntry.Value + (count - generateCount));
            generateCount += value - maxEntry.Value;
            // EnemyCount is a class, so changing Value here updates the entry held in the returned
            // list.
            maxEntry.Value = value;
        }

        return counts;
    }

    [System.Serializable]
    public class EnemyCount
    {
        public int Value;
        public EnemyDescriptor Enemy;

        public EnemyCount(EnemyDescriptor enemy, int value)
        {
            Value = value;
            Enemy = enemy;
        }
    }
}
