/*
 * A component holding only a public health value, 50 by default; its Start and Update are empty.
 */
using UnityEngine;

public class CommoderSquidrobe : MonoBehaviour
{
    public int HealthVal = 50;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
