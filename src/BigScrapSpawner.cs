/*
 * Spawns one big scrap ball each time the core's depth passes the next entry in Depths, working
 * through the list in order, and feeds the remaining gap to the indicator. Once every depth is
 * used, the indicator is switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using static UnityEngine.Random;
using static UnityEngine.Mathf;

public class BigScrapSpawner : MonoBehaviour
{
    public BigScrapBall Prefab;
    public BigScrapBallIndicator Indicator;
    public Transform Spawnpoint;
    public List<float> Depths;
    public List<Vector2> RandomOffsets;

    private Core _core;
    private CanvasGroup _group;

    private int _depthIndex;

    private void Awake()
    {
        _group = GetComponentInChildren<CanvasGroup>();
        _core = FindObjectOfType<Core>();
    }

    void Update()
    {
        if (_depthIndex >= Depths.Count)
        {
            Indicator.gameObject.SetActive(false);
            return;
        }

        Indicator.gameObject.SetActive(true);
        var depth = Depths[_depthIndex];
        var currentDepth = _core.Depth;
        // While the gap is zero or more it is shown. When it turns negative, the index moves on
        // and a ball spawns, and the indicator keeps last frame's distance for that frame.
        var distance = currentDepth - depth;
        if (distance < 0)
        {
            _depthIndex++;
            SpawnBigScrap();

        }
        else
        {
            Indicator.Distance = distance;
        }
    }
        

    void SpawnBigScrap()
    {
        var scrap = Instantiate(Prefab);
        // Range with int arguments excludes the upper bound, so every offset can be picked. The
        // list needs at least one entry.
        scrap.transform.position = Spawnpoint.position + (Vector3)RandomOffsets[Range(0, RandomOffsets.Count)];
    }

}
