/*
 * Creates eight IncomingWaveCard children with Index 0 to 7. Each LateUpdate stacks the visible
 * ones at the slot for their spawn side, spaced 90 units apart in a direction set by that side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelUi : MonoBehaviour
{
    public LevelManager Spawner;
    public IncomingWaveCard CardPrefab;
    public LevelWaveCardSlot[] WaveCardSlots;
    public Dictionary<SpawnSide, LevelWaveCardSlot> SlotMap;
    private IncomingWaveCard[] _cards;
    private int[] _positionCounts;

    private static Vector3 GetPushDirection(SpawnSide side)
    {
        switch (side)
        {
            case SpawnSide.Top:
                return Vector3.right;
            case SpawnSide.Bottom:
                return Vector3.left;
            case SpawnSide.Left:
                return Vector3.up;
            case SpawnSide.Right:
                return Vector3.down;
            default:
                return Vector3.zero;
        }
    }

    public void ReleasePosition(SpawnSide side) {
        // Indexes the four-entry counter by the side's integer value.
        _positionCounts[(int)side]--;
    }

    void Awake()
    {
        Spawner = FindObjectOfType<LevelManager>();
        // ToDictionary throws if two slots share a Side.
        SlotMap = WaveCardSlots.ToDictionary(slot => slot.Side);
        _positionCounts = new int[4];

        // One card per Index 0 to 7, so at most the first eight upcoming formations can show.
        _cards = Enumerable.Range(0, 8).Select(i =>
        {
            var card = Instantiate(CardPrefab);
            card.transform.SetParent(transform);
            card.Index = i;
            return card;
        }).ToArray();
    }

	/// <summary>
	/// LateUpdate runs after the cards' Update in the same frame, so positions use this frame's
	/// visibility and side.
	/// </summary>
	void LateUpdate() {
        // Counts restart every frame, and cards are walked in Index order, so earlier list entries
        // sit nearest the slot.
        var positionCounts = new int[4];

        for (int i = 0; i < _cards.Length; ++i) {
            var card = _cards[i];

            if (card.Visible) {
                // SlotMap must hold a slot for every side a visible card can have.
                var slotPosition = SlotMap[card.Side].transform.position;
                var pushDirection = GetPushDirection(card.Side);
                // The third visible Top card, for example, sits at slot + right × 180.
                card.transform.position = slotPosition + (pushDirection * 90 * positionCounts[(int)card.Side]);
                positionCounts[(int)card.Side]++;
            }
        }
    }
}
