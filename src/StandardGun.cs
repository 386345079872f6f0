/*
 * Runs one gun room. It charges its scrap cost to the Core on Start, then fires a pellet at the
 * enemy it is tracking every 0.5 seconds while its RoomNode reports power. The trigger callbacks
 * pick and drop the target; Update turns that target into shots and pellets. Power changes from
 * the node are detected in Update and start colour tweens. When health reaches zero, the gun
 * undoes its Core attach count and asks its RoomNode to destruct.
 */
using UnityEngine;
using DG.Tweening;

public class StandardGun : MonoBehaviour
{

    private bool In_Range = false;
    public GameObject CurrentTarget;

    public GameObject Bullets; //what bullets to be made
    private GameObject newBullet; //temp storage
    public int HealthVal = 6;

    private float shootTimer;
    private StandardGunPellet BulletScript;
    private GameObject Turret;

    public int ScrapCost = 25;
    private RoomNode Noder;

    [Space]
    public SpriteRenderer BaseSprite;
    public SpriteRenderer TurretSprite;
    public SpriteRenderer PowerSprite;
    private bool _hasPower = true;
    /// <summary>
    /// Dim colour shown on the base and turret while the room is unpowered.
    /// </summary>
    private static readonly Color _offColor = new Color(0.2f, 0.25f, 0.25f, 1f);

    private AudioSource FireSound;

    private GameObject Core;
    private Core CoreScript;
    private RoomNode Node;

    // Start is called before the first frame update
    void Start()
    {
        Noder = this.gameObject.GetComponent<RoomNode>();
        FireSound = this.gameObject.GetComponent<AudioSource>();

        Node = GetComponent<RoomNode>();

        Core = GameObject.FindGameObjectWithTag("Core");
        CoreScript = Core.GetComponent<Core>();
        // Balanced by the decrement in Die, so the Core's attach count includes this room only
        // while it lives.
        CoreScript.NumAttatched += 1;

        CoreScript.UpdateScraps(-ScrapCost);

        // This deliberately stores the opposite of the node's state, so the first Update sees a
        // mismatch and plays the matching power tween.
        _hasPower = !Node.HasPower;
    }

    private void Awake()
    {
        // The turret child is looked up in Awake, so it is found before any Start or Update runs
        // on this object.
        Turret = gameObject.transform.Find("cannon").gameObject;
    }

    private void Update()
    {
        // TakeDamage clamps health at zero, so this equality test catches any amount of overkill.
        if (HealthVal == 0)
        {
            Die();
        }

        if (_hasPower != Node.HasPower)
        {
            _hasPower = Node.HasPower;
            if (_hasPower)
            {
                GainPower();
            }
            else
            {
                LosePower();
            }
        }

        // Is the gun powered up?
        if (_hasPower)
        {
            // The cooldown only counts down while powered, so unpowered time does not bank a ready
            // shot.
            shootTimer -= Time.deltaTime;
        }

        //is an enemy within range?
        if (In_Range)
        {
            // If the target was destroyed or left the trigger, In_Range clears here. The next
            // OnTriggerStay2D can then adopt another enemy.
            if (CurrentTarget == null)
            {
                In_Range = false;
                return;
            }

            //rotate to the target
            if (shootTimer <= 0f)
            {
                // Is the gun powered up?
                if (!_hasPower)
                {
                    return;
                }

                //rotate to direction of target
                Vector2 direction = CurrentTarget.transform.position - gameObject.transform.position;

                // Subtracting 90 degrees turns the turret's local up axis, rather than its x axis,
                // toward the target.
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                Quaternion rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);

                // Slerp clamps t at 1, so at any frame time of 1/360 s or longer the turret snaps
                // straight to the aim rotation.
                Turret.transform.rotation = Quaternion.Slerp(Turret.transform.rotation, rotation, 360 * Time.deltaTime);

                // Resetting to 0.5 s limits the gun to at most two shots per second of powered
                // time.
                shootTimer = 0.5f;

                //spawn bullet
                newBullet = Instantiate(Bullets, this.transform.position, Quaternion.identity);
 
                //play sfx
                FireSound.Play();

                //tell them where they're going
                BulletScript = newBullet.GetComponent<StandardGunPellet>();
                // The pellet must be aimed straight after Instantiate, since AFreshNewStart is
                // where it reads its components and sets its velocity.
                BulletScript.AFreshNewStart(CurrentTarget.transform.position);

                //maybe delete them if they don't hit anything in 5 seconds
                Destroy(newBullet, 5f);
            }
        }
    }

    /// <summary>
    /// A new target is taken only when none is being tracked, so the gun stays on one enemy until
    /// it leaves or dies.
    /// </summary>
    void OnTriggerStay2D(Collider2D coll) //if enemy in range
    {
        if (coll.gameObject.tag == "Enemy")
        {
            if (In_Range == false)
            {
                In_Range = true;

                CurrentTarget = coll.gameObject;
            }
        }
    }

    void OnTriggerExit2D(Collider2D coll) //When they leave the range
    {
        // Only the tracked enemy's exit clears the target; Update then resets In_Range on the next
        // frame.
        if (coll.gameObject == CurrentTarget)
        {
            CurrentTarget = null;
        }
    }

    public void TakeDamage(int DamageVal)
    {
        HealthVal -= DamageVal;

        GetComponent<RoomVfx>().TakeDamage(DamageVal);

        // Clamping at zero keeps the Update death check, which tests equality with zero, working
        // after large hits.
        if (HealthVal < 0)
        {
            HealthVal = 0;
        }
    }

    private void LosePower()
    {
        Debug.Log("LosePower()");
        // Completing earlier tweens tagged with this component first keeps an unfinished gain
        // tween from fighting the new one.
        DOTween.Kill(this, true);
        DOTween.Sequence()
                .Join(BaseSprite.DOColor(_offColor, 0.5f).SetEase(Ease.Flash, 9, 1))
                .Join(TurretSprite.DOColor(_offColor, 0.5f).SetEase(Ease.Flash, 9, 1))
                .Join(PowerSprite.DOColor(Color.white, 0.5f).SetEase(Ease.Flash, 9, 1))
                .SetTarget(this);
    }
    private void GainPower()
    {
        Debug.Log("GainPower()");
        DOTween.Kill(this, true);

        // Colours are set to the off colour before tweening, so the fade-up always starts from
        // dim, even after the kill completed a lose tween.
        BaseSprite.color = _offColor;
        TurretSprite.color = _offColor;

        DOTween.Sequence()
                .Join(BaseSprite.DOColor(Color.white, 0.5f))
                .Join(TurretSprite.DOColor(Color.white, 0.5f))
                .Join(PowerSprite.DOColor(Color.clear, 0.5f))
                .SetTarget(this);
    }

    private void Die()
    {
        // Undoes the increment made in Start before the node is destroyed.
        CoreScript.NumAttatched -= 1;
        Noder.Destruct(RoomDestructReason.DestroyedByEnemy);
    }
}
