/*
 * Each frame copies the Core's health, pressure resistance, scrap and rounded depth into UI texts.
 * Once the Core's object is gone, it shows GameOverUI and reloads the level on the A button. The
 * r, t and q keys reload, go to the title scene, or quit at any time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private GameObject Player;
    private Core PlayerScript;
    public Text HealthText;
    public Text PressureText;
    public Text ScrapText;
    public Text DepthText;
    private GameObject Camera;
    private CameraController CamScript;
    private string Title;
    private Scene LoadedLevel;
    public GameObject GameOverUI;

    private static GameManager instance = null;

    /// <summary>
    /// Finds the scene's GameManager on first access and caches it; if none exists it returns null.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if(instance == null)
            {
                instance = GameObject.FindObjectOfType<GameManager>();
            }
            return instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Core");
        PlayerScript = Player.GetComponent<Core>();
        Camera = GameObject.FindGameObjectWithTag("MainCamera");
        CamScript = Camera.GetComponent<CameraController>();
        Title = "Title Screen";
        // Captured once, so both reload paths reload the scene that was active at start, by its
        // build index.
        LoadedLevel = SceneManager.GetActiveScene();
    }

    // Update is called once per frame
    void Update()
    {
        // Unity's null check also fails once the Core's object is destroyed, which switches to the
        // game over branch.
        if (Player != null)
        {
            // The /20 and /700 suffixes match the health and pressure maxima used in Core.
            HealthText.text = PlayerScript.HealthVal + "/20"; 
            PressureText.text = "Res.\n" + PlayerScript.PressureRes + "/700";
            ScrapText.text = "Scrap: " + PlayerScript.ScrapNum;
            DepthText.text = "Depth: " + Mathf.RoundToInt(PlayerScript.Depth);
        }
        else
        {
            GameOverUI.SetActive(true);
            if (Input.GetButtonDown("A Button"))
            {
                SceneManager.LoadScene(LoadedLevel.buildIndex);
            }
        }
        // These keys are checked every frame, whether or not the game is over.
        if (Input.GetKeyDown("r"))
        {
            SceneManager.LoadScene(LoadedLevel.buildIndex);
        }
        if (Input.GetKeyDown("t"))
        {
            SceneManager.LoadScene(Title);
        }
        if (Input.GetKeyDown("q"))
        {
            Application.Quit();
        }
    }
}
