/*
 * Shows one entry of LevelManager.UpcomingFormations, chosen by Index. Every UpdateInterval
 * seconds it rereads that entry, hiding the card by zero alpha when there is none or it is out of
 * the time window. Otherwise it grows and brightens the card as the entry's time nears 0 and sets
 * the distance text, icon and side arrow. LevelUi reads Visible and Side to stack the cards.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IncomingWaveCard : MonoBehaviour
{
    public int Index;
    public float MaxShowTime;
    public TMP_Text TimerText;
    public LevelManager Spawner;
    public Image ArrowImage;
    public Image IconImage;
    public LevelUi Ui;
    public WaveSpawnFormations.Entry Entry;
    public CanvasGroup Group;
    public SpawnSide Side;
    public float UpdateTimer = 0f;
    public float UpdateInterval = 0.15f;

    public bool Visible {
        get {
            // LevelUi counts any nonzero alpha as visible when stacking.
            return Group.alpha > 0f;
        }
    }

    private void Hide() {
        Group.alpha = 0f;
    }

    void Start()
    {
        Spawner = FindObjectOfType<LevelManager>();
        Ui = GetComponentInParent<LevelUi>();
        Group = GetComponent<CanvasGroup>();
        UpdateTimer = 0;
    }

    void Update()
    {
        // The rest runs only once the timer passes UpdateInterval, about every 0.15 s; between
        // runs the card keeps its last look.
        UpdateTimer += Time.deltaTime;
        if (UpdateTimer > UpdateInterval)
        {
            UpdateTimer = 0;
        }
        else
        {
            return;
        }

        // Index is set by LevelUi at creation; cards past the end of the list hide.
        if (Index >= Spawner.UpcomingFormations.Count) {
            Hide();
            return;
        }

        Entry = Spawner.UpcomingFormations[Index];

        // Entries already due (negative time) or more than MaxShowTime away are hidden.
        if (Entry == null || Entry.Time < 0f || Entry.Time > MaxShowTime) {
            Hide();
            return;
        }

        // Progress rises from 0 at 20 s away to 1 at 0 s: at 10 s it is 0.5, giving scale 0.725
        // and alpha 0.75; past 20 s it clamps to 0.
        float showProgress = Mathf.InverseLerp(20f, 0, Entry.Time);
        transform.localScale = Vector3.one * Mathf.Lerp(0.55f, 0.9f, showProgress);
        Group.alpha = Mathf.Lerp(0.5f, 1f, showProgress);

        // Seconds become a four-digit distance, e.g. 8 s gives 984 and reads 0984m.
        TimerText.text = $"{Mathf.RoundToInt(Entry.Time * 123f):0000}m";

        Side = Entry.Formation.Side;
        IconImage.sprite = Entry.Formation.WaveIcon;
        // Arrow z rotation is 0 for Left, 180 for Right, -90 for Top and 90 for Bottom, relative
        // to the sprite's own orientation.
        switch (Side)
        {
            case SpawnSide.Right:
                ArrowImage.transform.eulerAngles = new Vector3(0f, 0f, 180f);
                break;
            case SpawnSide.Left:
                ArrowImage.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                break;
            case SpawnSide.Top:
                ArrowImage.transform.eulerAngles = new Vector3(0f, 0f, -90f);
                break;
            case SpawnSide.Bottom:
                ArrowImage.transform.eulerAngles = new Vector3(0f, 0f, 90f);
                break;
        }
    }
}
