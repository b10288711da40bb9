/*
 * Builds every plane's part tree under a root from one flat table, giving each part its stats, a
 * fill material and a wireframe, and each wing five missiles. A plane row starts with its name and
 * PlaneID, followed by groups of eleven values per part: container, node name, display name and
 * eight stats. Add walks each row in steps of eleven and reads the values by offset. Planes are
 * spaced 40 apart along x, and only when bodies is true does each plane get a rigidbody.
 */
using UnityEngine;
using static Build;

/// <summary>
/// The planes the hangar builds from and the flight test flies: each plane holds
/// Fuselage, Wings, Tails and Engines, each part a PlanePart with its stats as 0-1 factors, and
/// each wing a Weapons child holding five missiles. The hangar's ArtRoot3D and the flight's
/// PlaneSetupRoot hold the same tree.
/// </summary>
public static class Planes
{
    // name, weight, drag, lift, thrust, carrying capacity, handling, fuel consumption, stability
    static readonly object[][] Parts =
    {
        new object[] { "Falcon", PlanePart.PlaneID.F16,
            "Fuselage", "Body1", "FALCON BODY 1", .15f, .3f, .05f, 0f, 0f, 0f, 0f, 0f,
            "Fuselage", "Body2", "FALCON BODY 2", .2f, .35f, .05f, 0f, .3f, 0f, 0f, 0f,
            "Wings", "Wing1", "FALCON WING 1", .08f, .25f, .25f, 0f, 0f, .7f, 0f, 0f,
            "Wings", "Wing2", "FALCON WING 2", .12f, .3f, .35f, 0f, 0f, .5f, 0f, 0f,
            "Tails", "Tail1", "FALCON TAIL 1", .04f, .1f, .05f, 0f, 0f, 0f, 0f, .3f,
            "Tails", "Tail2", "FALCON TAIL 2", .05f, .15f, .08f, 0f, 0f, 0f, 0f, .6f,
            "Engines", "Engine1", "FALCON ENGINE 1", .1f, .1f, 0f, .55f, 0f, 0f, .4f, 0f,
            "Engines", "Engine2", "FALCON ENGINE 2", .15f, .15f, 0f, .9f, 0f, 0f, .8f, 0f },
        new object[] { "Hauler", PlanePart.PlaneID.C5,
            "Fuselage", "Body1", "HAULER BODY 1", .35f, .4f, .1f, 0f, .8f, 0f, 0f, 0f,
            "Fuselage", "Body2", "HAULER BODY 2", .45f, .45f, .1f, 0f, 1f, 0f, 0f, 0f,
            "Wings", "Wing1", "HAULER WING 1", .12f, .3f, .4f, 0f, 0f, .3f, 0f, 0f,
            "Wings", "Wing2", "HAULER WING 2", .15f, .35f, .5f, 0f, 0f, .2f, 0f, 0f,
            "Tails", "Tail1", "HAULER TAIL 1", .04f, .1f, .05f, 0f, 0f, 0f, 0f, .5f,
            "Tails", "Tail2", "HAULER TAIL 2", .06f, .15f, .1f, 0f, 0f, 0f, 0f, .8f,
            "Engines", "Engine1", "HAULER ENGINE 1", .1f, .1f, 0f, .4f, 0f, 0f, .3f, 0f,
            "Engines", "Engine2", "HAULER ENGINE 2", .15f, .15f, 0f, .6f, 0f, 0f, .6f, 0f },
    };

    /// <summary>
    /// Categories and Containers pair by index; a container name not listed gives IndexOf -1, which
    /// is out of range.
    /// </summary>
    static readonly PlanePart.PartCategory[] Categories = { PlanePart.PartCategory.Fuselage, PlanePart.PartCategory.Wing, PlanePart.PartCategory.Tail, PlanePart.PartCategory.Engine };
    static readonly string[] Containers = { "Fuselage", "Wings", "Tails", "Engines" };

    public static void Add(Transform root, Material fill, bool bodies)
    {
        float x = 0;
        foreach (object[] plane in Parts)
        {
            Transform p = N(root, (string)plane[0], x, 0, 0);
            // The first plane sits at x 0 and the second at 40.
            x += 40;
            if (bodies) Add<Rigidbody>(p);
            // For Falcon's first part, i = 2 reads "Fuselage", "Body1" and "FALCON BODY 1", then
            // weight .15 at i+3 through stability 0 at i+10; the next part starts at 13.
            for (int i = 2; i < plane.Length; i += 11)
            {
                Transform t = N(p, plane[i] + "/" + plane[i + 1]);
                PlanePart part = Add<PlanePart>(t);
                part.ID = (PlanePart.PlaneID)plane[1];
                part.Category = Categories[System.Array.IndexOf(Containers, (string)plane[i])];
                part.PartName = (string)plane[i + 2];
                // The unboxing casts need float values, so a stat written as a double literal
                // would throw InvalidCastException.
                part.Weight = (float)plane[i + 3];
                part.AirDrag = (float)plane[i + 4];
                part.WingArea = (float)plane[i + 5];
                part.EngineThrust = (float)plane[i + 6];
                part.CarryingCapacity = (float)plane[i + 7];
                part.Handling = (float)plane[i + 8];
                part.FuelConsumption = (float)plane[i + 9];
                part.Stability = (float)plane[i + 10];
                Look(t, fill);
                // Only wings get missiles; payload is 0.2 times the index, so Missile1 to Missile5
                // carry 0.2 to 1.0, and their ID is left unset.
                if (part.Category == PlanePart.PartCategory.Wing)
                    for (int m = 1; m <= 5; m++)
                    {
                        Transform missile = N(t, "Weapons/Missile" + m);
                        PlanePart mp = Add<PlanePart>(missile);
                        mp.Category = PlanePart.PartCategory.Other;
                        // Names read like "FALCON MISSILE 3".
                        mp.PartName = plane[0].ToString().ToUpper() + " MISSILE " + m;
                        mp.Payload = 0.2f * m;
                        Look(missile, fill);
                    }
            }
        }
    }

    static void Look(Transform t, Material fill)
    {
        // Every part and missile shares the one fill material passed in.
        Add<MeshRenderer>(t).material = fill;
        Add<WireFrameLineRenderer>(t);
    }
}
