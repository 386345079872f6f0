/*
 * Marks a UI anchor where LevelUi stacks cards for one spawn side.
 */
using UnityEngine;

public class LevelWaveCardSlot : MonoBehaviour
{
    public SpawnSide Side;
}
