/*
 * Asset that picks which LevelData supplies waves at a given depth, falling back to DefaultLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Level Switcher", menuName = "Wave/Level Switcher")]
public class LevelDepthSwitcher : ScriptableObject
{
    [Serializable]
    public class Entry
    {
        public float MinimumDepth;
        public LevelData Level;
    }

    public int LastWaveIndex;
    public LevelData DefaultLevel;
    public List<Entry> Entries;

    public LevelData GetLevelForDepth(float depth) {
        // Scans from the last entry back and returns the first whose MinimumDepth is above the
        // depth. With entries -100 then -250, depth -300 gets the -250 level, -150 gets the -100
        // level, and -50 gets DefaultLevel. Deeper thresholds must come later in the list to win.
        for (int i = (Entries.Count - 1); i >= 0; --i) {
            var entry = Entries[i];

            if (depth < entry.MinimumDepth) {
                Debug.Log(entry.Level);
                return entry.Level;
            }
        }
        Debug.Log("Default");
        return DefaultLevel;
    }
}
