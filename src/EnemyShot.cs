/*
 * Enemy projectile that fixes its heading once in Start toward the object tagged Core, then flies
 * in a straight line at moveSpeed units per second. On hitting a Core, Gun, Energy, Thruster or
 * Bulwark tagged object, it calls that part's TakeDamage with DamageVal and destroys itself.
 */
using UnityEngine;

public class EnemyShot : MonoBehaviour
{
    private GameObject Target;
    private Vector3 TargetPos;
    private Vector3 Direction;
    private Vector3 ProjecPos;
    public int DamageVal = 1;
    private int moveSpeed = 20;
    private StandardGun ParentScript;


    void Start()
    {

        // An object tagged Core must exist when the shot spawns, because its position is read on
        // the next line.
        Target = GameObject.FindGameObjectWithTag("Core");
        TargetPos = Target.transform.position;
        // The heading is taken only once, so the shot keeps its line if the Core moves; z is
        // dropped before normalizing so all of the speed stays in the 2D plane.
        Direction = TargetPos - gameObject.transform.position;
        Direction = new Vector3(Direction.x, Direction.y, 0f);
        Direction.Normalize();
    }

    // Update is called once per frame
    void Update()
    {
        ProjecPos = gameObject.transform.position;

        // At speed 20 and a 60 fps frame of about 0.0167 s, the shot moves about 0.33 units.
        ProjecPos += Direction * moveSpeed * Time.deltaTime;

        gameObject.transform.position = ProjecPos;
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
       
        // Collisions with other tags neither damage nor destroy the shot.
        if (coll.gameObject.tag == "Core")
        {
            Core script = coll.gameObject.GetComponent<Core>();

            script.TakeDamage(DamageVal);
            Destroy(gameObject);
        }
        if (coll.gameObject.tag == "Gun")
        {
            StandardGun script = coll.gameObject.GetComponent<StandardGun>();

            script.TakeDamage(DamageVal);
            Destroy(gameObject);
        }
        if (coll.gameObject.tag == "Energy")
        {
            EnergyBlock script = coll.gameObject.GetComponent<EnergyBlock>();

            script.TakeDamage(DamageVal);
            Destroy(gameObject);
        }
        if (coll.gameObject.tag == "Thruster")
        {
            Thruster script = coll.gameObject.GetComponent<Thruster>();

            script.TakeDamage(DamageVal);
            Destroy(gameObject);
        }
        if (coll.gameObject.tag == "Bulwark")
        {
            Bulwark script = coll.gameObject.GetComponent<Bulwark>();

            script.TakeDamage(DamageVal);
            Destroy(gameObject);
        }
    }

    
}
