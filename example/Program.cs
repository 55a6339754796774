/*
 * Drives the engine from standard input: after scene 0 is built, each line is split into words,
 * and the first word picks one of three commands until input ends. A "frames" command advances the
 * given number of frames and then prints the screen. A "click" command sends the named method,
 * with an optional value, to an active object, then runs one frame so that the effects appear in
 * the printout. A "key" command only queues the press, which Input.GetKeyDown sees during the next
 * frame.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The host's part: builds scene 0, runs frames and reads typed commands, one a line.
Engine.Open(Scene.Build);
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    switch (words[0])
    {
        // A missing or non-numeric N falls through to the usage line; zero or a negative N runs no
        // frame but still prints the screen.
        case "frames" when words.Length == 2 && int.TryParse(words[1], out int n):
            for (int i = 0; i < n; i++) Engine.Frame();
            Print();
            break;
        case "click" when words.Length >= 3:
            GameObject target = GameObject.Find(words[1]);
            if (target == null)
            {
                Console.WriteLine("no active object " + words[1]);
                break;
            }
            target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
            Engine.Frame();
            Print();
            break;
        case "key" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key):
            Engine.Press(key);
            break;
        default:
            Console.WriteLine("commands: frames N | click OBJECT METHOD [VALUE] | key K");
            break;
    }
}

// The screen: each active Text, the progress bar, the panels and buttons shown, the player's position.
static void Print()
{
    foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) Console.WriteLine($"  {t.name}: {t.text}");
    GameObject bar = GameObject.Find("Progress");
    if (bar != null) Console.WriteLine($"  progress: {bar.GetComponent<Image>().fillAmount:F2}");
    string[] shown = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.name).Where(n => n.EndsWith("Panel") || n.EndsWith("Button")).ToArray();
    Console.WriteLine("  shown: " + string.Join(", ", shown));
    GameObject player = GameObject.Find("Player");
    if (player != null) Console.WriteLine("  player: " + player.transform.position);
}
