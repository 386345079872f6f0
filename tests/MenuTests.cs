/*
 * Drives the build menu, move helper, camera, mouse-driven grid tester and DOTween coroutine waits
 * through simulated input. Stick turns an angle and strength into axis values and runs one frame.
 * The other cases use the Play helpers for held axes and pressed buttons and then check scales,
 * alphas, colours, texts and logged output.
 */
using System;
using System.Collections;
using System.IO;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// For example, 90 degrees at strength 1 sets Horizontal 0 and Vertical 1. The axes stay set
    /// after the frame until they are set again.
    /// </summary>
    static void Stick(float degrees, float strength = 1f)
    {
        Host.SetAxis("Horizontal", strength * MathF.Cos(degrees * Mathf.Deg2Rad));
        Host.SetAxis("Vertical", strength * MathF.Sin(degrees * Mathf.Deg2Rad));
        Host.RunFrames(1);
    }

    [Fact]
    public void BuildGridMapsTheStickToEightSectorsAndTheCentre()
    {
        Play.Start();
        var menu = UnityEngine.Object.FindObjectOfType<BuildGrid>();
        // Only the first four of the eight slots are enabled, and the centre slot is off until a
        // default room is set.
        Assert.Equal(new[] { true, true, true, true, false, false, false, false }, Array.ConvertAll(menu.SlotFillOrder, slot => slot.enabled));
        Assert.False(menu.CenterSlot.enabled);
        // Each pair is a stick angle and the index it should select. Angles past the enabled
        // slots, such as 200 and 337, stay on 3, and -67, -68 and 350 give 0. The last angle, 23,
        // leaves index 1, whose title is Thruster.
        foreach (var (degrees, index) in new[] { (0f, 0), (44f, 1), (100f, 2), (150f, 3), (200f, 3), (337f, 3), (350f, 0), (-67f, 0), (-68f, 0), (23f, 1) })
        {
            Stick(degrees);
            Assert.Equal(index, menu.SelectedIndex);
        }
        Assert.Equal("Thruster", menu.TitleText.text);
        Assert.Equal("Pushes the ship away from its open side", menu.DescriptionText.text);

        // Setting DefaultRoom enables the centre slot, so a weak 0.4 push selects room 2, priced
        // at 25.
        menu.DefaultRoom = 2;
        Assert.True(menu.CenterSlot.enabled);
        Stick(0, 0.4f);
        Assert.Equal(2, menu.SelectedIndex);
        Assert.Equal("25", menu.PriceText.text);
    }

    [Fact]
    public void MenusPopInAndOutAndTheHudMarksTheMove()
    {
        Play.Start();
        var menu = UnityEngine.Object.FindObjectOfType<BuildGrid>();
        var helper = UnityEngine.Object.FindObjectOfType<MoveHelper>();
        var group = menu.GetComponent<CanvasGroup>();
        // A opens the menu at scale 1.25. After 13 frames it is full size and opaque, and B
        // followed by 11 frames returns it to 1.25 and alpha 0.
        Play.Hold("Horizontal", 1, 70);
        Play.Press("A Button");
        Assert.Equal(1.25f, menu.transform.localScale.x, 2);
        Host.RunFrames(13);
        Assert.Equal((1f, 1f), (menu.transform.localScale.x, group.alpha));
        Play.Press("B Button", 11);
        Assert.Equal((1.25f, 0f), (menu.transform.localScale.x, group.alpha));

        // Holding left shows the MoveFrom marker and A starts a move. After 5 frames up, the
        // snapped marker is red; after 25 more it is green at offset (4,4), which is cell (1,1).
        Play.Hold("Horizontal", -1, 30);
        Assert.True(GameObject.Find("MoveFrom").GetComponent<SpriteRenderer>().enabled);
        Play.Press("A Button");
        Play.Hold("Vertical", 1, 5);
        var snapped = GameObject.Find("MoveToSnapped").GetComponent<SpriteRenderer>();
        Assert.True(snapped.enabled && GameObject.Find("MoveToSmooth").GetComponent<SpriteRenderer>().enabled);
        Assert.Equal($"{new Color(1f, 0.4f, 0.4f)}", $"{snapped.color}");
        Play.Hold("Vertical", 1, 25);
        Assert.Equal($"{new Color(0.5f, 1f, 0.5f)}", $"{snapped.color}");
        Assert.True(snapped.transform.position - Play.Core.transform.position == new Vector3(4, 4, 0));
        Host.RunFrames(13);
        Assert.Equal((1f, 1f), (helper.transform.localScale.x, helper.GetComponent<CanvasGroup>().alpha));
        Play.Press("B Button", 11);
        Assert.Equal(0f, helper.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void CameraFramesTheGridAndTheSeaDarkensWithDepth()
    {
        Play.Start();
        var camera = Camera.main;
        Host.RunFrames(100);
        // Camera distance that fits a span of rows at 4 units each into the given share of the
        // view height, with a 30-degree half angle.
        float fit(float rows, float fraction) => rows * 4 / fraction * 0.5f / Mathf.Tan(30 * Mathf.Deg2Rad);
        var offset = camera.transform.position - Play.Core.transform.position;
        // Three rows tall; the share of the view grows with the grid's size.
        Assert.Equal(-fit(3, 0.4f + 0.4f * 2 / 7), camera.transform.position.z, 1);
        Assert.Equal(0f, offset.x, 1);
        // Bulwarks at x 2 to 4 make the grid 6 columns wide, from -1 to 4. Its centre, 1.5 cells
        // right of the core, is the expected 6-unit offset.
        for (int x = 2; x <= 4; x++)
            Play.Attach<Bulwark>(x, 0);
        Host.RunFrames(100);
        offset = camera.transform.position - Play.Core.transform.position;
        Assert.Equal(-fit(6 / camera.aspect, 0.4f + 0.4f * 5 / 7), camera.transform.position.z, 1);
        Assert.Equal(6f, offset.x, 1);

        // At y -200 the background turns (0,0,0.5), and an orthographic size of 10 sets
        // GradButNotTween's scale to (2.24,2.24,1.2).
        GameObject.FindGameObjectWithTag("Ship").transform.position = new Vector3(0, -200, 0);
        Host.RunFrames(1);
        Assert.Equal($"{new Color(0, 0, 0.5f)}", $"{camera.backgroundColor}");
        camera.orthographicSize = 10;
        Host.RunFrames(1);
        Assert.True(UnityEngine.Object.FindObjectOfType<GradButNotTween>().transform.localScale == new Vector3(2.24f, 2.24f, 1.2f));
    }

    [Fact]
    public void RoomGridTestAttachesAtTheMouseAndRightClickDestroys()
    {
        Play.Start();
        var grid = Play.Grid;
        // Projects a cell centre to screen pixels with the same 30-degree half angle. The world
        // offset is divided by the half extent to give -1 to 1, then mapped onto 0 to width or
        // height.
        void MouseAt(Vector2Int cell)
        {
            var camera = Camera.main;
            var world = grid.GridToWorld(cell) - (Vector2)camera.transform.position;
            float half = -camera.transform.position.z * Mathf.Tan(30 * Mathf.Deg2Rad);
            Host.SetMousePosition((world.x / (half * camera.aspect) + 1) / 2 * Screen.width, (world.y / half + 1) / 2 * Screen.height);
        }
        // The grid tester reports to the console, so output is captured. The finally block
        // restores the console even if a step throws.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            MouseAt(new Vector2Int(2, 0));
            // Key 3 at (2,0) attaches an EnergyBlock there, and key 0 at the unconnected (3,3)
            // logs NoAdjacentNode.
            Host.PressKey("3");
            Host.RunFrames(1);
            MouseAt(new Vector2Int(3, 3));
            Host.PressKey("0");
            Host.RunFrames(1);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Success", log.ToString());
        Assert.Contains("Failure: NoAdjacentNode", log.ToString());
        Assert.Equal("EnergyBlock at (2,0)", grid.GridToNode(new Vector2Int(2, 0)).name);
        MouseAt(new Vector2Int(2, 0));
        // Right-clicking the same cell destroys the room there.
        Host.PressMouseButton(1);
        Host.RunFrames(1);
        Assert.Null(grid.GridToNode(new Vector2Int(2, 0)));
    }

    [Fact]
    public void TweenWaitsHoldACoroutineUntilTheirStateAndFreeItOnKill()
    {
        Play.Start();
        var runner = Play.Core;
        // Starts a one-second DOScale tween and yields a coroutine on the given wait. It counts
        // frames until the coroutine passes it, capped at 100, and kills the tween first when the
        // count reaches killAt.
        int FramesUntil(Func<Tween, CustomYieldInstruction> wait, int killAt = -1)
        {
            var target = new GameObject("Tweened").transform;
            var tween = target.DOScale(2, 1f);
            bool done = false;
            IEnumerator Wait() { yield return wait(tween); done = true; }
            runner.StartCoroutine(Wait());
            int frames = 0;
            for (; !done && frames < 100; frames++)
            {
                if (frames == killAt) DOTween.Kill(target);
                Host.RunFrames(1);
            }
            return frames;
        }
        // Completion after 51 frames and the halfway position after 25 put one tween second at
        // about 50 frames. WaitForStart passes on the first frame.
        Assert.Equal(51, FramesUntil(t => new DOTweenCYInstruction.WaitForCompletion(t)));
        Assert.Equal(51, FramesUntil(t => new DOTweenCYInstruction.WaitForElapsedLoops(t, 1)));
        Assert.Equal(25, FramesUntil(t => new DOTweenCYInstruction.WaitForPosition(t, 0.5f)));
        Assert.Equal(1, FramesUntil(t => new DOTweenCYInstruction.WaitForStart(t)));
        // Killing the tween frees the rewind, kill and completion waits on the next frame: 10
        // gives 11, 20 gives 21 and 5 gives 6.
        Assert.Equal(11, FramesUntil(t => new DOTweenCYInstruction.WaitForRewind(t), 10));
        Assert.Equal(21, FramesUntil(t => new DOTweenCYInstruction.WaitForKill(t), 20));
        Assert.Equal(6, FramesUntil(t => new DOTweenCYInstruction.WaitForCompletion(t), 5));
    }
}
