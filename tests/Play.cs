/*
 * Shared helpers that start the scenes and feed them input the way the host does. Test
 * parallelization is turned off for the assembly, since every case drives one global scene.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's scenes and plays them as the host does.
static class Play
{
    /// <summary>
    /// Looked up on each access, so the values reflect the scene loaded by the latest Start.
    /// </summary>
    public static RoomGrid Grid => Object.FindObjectOfType<RoomGrid>();
    public static Core Core => Object.FindObjectOfType<Core>();
    public static Player Player => Object.FindObjectOfType<Player>();

    /// <summary>
    /// The two frames let the loaded scene finish starting before any case touches it.
    /// </summary>
    public static void Start(int scene = 1)
    {
        Host.Start(Scenes.Register, scene);
        Host.RunFrames(2);
    }

    /// <summary>
    /// The axis is reset to 0 afterwards, so a held direction never leaks into later frames.
    /// </summary>
    public static void Hold(string axis, float value, int frames)
    {
        Host.SetAxis(axis, value);
        Host.RunFrames(frames);
        Host.SetAxis(axis, 0);
    }

    public static void Press(string button, int frames = 1)
    {
        Host.PressButton(button);
        Host.RunFrames(frames);
    }

    /// <summary>
    /// Goes straight through Grid.Attach, skipping the AttachMaybe check, then runs a frame so the
    /// rooms update.
    /// </summary>
    public static RoomNode Attach<T>(int x, int y) where T : Component
    {
        var node = Grid.Attach(RoomCatalog.GetByComponent<T>(), new Vector2Int(x, y));
        Host.RunFrames(1);
        return node;
    }

    /// <summary>
    /// Clones the child of Scenes.Assets with the given name at the position, unrotated, and
    /// returns its T component.
    /// </summary>
    public static T Spawn<T>(string prefab, Vector3 position) =>
        Object.Instantiate(Scenes.Assets.transform.Find(prefab).gameObject, position, Quaternion.identity).GetComponent<T>();
}
