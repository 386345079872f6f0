using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;

/// <summary>
/// A wave that only waits Duration seconds, one frame at a time, before Execute finishes.
/// </summary>
[CreateAssetMenu(fileName = "Delay Next Wave", menuName = "Wave/Wave: Time Delay")]
public class WaveTimeDelay : Wave
{
    public float Duration;
    [Header("Debug")] public float Countdown;
    public float Countup;

    public override IEnumerator Execute(LevelManager spawner)
    {
        Debug.LogFormat("Wave {0}: delay for {1} seconds", name, Duration);

        Countdown = Duration;
        Countup = 0;

        // A Duration of zero or less ends the coroutine without ever yielding.
        while (Countdown > 0)
        {
            Countdown -= Time.deltaTime;
            Countup += Time.deltaTime;

            yield return null;
        }
    }
}
