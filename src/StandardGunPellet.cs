/*
 * Moves a pellet in a straight line toward the position given at launch. It damages the first
 * object tagged Enemy that it collides with, then destroys itself while leaving its trail behind.
 */
using UnityEngine;

public class StandardGunPellet : MonoBehaviour
{
    private StandardGun Parent;

    private Vector3 TargetPos;
    private Vector3 Direction;

    private Vector3 ProjecPos;

    public int DamageVal = 1;
    int moveSpeed = 20;

    private StandardGun ParentScript;

    private Rigidbody2D Rigidbody;

    private TrailRenderer Trail;

    //What happens when this thing is born. needs a vector 3 target pos
    public void AFreshNewStart(Vector3 Target)
    {
        // Components are read here rather than in Awake or Start, so this method must be called
        // before the pellet is used.
        Rigidbody = GetComponent<Rigidbody2D>();
        Trail = GetComponentInChildren<TrailRenderer>();

        TargetPos = Target;

        Direction = TargetPos - gameObject.transform.position;

        // Dropping z keeps the normalised direction in the 2D plane. For example, a target offset
        // of (3, 4, 5) becomes (0.6, 0.8, 0), giving a velocity of (12, 16).
        Direction = new Vector3(Direction.x, Direction.y, 0);
        Direction.Normalize();

        Rigidbody.velocity = Direction * moveSpeed;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if ((coll.gameObject.tag == "Enemy"))
        {
            // This assumes every Enemy-tagged object carries EnemyHaycheP; the damage sent is this
            // pellet's DamageVal.
            EnemyHaycheP target = coll.gameObject.GetComponent<EnemyHaycheP>();

            target.TakeDamage(DamageVal);

            // Unparenting with world position kept lets the trail outlive the pellet destroyed
            // just below.
            Trail.transform.SetParent(null, true);

            moveSpeed = 0;

            Destroy(gameObject);
        }
    }
}
