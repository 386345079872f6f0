/*
 * Ship room that registers with the Core in Start, adding to NumAttatched and spending ScrapCost
 * scrap. When health reaches 0, it unregisters and destructs its RoomNode.
 */
using UnityEngine;

public class EnergyBlock : MonoBehaviour
{
    public int HealthVal = 3;
    public int EnergyVal = 5;
    public int ScrapCost = 10;
    private RoomNode Noder;
    private GameObject Core;
    private Core CoreScript;

    void Start() 
    {
        Noder = gameObject.GetComponent<RoomNode>();
        Core = GameObject.FindGameObjectWithTag("Core");
        CoreScript = Core.GetComponent<Core>();
        CoreScript.NumAttatched++;
        // The cost is passed negated so UpdateScraps subtracts it, e.g. 10 scrap minus 10 leaves
        // 0.
        CoreScript.UpdateScraps(-ScrapCost);
    }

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
        if (HealthVal < 0)
        {
            // Clamping keeps the exact zero check in Update able to catch death.
            HealthVal = 0;
        }
    }

    private void Die()
    {
        CoreScript.NumAttatched--;
        Noder.Destruct(RoomDestructReason.DestroyedByEnemy);
    }
}
