// The start: does the Unity player's part. It builds the scenes, loads "Title", then runs frames and reads typed
// input, one command a line, until quit or the end of input.
using System;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

Scenes.Register();
Host.Load("Title");
Host.Run(0.5f);

// Reading stops at end of input, where ReadLine returns null, or at a line that reads "quit" once
// trimmed.
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    // Empty entries are dropped, so "  wait   2" gives ["wait", "2"]; a blank line gives no words
    // and is skipped without being echoed.
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) continue;
    Console.WriteLine("> " + line);
    // Invariant culture makes "0.5" parse as one half whatever the machine's locale is.
    float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
    try
    {
        switch (w[0])
        {
            case "wait": Host.Run(F(1)); break;
            // An optional third word sets the timeout; without it, 30 is used.
            case "waitfor": Console.WriteLine(w[1] + (Host.RunUntil(() => GameObject.Find(w[1]) != null, w.Length > 2 ? F(2) : 30f) ? " is active" : " is not active")); break;
            case "click": Done(Host.Click(w[1]), "no button to press: " + w[1]); break;
            case "key": Host.Key(Enum.Parse<KeyCode>(w[1])); break;
            case "press": Host.Press(F(1), F(2)); break;
            case "move": Host.Move(F(1), F(2)); break;
            case "release": Host.Release(F(1), F(2)); break;
            case "collide": Done(Host.Collide(w[1], w[2]), "no contact: " + line); break;
            case "trigger": Done(Host.Trigger(w[1], w[2]), "no contact: " + line); break;
            case "screen":
                foreach (Text t in Host.Active<Text>()) Console.WriteLine("  " + t.name + ": " + t.text.Replace("\n", " "));
                Console.WriteLine("  buttons: " + string.Join(" ", Host.Active<Button>().Select(b => b.interactable ? b.name : "(" + b.name + ")")));
                break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("bad command: " + line);
    }
}

// Runs Host.Frame only when the action succeeded; otherwise it prints the given message.
static void Done(bool ok, string otherwise)
{
    if (ok) Host.Frame();
    else Console.WriteLine(otherwise);
}
