// The host's part: starts the game on the title screen, turns each typed line into input for one step
// and prints the active scene and every visible UI text.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Host.Start(Scenes.Register);
PrintScreen();
string line;
while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
    int frames = 1;
    if (words.Count > 0 && int.TryParse(words[^1], out var count) && !(words.Count >= 3 && words[^3] == "mouse"))
    {
        frames = count;
        words.RemoveAt(words.Count - 1);
    }
    for (int i = 0; i < words.Count; i++)
    {
        switch (words[i])
        {
            case "left": Host.SetAxis("Horizontal", -1); break;
            case "right": Host.SetAxis("Horizontal", 1); break;
            case "up": Host.SetAxis("Vertical", 1); break;
            case "down": Host.SetAxis("Vertical", -1); break;
            case "A": Host.PressButton("A Button"); break;
            case "B": Host.PressButton("B Button"); break;
            case "rclick": Host.PressMouseButton(1); break;
            case "mouse" when i + 2 < words.Count:
                Host.SetMousePosition(float.Parse(words[i + 1]), float.Parse(words[i + 2]));
                i += 2;
                break;
            case var key when key.Length == 1 && char.IsLetterOrDigit(key[0]): Host.PressKey(key); break;
            default: Console.WriteLine($"unknown word: {words[i]}"); break;
        }
    }
    Host.RunFrames(frames);
    Host.SetAxis("Horizontal", 0);
    Host.SetAxis("Vertical", 0);
    PrintScreen();
}

static void PrintScreen()
{
    Console.WriteLine($"== {SceneManager.GetActiveScene().name}");
    var texts = UnityEngine.Object.FindObjectsOfType<Text>().Select(text => (text.gameObject, text.text))
        .Concat(UnityEngine.Object.FindObjectsOfType<TMP_Text>().Select(text => (text.gameObject, text.text)));
    foreach (var (owner, text) in texts)
    {
        var group = owner.GetComponentInParent<CanvasGroup>();
        if (!string.IsNullOrEmpty(text) && (group == null || group.alpha > 0f)) Console.WriteLine($"{owner.name}: {text}");
    }
}
