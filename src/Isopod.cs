/*
 * Enemy that swims toward the Core while within ChaseDistance, turning to face it. While touching
 * the Core or a Gun, Energy, Thruster or Bulwark part, it deals DamageVal, limited to once per 4
 * seconds by a single timer.
 */
using UnityEngine;

public class Isopod : MonoBehaviour
{
    private GameObject Target;

    /// <summary>
    /// Chasing needs the Core closer than this, so at 0 the enemy never moves.
    /// </summary>
    public float ChaseDistance;

    public int DamageVal = 1;
    public float SwimSpeed = 3f;

    /// <summary>
    /// Starts at 0 and counts down every frame, so the first contact hits at once; one timer covers
    /// all part types, so touching several parts still deals one hit per 4 seconds.
    /// </summary>
    private float attackTimer;

    private Vector3 EnemyPos;


    void Start()
    {

        Target = GameObject.FindGameObjectWithTag("Core");

    }

    
    // Update is called once per frame
    void Update()
    {
        attackTimer -= Time.deltaTime;

        // Movement stops once the Core's object is destroyed, since Unity's null check then fails.
        if (Target != null)
        {
            Vector3 targetVec = Target.transform.position - gameObject.transform.position;

            if (targetVec.magnitude < ChaseDistance)
            {
                targetVec.Normalize();

                EnemyPos = gameObject.transform.position;

                // The step is SwimSpeed times frame time, e.g. 3 × 0.02 = 0.06 units.
                EnemyPos += targetVec * SwimSpeed * Time.deltaTime;

                gameObject.transform.position = EnemyPos;

                Vector3 difference = Target.transform.position - gameObject.transform.position;
                // Angle of the Core from the +x axis, so the sprite's +x side turns toward it.
                float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
                Quaternion rotationToTurn = Quaternion.AngleAxis(rotationZ, Vector3.forward);
                // Slerp clamps t to 1, and 360 × deltaTime reaches 1 for any frame of 1/360 s or
                // longer, so in practice the turn is immediate.
                gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, rotationToTurn, 360 * Time.deltaTime);
            }
        }
    }

    private void OnCollisionStay2D(Collision2D coll)
    {
       
        // OnCollisionStay2D fires on each physics step while touching, so only the timer limits
        // damage.
        if (coll.gameObject.tag == "Core")
        {
            Core script = coll.gameObject.GetComponent<Core>();
            
            if (attackTimer <= 0f)
            {
                attackTimer = 4f;
                script.TakeDamage(DamageVal);
            }

        }
        if (coll.gameObject.tag == "Gun")
        {
            StandardGun script = coll.gameObject.GetComponent<StandardGun>();

            if (attackTimer <= 0f)
            {
                attackTimer = 4f;
                script.TakeDamage(DamageVal);
            }

        }
        if (coll.gameObject.tag == "Energy")
        {
            EnergyBlock script = coll.gameObject.GetComponent<EnergyBlock>();

            if (attackTimer <= 0f)
            {
                attackTimer = 4f;
                script.TakeDamage(DamageVal);
            }

        }
        if (coll.gameObject.tag == "Thruster")
        {
            Thruster script = coll.gameObject.GetComponent<Thruster>();

            if (attackTimer <= 0f)
            {
                attackTimer = 4f;
                script.TakeDamage(DamageVal);
            }

        }
        if (coll.gameObject.tag == "Bulwark")
        {
            Bulwark script = coll.gameObject.GetComponent<Bulwark>();

            if (attackTimer <= 0f)
            {
                attackTimer = 4f;
                script.TakeDamage(DamageVal);
            }

        }
    }

}
