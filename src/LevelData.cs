/*
 * Asset holding a queue of waves. The Execute coroutine runs them front to back, waiting for each
 * wave's Execute to finish before removing it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Level Spawn Data", menuName = "Level Spawn Data")]
public class LevelData : ScriptableObject
{
    public List<Wave> Waves;

    [Space]
    [Header("Debug")]
    public int CurrentWaveIndex;
    public Wave CurrentWave;

    public IEnumerator Execute(LevelManager spawner) {
        CurrentWave = null;
        // Stays 0 here: the running wave is always Waves[0], because finished waves are removed
        // from the front.
        CurrentWaveIndex = 0;

        // Count is rechecked after each wave, so waves appended while running are picked up; the
        // coroutine ends once the list is empty.
        while (Waves.Count > 0) {
            var wave = Waves[0];
            CurrentWave = wave;
            yield return wave.Execute(spawner);
            Waves.RemoveAt(0);
            Debug.LogFormat("Now wave {0}", CurrentWaveIndex);
        }

        CurrentWave = null;
    }
}
