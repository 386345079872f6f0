/*
 * Plain data holder: a spawn side and an angle to the ship.
 */
using UnityEngine;

public class Spawnpoint : MonoBehaviour {
    public SpawnSide Side;
    public float AngleToShip;
}
