// Stand-in for the EZ GUI sprite and UI kit: text, sprites, buttons, panels and the pointer events
// the game's scripts use. Nothing is drawn; values are kept so they can be read back.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public interface IUIObject { }

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }
    public int id;
    public INPUT_EVENT evt;
    public Vector3 origPos;
    public Vector3 devicePos;
    public Vector3 inputDelta;
    public DateTime timeStamp;
}

public delegate void EZDragDelegate(IUIObject obj, ref POINTER_INFO ptr);

public class SpriteText : MonoBehaviour
{
    public string text = string.Empty;
    public string Text { get { return text; } set { text = value; } }
}

public class PackedSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Camera renderCamera;
    public void SetColor(Color c) { color = c; }
}

public class Sprite : PackedSprite
{
    public bool pixelPerfect, autoResize;
    public Material material;
    public Rect uvs;
    public void Setup(float width, float height, Vector2 lowerLeftPixel, Vector2 pixelDimensions, Material material) { this.material = material; }
    public void SetCamera(Camera c) { renderCamera = c; }
    public void SetUVs(Rect uv) { uvs = uv; }
}

public class UIButton : MonoBehaviour, IUIObject
{
    public bool controlIsEnabled = true;
    public string methodToInvoke = string.Empty;
    public MonoBehaviour scriptWithMethodToInvoke;
    public int state;

    public int GetStateIndex(string name) { return name == "Normal" ? 0 : 1; }
    public void SetState(int index) { state = index; }

    /// <summary>A finger taps the button: ignored while it is inactive, disabled or input is blocked.</summary>
    public bool Tap()
    {
        if (!gameObject.active || !controlIsEnabled || UIManager.instance.blockInput) return false;
        UIManager.instance.FocusTransform = transform;
        if (scriptWithMethodToInvoke && !string.IsNullOrEmpty(methodToInvoke))
        {
            for (Type t = scriptWithMethodToInvoke.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) { m.Invoke(scriptWithMethodToInvoke, null); break; }
            }
        }
        return true;
    }
}

public class UIPanel : MonoBehaviour
{
    public bool controlIsEnabled = true;
    /// <summary>"Bring In Forward" shows the panel and all below it; "Dismiss Forward" hides them.</summary>
    public void StartTransition(string transition)
    {
        if (transition == "Bring In Forward") gameObject.SetActiveRecursively(true);
        else if (transition == "Dismiss Forward") gameObject.SetActiveRecursively(false);
    }
}

public class UIInteractivePanel : UIPanel, IUIObject
{
    EZDragDelegate dragDelegate;
    public void SetDragDelegate(EZDragDelegate del) { dragDelegate = del; }

    /// <summary>A pointer drags the panel: it moves by the pointer's delta and tells its drag delegate.</summary>
    public void Drag(ref POINTER_INFO ptr)
    {
        transform.localPosition += ptr.inputDelta;
        if (dragDelegate != null) dragDelegate(this, ref ptr);
    }
}

public class UIManager : MonoBehaviour
{
    public delegate void PointerInfoDelegate(POINTER_INFO ptr);
    public static UIManager instance;
    public bool blockInput;
    public Transform FocusTransform;
    readonly List<PointerInfoDelegate> listeners = new List<PointerInfoDelegate>();

    void Awake() { if (instance == null) instance = this; }

    public void AddMouseTouchPtrListener(PointerInfoDelegate del) { listeners.Add(del); }

    /// <summary>Hands one pointer event to every listener.</summary>
    public void Dispatch(POINTER_INFO ptr)
    {
        foreach (PointerInfoDelegate del in listeners.ToArray()) del(ptr);
    }
}
