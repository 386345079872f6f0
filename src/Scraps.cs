/*
 * Pickup that drifts toward the object tagged Core once within 30 units, turns to face it, and on
 * hitting the Ship layer adds its Value to the core's scraps and destroys itself.
 */
using UnityEngine;

public class Scraps : MonoBehaviour
{
    private GameObject Target;
    private Core CoreScript;
    private Vector3 Pos;
    public int Value = 1;
    float floatSpeed = 3.5f;

    // Start is called before the first frame update
    void Start()
    {
        Target = GameObject.FindGameObjectWithTag("Core");
        if (Target != null)
        {
            CoreScript = Target.GetComponent<Core>();
            transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Target != null)
        {
            Vector3 Difference = Target.transform.position - gameObject.transform.position;

            if (Difference.magnitude < 30)
            {
                Difference.Normalize();

                Pos = gameObject.transform.position;
                // Difference is unit length here, so the step is floatSpeed per second, e.g. 3.5 ×
                // 0.02 = 0.07 units in a 50 fps frame.
                Pos += Difference * (floatSpeed / Difference.magnitude) * Time.deltaTime;
                gameObject.transform.position = Pos;

                Vector3 Look = Target.transform.position - gameObject.transform.position;

                float Angle = Mathf.Atan2(Look.y, Look.x) * Mathf.Rad2Deg;
                Quaternion freezRot = Quaternion.AngleAxis(Angle, Vector3.forward);
                // At 60 fps t is 6, which Slerp clamps to 1, so the rotation snaps to the target
                // each frame.
                gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, freezRot, 360 * Time.deltaTime);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.layer == LayerMask.NameToLayer("Ship"))
        {
            CoreScript.UpdateScraps(Value);
            Destroy(gameObject);
        } 
    }
}
