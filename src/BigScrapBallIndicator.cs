/*
 * A UI readout of the distance to the next big scrap ball. BigScrapSpawner writes Distance each
 * frame, and this component prints it as metres once its timer passes UpdateInterval.
 */
using static UnityEngine.Mathf;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class BigScrapBallIndicator : MonoBehaviour
{
    public int Index;
    public TMP_Text TimerText;
    public LevelManager Spawner;
    public Image ArrowImage;
    public Image IconImage;
    public float Distance;
    public CanvasGroup Group;
    public float UpdateTimer;
    public float UpdateInterval = 0.15f;

    public bool Visible => Group.alpha > 0;

    public void Hide()
    {
        Group.alpha = 0;
    }

    void Start()
    {
        Spawner = FindObjectOfType<LevelManager>();
        Group = GetComponent<CanvasGroup>();

        UpdateTimer = 0;
    }

    void Update()
    {
        UpdateTimer += Time.deltaTime;
        if (UpdateTimer > UpdateInterval)
        {

            // Distance is scaled by 12.134, rounded and padded to four digits, so a distance of 10
            // gives 121.34, which shows as 0121m.
            TimerText.text = $"{RoundToInt(Distance * 12.134f):0000}m";

        }
    }

}
