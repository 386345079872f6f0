using UnityEngine;

public class SeaAppearance : MonoBehaviour
{
    private Camera MainCam;
    public float depth;
    public Color ShallowColor = Color.blue;
    public Color DeepColor = Color.black;
    public float depthMax = -400;

    private GameObject Player;
    private Core PlayerScript;

    // Start is called before the first frame update
    void Start()
    {
        MainCam = gameObject.GetComponent<Camera>();
        Player = GameObject.FindGameObjectWithTag("Core");
        PlayerScript = Player.GetComponent<Core>();
    }

    // Update is called once per frame
    void Update()
    {
        depth = PlayerScript.Depth;
        MainCam.backgroundColor = Color.Lerp(ShallowColor, DeepColor, depth/depthMax );
    }
}
