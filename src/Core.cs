/*
 * Tracks the ship core's depth, pressure resistance, health and scrap, and shows them on gauges.
 * Each Update reads the y position as depth, moves the depth indicator, and checks three depth
 * bands. Below a band's limit with too little resistance, it shows the danger text and deals
 * damage on a shared 5 second timer. In the 30 units above a limit, it shows the warning text.
 * Other components call TakeDamage, UpdatePressure and UpdateScraps, and once health reaches 0 the
 * RoomNode on this object is destructed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Core : MonoBehaviour
{
    /// <summary>
    /// Current y position clamped to at most 0 each Update, so positions above the surface read as
    /// depth 0; LevelManager and GameManager read it.
    /// </summary>
    public float Depth;
    private float DepthOrigin;
    public int NumAttatched;
    public GameObject Ship; 
    private RoomNode Noder;
    /// <summary>
    /// Starts at 20, the same maximum that TakeDamage divides by for the gauge.
    /// </summary>
    public float HealthVal = 20f;
    /// <summary>
    /// Kept between 10 and 700 by UpdatePressure; a band hurts only while this is below that band's
    /// resistance value.
    /// </summary>
    public float PressureRes = 175f;
    public int ScrapNum = 10;

    private bool Alive = true;

    public float DepthLimit1 = -100f;
    public int Limit1Res = 200;

    public float DepthLimit2 = -250f;
    public int Limit2Res = 400;

    public float DepthLimit3 = -400f;
    public int Limit3Res = 600;

    /// <summary>
    /// Shared by all three bands, so at most one point of pressure damage lands per 5 seconds,
    /// however many bands are in danger.
    /// </summary>
    private float pressureTimer;

    public GameObject WarningText;
    public GameObject DangerText;

    public bool Depth1;
    public bool Depth2;
    public bool Depth3;

    public Image HealthGague;

    public bool StartDepth = true;

    public Image DepthIndicator;

    private float IndicatorHeight = 180f;

    public Image DepthGague;

    void Start()
    {
        Noder = gameObject.GetComponent<RoomNode>();
        DepthOrigin = gameObject.transform.position.y;
    }
    
    // Update is called once per frame
    void Update()
    {
        Depth = gameObject.transform.position.y;
        if (Depth > 0)
        {
            Depth = 0;
        }

        DangerText.SetActive(false);
        WarningText.SetActive(false);

        // Maps world y to the indicator's anchored y, e.g. y = -250 gives 180 - 34 = 146; unlike
        // Depth this uses the unclamped position.
        IndicatorHeight = 180 + ((gameObject.transform.position.y) / 7.352941f);

        var tempvec = new Vector2(DepthIndicator.GetComponent<RectTransform>().anchoredPosition.x, IndicatorHeight);

        DepthIndicator.GetComponent<RectTransform>().anchoredPosition = tempvec;

        if (pressureTimer > 0)
        {
            pressureTimer -= Time.deltaTime;
        }
    
        // Bands run deepest first, so a shallower band's danger branch can hide a deeper warning:
        // at -380 with resistance 300, band 2 shows danger and turns band 3's warning off.
        if(Depth <= DepthLimit3)
        {
            if (PressureRes < Limit3Res)
            {
                DangerText.SetActive(true);
                WarningText.SetActive(false);

                // At -420 with resistance 100, band 3 deals the hit and resets the timer, so bands
                // 2 and 1 skip theirs.
                if (pressureTimer <= 0)
                {
                    pressureTimer = 5f;
                    TakeDamage(1);
                }
            }
        }
        else if (DepthLimit3 - Depth > -30f && Depth > DepthLimit3)
        {
            // The warning zone is the 30 units above a limit: with Limit3 at -400, depth -380
            // gives -20 > -30 and warns, but -360 gives -40 and does not.
            if (PressureRes < Limit3Res)
            {
                WarningText.SetActive(true);
            }
            else
            {
                WarningText.SetActive(false);
            }
        }
        
        if (Depth <= DepthLimit2)
        {
            if (PressureRes < Limit2Res)
            {
                DangerText.SetActive(true);
                WarningText.SetActive(false);

                if (pressureTimer <= 0)
                {
                    pressureTimer = 5f;
                    TakeDamage(1);
                }
            }            
        }
        else if (DepthLimit2 - Depth > -30f && Depth > DepthLimit2)
        {
            if (PressureRes < Limit2Res)
            {
                WarningText.SetActive(true);
            }
            else
            {
                WarningText.SetActive(false);
            }
        }

        if (Depth <= DepthLimit1)
        {
            
            if (PressureRes < Limit1Res)
            {
                DangerText.SetActive(true);
                WarningText.SetActive(false);

                if (pressureTimer <= 0)
                {
                    pressureTimer = 5f;
                    TakeDamage(1);
                }
            }
        }
        else if (DepthLimit1 - Depth > -30f && Depth > DepthLimit1)
        {
            if (PressureRes < Limit1Res)
            {
                WarningText.SetActive(true);
            }
            else
            {
                WarningText.SetActive(false);
            }
        }

        // TakeDamage clamps health at 0, so an exact comparison catches death.
        if (HealthVal == 0)
        {
            Alive = false;
            Die();
        }

    }

    public void TakeDamage(int DamageVal)
    {
        HealthVal -= DamageVal;
        GetComponent<RoomVfx>().TakeDamage(DamageVal);
        if (HealthVal < 0)
        {
            HealthVal = 0;
        }
        // Gauge fill is health over 20, e.g. 15 health fills 0.75.
        HealthGague.fillAmount = HealthVal / 20f;

    }

    public void UpdatePressure(int NewPress)
    {
        // NewPress may be negative; the sum is clamped, e.g. 690 + 50 gives 700 and 20 - 30 gives
        // 10.
        PressureRes += NewPress;

        if (PressureRes > 700)
        {
            PressureRes = 700;
        }
        if (PressureRes < 10)
        {
            PressureRes = 10;
        }
        // PressureRes is a float, so this is a real fraction, e.g. 350 fills 0.5.
        DepthGague.fillAmount = PressureRes / 700;
    }

    public void UpdateScraps(int newScrap)
    {
        ScrapNum += newScrap;
    }

    private void Die()
    {
        Noder.Destruct(RoomDestructReason.DestroyedByEnemy);
    }
    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Each new contact with an object of this tag costs one health.
        if (coll.gameObject.tag == "Damaging thing tag")
        {
            TakeDamage(1);
        }
    }
}
