/*
 * Works as an on-screen thumbstick. A draggable UI panel's offset from its starting local
 * position, divided by Radius, gives NormalizedX and NormalizedY. Dragging records the pointer id,
 * and the global pointer listener animates the stick back when that pointer releases or moves off.
 * Each LateUpdate, the stick is locked to its axis and clamped to a circle of Radius.
 */
using UnityEngine;

public class ThumbStick : MonoBehaviour {
    public enum ConstraintAxis
    {
        X,Y,XY
    }
    public ConstraintAxis UseAxis;
	public float Radius;
    UIInteractivePanel Stick;
    public bool Active = true;

    Vector3 originalPosition;

    /// <summary>
    /// After clamping, each value lies between -1 and 1; for example, 25 units right of start with
    /// a Radius of 50 gives 0.5.
    /// </summary>
    public float NormalizedX { get { return (Stick.transform.localPosition.x - originalPosition.x) / Radius; } }
    public float NormalizedY { get { return (Stick.transform.localPosition.y - originalPosition.y) / Radius; } }

    /// <summary>
    /// -1 means no pointer currently owns the stick.
    /// </summary>
    private int MouseID = -1;

	// Use this for initialization
	void Start () {
        Stick = this.GetComponent<UIInteractivePanel>();
        Stick.SetDragDelegate(new EZDragDelegate(PanelDragged));

        originalPosition = Stick.transform.localPosition;
        // This listener receives every pointer event, so MouseInput filters by MouseID.
        UIManager.instance.AddMouseTouchPtrListener(new UIManager.PointerInfoDelegate(MouseInput));
	}

    public void CapStickBounds()
    {
        // When inactive, the stick is neither axis-locked nor clamped.
        if (!Active) return;

        if (UseAxis == ConstraintAxis.X)
        {
            Stick.transform.localPosition = new Vector3(Stick.transform.localPosition.x, originalPosition.y, originalPosition.z);
        }
        else if (UseAxis == ConstraintAxis.Y)
        {
            Stick.transform.localPosition = new Vector3(originalPosition.x, Stick.transform.localPosition.y, originalPosition.z);
        }


        // Clamping comes after axis locking, and an offset beyond Radius is scaled back onto the
        // circle in the same direction.
        if (Vector3.Distance(Stick.transform.localPosition, originalPosition) > Radius)
        {
            Stick.transform.localPosition =originalPosition +  (Stick.transform.localPosition - originalPosition).normalized * Radius;
        }  
    }
    public void PanelDragged(IUIObject obj, ref POINTER_INFO info)
    {
        MouseID = info.id;
    }

    public void MouseInput(POINTER_INFO info)
    {
        if (MouseID == -1 || MouseID != info.id) return;



        if (info.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
            info.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
        {
            // The stick glides back to its rest position over 0.1 and releases ownership.
            Animator.Instance.MoveTo(Stick.transform, originalPosition, Space.Self, 0.1f);
            MouseID = -1;
        }
    }

	// Update is called once per frame
	public void LateUpdate () {

        CapStickBounds();
	}
}
