/*
 * A radial build menu that puts RoomCatalog icons into slots. Each frame it maps the player's
 * movement axes to one of eight direction slots or the centre, and shows the hovered room's title,
 * description and price while storing its catalog index in SelectedIndex. Show, Hide and the
 * per-icon highlights all run DOTween sequences targeted at their object, so a new call completes
 * the old one first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static UnityEngine.Mathf;
using Object = UnityEngine.Object;

// ReSharper disable once CheckNamespace
public class BuildGrid : MonoBehaviour
{
    public TMP_Text TitleText;
    public TMP_Text DescriptionText;
    public TMP_Text PriceText;
    [Range(0f, 1f)]
    public float MinimumInput;
    public Image CenterSlot;
    /// <summary>
    /// Slots are filled with rooms in this order. SlotDirectionOrder instead maps direction indices
    /// 0 to 7 to slots.
    /// </summary>
    [FormerlySerializedAs("SlotOrder")] public Image[] SlotFillOrder;
    public Image[] SlotDirectionOrder;
    public Player Player;
    public bool Visible;
    public int SelectedIndex;

    private PlayerBindings _bindings;
    /// <summary>
    /// A value below zero means there is no default room, and the centre slot is hidden.
    /// </summary>
    private int _defaultRoom = -1;
    private Dictionary<Image, int> _roomMap;
    private CanvasGroup _canvasGroup;
    private int _lastDirection = -1;

    /// <summary>
    /// Setting this rebuilds the slot map at once, so it needs Awake to have created the map.
    /// </summary>
    public int DefaultRoom
    {
        get => _defaultRoom;
        set
        {
            _defaultRoom = value;
            UpdateRoomList();
        }
    }

    public void UpdateRoomList()
    {
        _roomMap.Clear();

        var rooms = RoomCatalog.Rooms;

        if (DefaultRoom >= 0)
        {
            _roomMap.Add(CenterSlot, DefaultRoom);
            CenterSlot.enabled = true;
            CenterSlot.sprite = RoomCatalog.Rooms[DefaultRoom].Icon;
        }
        else
        {
            CenterSlot.enabled = false;
        }

        int index = 0;

        // Rooms beyond the slot count are left out. With 10 rooms and 8 slots, only the first 8
        // appear.
        for (; index < Min(rooms.Length, SlotFillOrder.Length); index++)
        {
            var slot = SlotFillOrder[index];
            var room = rooms[index];
            slot.sprite = room.Icon;
            _roomMap.Add(slot, index);
        }

        for (; index < SlotFillOrder.Length; index++)
        {
            SlotFillOrder[index].enabled = false;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        Visible = true;
        // Completing the running tween rather than just stopping it lets the new sequence start
        // cleanly from its set scale.
        DOTween.Kill(this, true);
        transform.localScale = Vector3.one * 1.25f;
        DOTween.Sequence()
               .Join(transform.DOScale(1, 0.25f).SetEase(Ease.OutCubic))
               .Join(_canvasGroup.DOFade(1f, 0.25f).SetEase(Ease.OutCubic))
               .SetTarget(this);
    }

    public void Hide()
    {
        Visible = false;
        DOTween.Kill(this, true);
        transform.localScale = Vector3.one;
        DOTween.Sequence()
               .Join(transform.DOScale(1.25f, 0.2f).SetEase(Ease.OutCubic))
               .Join(_canvasGroup.DOFade(0f, 0.2f).SetEase(Ease.OutCubic))
               .SetTarget(this);
    }

    void Awake()
    {
        _bindings = Player.Bindings;
        _roomMap = new Dictionary<Image, int>();
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    // Start is called before the first frame update
    void Start()
    {
        UpdateRoomList();
        foreach (var slot in SlotDirectionOrder)
        {
            Unhighlight(slot);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!_bindings)
        {
            return;
        }

        var direction = new Vector2(Input.GetAxis(_bindings.MoveX), Input.GetAxis(_bindings.MoveY));
        float angle;
        int index;

        // Input weaker than MinimumInput counts as the centre, index -1.
        if (direction.magnitude < MinimumInput)
        {
            index = -1;
        }
        else
        {
            // Atan2 gives -180 to 180 degrees with 0 pointing right, and ClampAngle turns that
            // into 0 to 360.
            angle = ClampAngle(Atan2(direction.y, direction.x) * Rad2Deg);
            if (angle < 22.5f || angle > 337.5f)
            {
                index = 0;
            }
            else
            {
                // Each 45 degree sector is centred on a multiple of 45. For example, 100 degrees
                // gives floor(122.5 / 45) = 2.
                index = FloorToInt((angle + 22.5f) / 45f);
            }
        }

        // Work runs only when the direction changes, so texts and tweens are not restarted every
        // frame.
        if (_lastDirection != index)
        {
            var slot = DirectionToImage(index);
            var oldSlot = DirectionToImage(_lastDirection);

            if (oldSlot)
            {
                Unhighlight(oldSlot);
            }

            if (slot)
            {
                Highlight(slot);
            }

            if (_roomMap.TryGetValue(slot, out var selectedRoom))
            {
                if (selectedRoom >= 0)
                {
                    SelectedIndex = selectedRoom;
                    var room = RoomCatalog.Rooms[selectedRoom];
                    TitleText.text = room.Title;
                    DescriptionText.text = room.Description;
                    PriceText.text = room.Price.ToString();
                }
            }

            _lastDirection = index;
        }
    }
        

    /// <summary>
    /// Direction -1 means the centre slot. Indices past SlotDirectionOrder give null, which
    /// Highlight and Unhighlight ignore.
    /// </summary>
    private Image DirectionToImage(int direction)
    {
        if (direction < 0)
        {
            return CenterSlot;
        }
        return direction < SlotDirectionOrder.Length ? SlotDirectionOrder[direction] : null;
    }

    private void Highlight(Image icon)
    {
        if (!icon)
        {
            return;
        }

        DOTween.Kill(icon, true);
        DOTween.Sequence()
               .Join(icon.transform.DOScale(1, 0.25f).SetEase(Ease.OutCubic))
               .Join(icon.DOFade(1f, 0.25f).SetEase(Ease.OutCubic))
               .SetTarget(icon);
    }

    private void Unhighlight(Image icon, bool instant = false)
    {
        if (!icon)
        {
            return;
        }

        DOTween.Kill(icon, true);
        DOTween.Sequence()
               .Join(icon.transform.DOScale(0.75f, 0.25f).SetEase(Ease.OutCubic))
               .Join(icon.DOFade(0.25f, 0.25f).SetEase(Ease.OutCubic))
               .SetTarget(icon);

        // An instant unhighlight completes the new tween at once, snapping the icon to 0.75 scale
        // and 0.25 alpha.
        if (instant)
        {
            DOTween.Kill(icon, true);
        }
    }

    /// <summary>
    /// C# % keeps the dividend's sign, so -90 becomes -90 + 360 = 270, while 450 becomes 90.
    /// </summary>
    private static float ClampAngle(float angle) => (angle % 360) + (angle < 0 ? 360: 0);
}
