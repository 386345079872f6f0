/*
 * Enemy that picks one of three behaviours each frame by its distance to the object tagged Core:
 * near it strafes sideways and fires a projectile every 5 seconds, farther out it swims straight
 * at the core, and beyond that it patrols back and forth between MinMove and MaxMove. Both range
 * limits grow with the core's attached count, so larger ships are engaged from further away.
 * Positive and Negative hold the patrol direction and flip at the bounds.
 */
using UnityEngine;

public class ScrompleRay : MonoBehaviour {
    private GameObject Target;
    private Core CoreScript;
    public bool Vertical;
    public bool Horizontal;
    bool Positive = true;
    bool Negative;
    public float MaxMove;
    public float MinMove;
    private Vector3 EnemyPos;
    private Vector3 EnemyRot;
    public float SwimSpeed = 3.0f;

    public GameObject Scrompjectile;
    GameObject LastShot;
    float attackTimer;

    // Start is called before the first frame update
    void Start() {
        Target = GameObject.FindGameObjectWithTag("Core");
        // target can be null because core is destroyed prior to the game end.
        if (Target != null) {
            CoreScript = Target.GetComponent<Core>();
        }
        // The starting rotation matches the first patrol direction, since Positive starts true:
        // 90° faces up for vertical patrol, 0° faces right otherwise.
        if (Vertical) {
            EnemyRot = new Vector3(0, 0, 90);
            gameObject.transform.eulerAngles = EnemyRot;
        }
        else {
            EnemyRot = new Vector3(0, 0, 0);
            gameObject.transform.eulerAngles = EnemyRot;
        }
    }

    // Update is called once per frame
    void Update() {
        if (Target != null) {
            Vector3 Difference = Target.transform.position - gameObject.transform.position;
            // The timer counts down in every band, so it is usually at or below zero on reaching
            // attack range and the first shot fires at once.
            attackTimer -= Time.deltaTime;
            // The range adds one unit per started eight attached, e.g. 20 attached gives ceil(2.5)
            // = 3, so attack within 11 and chase within 28.
            if (Difference.magnitude <= 8 + Mathf.CeilToInt(CoreScript.NumAttatched/8f))
            {
                if (attackTimer <= 0) {
                    attackTimer = 5f;
                    LastShot = Instantiate(Scrompjectile, transform.position, Quaternion.identity); // Spawn Projectile
                }

                EnemyPos = gameObject.transform.position;
                // Moves along its own right axis; the +90° facing below keeps that axis
                // perpendicular to the line to the core, so it swims sideways around it.
                EnemyPos += SwimSpeed * transform.right * Time.deltaTime;
                gameObject.transform.position = EnemyPos;

                Vector3 Look = Target.transform.position - gameObject.transform.position;

                float Angle = Mathf.Atan2(Look.y, Look.x) * Mathf.Rad2Deg;
                Quaternion Rot = Quaternion.AngleAxis(Angle + 90, Vector3.forward);
                // Slerp clamps t to 1, so below 360 fps the facing snaps to the target each frame.
                gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, Rot, 360 * Time.deltaTime);
            }
            else if (Difference.magnitude < 25 + Mathf.CeilToInt(CoreScript.NumAttatched/8f))
            {
                Difference.Normalize();

                EnemyPos = gameObject.transform.position;
                EnemyPos += Difference * SwimSpeed * Time.deltaTime;
                gameObject.transform.position = EnemyPos;

                Vector3 Look = Target.transform.position - gameObject.transform.position;

                float Angle = Mathf.Atan2(Look.y, Look.x) * Mathf.Rad2Deg;
                Quaternion Rot = Quaternion.AngleAxis(Angle, Vector3.forward);
                gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, Rot, 360 * Time.deltaTime);
            }
            else
            { 
                // Vertical and Horizontal are separate checks, so with both set both axes move in
                // one frame and share the Positive and Negative flags; patrol also forces z to 0.
                if (Vertical)
                {
                    if (Positive)
                    {
                        EnemyPos = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + (SwimSpeed * Time.deltaTime), 0);
                        gameObject.transform.position = EnemyPos;
                    }
                    else if (Negative)
                    {
                        EnemyPos = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - (SwimSpeed * Time.deltaTime), 0);
                        gameObject.transform.position = EnemyPos;
                    }

                    // MaxMove and MinMove are world coordinates on the patrol axis; reaching one
                    // reverses direction and turns the sprite, 270° for down and 90° for up.
                    if (gameObject.transform.position.y >= MaxMove)
                    {
                        Positive = false;
                        Negative = true;
                        EnemyRot = new Vector3(0, 0, 270);
                        gameObject.transform.eulerAngles = EnemyRot;
                    }
                    else if (gameObject.transform.position.y <= MinMove)
                    {
                        Positive = true;
                        Negative = false;
                        EnemyRot = new Vector3(0, 0, 90);
                        gameObject.transform.eulerAngles = EnemyRot;
                    }
                }

                if (Horizontal)
                {
                    if (Positive)
                    {
                        EnemyPos = new Vector3(gameObject.transform.position.x + (SwimSpeed * Time.deltaTime), gameObject.transform.position.y, 0);
                        gameObject.transform.position = EnemyPos;
                    }
                    else if (Negative)
                    {
                        EnemyPos = new Vector3(gameObject.transform.position.x - (SwimSpeed * Time.deltaTime), gameObject.transform.position.y, 0);
                        gameObject.transform.position = EnemyPos;
                    }

                    // Same turn on x: 180° faces left after reaching MaxMove, 0° faces right after
                    // MinMove.
                    if (gameObject.transform.position.x >= MaxMove)
                    {
                        Positive = false;
                        Negative = true;
                        EnemyRot = new Vector3(0, 0, 180);
                        gameObject.transform.eulerAngles = EnemyRot;
                    }
                    else if (gameObject.transform.position.x <= MinMove)
                    {
                        Positive = true;
                        Negative = false;
                        EnemyRot = new Vector3(0, 0, 0);
                        gameObject.transform.eulerAngles = EnemyRot;
                    }
                }
            }
        }
        
    }


    
}
