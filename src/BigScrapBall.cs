/*
 * A floating scrap ball that bobs between its start height and 1.75 units above it while spinning
 * about z. Each time a player bullet hits it, it spawns one scrap object at a random nearby point.
 */
using UnityEngine;

public class BigScrapBall : MonoBehaviour
{
    private float minBob;
    private float maxBob;
    public GameObject Scrap;
    private GameObject FreeScrap;

    private float bobSpeed = .25f;
    private float turnSpeed = 9.5f;

    private Vector3 BallPos;

    void Start()
    {
        minBob = gameObject.transform.position.y;
        maxBob = gameObject.transform.position.y + 1.75f;
    }

    // Update is called once per frame
    void Update()
    {
        BallPos = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + bobSpeed * Time.deltaTime, gameObject.transform.position.z);

        gameObject.transform.position = BallPos;

        // The step is applied before this check, so the ball can pass a bound by one frame's
        // movement before it turns back.
        if ((gameObject.transform.position.y >= maxBob && bobSpeed > 0) || (gameObject.transform.position.y <= minBob && bobSpeed < 0))
        {
            bobSpeed = -bobSpeed;
        }

        gameObject.transform.Rotate(0, 0, turnSpeed * Time.deltaTime);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.tag == "PBullet")
        {
            // Scrap lands anywhere in a 7 by 7 square centred on the ball, on the z = 0 plane.
            float xPos = Random.Range(gameObject.transform.position.x - 3.5f, gameObject.transform.position.x + 3.5f);
            float yPos = Random.Range(gameObject.transform.position.y - 3.5f, gameObject.transform.position.y + 3.5f);

            Vector3 Pos = new Vector3(xPos, yPos, 0);

            FreeScrap = Instantiate(Scrap, Pos, Quaternion.identity);
        }
    }

}
