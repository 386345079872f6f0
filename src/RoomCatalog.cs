using System.Linq;
using UnityEngine;

//for dealing with all room objects in the game
public class RoomCatalog
{
    //resources path for room objects
    public const string ResourcePath = "Rooms";
    public static RoomDescriptor[] Rooms;

    //set up room object list
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void Initialize()
    {
        Rooms = Resources.LoadAll<RoomDescriptor>(ResourcePath);
        Debug.LogFormat("Loaded {0} rooms", Rooms.Length);
    }

    //get a room object by type
    public static RoomDescriptor GetByComponent<T>() where T : Component
    {
        return Rooms.FirstOrDefault(HasComponent<T>).GetComponent<RoomDescriptor>();
    }

    //for finding
    static bool HasComponent<T>(RoomDescriptor room) where T : Component
    {
        return room.GetComponent<T>();
    }
}
