/*
 * Asset listing enemy descriptors, each with a frequency the inspector limits to the range 0 to 1.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Formation Frequency Table",
    menuName = "Wave/Formation Frequency Table")]
public class EnemyFrequencyTable : ScriptableObject
{
    [Serializable]
    public class Entry
    {
        public EnemyDescriptor Enemy;

        [Range(0, 1)]
        public float Frequency;
    }

    public Entry[] Entries;
}
