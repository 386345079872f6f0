/*
 * Shows the title screen and a help panel, toggling between them with two bools and Animator
 * triggers. "A Button" loads "SampleScene" only while the title is shown. "B Button" swaps the
 * panels by firing "Go" on the visible one and "Come" on the other, and Q calls Application.Quit.
 * The button names must exist in the Input Manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour
{
    private string Level;

    public GameObject MainStuff;
    public GameObject HelpStuff;

    private Animator Main;
    private Animator Help;

    private bool Title = true;
    private bool HowTo = false;

    // Start is called before the first frame update
    void Start()
    {
        Level = "SampleScene";

        Main = MainStuff.GetComponent<Animator>();
        Help = HelpStuff.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("A Button") && Title == true)
        {
            SceneManager.LoadScene(Level);
        }

        if (Input.GetButtonDown("B Button"))
        {
            if (Title == true)
            {
                Main.SetTrigger("Go");
                Help.SetTrigger("Come");

                Title = false;
                HowTo = true;
            }
            else if (HowTo == true)
            {
                Help.SetTrigger("Go");
                Main.SetTrigger("Come");

                HowTo = false;
                Title = true;
            }
        }

        if (Input.GetKeyDown("q"))
        {
            Application.Quit();
        }
    }
}
