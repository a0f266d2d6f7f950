// The host's part: builds the scene, then runs frames on typed commands (wait S, press K,
// hold K S) and prints the screen after each: the camera's position, the text of every active
// TextMesh and, while it shows, the life bar. An optional argument sets GameManager.startArea, as
// the inspector would.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static void Frames(float seconds)
    {
        // Converts seconds to a whole frame count at the target frame rate, so at a target of 60 a
        // wait of 1.5 s runs 90 frames. The loop stops early once the game asks to quit.
        int count = (int)Math.Round(seconds * Application.targetFrameRate);
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.RunFrame();
    }

    static void Print()
    {
        Console.WriteLine("--- " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s, camera " + Camera.main.transform.position);
        foreach (var label in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            if (label.text != "") Console.WriteLine("  " + label.text);
        var lifeBar = UnityEngine.Object.FindObjectOfType<LifeBar>();
        if (lifeBar != null)
        {
            // Only direct children of the LifeBar that carry an Image count as icons.
            var icons = Enumerable.Range(0, lifeBar.transform.childCount)
                .Select(i => lifeBar.transform.GetChild(i).GetComponent<Image>()).Where(image => image != null).ToList();
            // An icon counts as filled when its alpha is above 0.5, so three bright icons out of
            // five print as "3 of 5".
            Console.WriteLine("  life bar: " + icons.Count(image => image.color.a > 0.5f) + " of " + icons.Count);
        }
    }

    static int Main(string[] args)
    {
        // Setting the invariant culture for this thread and for new threads makes parsed and
        // printed numbers use a dot as the decimal separator on every machine, so "0.5" always
        // reads as a half.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // A first argument that is not an integer makes int.Parse throw before any scene exists.
        Scene.Build(args.Length > 0 ? int.Parse(args[0]) : 0);

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // Needs an initial value because the short-circuit below leaves TryParse uncalled for
            // "wait".
            KeyCode key = KeyCode.Space;
            // A command other than "wait" needs a second word that Enum.TryParse accepts as a
            // KeyCode name, such as LeftArrow. A wrong command word with a valid key, such as
            // "jump Space", passes this check and reaches the usage message below.
            if (words[0] != "wait" && (words.Length < 2 || !Enum.TryParse(words[1], out key)))
            {
                Console.WriteLine("unknown key: " + line);
                continue;
            }
            if (words[0] == "wait" && words.Length == 2)
            {
                Frames(float.Parse(words[1], CultureInfo.InvariantCulture));
            }
            else if (words[0] == "press" && words.Length == 2)
            {
                // Holds the key for one frame and then runs one frame with no keys held, so a
                // key-down is seen once and is followed by a release.
                Engine.SetHeldKeys(new[] { key });
                Engine.RunFrame();
                Engine.SetHeldKeys(new KeyCode[0]);
                Engine.RunFrame();
            }
            else if (words[0] == "hold" && words.Length == 3)
            {
                Engine.SetHeldKeys(new[] { key });
                Frames(float.Parse(words[2], CultureInfo.InvariantCulture));
                // The release only takes effect during the frames of the next command, because no
                // frame runs after it here.
                Engine.SetHeldKeys(new KeyCode[0]);
            }
            else
            {
                Console.WriteLine("commands: wait S | press K | hold K S");
                continue;
            }
            Print();
        }
        // Reached when the game asked to quit, or when input ended.
        if (Engine.QuitRequested) Console.WriteLine("quit");
        return 0;
    }
}
