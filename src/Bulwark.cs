/*
 * A defensive room. On start it adds its pressure to the core, counts itself as attached and takes
 * its scrap cost from the core. When damage brings its health to zero, it removes that pressure
 * and count again and destroys its room node.
 */
using UnityEngine;

public class Bulwark : MonoBehaviour
{
    public int HealthVal = 10;
    public int PressureVal = 10;
    public int ScrapCost = 10;

    private RoomNode Noder;

    private GameObject CoreNode;

    private Core CoreScript;
    // Start is called before the first frame update
    void Start()
    {
        Noder = gameObject.GetComponent<RoomNode>();

        CoreNode = GameObject.FindGameObjectWithTag("Core");

        CoreScript = CoreNode.GetComponent<Core>();

        CoreScript.UpdatePressure(PressureVal);

        CoreScript.NumAttatched += 1;

        CoreScript.UpdateScraps(-ScrapCost);
    }

    // Update is called once per frame
    void Update()
    {
        if (HealthVal == 0)
        {
            Die();
        }
    }

    public void TakeDamage(int DamageVal)
    {
        HealthVal -= DamageVal;

        GetComponent<RoomVfx>().TakeDamage(DamageVal);
        
        // Health is held at zero so the exact check in Update still catches overkill.
        if(HealthVal < 0)
        {
            HealthVal = 0;
        }
    }

    void Die()
    {
        CoreScript.UpdatePressure(-PressureVal);

        CoreScript.NumAttatched -= 1;

        Noder.Destruct(RoomDestructReason.DestroyedByEnemy);
    }
}
