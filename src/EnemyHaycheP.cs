/*
 * Enemy health that plays a hit sound on each TakeDamage and clamps health at 0. When Update sees
 * 0 health, it detaches the trail, scatters ScrapAmount copies of Scrap, and destroys itself.
 */
using UnityEngine;

public class EnemyHaycheP : MonoBehaviour
{
    public int HealthVal = 10;
    private AudioSource HitSound;
    public GameObject Scrap;
    private GameObject ScrapClone;
    public int ScrapAmount;
    public TrailRenderer Trail;
    

    void Start()
    {
        HitSound = gameObject.GetComponent<AudioSource>();
        Trail = GetComponentInChildren<TrailRenderer>();
    }
    
    // Update is called once per frame
    void Update()
    {
        if (HealthVal == 0)
        {
            if(Trail)
            {
                // Unparenting while keeping world position means the trail is no longer a child
                // when this object is destroyed.
                Trail.transform.SetParent(null, true);
            }
            Die();
        }
    }

    public void TakeDamage(int DamageVal)
    {
        if (HitSound != null)
        {
            HitSound.Play();
        }
        HealthVal -= DamageVal;
        if (HealthVal < 0)
        {
            HealthVal = 0;
        }
    }

    private void Die()
    {
        for(int i = 0; i < ScrapAmount; i++)
        {
            // Each scrap gets its own random offset in [-1, 1] on x and y around the enemy, at the
            // same z.
            float Placex = UnityEngine.Random.Range(-1f,1f);
            float Placey = UnityEngine.Random.Range(-1f,1f);
            Vector3 Scrapposition = new Vector3(gameObject.transform.position.x + Placex, gameObject.transform.position.y + Placey, gameObject.transform.position.z);

            ScrapClone = Instantiate(Scrap, Scrapposition, Quaternion.identity);
        }

        Destroy(gameObject);
    }
}
