using UnityEngine;

//for an object that has particle effects on its death.
public class ParticlesOnDeath : MonoBehaviour
{
    //set in the inspector
    public string ParticlesName;

    void OnDestroy()
    {
        //find the particle effects object
        GameObject go = GameObject.Find(ParticlesName);

        //if it doesnt exist then return
        if (!go)
        {
            return;
        }

        //get particle system component
        ParticleSystem ps = go.GetComponent<ParticleSystem>();

        //if the particle effect exists then make it play
        if (ps)
        {
            //set particle effect position
            ps.transform.position = transform.position;

            ps.Play();
        }
    }
}
