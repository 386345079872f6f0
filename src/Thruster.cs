/*
 * Runs one thruster room. Each frame it picks a facing from which neighbouring cells its RoomNode
 * reports as filled, rotates to match, and fades its tail in or out when the facing changes. Each
 * physics step it pushes the Rigidbody2D of the object tagged Ship in that facing's direction.
 * Like the gun, it charges scrap and counts itself on the Core in Start, undoes the count in Die,
 * and destructs through its RoomNode at zero health.
 */
using UnityEngine;
using DG.Tweening;

public class Thruster : MonoBehaviour
{

    public int ThrustAdd = 20;

    private GameObject Ship;
    private Rigidbody2D Rig;
    private Vector2 ForceToAdd;

    public int HealthVal = 5;
    public int ScrapCost = 40;
    private RoomNode Noder;

    public SpriteRenderer TailSprite;

    private GameObject Core;
    private Core CoreScript;

    public ThrusterOrientation Orientation;
    /// <summary>
    /// Nullable so that the first Update always differs from Orientation and sets the tail's
    /// starting fade.
    /// </summary>
    private ThrusterOrientation? _lastOrientation;

    // Start is called before the first frame update
    void Start()
    {
        Ship = GameObject.FindGameObjectWithTag("Ship");
        Rig = Ship.GetComponent<Rigidbody2D>();

        Noder = this.gameObject.GetComponent<RoomNode>();

        Core = GameObject.FindGameObjectWithTag("Core");
        CoreScript = Core.GetComponent<Core>();
        CoreScript.NumAttatched += 1;

        CoreScript.UpdateScraps(-ScrapCost);

        Orientation = GetBestOrientation();
    }

    // Update is called once per frame
    void Update()
    {
        Orientation = GetBestOrientation();
        // The facing is recomputed every frame, so adding or removing a neighbouring room re-aims
        // the thruster at once.
        gameObject.transform.localEulerAngles = OrientationToEulerAngles(Orientation);

        if (HealthVal == 0)
        {
            Die();
        }

        if (Orientation != _lastOrientation)
        {
            _lastOrientation = Orientation;
            if (Orientation == ThrusterOrientation.None)
            {
                DisableTail();
            }
            else
            {
                EnableTail();
            }
        }
    }

    private void FixedUpdate()
    {
        // The force always points in the facing's direction: Up maps to Vector2.down, and
        // multiplying by -20 gives (0, 20). A None facing gives zero force.
        ForceToAdd = OrientationToThrustForce(Orientation) * -ThrustAdd;
        Rig.AddForce(ForceToAdd);
    }

    public void TakeDamage(int DamageVal)
    {
        HealthVal -= DamageVal;

        GetComponent<RoomVfx>().TakeDamage(DamageVal);

        if (HealthVal < 0)
        {
            HealthVal = 0;
        }
    }

    private void DisableTail()
    {
        DOTween.Kill(this, true);
        // Alpha is set to full before fading to zero, so the fade runs the whole 0.5 s from a
        // known start.
        TailSprite.color = new Color(1, 1, 1, 1);
        TailSprite.DOFade(0, 0.5f).SetTarget(this);
    }
    private void EnableTail()
    {
        DOTween.Kill(this, true);
        TailSprite.color = new Color(1, 1, 1, 0);
        TailSprite.DOFade(1, 0.5f).SetTarget(this);
    }

    private void Die()
    {
        CoreScript.NumAttatched -= 1;
        Noder.Destruct(RoomDestructReason.DestroyedByEnemy);
    }

    // Direction orientation
    public bool Right => Orientation == ThrusterOrientation.Right;
    public bool Left => Orientation == ThrusterOrientation.Left;
    public bool Up => Orientation == ThrusterOrientation.Up;
    public bool Down => Orientation == ThrusterOrientation.Down;
    
    ThrusterOrientation GetBestOrientation()
    {
        // Each flag says whether the node reports a room on that side; troom is how many sides are
        // filled.
        var node = GetComponent<RoomNode>();
        
        bool up = node.Above;
        bool down = node.Below;
        bool left = node.Left;
        bool right = node.Right;

        int troom = (up?1:0) + (down? 1:0) + (left?1:0) + (right ?1:0);
        
        // A thruster with all four sides filled, or with none (the final return), gets no facing.
        if (troom == 4) // (T)hruster (Room) count: 4
        {
            return ThrusterOrientation.None;
        }
        if (troom == 3)
        {
            // With three sides filled, it faces away from the one open side. For example, an open
            // top gives Down.
            if (!up) return ThrusterOrientation.Down;
            if (!down) return ThrusterOrientation.Up;
            if (!left) return ThrusterOrientation.Right;
            if (!right) return ThrusterOrientation.Left;
        }

        if (troom == 2)
        {
            // Between two opposite neighbours, the sign of the grid position breaks the tie. For
            // example, with up and down filled at x = 2, it faces Right. At grid (0, 0) no test
            // matches, so it falls to None.
            Vector2Int gridPosition = GetComponent<RoomNode>().GridPosition;
            if (up && down)
            {
                if (gridPosition.x > 0) return ThrusterOrientation.Right;
                if (gridPosition.x < 0) return ThrusterOrientation.Left;
                if (gridPosition.y > 0) return ThrusterOrientation.Up;
                if (gridPosition.y < 0) return ThrusterOrientation.Down;
            } else if (left && right)
            {
                if (gridPosition.y > 0) return ThrusterOrientation.Up;
                if (gridPosition.y < 0) return ThrusterOrientation.Down;
                if (gridPosition.x > 0) return ThrusterOrientation.Right;
                if (gridPosition.x < 0) return ThrusterOrientation.Left;
            }
            else
            {
                // For corner neighbour pairs, the vertical neighbour decides the facing. Up plus
                // Right gives Up.
                if (up && (left || right)) return ThrusterOrientation.Up;
                if (down && (left || right)) return ThrusterOrientation.Down;
            }
        }

        if (troom == 1)
        {
            // A single neighbour sets the facing directly toward its side.
            if (up) return ThrusterOrientation.Up;
            if (down) return ThrusterOrientation.Down;
            if (left) return ThrusterOrientation.Left;
            if (right) return ThrusterOrientation.Right;
        }
        
        return ThrusterOrientation.None;
    }

    static Vector2 OrientationToThrustForce(ThrusterOrientation orientation)
    {
        switch (orientation)
        {
            // Each facing returns the opposite unit vector; FixedUpdate's negative multiplier
            // flips it back to the facing direction.
            case ThrusterOrientation.Right: return Vector2.left;
            case ThrusterOrientation.Left: return Vector2.right;
            case ThrusterOrientation.Down: return Vector2.up;
            case ThrusterOrientation.Up: return Vector2.down;
            case ThrusterOrientation.None: default: return Vector2.zero;
        }
    }
    
    static Vector3 OrientationToEulerAngles(ThrusterOrientation orientation)
    {
        switch (orientation)
        {
            // Z angles that turn the sprite from its Up pose; Right is a quarter turn clockwise.
            case ThrusterOrientation.Right: return new Vector3(0, 0, 270);
            case ThrusterOrientation.Left: return new Vector3(0, 0, 90);
            case ThrusterOrientation.Down: return new Vector3(0, 0, 180);
            case ThrusterOrientation.Up:
            case ThrusterOrientation.None:
            default: return new Vector3(0, 0, 0);
        }
    }
}
