using UnityEngine;

//for dealing with individual room objects, information about them primarily
public class RoomDescriptor : MonoBehaviour
{
    public int Price;
    public string Title;
    public Sprite Icon;

    [Multiline]
    public string Description;
}
