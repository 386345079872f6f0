using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Random = UnityEngine.Random;

/// <summary>
/// Abstract wave asset whose Execute coroutine runs one step of spawning.
/// </summary>
public abstract class Wave : ScriptableObject
{
    public abstract IEnumerator Execute(LevelManager spawner);

}
