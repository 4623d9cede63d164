// The start: loads Garage (or, with the argument Arena, the arena alone in debug) and reads lines, as the player's clicks:
//   a method name           calls that public parameterless method on an active script, as its button does
//   <field> <value>         sets the slider or toggle held in that public field
//   throttle|clutch <0..1>  the pedals of the vehicle being pulled
//   wait <seconds>          runs frames for that long
// After each line it runs a frame, and more until the scripts a load woke have started, as a click comes frames after a load,
// then prints each label whose text changed or that was shown again, as name: text. A script's exception is logged, as a frame's;
// a value that is not a number (or true/false for a toggle) is reported and the line skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Drives the scenes from standard input. One line is one click, then frames run and changed labels
/// print.
/// </summary>
public static class Program
{
    // The labels on screen at the last print, and their text.
    static Dictionary<UILabel, string> shown = new Dictionary<UILabel, string> ();

    public static void Main (string[] args)
    {
        // Only the exact first argument Arena opens the arena.
        Scenes.Start (args.Length > 0 && args [0] == "Arena");
        Frames ();
        PrintLabels ();
        string line;
        while (!Engine.quit && (line = Console.ReadLine ()) != null) {
            string[] words = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try {
                // Two words whose first is not wait, throttle or clutch set a field. Otherwise the
                // first word is clicked and any other words are ignored.
                if (words.Length == 2 && words [0] == "wait")
                    Scenes.Run (Parse (words [1]));
                else if (words.Length == 2 && (words [0] == "throttle" || words [0] == "clutch"))
                    Pedal (words [0], Parse (words [1]));
                else if (words.Length == 2)
                    SetWidget (words [0], words [1]);
                else
                    Click (words [0]);
            } catch (FormatException) {
                // Only the parses throw this, and they run only with two words, so words[1]
                // exists.
                Console.WriteLine ("not a value: " + words [1]);
            }
            if (!Engine.quit)
                Frames ();
            PrintLabels ();
        }
    }

    static void Frames ()
    {
        // At least one step always runs, as a frame follows every click.
        do
            Scenes.Step ();
        while (!Engine.quit && Engine.starting);
    }

    /// <summary>
    /// Invariant culture, so 0.5 reads alike under any locale.
    /// </summary>
    static float Parse (string number) { return float.Parse (number, CultureInfo.InvariantCulture); }

    static IEnumerable<MonoBehaviour> Scripts () { return UnityEngine.Object.FindObjectsOfType<MonoBehaviour> (); }

    static void Click (string method)
    {
        foreach (MonoBehaviour script in Scripts ()) {
            // Only public parameterless instance methods match. The first script found with one is
            // the only one called.
            MethodInfo m = script.GetType ().GetMethod (method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (m != null) {
                Engine.Logged (() => m.Invoke (script, null));
                return;
            }
        }
        Console.WriteLine ("no button calls " + method);
    }

    static void SetWidget (string field_name, string value)
    {
        foreach (MonoBehaviour script in Scripts ()) {
            FieldInfo field = script.GetType ().GetField (field_name, BindingFlags.Public | BindingFlags.Instance);
            // A field that is missing, null or of another type moves on to the next script.
            object widget = field == null ? null : field.GetValue (script);
            if (widget is UISlider) {
                ((UISlider)widget).value = Parse (value);
                return;
            }
            if (widget is UIToggle) {
                ((UIToggle)widget).value = bool.Parse (value);
                return;
            }
        }
        Console.WriteLine ("no slider or toggle " + field_name);
    }

    static void Pedal (string pedal, float value)
    {
        Controller controller = UnityEngine.Object.FindObjectsOfType<Controller> ().FirstOrDefault ();
        if (controller == null) {
            Console.WriteLine ("no vehicle is being pulled");
            return;
        }
        AxisCarController acc = controller.vehicle.GetComponent<AxisCarController> ();
        if (pedal == "throttle")
            acc.throttleInput = value;
        else
            acc.clutchInput = value;
    }

    // A label is printed when its text changed, or when it was hidden and is shown again.
    static void PrintLabels ()
    {
        Dictionary<UILabel, string> now = new Dictionary<UILabel, string> ();
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel> ()) {
            string text = label.text ?? string.Empty, before;
            // A label absent at the last print prints only if its text is not empty. Null text
            // counts as empty.
            if (!shown.TryGetValue (label, out before) ? text.Length > 0 : before != text)
                Console.WriteLine (label.name + ": " + text.Replace ("\n", " / "));
            now [label] = text;
        }
        // Labels no longer found are forgotten, so a label found again counts as new.
        shown = now;
    }
}
