// Stands in for the Unity player's start: the project settings, the first scene of the build, then typed
// commands in place of the player's hands and a printout in place of the screen.
using System;
using System.Globalization;
using DG.Tweening;
using GoogleMobileAds;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal static class Program
{
    private static void Main()
    {
        // With the invariant culture, float.Parse and the "0.0" formats in the printout always use
        // a dot, whatever the machine's locale, so "wait 0.5" parses the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        EngineHost.SetApplication("com.velravel.rings", RuntimePlatform.Android);
        // The game plays and kills its own tweens.
        DOTween.defaultAutoPlay = AutoPlay.None;
        DOTween.defaultAutoKill = false;
        Scenes.Register();
        EngineHost.Start(typeof(LevelController).Assembly);
        // The screen is printed once before the first command, so the opening scene is shown
        // without any input.
        GameScreen.Print();

        string line;
        // End of input (a null line) or "quit" ends the loop. Blank lines are skipped silently,
        // without an echo or a printout.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }

            Console.WriteLine("> " + line.Trim());
            bool known;
            // A bad number, an unknown key name or a similar parse failure counts as an unknown
            // command instead of ending the program.
            try
            {
                known = Run(words);
            }
            catch (Exception exception) when (exception is FormatException || exception is OverflowException || exception is ArgumentException)
            {
                known = false;
            }

            if (known)
            {
                GameScreen.Print();
            }
            else
            {
                Console.WriteLine("unknown command (try: wait S, press N, axis NAME V, key NAME down|up, click NAME, ad watch|close, quit)");
            }
        }
    }

    private static bool Run(string[] words)
    {
        // The verb is joined with the word count, so "wait 2" becomes "wait2". A wrong count, such
        // as "wait" alone ("wait1"), falls to default, which means words[1] and words[2] are only
        // read when they exist.
        switch (words[0] + words.Length)
        {
            case "wait2":
                EngineHost.Run(float.Parse(words[1]));
                return true;
            case "press2":
                // Pressed on one frame, let go on the next: the game acts on the release.
                InputHost.PressButton(int.Parse(words[1]));
                EngineHost.Step();
                EngineHost.Step();
                return true;
            case "axis3":
                InputHost.SetAxis(words[1], float.Parse(words[2]));
                return true;
            case "key3":
                // Anything other than down or up is rejected before the key name is parsed.
                if (words[2] != "down" && words[2] != "up")
                {
                    return false;
                }

                EngineHost.SetKey(Enum.Parse<KeyCode>(words[1], true), words[2] == "down");
                return true;
            case "click2":
                Click(words[1]);
                // A step follows the click, as it follows ad actions, before the screen is
                // printed.
                EngineHost.Step();
                return true;
            case "ad2":
                if (words[1] == "watch")
                {
                    AdsHost.Watch();
                }
                else if (words[1] == "close")
                {
                    AdsHost.Close();
                }
                else
                {
                    return false;
                }

                EngineHost.Step();
                return true;
            default:
                return false;
        }
    }

    // Taps the named UI element as the event system would: only an active, interactable one.
    private static void Click(string name)
    {
        foreach (GameObject root in EngineHost.RootGameObjects())
        {
            foreach (Selectable selectable in root.GetComponentsInChildren<Selectable>())
            {
                // The first match in root order, then hierarchy order, is clicked; later objects
                // with the same name never are. activeInHierarchy also rules out objects under an
                // inactive parent.
                if (selectable.name == name && selectable.gameObject.activeInHierarchy && selectable.IsInteractable())
                {
                    // The left button is set explicitly, since Unity UI's Button ignores clicks
                    // from other buttons.
                    PointerEventData tap = new PointerEventData(null) { button = PointerEventData.InputButton.Left };
                    ExecuteEvents.Execute(selectable.gameObject, tap, ExecuteEvents.pointerClickHandler);
                    return;
                }
            }
        }

        // This is reached when no active, interactable selectable has the name. Run still treats
        // the command as known, so the screen is printed afterwards.
        Console.WriteLine("cannot click " + name);
    }
}
