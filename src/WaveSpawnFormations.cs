using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;

/// <summary>
/// A wave that runs for Duration seconds, spawning each listed formation once the elapsed time
/// passes its Time.
/// </summary>
[CreateAssetMenu(fileName = "Spawn Formations", menuName = "Wave/Wave: Spawn Formations")]
public class WaveSpawnFormations : Wave
{
    [System.Serializable]
    public class Entry
    {
        public float Time;
        public WaveFormation Formation;
    }

    public float Duration;
    public Entry[] Entries;

    [Space] [Header("Debug")]
    public float Countdown;
    public float Countup;

    List<Entry> _sessionEntries;

    public override IEnumerator Execute(LevelManager spawner)
    {
        Debug.LogFormat("Wave {0}: spawn {1} formations, total {2} seconds", name, Entries.Length, Duration);

        // Sorting a copy leaves the asset's Entries array in its authored order.
        _sessionEntries = new List<Entry>(Entries);
        
        // Sort by time
        _sessionEntries.Sort((Entry obj, Entry arg) =>
        {
            return obj.Time.CompareTo(arg.Time);
        });
        
        int entryIndex = 0;

        Countdown = Duration;
        Countup = 0;

        while (Countdown > 0)
        {
            Countdown -= Time.deltaTime;
            Countup += Time.deltaTime;

            // Only one entry is checked per frame, so formations due at the same time spawn on
            // consecutive frames.
            if (entryIndex < _sessionEntries.Count)
            {
                var entry = _sessionEntries[entryIndex];

                // The comparison is strict, and the loop stops at Duration. An entry whose Time is
                // at or beyond Duration never spawns.
                if (entry.Time < Countup)
                {
                    entry.Formation.Spawn(spawner);
                    entryIndex++;
                }
            }

            yield return null;
        }
    }
}
