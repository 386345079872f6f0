/*
 * Bobs an object up and down between its starting height and 1.2 units above it while spinning
 * about z. When it collides with an object tagged Core, Gun, Thruster, Energy or Bulwark, it
 * spawns the Explosion prefab at its own position and destroys itself. Bobbing stops once the
 * exploding flag is set; the spin does not.
 */
using UnityEngine;
using DG.Tweening;

public class SplodeyFish : MonoBehaviour
{

    public int DamageVal = 5;
    public GameObject Explosion;
    private GameObject ThisExplosion;

    private float bobSpeed = 0.2f;
    private float minBob;
    private float maxBob;
    private float turnSpeed = 12.35f;

    private Vector3 EnemyPos;

    private bool exploding = false;
    private Vector3 newRot;

    // Start is called before the first frame update
    void Start()
    {
        // Bob bounds are taken once from the spawn height, so the object oscillates in a band from
        // its spawn height to 1.2 units above it.
        minBob = this.gameObject.transform.position.y;
        maxBob = this.gameObject.transform.position.y + 1.2f;
    }

    // Update is called once per frame
    void Update()
    {
        if (exploding == false)
        {
            EnemyPos = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y + (bobSpeed * Time.deltaTime), this.gameObject.transform.position.z);
            this.gameObject.transform.position = EnemyPos;

            // It reverses only when moving toward the bound it has passed, so it cannot flip every
            // frame while still past it. At 0.2 units per second, one rise takes 6 seconds.
            if ((this.gameObject.transform.position.y >= maxBob && bobSpeed > 0) || (this.gameObject.transform.position.y <= minBob && bobSpeed < 0))
            {
                bobSpeed = -bobSpeed;
            }
        }
        //rotate
        this.gameObject.transform.Rotate(0, 0, turnSpeed * Time.deltaTime);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.tag == "Core" || coll.gameObject.tag == "Gun" || coll.gameObject.tag == "Thruster" || coll.gameObject.tag == "Energy" || coll.gameObject.tag == "Bulwark")
        {
            exploding = true;
            Explode();
        }
    }

    private void Explode()
    {
        ThisExplosion = Instantiate(Explosion, transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }
}
