using UnityEngine;

public class ParticleVfx : MonoBehaviour
{
    //particle effect prefabs used throughout the game
    public ParticleSystem GrimlinKilled;
    public ParticleSystem ScrompleKilled;
    public ParticleSystem LurkerKilled;
}
