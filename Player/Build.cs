using UnityEngine;

/// <summary>
/// Helpers the scene builders use to lay out objects by path, with blank art.
/// </summary>
public static class Build
{
    /// <summary>The object at a '/' path under parent, made with its missing parents; with no
    /// parent, the path starts at a new root object.</summary>
    public static Transform N(Transform parent, string path, float x = 0, float y = 0, float z = 0)
    {
        Transform t = parent;
        foreach (string part in path.Split('/'))
        {
            Transform next = t ? t.FindChild(part) : null;
            if (!next)
            {
                next = new GameObject(part).transform;
                next.parent = t;
                next.localPosition = Vector3.zero;
            }
            t = next;
        }
        t.localPosition = new Vector3(x, y, z);
        return t;
    }

    public static T Add<T>(Transform t) where T : Component { return t.gameObject.AddComponent<T>(); }

    public static SpriteText Text(Transform parent, string path, string text)
    {
        SpriteText s = Add<SpriteText>(N(parent, path));
        s.Text = text;
        return s;
    }

    public static UIButton Button(Transform parent, string path, MonoBehaviour target, string method)
    {
        UIButton b = Add<UIButton>(N(parent, path));
        b.scriptWithMethodToInvoke = target;
        b.methodToInvoke = method;
        return b;
    }

    public static Transform Sprite(Transform parent, string path)
    {
        Transform t = N(parent, path);
        Add<PackedSprite>(t);
        return t;
    }

    public static Transform Sound(Transform cam, string name)
    {
        Transform t = N(cam, name);
        Add<AudioSource>(t);
        return t;
    }

    /// <summary>The settings dialog as the three screens lay it out: sound and music toggles, help,
    /// and an about page where the screen has one.</summary>
    public static Transform Settings(Transform parent, MonoBehaviour target, bool about)
    {
        Transform panel = N(parent, "SettingsPanel");
        Transform options = N(panel, "MainPanel/OptionsPanel");
        foreach (string icon in new[] { "FxOn", "FxOff" }) Button(options, icon, target, "ToggleSound");
        foreach (string icon in new[] { "MusicOn", "MusicOff" }) Button(options, icon, target, "ToggleMusic");
        Button(options, "Help", target, "ToHelpFromSettings");
        Text(panel, "MainPanel/HelpPanel/Text", "HOW TO PLAY");
        if (about)
        {
            Button(options, "About", target, "ToAboutFromSettings");
            Text(panel, "MainPanel/AboutPanel/Text", "ABOUT");
        }
        N(panel, "TopPanel/Title");
        return panel;
    }

    public static Transform Prefab(Transform t)
    {
        Engine.MakePrefab(t.gameObject);
        return t;
    }
}
