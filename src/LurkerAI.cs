using UnityEngine;
using DG.Tweening;

public class LurkerAI : MonoBehaviour {
    float rateTimer;
    float chargeTimer = 10;
    bool Charging = false;
    GameObject Target;

    //speed
    public float SwimSpeed = 1.7f;
  
    //View distance from core
    public float ViewDistance;

    //Agro distance from core
    public float ShootDistance;



    //Enemy objects
    Vector3 EnemyPos;

    //projectile
    public GameObject SuperShot;

    //Projectile obj
    GameObject Projectile;

    //reference sprites
    Sprite AlottaNormal;
    Sprite AlottaShoot;
    bool Closed = true;

    //Sprite renderer
    SpriteRenderer Render;

    //bool
    bool Open;
 
    // Start is called before the first frame update
    void Start() {
        //Reference player
        Target = GameObject.FindGameObjectWithTag("Core");


        //Set sprites
        AlottaNormal = Resources.Load<Sprite>("Mander/EspirituSanto0");
        AlottaShoot = Resources.Load<Sprite>("Mander/EspirituSanto1");

        //Reference sprite renderer
        Render = gameObject.GetComponent<SpriteRenderer>();

        //flip sprite
        if(gameObject.transform.position.x >0){
            Vector3 flipRotation = new Vector3(0, 180, 0);
            gameObject.transform.eulerAngles = flipRotation;
        }
    }

    void Update() {

        //make sure core exists
        if (Target != null) {
            //Follow core
            Vector3 dir = Target.transform.position - gameObject.transform.position;

            //change sprite
            if (rateTimer <= 0f && Charging) {
                if (Closed) {
                    Render.sprite = AlottaShoot;
                    Open = true;
                    Closed = false;
                }
                else if (Open) {
                    Render.sprite = AlottaNormal;
                    Open = false;
                    Closed = true;
                }
                rateTimer = chargeTimer / 10;
            }
            //charge the shot
            if (Charging) {
                chargeTimer -= Time.deltaTime;
                rateTimer -= Time.deltaTime;
                if (chargeTimer <= 0f) {
                    FireLaser();
                }
            }
            //Shoot
            if (dir.magnitude <= ShootDistance) {
                if (Charging == false) {
                    Charging = true;
                    rateTimer = 2f;
                }
            }
            //Swim
            else if (dir.magnitude <= ViewDistance) {
                //normalize for speed
                dir.Normalize();

                //Set coords
                EnemyPos = gameObject.transform.position;
                //Move
                EnemyPos += dir * SwimSpeed * Time.deltaTime;


                //set the new position
                gameObject.transform.position = EnemyPos;

                //point turret at player
                Vector3 relativePos = Target.transform.position - gameObject.transform.position;
                float angle = Mathf.Atan2(relativePos.y, relativePos.x) * Mathf.Rad2Deg;
                Quaternion targetRotation = Quaternion.AngleAxis(angle, Vector3.forward);
                gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, targetRotation, 360 * Time.deltaTime);

                //flip sprite
                if (gameObject.transform.position.x > 0) {
                    Vector3 flipRotation = new Vector3(gameObject.transform.rotation.x, 180, gameObject.transform.rotation.z);
                    gameObject.transform.eulerAngles = flipRotation;
                }
            }
        }
    }

    //make it shoot
    void FireLaser() {
        //Reference player
        Vector3 dir = Target.transform.position - gameObject.transform.position;

        //point turret at player
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion targetRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        Quaternion TurretRotation = Quaternion.Slerp(gameObject.transform.rotation, targetRotation, 360 * Time.deltaTime);

        //set charge timer
        chargeTimer = 15f;

        //create super shot
        Projectile = Instantiate(SuperShot, transform.position, TurretRotation);

        //change to closed eye
        Render.sprite = AlottaNormal;
        Closed = true;
        Open = false;
    }
}
