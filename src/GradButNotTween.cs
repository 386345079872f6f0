using UnityEngine;

public class GradButNotTween : MonoBehaviour
{
    private GameObject MainCam;
    private Camera Cam;
    private float CamZoom;
    private Vector3 Scale;
    // Start is called before the first frame update
    void Start()
    {
        MainCam = GameObject.FindGameObjectWithTag("MainCamera");
        Cam = MainCam.GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        CamZoom = Cam.orthographicSize;

        Scale = new Vector3(CamZoom/5 * 1.12f, CamZoom/5 * 1.12f, 1.2f);

        gameObject.transform.localScale = Scale;
    }
}
