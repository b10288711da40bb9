/*
 * Turns one line of text into one simulated player action, then advances the engine by frames. Run
 * splits the line into words and chooses the command by the first word. Object paths are the rest
 * of the line, so they may hold spaces, and At resolves them. Press, drag and release share the
 * finger state, so drags and a finger release act on the last press. A stick drag is remembered,
 * and the next release ends it instead of the finger. Input commands such as tilt, scroll and
 * touches only set state, while most others run one frame after acting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A player's input as typed commands: time passing, taps, pointer and thumbstick drags, pinches,
/// device tilt, collisions, and what a player would see of an object.
/// </summary>
public class Commands
{
    /// <summary>
    /// One simulated frame is a thirtieth of a second, and wait converts seconds into a count of
    /// these steps.
    /// </summary>
    public const float FrameLength = 1 / 30f;
    /// <summary>
    /// The pointer that press, drag and release act on; its device position accumulates across
    /// drags.
    /// </summary>
    POINTER_INFO finger;
    bool fingerDown;
    /// <summary>
    /// Set by stick and cleared by release, so a release ends a stick drag before it lets go of the
    /// finger.
    /// </summary>
    UIInteractivePanel stick;
    /// <summary>
    /// Game time of the last press; Pointer uses it to back-date finger time stamps.
    /// </summary>
    float pressTime;

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads the same under any locale; a malformed
    /// number throws FormatException.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Frames(float seconds)
    {
        // Rounds to whole frames with at least one: "wait 1" runs 30 frames, and "wait 0.01"
        // rounds 0.3 down to 0 but still runs 1.
        int n = Math.Max(1, (int)Math.Round(seconds / FrameLength));
        for (int i = 0; i < n; i++) Engine.Frame(FrameLength);
    }

    static GameObject At(string path)
    {
        GameObject go = Engine.Find(path);
        // A missing object stops the command with its path in the message, rather than failing
        // later on a null component lookup.
        if (go == null) throw new ArgumentException("no object at " + path);
        return go;
    }

    public void Run(string line)
    {
        // Null separators split on any whitespace, and empty entries are dropped so repeated
        // spaces make no blank words; an empty line leaves w empty and the next line throws.
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // rest is everything after the command word, so "show 3dRoot/Nighttime Water" keeps the
        // path with its space whole.
        string rest = line.Trim().Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "wait": Frames(F(w[1])); break;
            case "tap":
                // Tap reports whether the button reacted. A refusal is printed rather than thrown,
                // and a frame runs either way.
                if (!At(rest).GetComponent<UIButton>().Tap()) Console.WriteLine("(the button does not respond)");
                Engine.Frame(FrameLength);
                break;
            case "press":
                pressTime = Time.time;
                // Id 0 is the finger. origPos and devicePos start equal so that later drags add
                // onto the press point.
                finger = new POINTER_INFO { id = 0, evt = POINTER_INFO.INPUT_EVENT.PRESS, origPos = new Vector3(F(w[1]), F(w[2]), 0) };
                finger.devicePos = finger.origPos;
                fingerDown = true;
                Pointer(finger);
                break;
            case "drag":
                Vector3 delta = new Vector3(F(w[1]), F(w[2]), 0);
                finger.evt = POINTER_INFO.INPUT_EVENT.DRAG;
                // Drags are relative. After "press 100 100" and two "drag 10 0", devicePos is
                // (120,100), while inputDelta holds only the latest (10,0).
                finger.devicePos += delta;
                finger.inputDelta = delta;
                Pointer(finger);
                break;
            case "stick":
                // The path is every word between the command and the last two, which are the x and
                // y delta, so "stick GUI/FlightGUI/BottomControls/FlyStick 5 -3" names FlyStick.
                stick = At(string.Join(" ", w, 1, w.Length - 3)).GetComponent<UIInteractivePanel>();
                // Stick events use id 1 to stay apart from the finger, and they keep the real
                // clock time because Pointer re-stamps only id 0.
                POINTER_INFO s = new POINTER_INFO { id = 1, evt = POINTER_INFO.INPUT_EVENT.DRAG, inputDelta = new Vector3(F(w[w.Length - 2]), F(w[w.Length - 1]), 0), timeStamp = DateTime.Now };
                // The panel receives the drag directly and is then dispatched through the UI
                // manager as well.
                stick.Drag(ref s);
                Pointer(s);
                break;
            case "release":
                // A pending stick takes priority, and only a later release lets go of a held
                // finger; with neither held, nothing is sent and no frame runs.
                if (stick != null)
                {
                    stick = null;
                    Pointer(new POINTER_INFO { id = 1, evt = POINTER_INFO.INPUT_EVENT.RELEASE, timeStamp = DateTime.Now });
                }
                else if (fingerDown)
                {
                    fingerDown = false;
                    finger.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
                    // The delta is cleared so the release does not repeat the last drag's
                    // movement.
                    finger.inputDelta = Vector3.zero;
                    Pointer(finger);
                }
                break;
            // Only the count changes here; pinch overrides it for one frame and restores this
            // value afterwards.
            case "touches": Input.touchCount = int.Parse(w[1]); break;
            case "pinch":
                // The two touches start from fixed points and move by half the amount: "pinch 40"
                // puts them at x 360 and 600 with deltas -20 and +20, and a negative amount draws
                // them together.
                float half = F(w[1]) / 2;
                int fingers = Input.touchCount;
                Input.touchCount = 2;
                Input.touches = new[] { new Touch { position = new Vector2(380 - half, 320), deltaPosition = new Vector2(-half, 0) },
                    new Touch { position = new Vector2(580 + half, 320), deltaPosition = new Vector2(half, 0) } };
                // The two-finger state lasts exactly one frame; then the previous count returns
                // and the array resets to two default touches.
                Engine.Frame(FrameLength);
                Input.touchCount = fingers;
                Input.touches = new Touch[2];
                break;
            case "tilt": Input.acceleration = new Vector3(F(w[1]), F(w[2]), F(w[3])); break;
            case "scroll": Input.scrollWheel = F(w[1]); break;
            case "collide":
                GameObject target = At(rest);
                // A collision built from the target's own collider is sent as OnCollisionEnter,
                // then one frame runs.
                Engine.Send(target, "OnCollisionEnter", new Collision(target.GetComponent<Collider>()));
                Engine.Frame(FrameLength);
                break;
            case "show": Show(At(rest).transform, 0); break;
            case "prefs":
                // Values print in invariant form, so floats show '.' on any locale.
                foreach (KeyValuePair<string, object> p in PlayerPrefs.All)
                    Console.WriteLine(p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
                break;
            // An unknown first word throws, so a typo stops the script rather than being skipped.
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }

    /// <summary>The pointer event goes to the UI kit's listeners, then a frame runs. The time stamp
    /// is the press as the game's clock saw it.</summary>
    void Pointer(POINTER_INFO info)
    {
        // The stamp is now minus the game time since the press, so if 2 game seconds passed during
        // 0.1 real seconds, the stamp lies 2 seconds in the past.
        if (info.id == 0) info.timeStamp = DateTime.Now - TimeSpan.FromSeconds(Time.time - pressTime);
        UIManager.instance.Dispatch(info);
        Engine.Frame(FrameLength);
    }

    /// <summary>
    /// Prints t and then all its descendants depth-first, indented two spaces per level, with
    /// position, scale and each visible component state.
    /// </summary>
    static void Show(Transform t, int depth)
    {
        List<string> seen = new List<string>();
        foreach (Component c in t.gameObject.GetComponents())
        {
            // Each component adds at most one entry, by the first test it matches; component types
            // not tested are not listed.
            if (c is SpriteText) seen.Add("text \"" + ((SpriteText)c).Text + "\"");
            else if (c is UIButton) seen.Add(((UIButton)c).controlIsEnabled ? "button enabled" : "button disabled");
            else if (c is AudioSource) seen.Add(((AudioSource)c).isPlaying ? "playing" : "silent");
            else if (c is Renderer && ((Renderer)c).material != null) seen.Add("colour " + ((Renderer)c).material.color);
            else if (c is PackedSprite) seen.Add("tint " + ((PackedSprite)c).color);
        }
        // Rotation is printed only when w is not within 0.00001 of ±1, that is, away from
        // identity. Inactive objects are marked but still printed along with their children.
        Console.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.active ? "" : " (inactive)")
            + " at " + t.localPosition + " scale " + t.localScale
            + (t.localRotation.w < 0.99999f && t.localRotation.w > -0.99999f ? " turned " + t.localRotation.eulerAngles : "") + (seen.Count > 0 ? ": " + string.Join(", ", seen) : ""));
        foreach (Transform c in t) Show(c, depth + 1);
    }
}
