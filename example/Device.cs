// The host's part: starts the game as Unity would, turns typed commands into the device's touches and keys,
// and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the game without a screen and lets typed commands stand in for a player. Start registers
/// the scenes built in code, loads Boot and runs half a second of frames. Run parses one command,
/// finds the object with the given name and delivers the tap, touch, slider value, key state or
/// tilt inside Frame, which advances the engine two fixed steps. Screen reads back the game state,
/// the visible texts, buttons, touch targets, tip, plane, checkpoint and banner as lines of text.
/// The anchors dictionary persists across Run calls, so the first press, release or drag on a name
/// fixes the point that later drags are offset from.
/// </summary>
public class Device
{
    /// <summary>
    /// This is thirty steps per second of game time; wait converts seconds into a count of these
    /// steps.
    /// </summary>
    public const float FrameLength = 1f / 30f;

    /// <summary>
    /// Each object's position when a press, release or drag first names it. Entries are never
    /// replaced or cleared, so an object that moves is still touched at its first position.
    /// </summary>
    readonly Dictionary<string, Vector2> anchors = new Dictionary<string, Vector2>();

    /// <summary>The first scene's objects, then the first frame.</summary>
    public static Device Start()
    {
        Scenes.Register();
        Engine.LoadScene("Boot");
        Device device = new Device();
        // With FrameLength at 1/30, 0.5 seconds rounds to 15 frames, which gives Boot's scripts
        // time to start before the first screen is printed.
        device.Run("wait 0.5");
        return device;
    }

    /// <summary>The frame that takes the input, then the one that the player sees after it.</summary>
    public void Frame(Action input)
    {
        // The input runs inside the first step. The second step lets scripts react to what it
        // changed before Screen reads the result.
        Engine.Frame(FrameLength, input);
        Engine.Frame(FrameLength);
    }

    /// <summary>Carries out one command in a frame; returns why it can't be carried out, or null.</summary>
    public string Run(string line)
    {
        // Runs of spaces are dropped, so "tap  Play" splits into two words, and a blank line
        // returns null without running any frame.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        // For most commands the second word is the target's name; it is "" when the command has no
        // argument.
        string name = words.Length > 1 ? words[1] : "";
        float[] numbers = new float[words.Length];
        for (int i = 1; i < words.Length; i++)
        {
            // Every word after the command is parsed, and numbers[0] stays 0. A failed parse of
            // the second word is allowed, because it is usually a name, except for wait and tilt,
            // where it must be a number. For example, "drag Joystick 40 -20" gives numbers 0, 0,
            // 40, -20.
            if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]) && (i > 1 || words[0] == "wait" || words[0] == "tilt"))
            {
                return "not a number: " + words[i];
            }
        }
        // When several objects share the name, the first one FindObjectsOfType returns is used.
        GameObject shown = Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name);
        switch (words[0])
        {
            case "tap":
                // Only a Button component that is enabled counts. Its onClick delegate is called
                // inside the input frame.
                Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled);
                if (button == null) return "no button " + name + " is shown";
                Frame(() => button.onClick());
                return null;
            case "press":
            case "release":
            case "drag":
                if (shown == null) return "nothing named " + name + " is shown";
                if (words[0] == "drag" && words.Length < 4) return "drag takes a name, DX and DY";
                // The anchor is taken from the object's world position the first time its name is
                // used.
                if (!anchors.ContainsKey(name)) anchors[name] = shown.transform.position;
                // A press or release lands on the anchor itself; a drag adds DX and DY to it. For
                // example, an anchor of (150, 150) with "drag Joystick 40 -20" gives (190, 130).
                PointerEventData data = new PointerEventData { position = anchors[name] + (words[0] == "drag" ? new Vector2(numbers[2], numbers[3]) : Vector2.zero) };
                Frame(() =>
                {
                    // GetComponents searches only the named object itself, so handlers on its
                    // children get no event.
                    if (words[0] == "press") foreach (IPointerDownHandler h in shown.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
                    if (words[0] == "release") foreach (IPointerUpHandler h in shown.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
                    if (words[0] == "drag") foreach (IDragHandler h in shown.GetComponents<IDragHandler>()) h.OnDrag(data);
                });
                return null;
            case "slide":
                Slider slider = shown == null ? null : shown.GetComponent<Slider>();
                if (slider == null) return "no slider " + name + " is shown";
                if (words.Length < 3) return "slide takes a name and a value";
                // The value is clamped, so "slide Throttle 1.5" sets 1 and "slide Throttle -2"
                // sets 0.
                Frame(() => slider.value = Mathf.Clamp01(numbers[2]));
                return null;
            case "key":
            case "unkey":
                KeyCode key;
                // The name must match a KeyCode member exactly, such as "Space". The key stays
                // held until a matching unkey.
                if (!Enum.TryParse(name, out key)) return "no key " + name;
                Input.SetKey(key, words[0] == "key");
                Frame(null);
                return null;
            case "tilt":
                if (words.Length < 4) return "tilt takes X, Y and Z";
                // The new acceleration stays in effect for every later frame until the next tilt.
                Input.acceleration = new Vector3(numbers[1], numbers[2], numbers[3]);
                Frame(null);
                return null;
            case "wait":
                // A negative time is rejected. Zero passes the check but runs no frames.
                if (words.Length < 2 || numbers[1] < 0f) return "wait takes a number of seconds";
                // The number of steps is rounded: 1 second gives 30, and 0.02 seconds gives
                // round(0.6), which is 1. The loop stops early if the game quits.
                for (int i = 0; i < Mathf.RoundToInt(numbers[1] / FrameLength) && !Engine.quit; i++) Engine.Frame(FrameLength);
                return null;
        }
        // This is reached only when the first word matches none of the cases above.
        return "unknown command " + words[0] + " (tap, press, release, drag, slide, key, unkey, tilt, wait)";
    }

    /// <summary>The screen as text.</summary>
    public string Screen()
    {
        List<string> lines = new List<string>();
        // The level index is shown starting from 1, so a currentLevel of 0 prints "level 1".
        lines.Add(string.Format(CultureInfo.InvariantCulture, "state {0}  time x{1:0.00}  level {2}", Game.state, Time.timeScale, Game.currentLevel + 1));
        // Text that is disabled or empty is left out.
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != ""))
        {
            lines.Add("  " + text.name + ": " + text.text);
        }
        // Buttons are listed whether or not they are enabled. Distinct folds repeated names into
        // one, such as several "Back" links.
        lines.Add("  buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Select(b => b.name).Distinct()));
        // The touch list holds enabled behaviours that accept a pointer press, then every slider
        // with its value to two decimals.
        IEnumerable<string> touch = Object.FindObjectsOfType<MonoBehaviour>().Where(m => m is IPointerDownHandler && m.enabled).Select(m => m.name)
            .Concat(Object.FindObjectsOfType<Slider>().Select(s => string.Format(CultureInfo.InvariantCulture, "{0} {1:0.00}", s.name, s.value)));
        if (touch.Any()) lines.Add("  touch: " + string.Join(", ", touch));
        CaptionManager captions = Object.FindObjectOfType<CaptionManager>();
        // Only the first enabled tip image is shown.
        Image tip = captions == null ? null : captions.tips.FirstOrDefault(t => t.enabled);
        if (tip != null) lines.Add("  tip: " + tip.name);
        PlaneController plane = PlaneController.current;
        if (plane != null)
        {
            // The checks run in order: hidden if the plane is inactive, then crashed, then in the
            // air, else on the ground. The cargo count is added only when it is above zero.
            lines.Add(string.Format(CultureInfo.InvariantCulture, "  plane: {0} throttle {1:0.00} altitude {2} {3}{4}", plane.transform.position, PlaneController.throttle, PlaneController.altitude,
                !plane.gameObject.activeInHierarchy ? "hidden" : PlaneController.crashed ? "crashed" : PlaneController.inAir ? "in the air" : "on the ground",
                plane.GetComponent<CargoModule>().loadedCargo > 0 ? "  cargo " + plane.GetComponent<CargoModule>().loadedCargo : ""));
        }
        if (Checkpoint.current != null) lines.Add("  checkpoint: " + Checkpoint.current.name + " distance " + PlaneController.distance);
        if (AdmobAd.Instance().bannerShown) lines.Add("  banner ad shown");
        return string.Join(Environment.NewLine, lines);
    }
}
