/*
 * Runs a hangar screen where the player builds a plane from fuselage, wing, tail, engine and
 * weapon or paint parts, shows their stats as bar charts, and writes the build into a shared
 * GameData object before loading another scene. Start finds or creates GameData and, when a build
 * was saved there, LoadPlane selects those parts again by their paths under ArtRoot3D. Category
 * buttons go through AnimateParts, which opens or closes a scrolling tray of icons built by the
 * FillTray methods. An icon click plays a sound, shows a loading panel and stores a handler that
 * UpdateVisuals runs two frames later. Update runs the timers, idle spin, pinch zoom and wireframe
 * highlight every frame, and they all read the Chosen* fields as shared state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
/// <summary>
/// The many inspector fields (panels, buttons, prefabs, materials, colours) are dereferenced
/// without null checks throughout, so each one has to be assigned in the scene.
/// </summary>
public class HangarManager : MonoBehaviour
{
	/// <summary>
	/// Signature of DelayedClick: the second stage of a tray icon click, run by UpdateVisuals once
	/// FrameDelay reaches zero.
	/// </summary>
	public delegate void ButtonDelegate();
	public Material PlaneMaterial;
	public Material PlaneMaterialCamo;
	/// <summary>
	/// Root of the plane being built, taken as the chosen fuselage's grandparent, so it holds the
	/// Fuselage, Wings, Tails and Engines containers. Drags spin it by torque, UpdateRotation spins
	/// it idly, RotateCamera turns it, and the camera is lerped toward its position.
	/// </summary>
	public Transform ToRotate;
	public Vector3 OriginalPosition;
	/// <summary>
	/// Overwritten with the current rotation by RotateCamera and ZoomCamera before each turn, so
	/// SlideButtonToDefault can turn the plane back to where it was when the tray opened.
	/// </summary>
	public Quaternion OriginalRotation;
	public Quaternion DestinationRotation;
	public Camera MainCam;
	/// <summary>
	/// When true, CanRotate is false and pinching no longer changes TargetCameraDistance; Start
	/// sets it false.
	/// </summary>
	public bool ZoomedIn;
	/// <summary>
	/// Set to 2 by every rotating drag and counted down by UpdateTimers; idle spin waits until it
	/// reaches zero, so the plane coasts on its rigidbody for two seconds after a drag.
	/// </summary>
	public float DraggingTimer;
	/// <summary>
	/// Idle spin speed; each drag sets it to 0.5 with the opposite sign of the horizontal drag
	/// delta, so the idle spin keeps the direction the player last turned the plane.
	/// </summary>
	public float RotationRate = -0.5f; 
	/// <summary>
	/// Set to 0.6 by ZoomCamera and counted down by UpdateTimers; CanRotate stays false while it is
	/// positive.
	/// </summary>
	public float CameraZoomInTimer;
	public UIPanel InstructionsPopUp;
	public UIPanel InstructionsPopUp2;
	public UIPanel PartsGraph;
	public UIPanel ExtraGraph;
	public UIPanel PartsTray;
	public Transform FlyButton;
	public Transform UITray;
	/// <summary>
	/// Each id maps by name to an AudioSource child of UICam in PlaySound and StopSound. BGMusic is
	/// gated by Data.Music and every other id by Data.FX.
	/// </summary>
	public enum SoundID {
		MouseClick, 
		LockUI,
		ButtonAction,
		BGMusic,
		PartSelected,
		Slide
	};
	
	/// <summary>
	/// The icon that UIManager focused at click time, stored so the delayed handler two frames
	/// later acts on that icon.
	/// </summary>
	private Transform FocusTransform;
	public Transform PlanePartPrefab;
	/// <summary>
	/// Prefab cloned for every tray icon by CreateNewPlanePart. The Fill methods expect it to carry
	/// TrayIcon and UIButton components and children named Text, Header, Icon, PlanePart and
	/// PlanePartActive.
	/// </summary>
	public Transform DroidPlanePart;
	public Transform PodPlanePartPrefab;
	/// <summary>
	/// Parent of all tray icons. Drags, fling velocity and the category memory in LastTrayPosition
	/// move it along x, and LimitPartsHolder and MouseInput keep it between the scroll bounds.
	/// </summary>
	public Transform PartsHolder;
	
	public Transform FuselageButton;
	public Transform EngineButton;
	public Transform TailButton;
	public Transform WeaponsButton;
	public Transform WingsButton;
	
	public Transform ArtRoot3D;
	
	public Transform TrayBacking;
	
	/// <summary>
	/// Icon count of the tray last opened. It sets the left scroll bound OriginalTrayPosition.x -
	/// CurrentTrayCount*217 + 730, because icons sit 217 units apart.
	/// </summary>
	public int CurrentTrayCount;
	public float ElapsedTime;
	
	public Transform LoadingPanel;
	public Transform SettingsPanel;
	public Transform NavPanel;
	public Transform MissionGoal;
	public Transform MusicOn;
	public Transform MusicOff;
	public Transform FxOff;
	public Transform FxOn;
	
	public Transform SelectedPart;
	
	/// <summary>
	/// Seconds counted down by UpdateTimers; BackButtonPushed is ignored while it is positive and
	/// AnimateParts while it is zero or more. Start sets 1.25 so the buttons ignore clicks right
	/// after load, and AnimateParts sets 20 until the UnlockTray callback clears it.
	/// </summary>
	public float LockOut;
	
	/// <summary>
	/// Whether a tray is open. AnimateParts closes an open tray whichever category button is
	/// pressed.
	/// </summary>
	public bool TrayOpen;
	public Camera UICam;
	/// <summary>
	/// Frames left before DelayedClick runs. Clicks set 2, so the loading panel shown at click time
	/// is drawn for a frame before the part swap runs.
	/// </summary>
	private int FrameDelay = 0;
	/// <summary>
	/// Goal for CameraDistance, the lerp factor from OriginalCameraPosition (0) to the plane's
	/// position (1). Pinching keeps it within -0.4 to 0.9.
	/// </summary>
	public float TargetCameraDistance;
	public Vector3 OriginalCameraPosition;
	public Vector3 OriginalTrayPosition;
	/// <summary>
	/// Uniform scale of each part when it was selected. Pinch editing keeps wing and tail between
	/// 0.9 and 1.2 times this base, and the stat getters add half the change to drag and lift.
	/// </summary>
	public float WingScale, EngineScale, TailScale, FuselageScale;
	public Material WingsFill;
	public Material FuselageFill;
	public Material TailsFill;
	public Material MissileFill;
	/// <summary>
	/// Second stage of the last icon click, run once by UpdateVisuals when FrameDelay counts down
	/// to zero.
	/// </summary>
	private ButtonDelegate DelayedClick;
	public Transform SceneLoadingPanel;
	/// <summary>
	/// Category of the open tray, or None when it is closed. It picks the pulsing highlight, stops
	/// drag rotation and idle spin, and turns pinching into part scaling for Wing and Tail.
	/// </summary>
	public PlanePart.PartCategory EditMode = PlanePart.PartCategory.None;
	/// <summary>
	/// Parts currently on the plane, null when a slot is empty. ChosenWeapon is different: it holds
	/// the selected paint tray icon, not a plane part.
	/// </summary>
	public Transform ChosenFuselage,
	ChosenWing,
	ChosenTail,
	ChosenEngine,
	ChosenWeapon,
	ChosenMissile;
	public Color AlternateWireColor;
	public Color MissileWireColor;
	public Color WireFrameColorNormal;
	public Color WireFrameColorEditing;
	public Transform GameDataPrefab;
	/// <summary>
	/// Set in Start from the object named "GameData", or from a new one made from GameDataPrefab.
	/// It carries part paths, stats, paint and settings between scenes.
	/// </summary>
	public GameData Data;

	/// <summary>
	/// Start forces this to iPhone4 when the scene is named "HangarRetina", so IsRetina reports
	/// true off device as well.
	/// </summary>
	public iPhoneGeneration EditorGeneration;
	public AsyncOperation LoadingHangarOperation;
	public string MenuScene;
	public string ResultsScene;
	public AsyncOperation LoadingOperationM;
	/// <summary>
	/// Tray icons per category. They are built on the first open and reused afterwards, since each
	/// Fill method only builds when its list is empty. LoadScene and fuselage changes destroy them.
	/// </summary>
	List<Transform> FuselageList = new List<Transform>();
	List<Transform> WingsList = new List<Transform>();
	List<Transform> TailsList = new List<Transform>();
	List<Transform> EnginesList = new List<Transform>();
	/// <summary>
	/// The first ExtraIcons.Length entries are paint and extra icons; the rest are missile icons
	/// taken from the chosen wing's Weapons child.
	/// </summary>
	List<Transform> WeaponsList = new List<Transform>();
	private float TimeToSlide = 0.6f;
	
	
	public float TraySlideTime = 0.5f;
	/// <summary>
	/// Button positions recorded when a tray opens and restored when it closes, indexed fuselage 0,
	/// wings 1, weapons 2, tail 3, engine 4.
	/// </summary>
	Vector3[] OriginalButtonPosition= new Vector3[5];
	/// <summary>
	/// Scroll position of each category's tray when it was last closed, indexed fuselage 0, wing 1,
	/// tail 2, engine 3, other 4. This order differs from OriginalButtonPosition.
	/// </summary>
	Vector3[] LastTrayPosition= new Vector3[5];
	
	
	/// <summary>
	/// Fling speed of the tray in local units per second, set on release and reduced toward zero by
	/// 350 per second in UpdateVisuals.
	/// </summary>
	private float TrayVelocity= 0f;
	
	
	private float RegisteredX;
	
	public float PinchRate = 0.005f;
	/// <summary>
	/// Current camera lerp factor between OriginalCameraPosition and the plane; UpdatePinchZoom
	/// eases it toward TargetCameraDistance at 0.6 per second.
	/// </summary>
	public float CameraDistance = -0.2f;
	
	/// <summary>
	/// Rows shown in ExtraGraph, rebuilt on each ShowExtraGraph; a row's index in this list sets
	/// its height.
	/// </summary>
	List<Transform> ExtraCharts = new List<Transform>();
	
	/// <summary>
	/// Paint colour. The plane counts as painted only when all four channels are nonzero:
	/// wireframes are then switched off and SetFillColor does nothing. All zeros means unpainted.
	/// </summary>
	public Color PlaneColor = new Color(0f,0f,0f,0f);
	
	/// <summary>
	/// Makes ShowTutorial2 show its popup at most once per scene load.
	/// </summary>
	private bool shown = false;
	List<GameObject> CreatedIcons = new List<GameObject>();
	
	public Transform TrayClose;
	
	/// <summary>
	/// Paint material last chosen, or null. It is compared with PlaneMaterialCamo to set Data.Camo
	/// when the build is saved.
	/// </summary>
	private Material ChosenMaterial;
	public UIButton BackButton;
	/// <summary>
	/// ExtraIcons, ExtraNames and MethodNames are parallel arrays: FillExtrasTray reads all three
	/// at index i up to ExtraIcons.Length, so the other two must be at least as long.
	/// </summary>
	public Texture[] ExtraIcons;
	public string[] ExtraNames;
	public string[] MethodNames;
	public Material EngineMaterial;
	
	public void Moo() {
	}
	
	/// <summary>
	/// True when the device generation, or the EditorGeneration override, is iPhone4 or
	/// iPodTouch4Gen.
	/// </summary>
	public bool IsRetina {
		get {
			iPhoneGeneration gen = iPhoneSettings.generation;
			if((gen == iPhoneGeneration.iPhone4 ||
			    gen == iPhoneGeneration.iPodTouch4Gen))
			{
				return true;
			}
			
			if((EditorGeneration == iPhoneGeneration.iPhone4 ||
			    EditorGeneration == iPhoneGeneration.iPodTouch4Gen))
			{
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Rotation is allowed only when not zoomed in and the ZoomCamera timer has run out.
	/// </summary>
	public bool CanRotate{
		get
		{
			return (!ZoomedIn && CameraZoomInTimer <= 0);
		}
	}
	
	/// <summary>
	/// Rebuilds a saved plane. Data stores part paths relative to ArtRoot3D in the form
	/// PlaneName/Fuselage/PartName, as written by ShowFlyButton and the scene exits, and FindChild
	/// gives null for a missing path, so every part is guarded. ToRotate is set only through the
	/// fuselage.
	/// </summary>
	public void LoadPlane() {
		ChosenFuselage = ArtRoot3D.FindChild(Data.FuselagePart);
		ChosenTail = ArtRoot3D.FindChild(Data.TailPart);
		ChosenEngine = ArtRoot3D.FindChild(Data.EnginePart);
		ChosenWing = ArtRoot3D.FindChild(Data.WingPart);
		// An empty MissilePart means no missile was saved.
		if(!string.IsNullOrEmpty(Data.MissilePart)) {
			ChosenMissile = ArtRoot3D.FindChild(Data.MissilePart);
		}
		
		if(ChosenFuselage != null) {
			ChosenFuselage.gameObject.SetActiveRecursively(true);
			FuselageScale = ChosenFuselage.localScale.x;
			SetLineColor(ChosenFuselage, WireFrameColorNormal, 0.3f);
			SetFillColor(ChosenFuselage, FuselageFill, WireFrameColorNormal, 0.3f);
			// The fuselage's grandparent is the plane root. It has to be active because Start
			// deactivated the whole of ArtRoot3D.
			ToRotate = ChosenFuselage.parent.parent;
			ToRotate.gameObject.active = true;
		}
		if(ChosenTail != null) {
			ChosenTail.gameObject.SetActiveRecursively(true);
			TailScale = ChosenTail.localScale.x;
			SetLineColor(ChosenTail, WireFrameColorNormal, 0.3f);
			SetFillColor(ChosenTail, TailsFill, WireFrameColorNormal, 0.3f);
		}
		if(ChosenEngine != null) {
			ChosenEngine.gameObject.SetActiveRecursively(true);
			EngineScale = ChosenEngine.localScale.x;
			SetLineColor(ChosenEngine, AlternateWireColor, 0.3f);
			SetFillColor(ChosenEngine, EngineMaterial, AlternateWireColor, 0.3f);
		}
		if(ChosenWing != null) {
			WingScale = ChosenWing.localScale.x;
			SetLineColor(ChosenWing, WireFrameColorNormal, 0.3f);
			SetFillColor(ChosenWing, WingsFill, WireFrameColorNormal, 0.3f);
			ChosenWing.gameObject.SetActiveRecursively(true);
			// The wing's Weapons child is hidden so missiles show only once one is chosen; the
			// missile is shown on its own just below.
			ChosenWing.FindChild("Weapons").gameObject.SetActiveRecursively(false);			
		}
		if(ChosenMissile != null) {
			ChosenMissile.gameObject.SetActiveRecursively(true);
		} 
		
		
		// Resets the flight flag and camera to mid-distance, shows the fly button if all four main
		// parts are present, and fills the graph with whole-plane totals because the filter is
		// null.
		InstructionsPopUp.gameObject.SetActiveRecursively(false);
		InstructionsPopUp2.gameObject.SetActiveRecursively(false);
		Data.Flying = false;
		CameraDistance = 0.5f;
		TargetCameraDistance = 0.5f;
		ShowFlyButton();
		ShowPartsGraph(null, 0.25f);
		// Hides the attention marker of each button whose part is already chosen.
		PackedSprite fuzz = FuselageButton.parent.FindChild("FuselageFuzzball").GetComponent<PackedSprite>();
		if(ChosenFuselage != null) {
			fuzz.gameObject.SetActiveRecursively(false);
		}
		fuzz = WingsButton.parent.FindChild("WingsFuzzball").GetComponent<PackedSprite>();
		if(ChosenWing != null) {
			fuzz.gameObject.SetActiveRecursively(false);
		}
		fuzz = EngineButton.parent.FindChild("EngineFuzzball").GetComponent<PackedSprite>();
		if(ChosenEngine != null) {
			fuzz.gameObject.SetActiveRecursively(false);
		}
		fuzz = EngineButton.parent.FindChild("TailFuzzball").GetComponent<PackedSprite>();
		if(ChosenTail != null) {
			fuzz.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void OnPartChanged(PlanePart planePart) {
		
	}
	/// <summary>
	/// Order matters here: the screen scaling is set before any UI is used, the camera and tray
	/// start positions are read before anything moves them, and Data must be found or created
	/// before LoadPlane reads it.
	/// </summary>
	void Start () {	
		foreach(Camera c in Camera.allCameras)
		{
			// One orthographic unit per pixel. The integer division halves the height, e.g. 1536
			// gives 768.
			c.orthographicSize = Screen.height/2;
		}
		// Scales the "Scaler" object against a 640 pixel tall layout, e.g. a 1536 pixel screen
		// gives 2.4 and a 640 pixel screen gives 1.
		float scale = (Screen.height/640f);
		GameObject.Find("Scaler").transform.localScale = new Vector3(scale,scale,1);
		// Blocks the back button and tray buttons for the first 1.25 seconds.
		LockOut = 1.25f;
		if(Application.loadedLevelName == "HangarRetina")
			EditorGeneration = iPhoneGeneration.iPhone4;
		Resources.UnloadUnusedAssets();
		// All 3D art starts hidden. LoadPlane and fuselage selection turn on only the chosen plane
		// and parts, and the 3D camera is turned back on below.
		ArtRoot3D.gameObject.SetActiveRecursively(false);
		ZoomedIn = false;
		CameraZoomInTimer = 0;

		// Of the four orientations, only landscape-left autorotation is left on.
		iPhoneKeyboard.autorotateToPortrait = false;
		iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
		iPhoneKeyboard.autorotateToLandscapeRight = false;
		iPhoneKeyboard.autorotateToLandscapeLeft = true;

		// Every pointer event from UIManager reaches MouseInput, which handles tray scrolling,
		// flinging and plane rotation.
		UIManager.instance.AddMouseTouchPtrListener(MouseInput);

		NormalStates();
		HidePartsGraph();

		SceneLoadingPanel.gameObject.SetActiveRecursively(false);
		InstructionsPopUp.StartTransition("Bring In Forward");
		FlyButton.gameObject.SetActiveRecursively(false);
		
		
		// Base points for later moves: the camera lerps from OriginalCameraPosition, and the
		// tray's scroll bounds are measured from OriginalTrayPosition.
		OriginalCameraPosition = MainCam.transform.position;
		OriginalTrayPosition = PartsHolder.localPosition;
		
		// Turned back on after the recursive deactivation of ArtRoot3D above.
		ArtRoot3D.FindChild("3DCam").gameObject.SetActiveRecursively(true);
		
		LoadingPanel.gameObject.SetActiveRecursively(false);
		PartsGraph.gameObject.SetActiveRecursively(false);
		SettingsPanel.gameObject.SetActiveRecursively(false);
		ExtraGraph.gameObject.SetActiveRecursively(false);
		InstructionsPopUp2.gameObject.SetActiveRecursively(false);
		// Found by object name. A newly made instance is named "GameData" so that later lookups by
		// name find it.
		GameObject go = GameObject.Find("GameData");
		if(go == null) {
			go = ((Transform)Instantiate(GameDataPrefab)).gameObject;
			go.name = "GameData";
			Data = go.GetComponent<GameData>();
		} else {
			Data = go.transform.GetComponent<GameData>();
		}
		
		// A saved fuselage path is the sign of a saved build; without one the hangar starts empty.
		if(!string.IsNullOrEmpty(Data.FuselagePart))
		{
			LoadPlane();
		}
		
		SpriteText goal = MissionGoal.GetComponent<SpriteText>();
		goal.Text = Data.CurrentMission.MissionGoal;
		// An empty mission goal is shown as free fly, and the mission id is switched to match.
		if(string.IsNullOrEmpty(goal.Text)) {
			goal.Text = "FREE FLY";
			Data.CurrentMission.ID = MissionInfo.MissionID.FreeFly;
		}
		
		PlaySound(SoundID.BGMusic);
		TurnOffFuzzBalls();
	}
	
	public void HidePartsGraph() {
		return;
	}
	
	public void HideExtraGraph() {
		ExtraGraph.StartTransition("Dismiss Forward");
	}
	
	/// <summary>
	/// Fills the ExtraGraph row whose child name equals graphName, so the label text and child name
	/// must match exactly. The fill bar grows to 14*val over 0.4 s (val 0.5 gives 7).
	/// </summary>
	public void AddExtraChart(string graphName, float val)
	{
		Transform t = ExtraGraph.transform.FindChild(graphName);
		SpriteText text = t.FindChild("Text").GetComponent<SpriteText>();
		text.Text = graphName;
		Transform Fill = t.FindChild("Fill");
		
		float MAX_SIZE = 14;
		
		Animator.Instance.ScaleTo(Fill, new Vector3(MAX_SIZE*val,1,1), 0.4f);
		
		// Rows stack 60 units apart from y 20 in the order they were added: 20, -40, -100, -160,
		// -220.
		t.localPosition = new Vector3(0,20 + -60*(ExtraCharts.Count),180);
		ExtraCharts.Add(t);
	}
	
	/// <summary>
	/// Does nothing for a null part. Otherwise it adds one row for each positive stat, then hides
	/// every row and shows only those added, so stats of zero or less have no row.
	/// </summary>
	public void ShowExtraGraph(Transform partT) {
		if(partT == null)
			return;
			
		PlanePart planePart = partT.GetComponent<PlanePart>();

		// The entrance transition runs only when the panel was inactive, so repeated part changes
		// do not replay it.
		if(!ExtraGraph.gameObject.active) {
			ExtraGraph.gameObject.SetActiveRecursively(true);
			ExtraGraph.StartTransition("Bring In Forward");
		}
		ExtraCharts.Clear();
		
		Resources.UnloadUnusedAssets();
		// Frees assets no longer referenced before the rows are set up.
		if(planePart.CarryingCapacity > 0)
		{
			AddExtraChart("CARRYING CAPACITY", planePart.CarryingCapacity);
		}
		
		if(planePart.FuelConsumption > 0)
		{
			AddExtraChart("FUEL CONSUMPTION", planePart.FuelConsumption);
		}
		
		if(planePart.Handling > 0)
		{
			AddExtraChart("HANDLING", planePart.Handling);
		}
		
		if(planePart.Stability > 0)
		{
			AddExtraChart("STABILITY", planePart.Stability);
		}
		
		if(planePart.Payload > 0)
		{
			AddExtraChart("PAYLOAD", planePart.Payload);
		}
		
		// Every row is hidden first, and only the rows added by this call are shown again.
		foreach(Transform child in ExtraGraph.transform)
		{
			child.gameObject.SetActiveRecursively(false);
		}
		
		foreach(Transform t in ExtraCharts) {
			t.gameObject.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Draws the four stats (drag, lift, thrust, weight) as stacked bars. Fill shows the total of
	/// every other chosen part, and PosFill is placed where Fill ends to show partT's own share.
	/// With a null partT, Fill shows whole-plane totals and the part bars stay at zero. A time of 0
	/// sets widths at once; otherwise Animator scales them over time seconds.
	/// </summary>
	public void ShowPartsGraph(Transform partT, float time) {
		if(!PartsGraph.gameObject.active) {
			PartsGraph.gameObject.SetActiveRecursively(true);
			PartsGraph.StartTransition("Bring In Forward");
		}
		
		Transform DragFill = PartsGraph.transform.FindChild("Drag/Fill");
		Transform LiftFill = PartsGraph.transform.FindChild("Lift/Fill");
		Transform ThrustFill = PartsGraph.transform.FindChild("Thrust/Fill");
		Transform WeightFill = PartsGraph.transform.FindChild("Weight/Fill");
		
		
		Transform DragFillLeft = PartsGraph.transform.FindChild("Drag/FillLeft");
		Transform LiftFillLeft = PartsGraph.transform.FindChild("Lift/FillLeft");
		Transform ThrustFillLeft = PartsGraph.transform.FindChild("Thrust/FillLeft");
		Transform WeightFillLeft = PartsGraph.transform.FindChild("Weight/FillLeft");
		
		Transform DragPosFill = PartsGraph.transform.FindChild("Drag/PosFill");
		Transform LiftPosFill = PartsGraph.transform.FindChild("Lift/PosFill");
		Transform ThrustPosFill = PartsGraph.transform.FindChild("Thrust/PosFill");
		Transform WeightPosFill = PartsGraph.transform.FindChild("Weight/PosFill");
		
		Transform DragPosFillLeft = PartsGraph.transform.FindChild("Drag/PosFillLeft");
		Transform LiftPosFillLeft = PartsGraph.transform.FindChild("Lift/PosFillLeft");
		Transform ThrustPosFillLeft = PartsGraph.transform.FindChild("Thrust/PosFillLeft");
		Transform WeightPosFillLeft = PartsGraph.transform.FindChild("Weight/PosFillLeft");
		
		Transform DragNegFill = PartsGraph.transform.FindChild("Drag/NegFill");
		Transform LiftNegFill = PartsGraph.transform.FindChild("Lift/NegFill");
		Transform ThrustNegFill = PartsGraph.transform.FindChild("Thrust/NegFill");
		Transform WeightNegFill = PartsGraph.transform.FindChild("Weight/NegFill");
		
		// Passing partT as the filter leaves that part out of the totals, so the part's share can
		// be stacked on top.
		float DragVal = GetDrag(partT);
	    float ThrustVal = GetThrust(partT);
		float LiftVal = GetLift(partT);
		float WeightVal = GetWeight(partT);
		float MAX_SIZE = 14;
		
		// Every cap and overlay is reset to zero width first, so bars from the previously shown
		// part do not linger. NegFill stays at zero.
		DragPosFillLeft.localScale = new Vector3(0,1,1);
		LiftPosFillLeft.localScale = new Vector3(0,1,1);
		ThrustPosFillLeft.localScale = new Vector3(0,1,1);
		WeightPosFillLeft.localScale = new Vector3(0,1,1);	
		
		DragFillLeft.localScale = new Vector3(0,1,1);
		LiftFillLeft.localScale = new Vector3(0,1,1);
		ThrustFillLeft.localScale = new Vector3(0,1,1);
		WeightFillLeft.localScale = new Vector3(0,1,1);
		
		DragNegFill.localScale = new Vector3(0,1,1);
		LiftNegFill.localScale = new Vector3(0,1,1);
		ThrustNegFill.localScale = new Vector3(0,1,1);
		WeightNegFill.localScale = new Vector3(0,1,1);
		
		
		DragPosFill.localScale = new Vector3(0,1,1);
		LiftPosFill.localScale = new Vector3(0,1,1);
		ThrustPosFill.localScale = new Vector3(0,1,1);
		WeightPosFill.localScale = new Vector3(0,1,1);
		
		DragPosFillLeft.localScale = new Vector3(0,1,1);
		LiftPosFillLeft.localScale = new Vector3(0,1,1);
		ThrustPosFillLeft.localScale = new Vector3(0,1,1);
		WeightPosFillLeft.localScale = new Vector3(0,1,1);
		
		if(partT != null) {
			float PartDrag = partT.GetComponent<PlanePart>().AirDrag;
			float PartLift = partT.GetComponent<PlanePart>().WingArea;
			float PartWeight = partT.GetComponent<PlanePart>().Weight;
			float PartThrust = partT.GetComponent<PlanePart>().EngineThrust;
			// Adds half the wing's pinch scale change to its lift and drag, e.g. scale 1.1 on base
			// 1.0 adds 0.05. The result is clamped so the stacked bar cannot pass 1: with the
			// others' lift at 0.6, the part's lift is held at most 0.4.
			if(partT == ChosenWing)
			{
				float diff = (ChosenWing.localScale.x - WingScale)/2f;
				PartLift += diff;
				PartDrag += diff;
				
				PartLift = Mathf.Clamp(PartLift,0f,1f-LiftVal);
				PartDrag = Mathf.Clamp(PartDrag,0f,1f-DragVal);
			}
			if(partT == ChosenTail)
			{
				float diff = (ChosenTail.localScale.x - TailScale)/2f;
				PartLift += diff;
				PartDrag += diff;
				
				PartLift = Mathf.Clamp(PartLift,0f,1f-LiftVal);
				PartDrag = Mathf.Clamp(PartDrag,0f,1f-DragVal);
			}
			
			// The left cap of a part bar shows only when the part bar starts at the left edge,
			// i.e. the rest of the plane contributes nothing to that stat.
			if(PartDrag > 0 && DragVal == 0)
			{
				
				DragPosFillLeft.localScale = new Vector3(1,1,1);
			}
			if(PartLift > 0 && LiftVal == 0)
			{
				
				LiftPosFillLeft.localScale = new Vector3(1,1,1);
			}
			if(PartThrust > 0 && ThrustVal == 0)
			{
				
				ThrustPosFillLeft.localScale = new Vector3(1,1,1);
			}
			if(PartWeight > 0 && WeightVal == 0)
			{
				
				WeightPosFillLeft.localScale = new Vector3(1,1,1);
			}
			
			DragVal = Mathf.Clamp(DragVal,0,1);
			LiftVal = Mathf.Clamp(LiftVal,0,1);
			ThrustVal = Mathf.Clamp(ThrustVal,0,1);
			WeightVal = Mathf.Clamp(WeightVal,0,1);
			
			// The part overlay starts 154 units along per 1.0 of the others' total. E.g. others'
			// drag 0.3 and part drag 0.2 give DragFill width 4.2, DragPosFill at x 31.72 and width
			// 2.8.
			DragPosFill.localPosition = new Vector3(-14.47668f + (154*DragVal), -4.142288f, -20);
			LiftPosFill.localPosition = new Vector3(-14.47668f + (154*LiftVal), -4.142288f, -20);
			ThrustPosFill.localPosition = new Vector3(-14.47668f + (154*ThrustVal), -4.142288f, -20);
			WeightPosFill.localPosition = new Vector3(-14.47668f + (154*WeightVal), -4.142288f, -20);
			// A zero time writes the widths directly, which is what the pinch updates rely on
			// every frame.
			if(time == 0) 
			{
			DragPosFill.localScale = new Vector3(MAX_SIZE*PartDrag,1,1);
			LiftPosFill.localScale = new Vector3(MAX_SIZE*PartLift,1,1);
			ThrustPosFill.localScale = new Vector3(MAX_SIZE*PartThrust,1,1);
			WeightPosFill.localScale = new Vector3(MAX_SIZE*PartWeight,1,1);
			} else {
			Animator.Instance.ScaleTo(DragPosFill, new Vector3(MAX_SIZE*PartDrag,1,1), time);
			Animator.Instance.ScaleTo(LiftPosFill, new Vector3(MAX_SIZE*PartLift,1,1), time);
			Animator.Instance.ScaleTo(ThrustPosFill, new Vector3(MAX_SIZE*PartThrust,1,1), time);
			Animator.Instance.ScaleTo(WeightPosFill, new Vector3(MAX_SIZE*PartWeight,1,1), time);
			}
		}
		// The left cap of a total bar shows only when that total is positive.
		if(DragVal > 0) {
			DragFillLeft.localScale = new Vector3(1,1,1);
		}
		if(LiftVal > 0) {
			LiftFillLeft.localScale = new Vector3(1,1,1);
		}
		if(ThrustVal > 0) {
			ThrustFillLeft.localScale = new Vector3(1,1,1);
		}
		if(WeightVal > 0) {
			WeightFillLeft.localScale = new Vector3(1,1,1);
		}

		if(time == 0) {
		DragFill.localScale = new Vector3(MAX_SIZE*DragVal,1,1);
		LiftFill.localScale = new Vector3(MAX_SIZE*LiftVal,1,1);
		ThrustFill.localScale = new Vector3(MAX_SIZE*ThrustVal,1,1);
		WeightFill.localScale = new Vector3(MAX_SIZE*WeightVal,1,1);
		} else {
			Animator.Instance.ScaleTo(DragFill, new Vector3(MAX_SIZE*DragVal,1,1), time);
			Animator.Instance.ScaleTo(LiftFill, new Vector3(MAX_SIZE*LiftVal,1,1), time);
			Animator.Instance.ScaleTo(ThrustFill, new Vector3(MAX_SIZE*ThrustVal,1,1), time);
			Animator.Instance.ScaleTo(WeightFill, new Vector3(MAX_SIZE*WeightVal,1,1), time);
		}
	}
	
	/// <summary>
	/// Sums AirDrag over the chosen fuselage, wing, tail and engine, skipping the filter part and
	/// empty slots; wing and tail also add half their scale change. E.g. fuselage 0.2, wing 0.3
	/// scaled 1.2 on base 1.0 (+0.1), tail 0.1 and engine 0.5 sum to 1.2, clamped to 1. With the
	/// wing as filter the result is 0.8.
	/// </summary>
	public float GetDrag(Transform filter) {
		float drag = 0f; 
		if(filter != ChosenFuselage && ChosenFuselage != null)
		{
			drag += ChosenFuselage.GetComponent<PlanePart>().AirDrag;
		}
		if(filter != ChosenWing && ChosenWing != null)
		{
			drag += ChosenWing.GetComponent<PlanePart>().AirDrag + ((ChosenWing.localScale.x - WingScale)/2f);
		}
		if(filter != ChosenTail && ChosenTail != null)
		{
			drag += ChosenTail.GetComponent<PlanePart>().AirDrag + ((ChosenTail.localScale.x - TailScale)/2f);
		}
		if(filter != ChosenEngine && ChosenEngine != null)
		{
			drag += ChosenEngine.GetComponent<PlanePart>().AirDrag; 
		}
		return Mathf.Clamp(drag,0f,1f);
	}
	/// <summary>
	/// Sums WingArea the same way; only the wing's scale change is added here, and the result is
	/// clamped to 0..1.
	/// </summary>
	public float GetLift(Transform filter) {
		float Lift = 0f; 
		if(filter != ChosenFuselage && ChosenFuselage != null)
		{
			Lift += ChosenFuselage.GetComponent<PlanePart>().WingArea;
		}
		if(filter != ChosenWing && ChosenWing != null)
		{
			Lift += ChosenWing.GetComponent<PlanePart>().WingArea + ((ChosenWing.localScale.x - WingScale)/2f);
		}
		if(filter != ChosenTail && ChosenTail != null)
		{
			Lift += ChosenTail.GetComponent<PlanePart>().WingArea;
		}
		if(filter != ChosenEngine && ChosenEngine != null)
		{
			Lift += ChosenEngine.GetComponent<PlanePart>().WingArea; 
		}
		return Mathf.Clamp(Lift,0f,1f);
	}
	
	/// <summary>
	/// Sums EngineThrust over the four chosen parts except the filter, clamped to 0..1; part scale
	/// plays no part.
	/// </summary>
	public float GetThrust(Transform filter) {
		float Thrust = 0f;
		if(filter != ChosenFuselage && ChosenFuselage != null)
		{
			Thrust += ChosenFuselage.GetComponent<PlanePart>().EngineThrust;
		}
		if(filter != ChosenWing && ChosenWing != null)
		{
			Thrust += ChosenWing.GetComponent<PlanePart>().EngineThrust;
		}
		if(filter != ChosenTail && ChosenTail != null)
		{
			Thrust += ChosenTail.GetComponent<PlanePart>().EngineThrust;
		}
		if(filter != ChosenEngine && ChosenEngine != null)
		{
			Thrust += ChosenEngine.GetComponent<PlanePart>().EngineThrust; 
		}
		return Mathf.Clamp(Thrust,0f,1f);
	}
	
	/// <summary>
	/// Sums Weight over the four chosen parts except the filter, clamped to 0..1. The missile is
	/// not included in this or the other three totals.
	/// </summary>
	public float GetWeight(Transform filter) {
		float Weight = 0f; 
		if(filter != ChosenFuselage && ChosenFuselage != null)
		{
			Weight += ChosenFuselage.GetComponent<PlanePart>().Weight;
		}
		if(filter != ChosenWing && ChosenWing != null)
		{
			Weight += ChosenWing.GetComponent<PlanePart>().Weight;
		}
		if(filter != ChosenTail && ChosenTail != null)
		{
			Weight += ChosenTail.GetComponent<PlanePart>().Weight;
		}
		if(filter != ChosenEngine && ChosenEngine != null)
		{
			Weight += ChosenEngine.GetComponent<PlanePart>().Weight; 
		}
		return Mathf.Clamp(Weight,0f,1f);
	}
	
	/// <summary>
	/// Shows the loading panel, starts the async load of ResultsScene and yields one frame at a
	/// time until it finishes. Unlike LoadScene it does not destroy the hangar objects first.
	/// </summary>
	IEnumerator LoadResultsAsync()
	{
		SceneLoadingPanel.gameObject.SetActiveRecursively(true);
		LoadingHangarOperation = Application.LoadLevelAsync(ResultsScene);
		Resources.UnloadUnusedAssets();
		while(!LoadingHangarOperation.isDone)
		{
			yield return 0;
		}
	} 

	public void OnDrawGizmos()
	{
	}
	
	/// <summary>
	/// Exits to the menu scene with the missions flag set, after saving part paths and the camo
	/// flag into Data.
	/// </summary>
	public void BackButtonPushed() {
		if(LockOut > 0)
			return;
			
		// A lock of 20 seconds makes further presses and the tray buttons do nothing while the
		// scene loads.
		LockOut = 20f;
		if(ChosenFuselage != null)
		{
			Data.FuselagePart = ToRotate.name + "/Fuselage/" + ChosenFuselage.name;
		}
		if(ChosenWing != null)
		{
			Data.WingPart = ToRotate.name + "/Wings/" + ChosenWing.name;
		}
		if(ChosenTail != null)
		{
			Data.TailPart = ToRotate.name + "/Tails/" + ChosenTail.name;
		}
		if(ChosenEngine != null)
		{
			Data.EnginePart = ToRotate.name + "/Engines/" + ChosenEngine.name;
		}
		// Camo is true only when the camo material is the current paint; an unpainted plane has a
		// null ChosenMaterial and saves false.
		Data.Camo = ChosenMaterial == PlaneMaterialCamo;
		if(ChosenMissile != null)
		{
			// The missile path is built under the chosen wing, because the missile icons come from
			// that wing's Weapons child.
			Data.MissilePart = ToRotate.name + "/Wings/" + ChosenWing.name + "/Weapons/" + ChosenMissile.name;
		}
		Data.LoadToMissions = true;
		StartCoroutine(LoadScene(MenuScene));
	}

	/// <summary>
	/// Null lists are skipped. The list is cleared after destroying, so it holds no destroyed
	/// references.
	/// </summary>
	public void DestroyList(List<Transform> list) {
		if(list != null) {
			foreach(Transform t in list)
			{
				DestroyObject(t.gameObject);
			}
			list.Clear();
		}
	}
	/// <summary>
	/// Tears down the hangar UI, tray icons and 3D art before starting the async load, unloads
	/// unused assets, then yields each frame until the load is done.
	/// </summary>
	IEnumerator LoadScene(string scene)
	{
		DestroyList(WingsList);
		DestroyList(TailsList);
		DestroyList(EnginesList);
		DestroyList(FuselageList);
		DestroyList(WeaponsList);
		
		SettingsPanel.gameObject.SetActiveRecursively(false);
		// DestroyImmediate removes these objects at once rather than at frame end, so the asset
		// unload below can free what they used.
		DestroyImmediate(SettingsPanel.gameObject);
		DestroyImmediate(InstructionsPopUp.gameObject);
		DestroyImmediate(InstructionsPopUp2.gameObject);
		DestroyImmediate(UITray.gameObject);
		DestroyImmediate(FlyButton.gameObject);
		DestroyImmediate(ArtRoot3D.gameObject);

		PartsTray = null;

		// GameObject.Find returns only the first object with each name, so a single leftover of
		// each is removed here.
		GameObject pp = GameObject.Find("PlanePart");
		if(pp != null) {
			DestroyImmediate(pp.gameObject);
		}

		GameObject pp2 = GameObject.Find("PodPlanePart");
		if(pp2 != null) {
			DestroyImmediate(pp2.gameObject);
		}
		// GameObject.Find gives null when this path is missing, and .gameObject would then throw,
		// so this object must exist in the scene.
		DestroyImmediate(GameObject.Find("2DArtRoot/BackGround/NavTop").gameObject);
		InstructionsPopUp = null;
		InstructionsPopUp2 = null;
		// InstructionsPopUp has just been set to null, which makes UpdateVisuals stop scaling the
		// destroyed popups.
		Resources.UnloadUnusedAssets();
		Resources.UnloadUnusedAssets();
		SceneLoadingPanel.gameObject.SetActiveRecursively(true);
		LoadingOperationM = Application.LoadLevelAsync(scene);
		while(!LoadingOperationM.isDone)
		{
			yield return 0;
		}
	}
	
	/// <summary>
	/// On release, a gesture that started low on the screen sets the tray's fling velocity, and the
	/// tray eases back if it ended past a scroll bound. A drag scrolls the tray when it starts low,
	/// or otherwise spins the plane.
	/// </summary>
	public void MouseInput(POINTER_INFO info)
	{
		if(info.evt == POINTER_INFO.INPUT_EVENT.RELEASE || info.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) 
		{
			// Pointer y at or below 150 counts as over the tray.
			if(info.origPos.y <= 150) // over tray
			{
				// Velocity is the horizontal travel over the gesture's time, halved. E.g. starting
				// at x 400 and releasing at 300 after 0.25 s gives -(100)/0.25*0.5 = -200 units
				// per second.
				TimeSpan Diff = DateTime.Now - info.timeStamp;
				TrayVelocity = -(info.origPos.x - info.devicePos.x)/((float)Diff.TotalSeconds)*0.5f;
			}
			
			
			// MAX_POSITION is the lowest x the tray may reach. E.g. with the tray origin at 0 and
			// 6 icons it is -1302 + 730 = -572, and a tray further left slides back to it over 0.1
			// s.
			float MAX_POSITION = OriginalTrayPosition.x - (CurrentTrayCount*217) + 730f;
			float MIN_POSITION = OriginalTrayPosition.x + 40f;
			if(PartsHolder != null) {
				if(PartsHolder.localPosition.x <= MAX_POSITION) {
					TrayVelocity = 0;
					float diff = MAX_POSITION - PartsHolder.localPosition.x;
					Animator.Instance.MoveBy(PartsHolder, new Vector3(diff,0,0),Space.Self,0.1f);
				}
						
				// A tray that ended within 40 units right of its origin slides back to the origin;
				// LimitPartsHolder has already stopped it from going further than 25.
				if(PartsHolder.localPosition.x >= OriginalTrayPosition.x) {
					if(PartsHolder.localPosition.x <= MIN_POSITION) {
						TrayVelocity = 0;
						float diff = OriginalTrayPosition.x - PartsHolder.localPosition.x;
						Animator.Instance.MoveBy(PartsHolder, new Vector3(diff,0,0),Space.Self, 0.1f);
					}
				}
			}
		}
		// Only with a single touch, since two touches are a pinch, and only while rotation is
		// allowed and the settings panel is closed.
		if(info.evt == POINTER_INFO.INPUT_EVENT.DRAG && CanRotate && Input.touchCount < 2 && !SettingsPanel.gameObject.active)
		{
			
			// For a drag that moves less than 5 units sideways, origPos is set to the current
			// position, so the tray test below uses where the finger is now.
			if(Math.Abs(info.inputDelta.x) < 5)
			{
				info.origPos = info.devicePos;
			}
			if(info.origPos.y <= 150) // over tray
			{
				TrayVelocity = 0f;
				Vector3 diff = info.inputDelta;
				diff *=  10f;
				// The tray follows the finger at ten times the drag delta, and a slight overshoot
				// is allowed while dragging.
				PartsHolder.localPosition += new Vector3(diff.x, 0, 0);
				LimitPartsHolder(true);
			} else if(ToRotate != null && EditMode == PlanePart.PartCategory.None) {
				
				// Rotation only happens while no category is being edited. The torque about local
				// up is -3.25 per unit of horizontal drag, e.g. a delta of 10 gives (0, -32.5, 0).
				Vector3 torque = (Vector3.up  * ((-(3.25f))*info.inputDelta.x));
				ToRotate.rigidbody.AddRelativeTorque(torque,ForceMode.Force);
				// A drag to the right (positive delta) makes the idle spin -0.5.
				RotationRate = 0.5f * -Mathf.Sign(info.inputDelta.x);
				
				DraggingTimer =  2;
			}
		}
	}
	
	/// <summary>
	/// Keeps the tray x between OriginalTrayPosition.x - CurrentTrayCount*217 + 730 and
	/// OriginalTrayPosition.x. While dragging, the bounds are widened by 25 on the right and 30 on
	/// the left, and the release handler in MouseInput moves the tray back inside.
	/// </summary>
	public void LimitPartsHolder(bool dragging)
	{
		float MIN_POSITION = OriginalTrayPosition.x;
		if(dragging)
				MIN_POSITION += 25f;
		if(PartsHolder.localPosition.x > MIN_POSITION) 
		{
			PartsHolder.localPosition = new Vector3(MIN_POSITION,PartsHolder.localPosition.y, PartsHolder.localPosition.z);
		}
		
		float MAX_POSITION = OriginalTrayPosition.x - (CurrentTrayCount*217) + 730f;
		if(dragging)
			MAX_POSITION -= 30f;
		if(PartsHolder.localPosition.x < MAX_POSITION)
		{
			
			PartsHolder.localPosition = new Vector3(MAX_POSITION,PartsHolder.localPosition.y, PartsHolder.localPosition.z);
		}
	}
	
	
	/// <summary>
	/// Timers are updated first so the rotation and lock checks see this frame's values; the zoom
	/// delta is read once and drives both camera zoom and part scaling; visuals run last.
	/// </summary>
	void Update ()
	{
		UpdateTimers();
		UpdateRotation();
		float Delta = GetZoomDelta();
		UpdatePinchZoom(Delta);
		UpdateVisuals();
		
	}
	
	public void UpdateVisuals()
	{
		// With FrameDelay 2, the first Update takes it to 1 and the second to 0, and the handler
		// then runs after the loading panel has been hidden.
		if(FrameDelay > 0) {
			--FrameDelay;
			if(FrameDelay == 0)
			{
				if(LoadingPanel.gameObject.active) {
					LoadingPanel.gameObject.SetActiveRecursively(false);
				}
				DelayedClick();
			}
		}
		// The fling moves the tray by velocity times frame time and slows it by 350 per second,
		// stopping at zero instead of reversing; e.g. 200 stops after about 0.57 s.
		if(TrayVelocity != 0)
		{
			PartsHolder.localPosition += new Vector3(TrayVelocity*Time.deltaTime*1f,0,0);
			LimitPartsHolder(false);
			if(TrayVelocity > 0) 
			{
				TrayVelocity -= 350f*Time.deltaTime;
				if(TrayVelocity < 0)
				{
					TrayVelocity = 0;
				}
			} else if(TrayVelocity < 0) 
			{
				TrayVelocity += 350f*Time.deltaTime;
				if(TrayVelocity > 0)
				{
					TrayVelocity = 0;
				}
			}
		}
		
		// While a category is edited, its part pulses in the editing colour and the other parts
		// are dimmed to alpha 0.08.
		if(EditMode != PlanePart.PartCategory.None && ChosenFuselage != null) {
			float alpha = 0.08f;
			// Pulses between 0.4 and 1.0 with a period of pi seconds.
			float value = (0.7f + 0.3f*Mathf.Sin(2*ElapsedTime));
			if((EditMode == PlanePart.PartCategory.None || EditMode == PlanePart.PartCategory.Fuselage) && ChosenFuselage != null)
			{
				SetLineColor(ChosenFuselage, WireFrameColorEditing, value);
				SetFillColor(ChosenFuselage, FuselageFill, WireFrameColorEditing, value/3.0f);
				
				SetLineColor(ChosenMissile, MissileWireColor, alpha);
				SetFillColor(ChosenMissile, MissileFill, MissileWireColor, alpha);
				SetLineColor(ChosenWing, WireFrameColorNormal, alpha);
				SetFillColor(ChosenWing, WingsFill, WireFrameColorNormal, alpha);
				SetLineColor(ChosenTail, WireFrameColorNormal, alpha);
				SetFillColor(ChosenTail, TailsFill, WireFrameColorNormal, alpha);
				
				SetFillColor(ChosenEngine, EngineMaterial, AlternateWireColor, alpha);
				SetLineColor(ChosenEngine, AlternateWireColor, alpha);
			}
			if(EditMode == PlanePart.PartCategory.Wing && ChosenWing != null)
			{
				SetLineColor(ChosenWing, WireFrameColorEditing, value);
				SetFillColor(ChosenWing, WingsFill, WireFrameColorEditing, value/3.0f);
				
				SetLineColor(ChosenFuselage, WireFrameColorNormal, alpha);
				SetFillColor(ChosenFuselage, FuselageFill, WireFrameColorNormal, alpha);
				
				SetLineColor(ChosenTail, WireFrameColorNormal, alpha);
				SetFillColor(ChosenTail, TailsFill, WireFrameColorNormal, alpha);
				SetLineColor(ChosenMissile, MissileWireColor, alpha);
				SetFillColor(ChosenMissile, MissileFill, MissileWireColor, alpha);
				
				SetFillColor(ChosenEngine, EngineMaterial, AlternateWireColor, alpha);
				SetLineColor(ChosenEngine, AlternateWireColor, alpha);

			}
			if((EditMode == PlanePart.PartCategory.Tail && ChosenTail != null))
			{
				SetLineColor(ChosenTail, WireFrameColorEditing, value);
				SetFillColor(ChosenTail, TailsFill, WireFrameColorEditing, value/3);
				
				SetLineColor(ChosenFuselage, WireFrameColorNormal, alpha);
				SetFillColor(ChosenFuselage, FuselageFill, WireFrameColorNormal, alpha);
				
				SetLineColor(ChosenWing, WireFrameColorNormal, alpha);
				SetFillColor(ChosenWing, WingsFill, WireFrameColorNormal, alpha);
				
				SetLineColor(ChosenMissile, MissileWireColor, alpha);
				SetFillColor(ChosenMissile, MissileFill, MissileWireColor, alpha);
				
				SetFillColor(ChosenEngine, EngineMaterial, AlternateWireColor, alpha);
				SetLineColor(ChosenEngine, AlternateWireColor, alpha);
			}
			
			if((EditMode == PlanePart.PartCategory.Engine && ChosenEngine != null))
			{
				SetLineColor(ChosenTail, WireFrameColorNormal, alpha);
				SetFillColor(ChosenTail, TailsFill, WireFrameColorNormal, alpha);
				
				SetLineColor(ChosenFuselage, WireFrameColorNormal, alpha);
				SetFillColor(ChosenFuselage, FuselageFill, WireFrameColorNormal, alpha);
				
				SetLineColor(ChosenWing, WireFrameColorNormal, alpha);
				SetFillColor(ChosenWing, WingsFill, WireFrameColorNormal, alpha);
				
				SetLineColor(ChosenMissile, MissileWireColor, alpha);
				SetFillColor(ChosenMissile, MissileFill, MissileWireColor, alpha);
				
				// The engine's pulse is softer than the other parts': value/5 for the fill and
				// value/3 for the lines.
				SetFillColor(ChosenEngine, EngineMaterial, WireFrameColorEditing, value/5);
				SetLineColor(ChosenEngine, WireFrameColorEditing, value/3);
			}
			if((EditMode == PlanePart.PartCategory.Other && ChosenMissile != null))
			{
				SetLineColor(ChosenTail, WireFrameColorNormal, alpha);
				SetFillColor(ChosenTail, TailsFill, WireFrameColorNormal, alpha);
				
				SetLineColor(ChosenFuselage, WireFrameColorNormal, alpha);
				SetFillColor(ChosenFuselage, FuselageFill, WireFrameColorNormal, alpha);
				
				SetLineColor(ChosenWing, WireFrameColorNormal, alpha);
				SetFillColor(ChosenWing, WingsFill, WireFrameColorNormal, alpha);
				
				SetLineColor(ChosenMissile, WireFrameColorEditing, value);
				SetFillColor(ChosenMissile, MissileFill, WireFrameColorEditing, value/3);
				
				SetFillColor(ChosenEngine, EngineMaterial, AlternateWireColor, alpha);
				SetLineColor(ChosenEngine, AlternateWireColor, alpha);
				
			}
		} else {
			// With no category open, every part is redrawn each frame in its normal colour at
			// alpha 0.3.
			SetLineColor(ChosenTail, WireFrameColorNormal, 0.3f);
			SetFillColor(ChosenTail, TailsFill, WireFrameColorNormal, 0.3f);
			
			SetLineColor(ChosenFuselage, WireFrameColorNormal, 0.3f);
			SetFillColor(ChosenFuselage, FuselageFill, WireFrameColorNormal, 0.3f);
			
			SetLineColor(ChosenWing, WireFrameColorNormal, 0.3f);
			SetFillColor(ChosenWing, WingsFill, WireFrameColorNormal, 0.3f);
			
			SetLineColor(ChosenEngine, AlternateWireColor, 0.3f);
			SetFillColor(ChosenEngine, EngineMaterial, AlternateWireColor, 0.3f);
			
			SetLineColor(ChosenMissile, MissileWireColor, 0.3f);
			SetFillColor(ChosenMissile, MissileFill, MissileWireColor, 0.3f);
		}
		
		// While enabled, the tutorial popups pulse in scale between 0.95 and 1.05, once about
		// every 2.1 seconds.
		if(InstructionsPopUp != null) {
			if(InstructionsPopUp.controlIsEnabled) {
				float scale = 1.0f + 0.05f*Mathf.Sin(3f*ElapsedTime);
				InstructionsPopUp.transform.localScale = new Vector3(scale,scale,scale);
			}
			if(InstructionsPopUp2.controlIsEnabled) {
				float scale = 1.0f + 0.05f*Mathf.Sin(3f*ElapsedTime);
				InstructionsPopUp2.transform.localScale = new Vector3(scale,scale,scale);
			}
		}
	}
	
	/// <summary>
	/// Sets the wireframe colour, with the given alpha, on t's own WireFrameLineRenderer and on
	/// those of its direct children, not deeper ones. A null t does nothing.
	/// </summary>
	public void SetLineColor(Transform t, Color c, float alpha) {
		c.a = alpha;
		if(t != null) {
			foreach(Transform child in t)
			{
				WireFrameLineRenderer r = child.GetComponent<WireFrameLineRenderer>();
				if(r != null) {
					r.LineColor = c;
					
					// Lines are switched off only when every channel of PlaneColor is nonzero, so
					// a paint such as pure red (1,0,0,1) would still count as unpainted. All the
					// shown ColorPlane colours have four nonzero channels.
					if(PlaneColor.a != 0 && PlaneColor.r != 0 && PlaneColor.g != 0 && PlaneColor.b != 0)
					{
						r.Off = true;
					} else {
						r.Off = false;
					}
				}
			}
			
			WireFrameLineRenderer r2 = t.GetComponent<WireFrameLineRenderer>();
			if(r2 != null) {
				r2.LineColor = c;
				
				if(PlaneColor.a != 0 && PlaneColor.r != 0 && PlaneColor.g != 0 && PlaneColor.b != 0)
				{
					r2.Off = true;
				} else {
					r2.Off = false;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Gives t and its direct children the fill material tinted with fillColor at the given alpha.
	/// A painted plane is left unchanged so the paint is kept.
	/// </summary>
	public void SetFillColor(Transform t, Material fillMaterial, Color fillColor, float alpha) {
		
		// Same painted test as in SetLineColor: all four channels nonzero.
		if(PlaneColor.a != 0 && PlaneColor.r != 0 && PlaneColor.g != 0 && PlaneColor.b != 0)
		{
			return;
		}
		if(t != null) {
			fillColor.a = alpha;
			Renderer r = t.GetComponent<Renderer>();
			if(r != null) {
				
				for(int i = 0; i < r.sharedMaterials.Length; i++)
				{
					r.sharedMaterials[i] = fillMaterial;
					// The colour is written onto fillMaterial itself, so every part using that
					// fill material takes the last colour set.
					fillMaterial.SetColor("_Color", fillColor);
					fillMaterial.SetColor("_Emission", fillColor);
				}
				
				Material[] materials = new Material[r.sharedMaterials.Length];
				for(int i = 0; i < materials.Length; i++)
				{
					materials[i] = fillMaterial;
				}
				r.materials = materials;
			}
			// Children get one copy of the fill material in each of their material slots.
			foreach(Transform child in t)
			{
				Renderer r2 = child.GetComponent<Renderer>();
				if(r2 != null) {
					Material[] materials2 = new Material[r2.sharedMaterials.Length];
					
					for(int i = 0; i < r2.sharedMaterials.Length; i++)
					{
						materials2[i] = fillMaterial;
						fillMaterial.SetColor("_Color", fillColor);
						fillMaterial.SetColor("_Emission", fillColor);
					}
					r2.sharedMaterials = materials2;
				}
			}
		}
	}
	/// <summary>
	/// Runs only while the popup is enabled, and disables it, so repeated calls do not replay the
	/// dismiss transition.
	/// </summary>
	public void HideTutorial() {
		if(InstructionsPopUp.controlIsEnabled) {
			InstructionsPopUp.StartTransition("Dismiss Forward");
			InstructionsPopUp.controlIsEnabled = false;
		}
	}
	
	/// <summary>
	/// The second tutorial is shown at most once, guarded by the shown flag.
	/// </summary>
	public void ShowTutorial2() {
		if(!shown) {
			InstructionsPopUp2.gameObject.SetActiveRecursively(true);
			InstructionsPopUp2.controlIsEnabled = true;
			InstructionsPopUp2.StartTransition("Bring In Forward");
			shown = true;
		}
	}
		
	public void HideTutorial2() {
		if(InstructionsPopUp2.controlIsEnabled) {
			InstructionsPopUp2.StartTransition("Dismiss Forward");
			InstructionsPopUp2.controlIsEnabled = false;
		}
	}
	/// <summary>
	/// The first tutorial comes back only while no category is being edited.
	/// </summary>
	public void ShowTutorial() {
		if(EditMode == PlanePart.PartCategory.None) {
			InstructionsPopUp.controlIsEnabled = true;
			InstructionsPopUp.StartTransition("Bring In Forward");
		}
	}
	
	/// <summary>
	/// Maps a category button to its category; the weapons button maps to Other, and any other
	/// transform gives None.
	/// </summary>
	public PlanePart.PartCategory GetCategoryForButton(Transform t) {
		if(t == FuselageButton)
		{
			return PlanePart.PartCategory.Fuselage;
		}
		if(t == EngineButton)
		{
			return PlanePart.PartCategory.Engine;
		}
		if(t == WeaponsButton)
		{
			return PlanePart.PartCategory.Other;
		}
		if(t == TailButton)
		{
			return PlanePart.PartCategory.Tail;
		}
		if(t == WingsButton)
		{
			return PlanePart.PartCategory.Wing;
		}
		return PlanePart.PartCategory.None;
	}
	
	/// <summary>
	/// Inverse of GetCategoryForButton; None gives null.
	/// </summary>
	public Transform GetButtonForCategory(PlanePart.PartCategory cat) {
		Transform button = null;
		if(cat == PlanePart.PartCategory.Fuselage)
		{
			button = FuselageButton;
		}
		if(cat == PlanePart.PartCategory.Engine)
		{
			button = EngineButton;
		}
		if(cat == PlanePart.PartCategory.Other)
		{
			button = WeaponsButton;
		}
		if(cat == PlanePart.PartCategory.Wing)
		{
			button = WingsButton;
		}
		if(cat == PlanePart.PartCategory.Tail)
		{
			button = TailButton;
		}
        return button;
	}

	public void TurnOffFuzzBalls() {
	}
	
	/// <summary>
	/// Sets the start colour at once, then fades to CTo over TraySlideTime/7 (about 0.071 s). With
	/// delay, a TimeToSlide/2 (0.3 s) WaitFor is issued first.
	/// </summary>
	public void FadeFuzzBall(Transform fuzzBall, Color Cfrom, Color CTo, bool delay)
	{
		fuzzBall.GetComponent<PackedSprite>().color = Cfrom;
		fuzzBall.GetComponent<PackedSprite>().SetColor(Cfrom);
		if(delay) {
			Animator.Instance.WaitFor(fuzzBall, TimeToSlide/2.0f);
			Animator.Instance.ColorTo(fuzzBall, CTo, TraySlideTime/7f);
		} else {
			Animator.Instance.ColorTo(fuzzBall, CTo, TraySlideTime/7f);
		}
	}
	/// <summary>
	/// Closes the open tray. It lowers the backing, saves the category's scroll position, lowers
	/// the icons, shows markers on empty slots, turns the plane back, puts the buttons back, and
	/// sets EditMode to None.
	/// </summary>
	public void SlideButtonToDefault(PlanePart.PartCategory cat) {
		PlaySound(SoundID.MouseClick);
		Animator.Instance.MoveBy(TrayBacking, new Vector3(0,-52,0),Space.Self, TraySlideTime);
		Animator.Instance.Callback(TrayBacking,PlayLockSound);
		
		// The scroll x is saved with y replaced by -32.77163, the same y the Fill methods use when
		// they restore it.
		if(cat == PlanePart.PartCategory.Fuselage)
			LastTrayPosition[0] = new Vector3(PartsHolder.localPosition.x,-32.77163f,PartsHolder.localPosition.z);
		else if(cat == PlanePart.PartCategory.Wing)
			LastTrayPosition[1] = new Vector3(PartsHolder.localPosition.x,-32.77163f,PartsHolder.localPosition.z);
		else if(cat == PlanePart.PartCategory.Tail)
			LastTrayPosition[2] = new Vector3(PartsHolder.localPosition.x,-32.77163f,PartsHolder.localPosition.z);
		else if(cat == PlanePart.PartCategory.Engine)
			LastTrayPosition[3] = new Vector3(PartsHolder.localPosition.x,-32.77163f,PartsHolder.localPosition.z);
		else if(cat == PlanePart.PartCategory.Other)
			LastTrayPosition[4] = new Vector3(PartsHolder.localPosition.x,-32.77163f,PartsHolder.localPosition.z);
	
		// Every icon is put back at y -446.4971. When a tray reopens, its icons are raised by 200
		// to -246.4971, the y that new icons are created at.
		foreach(Transform t in PartsHolder) {
			if(t.localPosition.y != -446.4971f) {
				t.localPosition = new Vector3(t.localPosition.x,-446.4971f,t.localPosition.z);
			}
		}
		
		HideTutorial2();
		// Markers fade back in on each main part slot still empty.
		if(ChosenFuselage == null) {
			FuselageButton.parent.FindChild("FuselageFuzzball").gameObject.SetActiveRecursively(true);
			FadeFuzzBall(FuselageButton.parent.FindChild("FuselageFuzzball"),
				new Color(1,1,1,0),
				new Color(1,1,1,1),true);
		}
		
		if(ChosenWing == null) {
			WingsButton.parent.FindChild("WingsFuzzball").gameObject.SetActiveRecursively(true);
			
			FadeFuzzBall(WingsButton.parent.FindChild("WingsFuzzball"),
				new Color(1,1,1,0),
				new Color(1,1,1,1),true);
		}
		
		if(ChosenTail == null) {
			TailButton.parent.FindChild("TailFuzzball").gameObject.SetActiveRecursively(true);
			FadeFuzzBall(TailButton.parent.FindChild("TailFuzzball"),
				new Color(1,1,1,0),
				new Color(1,1,1,1),true);
		}
		
		if(ChosenEngine == null) {
			EngineButton.parent.FindChild("EngineFuzzball").gameObject.SetActiveRecursively(true);
			FadeFuzzBall(EngineButton.parent.FindChild("EngineFuzzball"),
				new Color(1,1,1,0),
				new Color(1,1,1,1),true);
		}
		
		// The weapons marker returns only when the plane is unpainted (all channels zero) and has
		// no missile.
		if(PlaneColor.a == 0 && PlaneColor.b == 0 && PlaneColor.r == 0 && PlaneColor.g == 0 && ChosenMissile == null) {
			EngineButton.parent.FindChild("WeaponsFuzzball").gameObject.SetActiveRecursively(true);
			FadeFuzzBall(EngineButton.parent.FindChild("WeaponsFuzzball"),
				new Color(1,1,1,0),
				new Color(1,1,1,1),true);
		}
		
		// The value passed is the rotation saved when the tray opened; RotateCamera overwrites
		// OriginalRotation only after reading its argument.
		RotateCamera(OriginalRotation);
		HideExtraGraph();
		// The close button slides back out, and the fly button is re-evaluated once that move
		// ends.
		Animator.Instance.MoveBy(TrayClose, new Vector3(-63f,0,0), Space.Self, TraySlideTime/2);
		Animator.Instance.Callback(TrayClose,ShowFlyButton);
		
		// Buttons return to the positions recorded by SlideButtonToSelected, using moves of saved
		// position minus current position.
		Animator.Instance.MoveBy(FuselageButton, OriginalButtonPosition[0] - FuselageButton.localPosition, Space.Self,TraySlideTime/2);
		Animator.Instance.MoveBy(WingsButton, OriginalButtonPosition[1] - WingsButton.localPosition, Space.Self,TraySlideTime/2);
		Animator.Instance.MoveBy(WeaponsButton, OriginalButtonPosition[2] - WeaponsButton.localPosition, Space.Self,TraySlideTime/2);
		Animator.Instance.MoveBy(TailButton, OriginalButtonPosition[3] - TailButton.localPosition, Space.Self,TraySlideTime/2);
		Animator.Instance.MoveBy(EngineButton, OriginalButtonPosition[4] - EngineButton.localPosition, Space.Self,TraySlideTime/2);
		
		// Setting None before the graph refresh restores idle spin and camera pinching; the graph
		// then shows whole-plane totals.
		EditMode = PlanePart.PartCategory.None;
		ShowPartsGraph(null, 0);
		if(ChosenFuselage == null)
			ShowTutorial();
	}
		
	/// <summary>
	/// Opens a tray for the pressed button. It hides the fly button, raises the backing, moves the
	/// other buttons away, moves the camera in, stops the plane's spin, shows the graphs for that
	/// slot's current part, fades out markers, and moves the pressed button to the tray's corner.
	/// </summary>
	public void SlideButtonToSelected(Transform button) {
		TrayVelocity = 0;
		FlyButton.gameObject.SetActiveRecursively(false);
		FlyButton.GetComponent<UIButton>().controlIsEnabled = false;
		PlaySound(SoundID.MouseClick);
		PlaySound(SoundID.Slide);
		Animator.Instance.MoveBy(TrayBacking, new Vector3(0,52,0),Space.Self, TraySlideTime);
		Animator.Instance.Callback(TrayBacking,PlayLockSound);

		// Recorded before any move starts, so SlideButtonToDefault can restore them exactly.
		OriginalButtonPosition[0] = FuselageButton.localPosition;
		OriginalButtonPosition[1] = WingsButton.localPosition;
		OriginalButtonPosition[2] = WeaponsButton.localPosition;
		OriginalButtonPosition[3] = TailButton.localPosition;
		OriginalButtonPosition[4] = EngineButton.localPosition;
						
		// Every button but the pressed one slides 275 units down.
		if(button != FuselageButton) { 
			Animator.Instance.MoveBy(FuselageButton, new Vector3(0,-275,0),Space.Self, TraySlideTime);
			
		}
		
		if(button != WingsButton) { 
		Animator.Instance.MoveBy(WingsButton, new Vector3(0,-275,0),Space.Self, TraySlideTime);
		}
		
		if(button != WeaponsButton) { 
		Animator.Instance.MoveBy(WeaponsButton, new Vector3(0,-275,0),Space.Self, TraySlideTime);
		}
		
		if(button != TailButton) { 
		Animator.Instance.MoveBy(TailButton, new Vector3(0,-275,0),Space.Self, TraySlideTime);
		}
		
		if(button != EngineButton) { 
		Animator.Instance.MoveBy(EngineButton, new Vector3(0,-275,0),Space.Self, TraySlideTime);
		}
		
		// Angular velocity is cleared so a spin from an earlier drag does not carry on while
		// editing.
		if(ToRotate != null) {
			Vector3 dest = Vector3.Lerp(OriginalCameraPosition, ToRotate.position, CameraDistance);
			Animator.Instance.MoveTo(MainCam.transform, dest, Space.World, TraySlideTime/2.0f);
			
			Rigidbody rig = ToRotate.GetComponent<Rigidbody>();
			rig.angularVelocity = new Vector3(0,0,0);
		}
		
		// The weapons button has no branch in either graph block, so both graphs keep their
		// previous content.
		if(button == FuselageButton) {
			ShowExtraGraph(ChosenFuselage);
		}
		
		if(button == WingsButton) {
			ShowExtraGraph(ChosenWing);
		}
	
		if(button == EngineButton) {
			ShowExtraGraph(ChosenEngine);
		}
		if(button == TailButton) {
			ShowExtraGraph(ChosenTail);
		}
		
		
		if(button == FuselageButton) {
			ShowPartsGraph(ChosenFuselage, 0);
		}
		
		if(button == WingsButton) {
			ShowPartsGraph(ChosenWing, 0);
		}
		
		if(button == EngineButton) {
			ShowPartsGraph(ChosenEngine, 0);
		}
		if(button == TailButton) {
			ShowPartsGraph(ChosenTail, 0);
		}
	
		// Only fully opaque markers fade out; ones already faded are left alone.
		PackedSprite fuzz = FuselageButton.parent.FindChild("FuselageFuzzball").GetComponent<PackedSprite>();
		if(fuzz.color.a == 1) {
			FadeFuzzBall(fuzz.transform,
				new Color(1,1,1,1),
				new Color(1,1,1,0), false);
		}
		
		fuzz = WingsButton.parent.FindChild("WingsFuzzball").GetComponent<PackedSprite>();
		if(fuzz.color.a == 1) {
			FadeFuzzBall(fuzz.transform,
				new Color(1,1,1,1),
				new Color(1,1,1,0), false);
		}
		
		fuzz = EngineButton.parent.FindChild("EngineFuzzball").GetComponent<PackedSprite>();
		
		if(fuzz.color.a == 1) {
			FadeFuzzBall(fuzz.transform,
				new Color(1,1,1,1),
				new Color(1,1,1,0), false);
		}
		
		fuzz = EngineButton.parent.FindChild("TailFuzzball").GetComponent<PackedSprite>();
		if(fuzz.color.a == 1) {
			FadeFuzzBall(fuzz.transform,
				new Color(1,1,1,1),
				new Color(1,1,1,0), false);
		}
		
		fuzz = EngineButton.parent.FindChild("WeaponsFuzzball").GetComponent<PackedSprite>();
		if(fuzz.color.a == 1) {
			FadeFuzzBall(fuzz.transform,
				new Color(1,1,1,1),
				new Color(1,1,1,0), false);
		}
		
		// Moving by target minus current position makes the button end at (-837, -315, -14) from
		// wherever it started.
		Animator.Instance.MoveBy(button, new Vector3(-837f,-315f,-14) - button.localPosition,Space.Self,TraySlideTime);
		// The close button is placed at x -936.4 and, after half the slide time, moved 63 to the
		// right; SlideButtonToDefault moves it back 63.
		TrayClose.localPosition = new Vector3(-936.4059f, -315f, -300f);
		Animator.Instance.WaitFor(TrayClose, TraySlideTime/2);
		Animator.Instance.MoveBy(TrayClose, new Vector3(63f,0,0), Space.Self, TraySlideTime/2);
		// EditMode changes last, after the graphs were drawn for the part.
		EditMode = GetCategoryForButton(button);
	}

	/// <summary>
	/// Replaces digits in icon labels with letters, two-digit numbers first so "12" becomes "L"
	/// rather than "AB". Other numbers are done digit by digit: "21" becomes "BA" and "20" becomes
	/// "B0". Repeat calls leave already lettered text as it is.
	/// </summary>
	public void ReplaceTrayNames(List<Transform> list)
	{
		foreach(Transform plane in list)
		{
			
			SpriteText text = plane.FindChild("Text").gameObject.GetComponent<SpriteText>();
			
			text.Text = text.Text.Replace("13","M");
			text.Text = text.Text.Replace("12","L");
			text.Text = text.Text.Replace("11","K");
			text.Text = text.Text.Replace("10","J");
			text.Text = text.Text.Replace("9","I");
			text.Text = text.Text.Replace("8","H");
			text.Text = text.Text.Replace("7","G");
			text.Text = text.Text.Replace("6","F");
			text.Text = text.Text.Replace("5","E");
			text.Text = text.Text.Replace("4","D");
			text.Text = text.Text.Replace("3","C");
			text.Text = text.Text.Replace("2","B");
			text.Text = text.Text.Replace("1","A");
		}
	}
	/// <summary>
	/// Clears each icon's highlight and re-enables its button before a new pick; labels get the
	/// same digit-to-letter change as ReplaceTrayNames.
	/// </summary>
	public void SetTrayIconsNormal(List<Transform> list)
	{
		foreach(Transform plane in list)
		{
			plane.FindChild("PlanePartActive").gameObject.SetActiveRecursively(false);
			plane.GetComponent<UIButton>().controlIsEnabled = true;
			
			SpriteText text = plane.FindChild("Text").gameObject.GetComponent<SpriteText>();
			
			text.Text = text.Text.Replace("13","M");
			text.Text = text.Text.Replace("12","L");
			text.Text = text.Text.Replace("11","K");
			text.Text = text.Text.Replace("10","J");
			text.Text = text.Text.Replace("9","I");
			text.Text = text.Text.Replace("8","H");
			text.Text = text.Text.Replace("7","G");
			text.Text = text.Text.Replace("6","F");
			text.Text = text.Text.Replace("5","E");
			text.Text = text.Text.Replace("4","D");
			text.Text = text.Text.Replace("3","C");
			text.Text = text.Text.Replace("2","B");
			text.Text = text.Text.Replace("1","A");
		}
	}
	
	/// <summary>
	/// The fly button shows only when fuselage, wing, tail and engine are all chosen; the build is
	/// saved to Data at that point. ToRotate is set whenever a fuselage is, so the path prefix
	/// exists.
	/// </summary>
	public void ShowFlyButton() {
		if(ChosenFuselage != null && ChosenWing != null && ChosenEngine != null && ChosenTail != null) {
		// Paths have the form PlaneName/Container/PartName, which LoadPlane resolves under
		// ArtRoot3D.
		Data.FuselagePart = ToRotate.name + "/Fuselage/" + ChosenFuselage.name;
		Data.WingPart = ToRotate.name + "/Wings/" + ChosenWing.name;
		Data.TailPart = ToRotate.name + "/Tails/" + ChosenTail.name;
		Data.EnginePart = ToRotate.name + "/Engines/" + ChosenEngine.name;
		
		Data.Camo = ChosenMaterial == PlaneMaterialCamo;
		
		if(ChosenMissile != null)
		{
			
			Data.MissilePart = ToRotate.name + "/Wings/" + ChosenWing.name + "/Weapons/" + ChosenMissile.name;
		}
		
		FlyButton.GetComponent<UIButton>().controlIsEnabled = true;
		FlyButton.gameObject.SetActiveRecursively(true);
		} else {

			FlyButton.gameObject.SetActiveRecursively(false);
			FlyButton.GetComponent<UIButton>().controlIsEnabled = false;
		}
	}
	/// <summary>
	/// Saves the flight stats and loads the results scene. It dereferences all four main parts,
	/// which the fly button's visibility rule in ShowFlyButton guarantees are chosen.
	/// </summary>
	public void FlyButtonPushed()
	{
		if(ChosenMissile != null) {
			Data.PayLoad = ChosenMissile.GetComponent<PlanePart>().Payload;
		} else {
			Data.MissilePart = string.Empty;
		}
		
		// Each single-part stat comes from its slot; the four totals use a null filter so every
		// chosen part counts.
		Data.CarryingCapacity = ChosenFuselage.GetComponent<PlanePart>().CarryingCapacity;
		Data.Consumption = ChosenEngine.GetComponent<PlanePart>().FuelConsumption;
		Data.Stability = ChosenTail.GetComponent<PlanePart>().Stability;
		Data.Handling = ChosenWing.GetComponent<PlanePart>().Handling;
		Data.PlaneDrag = GetDrag(null);
		Data.PlaneLift = GetLift(null);
		Data.PlaneThrust = GetThrust(null);
		Data.PlaneWeight = GetWeight(null);
		Data.Flying = true;
		
		StartCoroutine(LoadResultsAsync());
	}
		
	/// <summary>
	/// Swaps the tail when the clicked icon names a different part. The old tail goes back to its
	/// base scale, dropping any pinch edit, and is hidden. The new tail is shown, its icon is
	/// highlighted and disabled, the paint is applied, its base scale is recorded, and both graphs
	/// are refreshed.
	/// </summary>
	public void TailIconClickedDelayed() {
		TrayIcon c = FocusTransform.GetComponent<TrayIcon>();
		UIButton button = FocusTransform.GetComponent<UIButton>();
		
		if(c != null && ChosenTail != c.ReferencedPart) {
			if(ChosenTail != null) {
				// Restoring the base scale means a hidden tail comes back at its own size if
				// picked again.
				ChosenTail.localScale = new Vector3(TailScale,TailScale,TailScale);
				ChosenTail.gameObject.SetActiveRecursively(false);
			}
			Transform c2 = c.ReferencedPart;
			SelectedPart = c2;
			
			c2.gameObject.SetActiveRecursively(true);
			button.controlIsEnabled = false;
			button.transform.FindChild("PlanePartActive").gameObject.SetActiveRecursively(true);
			
			ChosenTail = c2;
			// On a painted plane the new part takes the paint at once; otherwise it keeps the
			// wireframe fill set below.
			if(PlaneColor.a != 0 && PlaneColor.b != 0 && PlaneColor.r != 0 && PlaneColor.g != 0)
			{
				ResetPlaneMaterials(ChosenTail, PlaneColor, ChosenMaterial);
			}
			// Recorded before the graphs so the pinch offset in ShowPartsGraph starts at zero.
			TailScale = c2.localScale.x;
			
			ShowExtraGraph(ChosenTail);
			ShowPartsGraph(ChosenTail, 0.4f);
			
			SetFillColor(ChosenTail, TailsFill, WireFrameColorEditing, 0.2f);
			
			SetLineColor(ChosenTail, WireFrameColorEditing, 0.6f);
			
		}
	}
	
	/// <summary>
	/// First stage of a tail click: plays the select sound, clears the tray highlights, and queues
	/// the swap two frames away with the loading panel showing. A click on the current tail does
	/// nothing.
	/// </summary>
	public void TailIconClicked() {
		FocusTransform = UIManager.instance.FocusTransform;
		TrayIcon c = UIManager.instance.FocusTransform.GetComponent<TrayIcon>();
		
		if(c != null && ChosenTail != c.ReferencedPart) {
			PlaySound(SoundID.PartSelected);
			SetTrayIconsNormal(TailsList);
			DelayedClick = TailIconClickedDelayed;
			// Two frames: the loading panel is drawn before the swap runs; see UpdateVisuals.
			FrameDelay = 2;
			LoadingPanel.gameObject.SetActiveRecursively(true);
		}
	}
	
	
	/// <summary>
	/// Clones the icon prefab at the origin with the Scaler's scale; the caller parents and places
	/// it.
	/// </summary>
	public Transform CreateNewPlanePart()
	{
		Transform t = (Transform)Instantiate(DroidPlanePart, Vector3.zero, Quaternion.identity);
		t.localScale = GameObject.Find("Scaler").transform.localScale;
		return t;

	}
	
	/// <summary>
	/// Swaps the wing. The old wing's scale is reset and it is hidden, surplus weapon icons are
	/// trimmed, the chosen missile is dropped, the new wing's sub-parts and Weapons child are
	/// hidden, the paint is applied, and the graphs are refreshed. Afterwards, missile icons for
	/// the chosen wing are appended to a weapons tray with one to seven entries.
	/// </summary>
	public void WingIconClickedDelayed() {
		TrayIcon c = FocusTransform.GetComponent<TrayIcon>();
		UIButton button = FocusTransform.GetComponent<UIButton>();
		
		if(c != null && ChosenWing != c.ReferencedPart) {
			if(ChosenWing != null) {
				ChosenWing.localScale = new Vector3(WingScale,WingScale, WingScale);
				ChosenWing.gameObject.SetActiveRecursively(false);
				
				// With more than eight weapon icons, the last five are destroyed, e.g. thirteen
				// become eight.
				if(WeaponsList.Count > 8) {
					for(int i = 0; i < 5; i++)
					{
						Destroy(WeaponsList[WeaponsList.Count - 1].gameObject);
						WeaponsList.RemoveAt(WeaponsList.Count - 1);
					}
				}
			}
				
			Transform c2 = c.ReferencedPart;
			
			c2.gameObject.SetActiveRecursively(true);
			c2.FindChild("Weapons").gameObject.SetActiveRecursively(false);
			// A missile is a child of a wing's Weapons object, so it cannot stay when the wing
			// changes.
			if(ChosenMissile != null) {
				
				ChosenMissile.gameObject.SetActiveRecursively(false);
				ChosenMissile = null;
				Data.MissilePart = string.Empty;
			}
			// Direct children carrying a PlanePart start hidden.
			foreach(Transform found in c2) {
				PlanePart p = found.GetComponent<PlanePart>();
				if(p != null) {
					
					found.gameObject.SetActiveRecursively(false);
				}
			}
			SelectedPart = c2;

			foreach(Transform weapon in c2)
			{
				PlanePart p = weapon.GetComponent<PlanePart>();
				if(p != null) {
					
					weapon.gameObject.SetActiveRecursively(false);
				}
			}
			
			button.controlIsEnabled = false;
			button.transform.FindChild("PlanePartActive").gameObject.SetActiveRecursively(true);
			
			ChosenWing = c2;

			if(PlaneColor.a != 0 && PlaneColor.b != 0 && PlaneColor.r != 0 && PlaneColor.g != 0)
			{
				ResetPlaneMaterials(ChosenWing, PlaneColor, ChosenMaterial);
			}
			WingScale = c2.localScale.x;
			
			ShowPartsGraph(ChosenWing, 0.3f);
			ShowExtraGraph(ChosenWing);
			
			SetFillColor(ChosenWing, WingsFill, WireFrameColorEditing, 0.2f);
			SetLineColor(ChosenWing, WireFrameColorEditing, 0.6f);

			
		}
		
		// Runs even when the click did not change the wing. New missile icons are added only when
		// the weapons tray exists and holds fewer than eight icons.
		if(WeaponsList.Count < 8 && WeaponsList.Count > 0)
		{
			
			
			Transform OriginalTransform = WeaponsList[0];
			// New icons slide in from the same x as the other trays and take the first weapons
			// icon's y, so they line up with it whether the tray is raised or lowered.
			Vector3 StartPosition = new Vector3(655.3822f, OriginalTransform.localPosition.y , -34.64445f);
			Vector3 SlidePosition = new Vector3(-106.0937f, OriginalTransform.localPosition.y, -34);
			int count = WeaponsList.Count;
			if(ChosenWing != null)
			foreach(Transform ex in ChosenWing.FindChild("Weapons").transform) {
				Transform planeC = CreateNewPlanePart();
				planeC.parent = PartsHolder;
				planeC.localPosition = StartPosition;
				Vector3 SlidePositionF = SlidePosition + new Vector3(217f*count,0,0);
				Animator.Instance.WaitFor(planeC, TraySlideTime/2);
				Animator.Instance.MoveBy(planeC, SlidePositionF-StartPosition,Space.Self, TraySlideTime/2);
				SetTrayIconActive(planeC, false);
				
				
				TrayIcon iconC = planeC.GetComponent<TrayIcon>();				
				PlanePart planeP = ex.GetComponent<PlanePart>();
						
				iconC.ReferencedPart = ex;
				planeC.FindChild("Text").GetComponent<SpriteText>().Text = planeP.PartName;
				planeC.FindChild("Header").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.FindChild("Icon").GetComponent<PackedSprite>().renderCamera = UICam;
			
				
				// A part with an icon texture gets a new 220 by 115 Sprite on a VertexLit material
				// on the GUI layer, drawn by UICam; the packed Icon sprite is then hidden. Each
				// icon gets its own material.
				if(planeP.IconTexture != null) {
					Shader CP_Shader= Shader.Find ("Transparent/VertexLit");
				Material CP_Material=new Material(CP_Shader);
		
				CP_Material.mainTexture = planeP.IconTexture;
				CP_Material.SetColor("_Color", new Color(1,1,1,1));
            	CP_Material.SetColor("_Emission", new Color(1,1,1,1));
				
				GameObject iconSprite = new GameObject();
				Sprite sp = iconSprite.AddComponent<Sprite>();
				sp.Setup(1,1,new Vector2(0f,0f),new Vector2(220f,115f),CP_Material);
				sp.pixelPerfect = true;
	
				sp.autoResize=true;
				sp.SetCamera(UICam);
				sp.SetUVs(new Rect(0,0,1,1));
				sp.renderCamera = UICam;
				sp.transform.gameObject.layer = LayerMask.NameToLayer("GUI");
				sp.transform.parent = planeC;
				iconSprite.transform.localScale = new Vector3(0.6f,0.6f,1f);
				iconSprite.transform.localPosition = new Vector3(0,-15,12);
				
				planeC.FindChild("Icon").gameObject.SetActiveRecursively(false);
				}

			
				planeC.FindChild("PlanePart").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.FindChild("PlanePartActive").GetComponent<PackedSprite>().renderCamera = UICam;
				// UIButton calls MissileIconClicked by name on this component when the icon is
				// pressed.
				planeC.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
				planeC.GetComponent<UIButton>().methodToInvoke = "MissileIconClicked";
				
				WeaponsList.Add(planeC);
				count++;
			}
		}
	}
	
	/// <summary>
	/// First stage of a missile click. SetTrayIconsNormal clears every highlight, so the chosen
	/// paint icon (ChosenWeapon) is highlighted again.
	/// </summary>
	public void MissileIconClicked() {
		FocusTransform = UIManager.instance.FocusTransform;
		TrayIcon c = UIManager.instance.FocusTransform.GetComponent<TrayIcon>();
		
		if(c != null && ChosenMissile != c.ReferencedPart) {
			PlaySound(SoundID.PartSelected);
			SetTrayIconsNormal(WeaponsList);
			if(ChosenWeapon != null){ 
				SetTrayIconActive(ChosenWeapon, true);
			}
			DelayedClick = MissileIconClickedDelayed;
			FrameDelay = 2;
			LoadingPanel.gameObject.SetActiveRecursively(true);
		}
	}	
	/// <summary>
	/// Swaps the missile: hides the old one, shows and highlights the new one, saves its path at
	/// once, applies paint, and refreshes only the extra graph. Missiles do not change the parts
	/// graph.
	/// </summary>
	public void MissileIconClickedDelayed() {
		TrayIcon c = FocusTransform.GetComponent<TrayIcon>();
		UIButton button = FocusTransform.GetComponent<UIButton>();
		
		
		if(c != null && ChosenMissile != c.ReferencedPart) {
			if(ChosenMissile != null) {ChosenMissile.gameObject.SetActiveRecursively(false);}
			Transform c2 = c.ReferencedPart;
			
			c2.gameObject.SetActiveRecursively(true);
			SelectedPart = c2;
			
			button.controlIsEnabled = false;
			button.transform.FindChild("PlanePartActive").gameObject.SetActiveRecursively(true);
			
			
			ChosenMissile = c2;
			// The path uses the chosen wing, which the clicked missile belongs to.
			Data.MissilePart = ToRotate.name + "/Wings/" + ChosenWing.name + "/Weapons/" + ChosenMissile.name;
			
			if(PlaneColor.a != 0 && PlaneColor.b != 0 && PlaneColor.r != 0 && PlaneColor.g != 0)
			{
				ResetPlaneMaterials(ChosenMissile, PlaneColor, ChosenMaterial);
			}

			ShowExtraGraph(ChosenMissile);

			SetFillColor(ChosenMissile, MissileFill, WireFrameColorEditing, 0.2f);
			SetLineColor(ChosenMissile, WireFrameColorEditing, 0.6f);
		}
	}
	/// <summary>
	/// Same first stage as TailIconClicked, queuing WingIconClickedDelayed.
	/// </summary>
	public void WingIconClicked() {
		FocusTransform = UIManager.instance.FocusTransform;
		TrayIcon c = UIManager.instance.FocusTransform.GetComponent<TrayIcon>();
		
		if(c != null && ChosenWing != c.ReferencedPart) {
			PlaySound(SoundID.PartSelected);
			SetTrayIconsNormal(WingsList);
			DelayedClick = WingIconClickedDelayed;
			FrameDelay = 2;
			LoadingPanel.gameObject.SetActiveRecursively(true);
		}
	}
	
	public void EngineTrayIconClicked() {
		FocusTransform = UIManager.instance.FocusTransform;
		TrayIcon c = UIManager.instance.FocusTransform.GetComponent<TrayIcon>();
		
		if(c != null && ChosenEngine != c.ReferencedPart) {
			PlaySound(SoundID.PartSelected);
			SetTrayIconsNormal(EnginesList);
			DelayedClick = EngineTrayIconClickedDelayed;
			FrameDelay = 2;
			LoadingPanel.gameObject.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Swaps the engine: hides the old one, records the new one's base scale, highlights its icon,
	/// applies paint on a painted plane, and refreshes both graphs.
	/// </summary>
	public void EngineTrayIconClickedDelayed() {
		TrayIcon c = FocusTransform.GetComponent<TrayIcon>();
		UIButton button = FocusTransform.GetComponent<UIButton>();
		
		if(c != null && ChosenEngine != c.ReferencedPart) {
			if(ChosenEngine != null) {ChosenEngine.gameObject.SetActiveRecursively(false);
			}
			ChosenEngine = c.ReferencedPart;
			EngineScale = ChosenEngine.localScale.x;
			SelectedPart = ChosenEngine;
			

			ChosenEngine.gameObject.SetActiveRecursively(true);
			button.controlIsEnabled = false;
			button.transform.FindChild("PlanePartActive").gameObject.SetActiveRecursively(true);
			
			// On a painted plane SetFillColor returns at once and ResetPlaneMaterials below does
			// the colouring instead.
			SetFillColor(ChosenEngine, EngineMaterial, WireFrameColorEditing, 0.5f);
			SetLineColor(ChosenEngine, WireFrameColorEditing, 0.2f);
			
			if(PlaneColor.a != 0 && PlaneColor.b != 0 && PlaneColor.r != 0 && PlaneColor.g != 0)
			{
				ResetPlaneMaterials(ChosenEngine, PlaneColor, ChosenMaterial);
			}
			ShowExtraGraph(ChosenEngine);
			ShowPartsGraph(ChosenEngine, 0.3f);
		}
	}
	
	/// <summary>
	/// Flips the effects setting, saves it as 1 or 0 under the "FX" key, and swaps the on and off
	/// icons. The swap follows which icon is active, not the flag, so the two depend on ShowDialog
	/// having synced them.
	/// </summary>
	public void ToggleSound() {
		Data.FX = !Data.FX;
		PlayerPrefs.SetInt("FX", Data.FX ? 1 : 0);
		// Whichever icon is active is turned off and the other one on.
		if(FxOff.gameObject.active)
		{
			FxOff.gameObject.SetActiveRecursively(false);
			FxOn.gameObject.SetActiveRecursively(true);
		} else {
			FxOff.gameObject.SetActiveRecursively(true);
			FxOn.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Flips and saves the music setting under "MUSIC", stops or restarts the background track to
	/// match, then swaps the icons the same way as ToggleSound.
	/// </summary>
	public void ToggleMusic() {
		Data.Music = !Data.Music;
		PlayerPrefs.SetInt("MUSIC", Data.Music ? 1 : 0);
		if(!Data.Music)
		{
			StopSound(SoundID.BGMusic);
		} else {
			PlaySound(SoundID.BGMusic);
		}
		if(MusicOff.gameObject.active)
		{
			MusicOff.gameObject.SetActiveRecursively(false);
			MusicOn.gameObject.SetActiveRecursively(true);
		} else {
			MusicOff.gameObject.SetActiveRecursively(true);
			MusicOn.gameObject.SetActiveRecursively(false);
		}
	}
	/// <summary>
	/// Settings page to show next: 0 options, 1 help, 2 about; read by SwitchOptions.
	/// </summary>
	int SwitchTo = 0;
	/// <summary>
	/// Slides the settings page out by 600. SwitchOptions swaps in page subDialog (0 options, 1 help,
	/// 2 about) when the slide ends and slides it back in.
	/// </summary>
	public void ShowSubDialog(int subDialog) {
		Transform MainPanel = SettingsPanel.FindChild("MainPanel");
		Animator.Instance.MoveBy(MainPanel, new Vector3(0,-600,0), Space.Self, TimeToSlide/2);
		SwitchTo = subDialog;
		Animator.Instance.Callback(MainPanel, SwitchOptions);
	}
	
	/// <summary>
	/// Runs as the callback after the page has slid out: it shows one page, points the back button
	/// at the matching handler by method name, then slides the page back in. A SwitchTo value other
	/// than 0, 1 or 2 leaves the pages as they were.
	/// </summary>
	public void SwitchOptions() {
		Transform MainPanel = SettingsPanel.FindChild("MainPanel");
		Transform OptionsPanel = SettingsPanel.FindChild("MainPanel/OptionsPanel");
		Transform HelpPanel = SettingsPanel.FindChild("MainPanel/HelpPanel");
		Transform AboutPanel = SettingsPanel.FindChild("MainPanel/AboutPanel");
		if(SwitchTo == 0) {
			OptionsPanel.gameObject.SetActiveRecursively(true);
			HelpPanel.gameObject.SetActiveRecursively(false);
			AboutPanel.gameObject.SetActiveRecursively(false);
			BackButton.methodToInvoke = "OptionsBackPushed";
		} else if(SwitchTo == 1) {
			OptionsPanel.gameObject.SetActiveRecursively(false);
			HelpPanel.gameObject.SetActiveRecursively(true);
			AboutPanel.gameObject.SetActiveRecursively(false);
			BackButton.methodToInvoke = "ToSettingsFromHelp";
		} else if(SwitchTo == 2) {
			OptionsPanel.gameObject.SetActiveRecursively(false);
			HelpPanel.gameObject.SetActiveRecursively(false);
			AboutPanel.gameObject.SetActiveRecursively(true);
			BackButton.methodToInvoke = "ToSettingsFromAbout";
		}
		
		// Slides back by the 600 units ShowSubDialog moved it out, then plays the lock sound.
		Animator.Instance.MoveBy(MainPanel, new Vector3(0,600,0), Space.Self, TimeToSlide/2);
		Animator.Instance.Callback(MainPanel, PlayLockSound);
	}
	
	/// <summary>
	/// Both help and about return to the options page.
	/// </summary>
	public void ToSettingsFromHelp() {
		ShowSubDialog(0);
	}
		
	public void ToHelpFromSettings() {
		ShowSubDialog(1);
	}
			
	public void ToAboutFromSettings() {
		ShowSubDialog(2);
	}
	
	public void ToSettingsFromAbout() {
		ShowSubDialog(0);
	}
	
	public void OptionsPushed() {
		ShowDialog(SettingsPanel);
	}
	
	public void OptionsBackPushed() {
		PlaySound(SoundID.MouseClick);
		HideDialog(SettingsPanel);
	}
	
	
	/// <summary>
	/// Refreshes the login flag from the Facebook binding and starts a login when not logged in;
	/// when already logged in nothing more happens.
	/// </summary>
	public void FaceBookPushed() {
		
		Data.FaceBookLoggedIn = FacebookBinding.isLoggedIn();
		
		
		if(Data.FaceBookLoggedIn) {
		} else {
			FacebookBinding.login();
		}
		
	}
	
	/// <summary>
	/// Closes the settings dialog. The tray and nav panel return to their places, the dialog panels
	/// slide off, the fly button slides back, and SettingsPanel is deactivated. A tutorial is shown
	/// again if no plane has been picked.
	/// </summary>
	public void HideDialog(Transform dialog) {
		Transform MainPanel = dialog.FindChild("MainPanel");
		Transform TopPanel = dialog.FindChild("TopPanel");
		Transform Title = TopPanel.FindChild("Title");
		
		// A close already animating the nav panel makes further presses do nothing.
		if(Animator.Instance.HasActions(NavPanel)) {
			return;
		}
		
		Animator.Instance.WaitFor(NavPanel, TimeToSlide);
		if(ToRotate == null) {
			Animator.Instance.Callback(NavPanel, ShowTutorial);
		}
		Animator.Instance.WaitFor(UITray, TimeToSlide);
		Animator.Instance.WaitFor(FlyButton, TimeToSlide);
		// These reverse ShowDialog's moves: the tray goes up 200 and the nav panel down 250.
		Animator.Instance.MoveBy(UITray, new Vector3(0,200,0),Space.Self,TimeToSlide);
		Animator.Instance.MoveBy(NavPanel, new Vector3(0,-250,0),Space.Self,TimeToSlide);
		
		Animator.Instance.WaitFor(TopPanel, TimeToSlide/2.0f);
		
		Animator.Instance.MoveBy(MainPanel, new Vector3(0,-600,0),Space.Self,TimeToSlide);
		Animator.Instance.MoveBy(TopPanel, new Vector3(0,100,0),Space.Self,TimeToSlide/2.0f);
		Animator.Instance.MoveBy(Title, new Vector3(0,100,0),Space.Self,TimeToSlide/2.0f);
		
		// After 2 s the panels are moved back by the same amounts in zero time, returning their
		// stored positions to rest for ShowDialog, which offsets them again.
		Animator.Instance.WaitFor(TopPanel, 2);
		Animator.Instance.WaitFor(Title, 2); 
		Animator.Instance.WaitFor(MainPanel, 2);
		Animator.Instance.MoveBy(TopPanel, new Vector3(0,-100,0),Space.Self,0);
		Animator.Instance.MoveBy(MainPanel, new Vector3(0,600,0),Space.Self,0);
		Animator.Instance.MoveBy(Title, new Vector3(0,-100,0),Space.Self,0);
		
		Animator.Instance.WaitFor(SettingsPanel, TimeToSlide);
		// SettingsPanel is deactivated after TimeToSlide (0.6 s).
		Animator.Instance.DeActivate(SettingsPanel, true);
		
		if(FlyButton.gameObject.active) {
			Animator.Instance.MoveBy(FlyButton, new Vector3(-750,0,0),Space.Self,TimeToSlide/2);
		}
	}
	
	/// <summary>
	/// Opens the dialog. A second open is ignored while the dialog still has actions. The dialog's
	/// panels are moved off-screen and slid back in, the tray and nav panel make room, the tutorial
	/// popup is dismissed, the fly button slides away, the options page is reset, and the sound
	/// icons are synced to Data.
	/// </summary>
	public void ShowDialog(Transform dialog) {
		if(Animator.Instance.HasActions(dialog)) {
			return;
		}
		PlaySound(SoundID.MouseClick);
		dialog.gameObject.SetActiveRecursively(true);
		Transform MainPanel = dialog.FindChild("MainPanel");
		Transform TopPanel = dialog.FindChild("TopPanel");
		Transform Title = TopPanel.FindChild("Title");
		// Start offsets; the animations below move each panel back by the same amount, so they end
		// at rest.
		MainPanel.localPosition += new Vector3(0,-600,0);
		TopPanel.localPosition += new Vector3(0,100,0);
		Title.localPosition += new Vector3(0,100,0);
		
		// Over 0.3 s the tray drops 200 and the nav panel rises 250; HideDialog reverses both.
		Animator.Instance.MoveBy(UITray, new Vector3(0,-200,0), Space.Self, TimeToSlide/2);
		Animator.Instance.MoveBy(NavPanel, new Vector3(0,250,0), Space.Self, TimeToSlide/2);
		
		Animator.Instance.WaitFor(MainPanel, TimeToSlide/2.0f);
		Animator.Instance.WaitFor(TopPanel, TimeToSlide/2.0f);
		Animator.Instance.WaitFor(Title, TimeToSlide/2.0f);
		Animator.Instance.MoveBy(MainPanel, new Vector3(0,600,0), Space.Self, TimeToSlide);
		Animator.Instance.MoveBy(TopPanel, new Vector3(0,-100,0), Space.Self, TimeToSlide/2.0f);
		Animator.Instance.WaitFor(Title, TimeToSlide/2.0f);
		Animator.Instance.MoveBy(Title, new Vector3(0,-100,0), Space.Self, TimeToSlide/2.0f);
		
		if(InstructionsPopUp.gameObject.active) {
			InstructionsPopUp.StartTransition("Dismiss Forward");
		}
		
		if(FlyButton.gameObject.active) {
			Animator.Instance.MoveBy(FlyButton, new Vector3(750,0,0),Space.Self,TimeToSlide/2);
		}
			
		
		
		// Every open starts on the options page, with the back button set to close the dialog.
		Transform OptionsPanel = dialog.FindChild("MainPanel/OptionsPanel");
		Transform HelpPanel = dialog.FindChild("MainPanel/HelpPanel");
		Transform AboutPanel = dialog.FindChild("MainPanel/AboutPanel");
		OptionsPanel.gameObject.SetActiveRecursively(true);
		HelpPanel.gameObject.SetActiveRecursively(false);
		AboutPanel.gameObject.SetActiveRecursively(false);
		BackButton.methodToInvoke = "OptionsBackPushed";
		
		
		// Icons are set from Data here, which keeps ToggleSound and ToggleMusic's swaps in step.
		if(Data.FX) {
			dialog.FindChild("MainPanel/OptionsPanel/FxOff").gameObject.SetActiveRecursively(false);
			dialog.FindChild("MainPanel/OptionsPanel/FxOn").gameObject.SetActiveRecursively(true);
		} else {
			dialog.FindChild("MainPanel/OptionsPanel/FxOff").gameObject.SetActiveRecursively(true);
			dialog.FindChild("MainPanel/OptionsPanel/FxOn").gameObject.SetActiveRecursively(false);
		}
		
		if(Data.Music) {
			dialog.FindChild("MainPanel/OptionsPanel/MusicOff").gameObject.SetActiveRecursively(false);
			dialog.FindChild("MainPanel/OptionsPanel/MusicOn").gameObject.SetActiveRecursively(true);
		} else {
			dialog.FindChild("MainPanel/OptionsPanel/MusicOff").gameObject.SetActiveRecursively(true);
			dialog.FindChild("MainPanel/OptionsPanel/MusicOn").gameObject.SetActiveRecursively(false);
		}
	}
	/// <summary>
	/// Stops the AudioSource child of UICam for the id whatever the settings are. Each name must
	/// exist under UICam or the lookup fails.
	/// </summary>
	public void StopSound(SoundID id){
		if(id == SoundID.MouseClick) {
			UICam.transform.FindChild("sfx_button_press").GetComponent<AudioSource>().Stop();
		} else if(id == SoundID.LockUI) {
			UICam.transform.FindChild("UI_locks_in_place").GetComponent<AudioSource>().Stop();
		} else if(id == SoundID.ButtonAction) {
			UICam.transform.FindChild("sfx_button_press action").GetComponent<AudioSource>().Stop();
		}
			else if(id == SoundID.PartSelected) {
			UICam.transform.FindChild("ring_4").GetComponent<AudioSource>().Stop();
		} else if(id == SoundID.Slide) {
			UICam.transform.FindChild("swoosh_1").GetComponent<AudioSource>().Stop();
		}
		
		if(id == SoundID.BGMusic) {
			UICam.transform.FindChild("audio_low_ambient_bg").GetComponent<AudioSource>().Stop();
		} 
	}
	/// <summary>
	/// Effects play only with Data.FX and the background track only with Data.Music, so a BGMusic
	/// call with music off does nothing.
	/// </summary>
	public void PlaySound(SoundID id) {
		if(Data.FX) {
			if(id == SoundID.MouseClick) {
				UICam.transform.FindChild("sfx_button_press").GetComponent<AudioSource>().Play();
			} else if(id == SoundID.LockUI) {
				UICam.transform.FindChild("UI_locks_in_place").GetComponent<AudioSource>().Play();
			} else if(id == SoundID.ButtonAction) {
				UICam.transform.FindChild("sfx_button_press action").GetComponent<AudioSource>().Play();
			}
				else if(id == SoundID.PartSelected) {
				UICam.transform.FindChild("ring_4").GetComponent<AudioSource>().Play();
			} else if(id == SoundID.Slide) {
				UICam.transform.FindChild("swoosh_1").GetComponent<AudioSource>().Play();
			}
		}
		if(Data.Music) {
			if(id == SoundID.BGMusic) {
				UICam.transform.FindChild("audio_low_ambient_bg").GetComponent<AudioSource>().Play();
			} 
			
		}
	}
	
	/// <summary>
	/// Parameterless form of the lock sound, for use as an Animator callback.
	/// </summary>
	public void PlayLockSound() {
		PlaySound(SoundID.LockUI);
	}
	/// <summary>
	/// Picks a fuselage and with it the plane. It sets ToRotate to the fuselage's plane root, saves
	/// and resets the plane's rotation, resets the camera and the paint, and drops every wing,
	/// tail, engine and missile that belongs to another plane, together with their tray icons.
	/// </summary>
	public void FuselageTrayIconClickedDelayed() {
		TrayIcon c = FocusTransform.GetComponent<TrayIcon>();
		UIButton button = FocusTransform.GetComponent<UIButton>();
		if(c != null && ChosenFuselage != c.ReferencedPart) {
			if(ChosenFuselage != null) {ChosenFuselage.gameObject.SetActiveRecursively(false);
			}
			
			Transform c2 = c.ReferencedPart;

			// The plane root owns every part container, and the wing, tail and engine trays are
			// built from it.
			ToRotate = c2.parent.parent;
			ToRotate.gameObject.active = true;
			
			SelectedPart = c2;
			
			// Saved before the plane is turned to -90 degrees about up below.
			OriginalRotation = ToRotate.localRotation;
			
			OriginalPosition = ToRotate.position;
			
		ToRotate.localRotation = Quaternion.AngleAxis(-90f , Vector3.up);
			
			
			c2.gameObject.SetActiveRecursively(true);
			ChosenFuselage = c2;
			FuselageScale = c2.localScale.x;
			button.controlIsEnabled = false;
			button.transform.FindChild("PlanePartActive").gameObject.SetActiveRecursively(true);
			
			CameraDistance = 0.5f;
			TargetCameraDistance = 0.5f;
			ShowPartsGraph(ChosenFuselage, 0.3f);
			ShowExtraGraph(ChosenFuselage);
			
			SetFillColor(ChosenFuselage, FuselageFill, WireFrameColorEditing, 0.2f);
			
			SetLineColor(ChosenFuselage, WireFrameColorEditing, 0.6f);
			
			// The second tutorial appears only when this fuselage is the first part picked.
			if(ChosenEngine == null && ChosenWing == null&& ChosenTail == null) {
				ShowTutorial2();
			}
			
			// Changing fuselage clears the paint, so ChosenMaterial is null and Camo will save as
			// false.
			PlaneColor = new Color(0,0,0,0);
			ChosenMaterial = null;
			Data.PlaneColor = Color.white;
			
			// Parts that belong to another plane are dropped.
			if(ChosenWing != null && ToRotate != ChosenWing.parent.parent)
			{
				ChosenWing.gameObject.SetActiveRecursively(false);
				foreach(Transform t in WingsList)
				{
					DestroyObject(t.gameObject);
				}
				WingsList.Clear();
				ChosenWing = null;
				Data.WingPart = string.Empty;
				Data.MissilePart = string.Empty;
			}
			
			// The same trim as in WingIconClickedDelayed: above eight weapon icons, the last five
			// go.
			if(WeaponsList.Count > 8) {
				for(int i = 0; i < 5; i++)
				{
					Destroy(WeaponsList[WeaponsList.Count - 1].gameObject);
					WeaponsList.RemoveAt(WeaponsList.Count - 1);
				}
			}
			
			// The chosen missile is dropped whenever the fuselage changes, even on the same plane.
			if(ChosenMissile != null)
			{
				ChosenMissile.gameObject.SetActiveRecursively(false);
				ChosenMissile = null;
				Data.MissilePart = string.Empty;
			}
			if(ChosenTail != null && ToRotate != ChosenTail.parent.parent)
			{
				ChosenTail.gameObject.SetActiveRecursively(false);
				foreach(Transform t in TailsList)
				{
					DestroyObject(t.gameObject);
				}
				Data.TailPart = string.Empty;
				TailsList.Clear();
				ChosenTail = null;
			}
			
			if(ChosenEngine != null && ToRotate != ChosenEngine.parent.parent)
			{
				ChosenEngine.gameObject.SetActiveRecursively(false);
				foreach(Transform t in EnginesList)
				{
					DestroyObject(t.gameObject);
				}
				EnginesList.Clear();
				Data.EnginePart = string.Empty;
				ChosenEngine = null;
			}
		}
	}
	
	/// <summary>
	/// Same first stage as TailIconClicked, queuing FuselageTrayIconClickedDelayed.
	/// </summary>
	public void FuselageTrayIconClicked() {
		FocusTransform = UIManager.instance.FocusTransform;
		TrayIcon c = UIManager.instance.FocusTransform.GetComponent<TrayIcon>();
		
		if(c != null && ChosenFuselage != c.ReferencedPart) {
			PlaySound(SoundID.PartSelected);
			SetTrayIconsNormal(FuselageList);
			DelayedClick = FuselageTrayIconClickedDelayed;
			FrameDelay = 2;
			LoadingPanel.gameObject.SetActiveRecursively(true);
		}
	}
	
	
	/// <summary>
	/// Turns the plane 180 degrees about up, then either builds the tail icons from the plane's
	/// Tails container or raises the existing ones and restores the saved scroll. Ends by
	/// relabelling and recording the icon count.
	/// </summary>
	public void FillTrayTails() {
		RotateCamera(Quaternion.AngleAxis(180f, Vector3.up));
		// Built only on the first open and only when a plane is chosen; with neither, the existing
		// (possibly empty) list is reused.
		if(TailsList.Count == 0 && ToRotate != null) {
			int count = 0;
			Vector3 StartPosition = new Vector3(655.3822f, -246.4971f, -34.64445f);
			Vector3 SlidePosition = new Vector3(-106.0937f, -246.4971f, -34);
			float Increment = 217f;
			PartsHolder.localPosition = OriginalTrayPosition;
			
			Transform Container = ToRotate.FindChild("Tails");
			
			
			List<Transform> Listed = new List<Transform>();
			Dictionary<string, List<Transform>> LookUp = new Dictionary<string, List<Transform>>();
			foreach(Transform plane in Container)
			{
				PlanePart planeP = plane.GetComponent<PlanePart>();
				// The group key is the text before the first space, so every PartName must contain
				// a space; without one IndexOf gives -1 and Substring throws.
				string dif = planeP.PartName.Substring(0,planeP.PartName.IndexOf(" "));
				if(!LookUp.ContainsKey(dif)) {
					LookUp.Add(dif, new List<Transform>());
				}
				LookUp[dif].Add(plane);
			}
			
			// Parts that share a first word are listed next to each other.
			foreach(List<Transform> theList in LookUp.Values)
			{
				foreach(Transform p in theList)
				{
					Listed.Add(p);
				}
			}
			
			foreach(Transform plane in Listed)
			{
				Transform planeC = CreateNewPlanePart();
				planeC.parent = PartsHolder;
				planeC.localPosition = StartPosition;
				// Icon n slides to x -106.0937 + 217n, e.g. the third (n 2) to 327.9, after
				// waiting half the slide time.
				Vector3 SlidePositionF = SlidePosition + new Vector3(Increment*count,0,0);
				Animator.Instance.WaitFor(planeC, TraySlideTime/2);
				Animator.Instance.MoveBy(planeC, SlidePositionF-StartPosition,Space.Self, TraySlideTime/2);
				
				SetTrayIconActive(planeC, false);
				
				
				TrayIcon icon = planeC.GetComponent<TrayIcon>();				
				icon.ReferencedPart = plane;
				PlanePart planeP = plane.GetComponent<PlanePart>();
				planeC.FindChild("Header").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.FindChild("Icon").GetComponent<PackedSprite>().renderCamera = UICam; 
				if(planeP != null) {
					planeC.FindChild("Text").GetComponent<SpriteText>().Text = planeP.PartName;
				}
				if(planeP.IconTexture != null) {
					Shader CP_Shader= Shader.Find ("Transparent/VertexLit");
				Material CP_Material=new Material(CP_Shader);
		
				CP_Material.mainTexture = planeP.IconTexture;
				CP_Material.SetColor("_Color", new Color(1,1,1,1));
            	CP_Material.SetColor("_Emission", new Color(1,1,1,1));
				GameObject iconSprite = new GameObject();
				Sprite sp = iconSprite.AddComponent<Sprite>();
				sp.Setup(1,1,new Vector2(0f,0f),new Vector2(220f,115f),CP_Material);
				sp.pixelPerfect = true;
	
				sp.autoResize=true;
				sp.SetCamera(UICam);
				sp.SetUVs(new Rect(0,0,1,1));
				sp.renderCamera = UICam;
			
				sp.transform.gameObject.layer = LayerMask.NameToLayer("GUI");
				sp.transform.parent = planeC;
				iconSprite.transform.localScale = new Vector3(0.8f,0.8f,1f);
				iconSprite.transform.localPosition = new Vector3(0,-15,12);
				
				
				planeC.FindChild("Icon").gameObject.SetActiveRecursively(false);
				}
				
				if(icon.ReferencedPart == ChosenTail) {
					Animator.Instance.WaitFor(PartsHolder, TimeToSlide/2.0f);
					// The holder shifts by -217 per earlier icon plus 56.66, cancelling the icon's
					// own offset, so the chosen icon's x plus the shift always sums to about
					// -49.4.
					Animator.Instance.MoveBy(PartsHolder, new Vector3((SlidePosition.x-(Increment*count) + Increment*0.75f),0,0), Space.Self, TimeToSlide/2.0f);
					SetTrayIconActive(icon.transform, true);
					ShowExtraGraph(ChosenTail);

					SetFillColor(ChosenTail, TailsFill, WireFrameColorEditing, 0.2f);
					
					SetLineColor(ChosenTail, WireFrameColorEditing, 0.6f);
				}
				
				
				planeC.FindChild("PlanePart").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.FindChild("PlanePartActive").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
				planeC.GetComponent<UIButton>().methodToInvoke = "TailIconClicked";
				
				TailsList.Add(planeC);
				count++;
			}
		} else {

			// Icons lowered to -446.4971 on close are raised 200 back to the tray row.
			foreach(Transform tail in TailsList)
			{
				Animator.Instance.WaitFor(tail, TraySlideTime/2);
				Animator.Instance.MoveBy(tail, new Vector3(0,200,0),Space.Self, TraySlideTime);
			}
			// Restores tail scroll slot 2, not letting it start right of the origin.
			PartsHolder.localPosition = new Vector3(LastTrayPosition[2].x,-32.77163f,LastTrayPosition[2].z);
			if(PartsHolder.localPosition.x >= OriginalTrayPosition.x) {
				PartsHolder.localPosition = new Vector3(OriginalTrayPosition.x,-32.77163f,OriginalTrayPosition.z);
			}
		}
		// Relabels and updates CurrentTrayCount, which the scroll bounds in LimitPartsHolder and
		// MouseInput use.
		ReplaceTrayNames(TailsList);
		CurrentTrayCount = TailsList.Count;
	}
	
	/// <summary>
	/// Same build-or-reuse flow as FillTrayTails, for the plane's Wings container and scroll slot
	/// 1.
	/// </summary>
	public void FillTrayWings() {
		// Tilts the plane with Euler (-40, -2.5, 0).
		RotateCamera(Quaternion.Euler(-40, -2.5f, 0f));
		if(WingsList.Count == 0 && ToRotate != null) {
			int count = 0;
			Vector3 StartPosition = new Vector3(655.3822f, -246.4971f, -34.64445f);
			Vector3 SlidePosition = new Vector3(-106.0937f, -246.4971f, -34);
			float Increment = 217f;
			PartsHolder.localPosition = OriginalTrayPosition;
			
			Transform Container = ToRotate.FindChild("Wings");
		
		
			List<Transform> Listed = new List<Transform>();
			Dictionary<string, List<Transform>> LookUp = new Dictionary<string, List<Transform>>();
			
			foreach(Transform plane in Container)
			{
				PlanePart planeP = plane.GetComponent<PlanePart>();
				string dif = planeP.PartName.Substring(0,planeP.PartName.IndexOf(" "));
				if(!LookUp.ContainsKey(dif)) {
					LookUp.Add(dif, new List<Transform>());
				}
				LookUp[dif].Add(plane);
			}
			
			foreach(List<Transform> theList in LookUp.Values)
			{
				foreach(Transform p in theList)
				{
					Listed.Add(p);
				}
			}
			
			foreach(Transform plane in Listed)
			{
				Transform planeC = CreateNewPlanePart();
				
				
				planeC.parent = PartsHolder;
				planeC.localPosition = StartPosition;
				Vector3 SlidePositionF = SlidePosition + new Vector3(Increment*count,0,0);
				Animator.Instance.WaitFor(planeC, TraySlideTime/2);
				Animator.Instance.MoveBy(planeC, SlidePositionF-StartPosition,Space.Self, TraySlideTime/2);
				SetTrayIconActive(planeC, false);
				
				
				TrayIcon icon = planeC.GetComponent<TrayIcon>();				
				icon.ReferencedPart = plane;
				PlanePart planeP = plane.GetComponent<PlanePart>();
				if(planeP != null) {
					planeC.FindChild("Text").GetComponent<SpriteText>().Text = planeP.PartName;
				}
				planeC.FindChild("Header").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.FindChild("Icon").GetComponent<PackedSprite>().renderCamera = UICam;
				if(planeP.IconTexture != null) {
					Shader CP_Shader= Shader.Find ("Transparent/VertexLit");
				Material CP_Material=new Material(CP_Shader);
		
				CP_Material.mainTexture = planeP.IconTexture;
				CP_Material.SetColor("_Color", new Color(1,1,1,1));
            	CP_Material.SetColor("_Emission", new Color(1,1,1,1));
				GameObject iconSprite = new GameObject();
				Sprite sp = iconSprite.AddComponent<Sprite>();
				sp.Setup(1,1,new Vector2(0f,0f),new Vector2(220f,115f),CP_Material);
				sp.pixelPerfect = true;
	
				sp.autoResize=true;
				sp.SetCamera(UICam);
				sp.SetUVs(new Rect(0,0,1,1));
				sp.renderCamera = UICam;
			
				sp.transform.gameObject.layer = LayerMask.NameToLayer("GUI");
				sp.transform.parent = planeC;
				iconSprite.transform.localScale = new Vector3(0.8f,0.8f,1f);
				iconSprite.transform.localPosition = new Vector3(0,-15,12);
				
				
				planeC.FindChild("Icon").gameObject.SetActiveRecursively(false);
				}
				
	
				if(icon.ReferencedPart == ChosenWing) {
					Animator.Instance.WaitFor(PartsHolder, TimeToSlide/2.0f);
					Animator.Instance.MoveBy(PartsHolder, new Vector3((SlidePosition.x-(Increment*count) + Increment*0.75f),0,0), Space.Self, TimeToSlide/2.0f);
					SetTrayIconActive(icon.transform, true);
					ShowExtraGraph(ChosenWing);

					SetFillColor(ChosenWing, WingsFill, WireFrameColorEditing, 0.2f);
					
					SetLineColor(ChosenWing, WireFrameColorEditing, 0.6f);
				}
				
				planeC.FindChild("PlanePart").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.FindChild("PlanePartActive").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
				planeC.GetComponent<UIButton>().methodToInvoke = "WingIconClicked";
				
				WingsList.Add(planeC);
				count++;
			}
		} else {
	
			foreach(Transform wing in WingsList)
			{
				Animator.Instance.WaitFor(wing, TraySlideTime/2);
				Animator.Instance.MoveBy(wing, new Vector3(0,200,0),Space.Self, TraySlideTime/2);
			}
			PartsHolder.localPosition = new Vector3(LastTrayPosition[1].x,-32.77163f,LastTrayPosition[1].z);
			if(PartsHolder.localPosition.x >= OriginalTrayPosition.x) {
				PartsHolder.localPosition = new Vector3(OriginalTrayPosition.x,-32.77163f,OriginalTrayPosition.z);
			}
		}
		ReplaceTrayNames(WingsList);
		CurrentTrayCount = WingsList.Count;
	}
	
	/// <summary>
	/// Turns the plane, not a camera. The current rotation is first saved into OriginalRotation,
	/// then the plane turns to q in world space over 0.25 s. Does nothing without a plane.
	/// </summary>
	public void RotateCamera(Quaternion q) {
		if(ToRotate != null)
		{
					OriginalRotation = ToRotate.localRotation;
			Animator.Instance.RotateTo(ToRotate, q, Space.World, TraySlideTime/2);
		}
	}
	
	/// <summary>
	/// Builds the weapons tray even with no plane chosen: first the paint and extra icons from the
	/// parallel arrays, then missile icons from the chosen wing's Weapons child. It is built once,
	/// like the others, and scroll slot 4 is restored when it is reused.
	/// </summary>
	public void FillExtrasTray() {
		RotateCamera(Quaternion.Euler(-40, -2.5f, 0f));
		
		if(WeaponsList.Count == 0) {
			int count = 0;
			Vector3 StartPosition = new Vector3(655.3822f, -246.4971f, -34.64445f);
			Vector3 SlidePosition = new Vector3(-106.0937f, -246.4971f, -34);
			PartsHolder.localPosition = OriginalTrayPosition;
			
			// Extra icons take the first slots, so missile icons follow at slot ExtraIcons.Length
			// onward.
			for(int i = 0; i < ExtraIcons.Length; i++)
			{
				Transform planeC = CreateNewPlanePart();
				planeC.parent = PartsHolder;
				planeC.localPosition = StartPosition;
				Vector3 SlidePositionF = SlidePosition + new Vector3(217f*count,0,0);
				Animator.Instance.WaitFor(planeC, TraySlideTime/2);
				Animator.Instance.MoveBy(planeC, SlidePositionF-StartPosition,Space.Self, TraySlideTime/2);
				SetTrayIconActive(planeC, false);
				
				planeC.FindChild("Text").GetComponent<SpriteText>().Text = ExtraNames[i];
				
				planeC.FindChild("Header").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.FindChild("Icon").GetComponent<PackedSprite>().renderCamera = UICam;
				if(ExtraIcons[i] != null) {
					Shader CP_Shader= Shader.Find ("Transparent/VertexLit");
				Material CP_Material=new Material(CP_Shader);
		
				CP_Material.mainTexture = ExtraIcons[i];
				// Extra icons use a black base and half-grey emission instead of the white used
				// for part icons.
				CP_Material.SetColor("_Color", new Color(0,0,0,1));
            	CP_Material.SetColor("_Emission", new Color(0.5f,0.5f,0.5f,1));
				GameObject iconSprite = new GameObject();
				Sprite sp = iconSprite.AddComponent<Sprite>();
				sp.Setup(1,1,new Vector2(0f,0f),new Vector2(220f,115f),CP_Material);
				sp.pixelPerfect = true;
	
				sp.autoResize=true;
				sp.SetCamera(UICam);
				sp.SetUVs(new Rect(0,0,1,1));
				sp.renderCamera = UICam;
			
				sp.transform.gameObject.layer = LayerMask.NameToLayer("GUI");
				sp.transform.parent = planeC;
				iconSprite.transform.localPosition = new Vector3(0,-15,12);
				
				
				planeC.FindChild("Icon").gameObject.SetActiveRecursively(false);
				}
				
				
				planeC.FindChild("PlanePart").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.FindChild("PlanePartActive").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
				// Each extra icon calls the method named at the same index, e.g. one of the
				// ColorPlane methods.
				planeC.GetComponent<UIButton>().methodToInvoke = MethodNames[i];
				WeaponsList.Add(planeC);
				count++;
			}
			
			// Only the chosen wing's missiles are listed; choosing another wing trims and appends
			// in WingIconClickedDelayed.
			if(ChosenWing != null) {
				
				foreach(Transform Wep in ChosenWing.FindChild("Weapons").transform) {
					
					
					Transform planeC = CreateNewPlanePart();
					planeC.parent = PartsHolder;
					planeC.localPosition = StartPosition;
					Vector3 SlidePositionF = SlidePosition + new Vector3(217f*count,0,0);
					Animator.Instance.WaitFor(planeC, TraySlideTime/2);
					Animator.Instance.MoveBy(planeC, SlidePositionF-StartPosition,Space.Self, TraySlideTime/2);
					SetTrayIconActive(planeC, false);
					
					
					TrayIcon iconC = planeC.GetComponent<TrayIcon>();				
					PlanePart planeP = Wep.GetComponent<PlanePart>();
							
					iconC.ReferencedPart = Wep;
					planeC.FindChild("Text").GetComponent<SpriteText>().Text = planeP.PartName;
					
					planeC.FindChild("Header").GetComponent<PackedSprite>().renderCamera = UICam;
					planeC.FindChild("Icon").GetComponent<PackedSprite>().renderCamera = UICam;
					if(planeP.IconTexture != null) {
						Shader CP_Shader= Shader.Find ("Transparent/VertexLit");
					Material CP_Material=new Material(CP_Shader);
			
					CP_Material.mainTexture = planeP.IconTexture;
					CP_Material.SetColor("_Color", new Color(1,1,1,1));
	            	CP_Material.SetColor("_Emission", new Color(1,1,1,1));
					
					GameObject iconSprite = new GameObject();
					Sprite sp = iconSprite.AddComponent<Sprite>();
					sp.Setup(1,1,new Vector2(0f,0f),new Vector2(220f,115f),CP_Material);
					sp.pixelPerfect = true;
		
					sp.autoResize=true;
					sp.SetCamera(UICam);
					sp.SetUVs(new Rect(0,0,1,1));
					sp.renderCamera = UICam;
					sp.transform.gameObject.layer = LayerMask.NameToLayer("GUI");
					sp.transform.parent = planeC;
					iconSprite.transform.localScale = new Vector3(0.6f,0.6f,1f);
					iconSprite.transform.localPosition = new Vector3(0,-15,12);
					
					planeC.FindChild("Icon").gameObject.SetActiveRecursively(false);
					}
		
				
					planeC.FindChild("PlanePart").GetComponent<PackedSprite>().renderCamera = UICam;
					planeC.FindChild("PlanePartActive").GetComponent<PackedSprite>().renderCamera = UICam;
					planeC.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
					planeC.GetComponent<UIButton>().methodToInvoke = "MissileIconClicked";
					
					WeaponsList.Add(planeC);
					count++;
				}
			}
			
		} else {
	
			foreach(Transform weapon in WeaponsList)
			{
				Animator.Instance.WaitFor(weapon, TraySlideTime/2);
				Animator.Instance.MoveBy(weapon, new Vector3(0,200,0),Space.Self, TraySlideTime/2);
			}
			// Restores weapons scroll slot 4, not letting it start right of the origin.
			PartsHolder.localPosition = new Vector3(LastTrayPosition[4].x,-32.77163f,LastTrayPosition[4].z);
			if(PartsHolder.localPosition.x >= OriginalTrayPosition.x) {
				PartsHolder.localPosition = new Vector3(OriginalTrayPosition.x,-32.77163f,OriginalTrayPosition.z);
			}
		}
		ReplaceTrayNames(WeaponsList);
		CurrentTrayCount = WeaponsList.Count;
	}
	
	
	/// <summary>
	/// Toggles a paint icon. Pressing it when not highlighted paints the four main parts; pressing
	/// it again removes the paint and restores the wireframe fills. Icons labelled with "PAINT"
	/// become ChosenWeapon, and the previously chosen one loses its highlight.
	/// </summary>
	public void DoColorMat(Color c, Material mat) {
		
		ChosenMaterial = mat;
		FocusTransform = UIManager.instance.FocusTransform;
		PlaySound(SoundID.MouseClick);
		TrayIcon icon = FocusTransform.GetComponent<TrayIcon>();
		UIButton button = FocusTransform.GetComponent<UIButton>();
		// True means the icon was not highlighted, so this press turns paint on.
		bool setActive = !button.transform.FindChild("PlanePartActive").gameObject.active;
		button.transform.FindChild("PlanePartActive").gameObject.SetActiveRecursively(setActive);
		// The old paint icon's highlight is turned off when a different icon is pressed.
		if(ChosenWeapon != icon.transform && ChosenWeapon != null)
		{
			UIButton oldButton = ChosenWeapon.GetComponent<UIButton>();
			oldButton.transform.FindChild("PlanePartActive").gameObject.SetActiveRecursively(false);
		}
		string ExtraName = button.transform.FindChild("Text").GetComponent<SpriteText>().Text;	
		
		if(ExtraName.Contains("PAINT")) {
			ChosenWeapon = icon.transform;
		}
		// PlaneColor is cleared before the fills so SetFillColor is no longer skipped and
		// SetLineColor turns the wireframes back on.
		if(!setActive) {
			PlaneColor = new Color(0,0,0,0);
			ChosenMaterial = null;
			Data.PlaneColor = Color.white;
			if(ChosenTail != null) {
				SetFillColor(ChosenTail, TailsFill, WireFrameColorNormal, 0.2f);
				SetLineColor(ChosenTail, WireFrameColorNormal, 0.6f);
			}
			if(ChosenWing != null) {
				SetFillColor(ChosenWing, WingsFill, WireFrameColorNormal, 0.2f);
				SetLineColor(ChosenWing, WireFrameColorNormal, 0.6f);
			}
			
			if(ChosenFuselage != null) {
				SetFillColor(ChosenFuselage, FuselageFill, WireFrameColorNormal, 0.2f);
				SetLineColor(ChosenFuselage, WireFrameColorNormal, 0.6f);
			}
			
			if(ChosenEngine != null) {
				SetFillColor(ChosenEngine, EngineMaterial, AlternateWireColor, 0.2f);
				SetLineColor(ChosenEngine, AlternateWireColor, 0.6f);
			}
			
			if(ChosenMissile != null) {
				SetFillColor(ChosenMissile, MissileFill, MissileWireColor, 0.2f);
				SetLineColor(ChosenMissile, MissileWireColor, 0.6f);
			}
			
		} else {


			// Paint goes onto the four main parts only. PlaneColor is stored after them, and the
			// missile is painted when one is chosen later.
			if(ChosenTail != null)
				ResetPlaneMaterials(ChosenTail, c, mat);
			
			if(ChosenWing != null)
				ResetPlaneMaterials(ChosenWing, c, mat);	
			
			if(ChosenFuselage != null)
				ResetPlaneMaterials(ChosenFuselage, c, mat);	
			if(ChosenEngine != null)
				ResetPlaneMaterials(ChosenEngine, c, mat);	
			
			PlaneColor = c;
			Data.PlaneColor = PlaneColor;
		}
	}
	
	/// <summary>
	/// Switches off the wireframe on t and its direct children.
	/// </summary>
	public void TurnOffWireFrame(Transform t)
	{
		foreach(Transform child in t)
		{
			WireFrameLineRenderer r = child.GetComponent<WireFrameLineRenderer>();
			if(r != null) {
				r.Off = true;
			}
		}
		
		WireFrameLineRenderer r2 = t.GetComponent<WireFrameLineRenderer>();
		if(r2 != null) {
			r2.Off = true;
		}
	}
	
	/// <summary>
	/// Paints t and all its descendants, recursing, unlike the one-level fills. Every material slot
	/// is set to mat and its wireframes are switched off.
	/// </summary>
	public void ResetPlaneMaterials(Transform t, Color c, Material mat)
	{
		foreach(Transform child in t)
		{
			ResetPlaneMaterials(child, c, mat);	
		}
		
		Renderer r = t.GetComponent<Renderer>();

		if(r != null) {
			Material[] materials = new Material[r.materials.Length];
			for(int i = 0; i < materials.Length; i++)
			{
				materials[i] = mat; 
				// The colour is set on mat itself, so every part painted with the same material
				// shares the last colour.
				materials[i].SetColor("_Color", c);
			}
			r.materials = materials;
		}
		TurnOffWireFrame(t);	
	}
	
	/// <summary>
	/// ColorPlaneA to C paint with PlaneMaterial; each passes a fixed colour with four nonzero
	/// channels to DoColorMat.
	/// </summary>
	public void ColorPlaneA() {
		
		DoColorMat(new Color(0.5372549f,0.6156863f,0.654902f,1), PlaneMaterial);
	}
	
	public void ColorPlaneB() {

		DoColorMat(new Color(1,1,1,1), PlaneMaterial);
	}
	
	public void ColorPlaneC() {
		
		DoColorMat(new Color(0.5f, 0.5f, 0.5f, 1), PlaneMaterial);
	}
	/// <summary>
	/// D and E use the camo material, so saving after either sets Data.Camo true.
	/// </summary>
	public void ColorPlaneD() {
		DoColorMat(new Color(0.2f, 0.2f, 0.2f, 1), PlaneMaterialCamo);
	}
	public void ColorPlaneE() {
		DoColorMat(new Color(0.4f, 0.4f, 0.4f, 1), PlaneMaterialCamo);
	}
	
	/// <summary>
	/// Same build-or-reuse flow as FillTrayTails, for the Engines container and scroll slot 3; the
	/// plane turns to -90 degrees about up.
	/// </summary>
	public void FillTrayEngines() {  
		RotateCamera(Quaternion.AngleAxis(-90f, Vector3.up));
		if(EnginesList.Count == 0 && ToRotate != null) {
			int count = 0;
			Vector3 StartPosition = new Vector3(655.3822f, -246.4971f, -34.64445f);
			Vector3 SlidePosition = new Vector3(-106.0937f, -246.4971f, -34);
			float Increment = 217f;
			PartsHolder.localPosition = OriginalTrayPosition;
			
			Transform Container = ToRotate.FindChild("Engines");
			
			
			List<Transform> Listed = new List<Transform>();
			Dictionary<string, List<Transform>> LookUp = new Dictionary<string, List<Transform>>();
			
			foreach(Transform plane in Container)
			{
				PlanePart planeP = plane.GetComponent<PlanePart>();
				string dif = planeP.PartName.Substring(0,planeP.PartName.IndexOf(" "));
				if(!LookUp.ContainsKey(dif)) {
					LookUp.Add(dif, new List<Transform>());
				}
				LookUp[dif].Add(plane);
			}
			
			foreach(List<Transform> theList in LookUp.Values)
			{
				foreach(Transform p in theList)
				{
					Listed.Add(p);
				}
			}
			
			foreach(Transform plane in Listed)
			{
				Transform planeC = CreateNewPlanePart();
				
				
				planeC.parent = PartsHolder;
				planeC.localPosition = StartPosition;
				Vector3 SlidePositionF = SlidePosition + new Vector3(Increment*count,0,0);
				Animator.Instance.WaitFor(planeC, TraySlideTime/2);
				Animator.Instance.MoveBy(planeC, SlidePositionF-StartPosition,Space.Self, TraySlideTime/2);
				SetTrayIconActive(planeC, false);
				
				
				TrayIcon icon = planeC.GetComponent<TrayIcon>();				
				icon.ReferencedPart = plane;
				// The object name is a fallback label, overwritten below when the part has a
				// PlanePart.
				planeC.FindChild("Text").GetComponent<SpriteText>().Text = plane.name;
				planeC.FindChild("Header").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.FindChild("Icon").GetComponent<PackedSprite>().renderCamera = UICam;
				PlanePart planeP = plane.GetComponent<PlanePart>();
				if(planeP != null) {
					planeC.FindChild("Text").GetComponent<SpriteText>().Text = planeP.PartName;
				}
				
				if(planeP.IconTexture != null) {
					Shader CP_Shader= Shader.Find ("Transparent/VertexLit");
				Material CP_Material=new Material(CP_Shader);
		
				CP_Material.mainTexture = planeP.IconTexture;
				CP_Material.SetColor("_Color", new Color(1,1,1,1));
            	CP_Material.SetColor("_Emission", new Color(1,1,1,1));
				GameObject iconSprite = new GameObject();
				Sprite sp = iconSprite.AddComponent<Sprite>();
				sp.Setup(1,1,new Vector2(0f,0f),new Vector2(220f,115f),CP_Material);
				sp.pixelPerfect = true;
	
				sp.autoResize=true;
				sp.SetCamera(UICam);
				sp.SetUVs(new Rect(0,0,1,1));
				sp.renderCamera = UICam;
			
				sp.transform.gameObject.layer = LayerMask.NameToLayer("GUI");
				sp.transform.parent = planeC;
				iconSprite.transform.localScale = new Vector3(0.8f,0.8f,1f);
				iconSprite.transform.localPosition = new Vector3(0,-15,12);
				
				
				planeC.FindChild("Icon").gameObject.SetActiveRecursively(false);
				}
				
				if(icon.ReferencedPart == ChosenEngine) {
					Animator.Instance.WaitFor(PartsHolder, TimeToSlide/2.0f);
					Animator.Instance.MoveBy(PartsHolder, new Vector3((SlidePosition.x-(Increment*count) + Increment*0.75f),0,0), Space.Self, TimeToSlide/2.0f);
					SetTrayIconActive(icon.transform, true);
					ShowExtraGraph(ChosenEngine);

					SetFillColor(ChosenEngine, EngineMaterial, WireFrameColorEditing, 0.2f);
					
					SetLineColor(ChosenEngine, WireFrameColorEditing, 0.6f);
				}
				
				planeC.FindChild("PlanePart").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.FindChild("PlanePartActive").GetComponent<PackedSprite>().renderCamera = UICam;
				planeC.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
				planeC.GetComponent<UIButton>().methodToInvoke = "EngineTrayIconClicked";
				
				EnginesList.Add(planeC);
				count++;
			}
		} else {

			foreach(Transform engines in EnginesList)
			{
				Animator.Instance.WaitFor(engines, TraySlideTime/2);
				Animator.Instance.MoveBy(engines, new Vector3(0,200,0),Space.Self, TraySlideTime/2);
			}
			PartsHolder.localPosition = new Vector3(LastTrayPosition[3].x,-32.77163f,LastTrayPosition[3].z);
			if(PartsHolder.localPosition.x >= OriginalTrayPosition.x) {
				PartsHolder.localPosition = new Vector3(OriginalTrayPosition.x,-32.77163f,OriginalTrayPosition.z);
			}
		}
		ReplaceTrayNames(EnginesList);
		CurrentTrayCount = EnginesList.Count;
	} 
	
	
	
	
	/// <summary>
	/// Lists fuselages from every plane under ArtRoot3D, so no plane needs to be chosen yet. Planes
	/// without a Fuselage container are skipped, and the slot count runs on across planes, with no
	/// grouping by name.
	/// </summary>
	public void FillTrayFuselage() {
		RotateCamera(Quaternion.AngleAxis(-90f, Vector3.up));
		
		if(FuselageList.Count == 0) {
			int count = 0;
			Vector3 StartPosition = new Vector3(655.3822f, -246.4971f, -34.64445f);
			Vector3 SlidePosition = new Vector3(-106.0937f, -246.4971f, -34);
			float Increment = 217f;
			PartsHolder.localPosition = OriginalTrayPosition;
				
			// Each direct child of ArtRoot3D is treated as a plane.
			foreach(Transform planeO in ArtRoot3D)
			{
				Transform Container = planeO.FindChild("Fuselage");
				if(Container == null)
				{					
					continue;
				}
				foreach(Transform plane in Container)
				{
					Transform planeC = CreateNewPlanePart();
					
					
					planeC.parent = PartsHolder;
					planeC.localPosition = StartPosition;
					Vector3 SlidePositionF = SlidePosition + new Vector3(Increment*count,0,0);
					Animator.Instance.WaitFor(planeC, TraySlideTime/2);
					Animator.Instance.MoveBy(planeC, SlidePositionF-StartPosition,Space.Self, TraySlideTime/2);
					SetTrayIconActive(planeC, false);
					
					
					TrayIcon icon = planeC.GetComponent<TrayIcon>();				
					icon.ReferencedPart = plane;
					PlanePart planeP = plane.GetComponent<PlanePart>();
					if(planeP != null) {
						planeC.FindChild("Text").GetComponent<SpriteText>().Text = planeP.PartName;
					}
					planeC.FindChild("Icon").GetComponent<PackedSprite>().renderCamera = UICam;
					if(planeP.IconTexture != null) {
					Shader CP_Shader= Shader.Find ("Transparent/VertexLit");
				Material CP_Material=new Material(CP_Shader);
		
				CP_Material.mainTexture = planeP.IconTexture;
				CP_Material.SetColor("_Color", new Color(1,1,1,1));
            	CP_Material.SetColor("_Emission", new Color(1,1,1,1));
				GameObject iconSprite = new GameObject();
				Sprite sp = iconSprite.AddComponent<Sprite>();
				sp.Setup(1,1,new Vector2(0f,0f),new Vector2(220f,115f),CP_Material);
				sp.pixelPerfect = true;
	
				sp.autoResize=true;
				sp.SetCamera(UICam);
				sp.SetUVs(new Rect(0,0,1,1));
				sp.renderCamera = UICam;
			
				sp.transform.gameObject.layer = LayerMask.NameToLayer("GUI");
				sp.transform.parent = planeC;
				iconSprite.transform.localScale = new Vector3(0.8f,0.8f,1f);
				iconSprite.transform.localPosition = new Vector3(0,-15,12);
				
				
				planeC.FindChild("Icon").gameObject.SetActiveRecursively(false);
					}
					if(icon.ReferencedPart == ChosenFuselage) {
						Animator.Instance.WaitFor(PartsHolder, TimeToSlide/2.0f);
						Animator.Instance.MoveBy(PartsHolder, new Vector3((SlidePosition.x-(Increment*count) + Increment*0.75f),0,0), Space.Self, TimeToSlide/2.0f);
						SetTrayIconActive(icon.transform, true);
						ShowExtraGraph(ChosenFuselage);

						SetFillColor(ChosenFuselage, FuselageFill, WireFrameColorEditing, 0.2f);
						
						SetLineColor(ChosenFuselage, WireFrameColorEditing, 0.6f);
					}
					planeC.FindChild("Header").GetComponent<PackedSprite>().renderCamera = UICam;
					planeC.FindChild("PlanePart").GetComponent<PackedSprite>().renderCamera = UICam;
					planeC.FindChild("PlanePartActive").GetComponent<PackedSprite>().renderCamera = UICam;
					planeC.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
					planeC.GetComponent<UIButton>().methodToInvoke = "FuselageTrayIconClicked";
					
					FuselageList.Add(planeC);
					// The slot count carries across planes, so icons keep 217-unit spacing in one
					// row.
					count++;
				}
			}
		} else {
			
			foreach(Transform fuselage in FuselageList)
			{
				Animator.Instance.WaitFor(fuselage, TraySlideTime/2);
				Animator.Instance.MoveBy(fuselage, new Vector3(0,200,0),Space.Self, TraySlideTime/2);
			}
			PartsHolder.localPosition = new Vector3(LastTrayPosition[0].x,-32.77163f,LastTrayPosition[0].z);
			if(PartsHolder.localPosition.x >= OriginalTrayPosition.x) {
				PartsHolder.localPosition = new Vector3(OriginalTrayPosition.x,-32.77163f,OriginalTrayPosition.z);
			}
		}
		ReplaceTrayNames(FuselageList);
		CurrentTrayCount = FuselageList.Count;
	} 
	
	/// <summary>
	/// Sets an icon's highlight and gives its label the same digit-to-letter change as
	/// ReplaceTrayNames.
	/// </summary>
	public void SetTrayIconActive(Transform icon, bool b) {
		icon.FindChild("PlanePartActive").gameObject.SetActiveRecursively(b);
		
		SpriteText text = icon.FindChild("Text").gameObject.GetComponent<SpriteText>();
			
		text.Text = text.Text.Replace("13","M");
		text.Text = text.Text.Replace("12","L");
		text.Text = text.Text.Replace("11","K");
		text.Text = text.Text.Replace("10","J");
		text.Text = text.Text.Replace("9","I");
		text.Text = text.Text.Replace("8","H");
		text.Text = text.Text.Replace("7","G");
		text.Text = text.Text.Replace("6","F");
		text.Text = text.Text.Replace("5","E");
		text.Text = text.Text.Replace("4","D");
		text.Text = text.Text.Replace("3","C");
		text.Text = text.Text.Replace("2","B");
		text.Text = text.Text.Replace("1","A");
	}
	
	/// <summary>
	/// Runs as a camera callback. LockOut becomes 0 and the next UpdateTimers takes it below zero,
	/// which is when AnimateParts accepts clicks again.
	/// </summary>
	public void UnlockTray() {
		LockOut = 0;
	}
	
	/// <summary>
	/// Opens a tray for cat, or closes the open one. It is ignored while locked or while the tray
	/// backing or camera is still moving.
	/// </summary>
	public void AnimateParts(PlanePart.PartCategory cat) {
		if(LockOut >= 0 || Animator.Instance.HasActions(TrayBacking) || Animator.Instance.HasActions(MainCam.transform)) {
			return;
		}
		
		Transform partCategoryButton = GetButtonForCategory(cat);
		// While the first tutorial popup is active, only the fuselage button works.
		if(InstructionsPopUp.gameObject.active && cat != PlanePart.PartCategory.Fuselage)
		{
			return;
		}
		// Locks for 20 seconds and schedules UnlockTray after TimeToSlide*1.1 (0.66 s) on the
		// camera, which ends the lock early.
		LockOut = 20;
		Animator.Instance.WaitFor(MainCam.transform, TimeToSlide*1.1f); 
		Animator.Instance.Callback(MainCam.transform, UnlockTray);
		// The button slide starts before the tray fill, and the fill methods then scroll and
		// highlight the chosen part's icon.
		if(!TrayOpen) {
			TrayOpen = true;
			HideTutorial();
			SlideButtonToSelected(partCategoryButton);
			TargetCameraDistance = 0.5f;
			if(cat == PlanePart.PartCategory.Fuselage) {
				FillTrayFuselage();	
			} else if(cat == PlanePart.PartCategory.Wing) { 
				FillTrayWings();	
			}  else if(cat == PlanePart.PartCategory.Tail) { 
				FillTrayTails();	
			} else if(cat == PlanePart.PartCategory.Engine) {
				FillTrayEngines();	
			}else if(cat == PlanePart.PartCategory.Other) {
				FillExtrasTray();	
			} 
		} else {
			
			SlideButtonToDefault(cat);
			TrayOpen = false;
			
		}	
	}
	
		
	/// <summary>
	/// The timers keep falling below zero; every check on them uses less than or equal to zero, or
	/// a sign test.
	/// </summary>
	public void UpdateTimers() {
		ElapsedTime += Time.deltaTime;
		DraggingTimer -= Time.deltaTime;
		CameraZoomInTimer -= Time.deltaTime;
		LockOut -= Time.deltaTime;
	}
	/// <summary>
	/// Idle spin at RotationRate radians per second. It waits for the drag timer and stops while a
	/// category is being edited.
	/// </summary>
	public void UpdateRotation() {
		if(CanRotate && DraggingTimer <= 0 && ToRotate != null && EditMode == PlanePart.PartCategory.None) {
			ToRotate.RotateAroundLocal(new Vector3(0,1), RotationRate*Time.deltaTime);
		}
	}
	/// <summary>
	/// Eases CameraDistance toward its target at 0.6 per second, e.g. 0.5 to 0.9 in about 0.67 s.
	/// Pinching moves the target, or scales the wing or tail while it is edited. The camera is then
	/// placed by lerp between its start position and the plane.
	/// </summary>
	public void UpdatePinchZoom(float delta) {
		if(ToRotate == null)
			return;
		
		// Approaches from either side and stops exactly on the target instead of overshooting.
		if(CameraDistance < TargetCameraDistance)
		{
			CameraDistance += 0.6f*Time.deltaTime;
			if(CameraDistance > TargetCameraDistance)
			{
				CameraDistance = TargetCameraDistance;
			}
		} else
		{
			CameraDistance += -0.6f*Time.deltaTime;
			if(CameraDistance < TargetCameraDistance)
			{
				CameraDistance = TargetCameraDistance;
			}
		}
		
		// A delta d changes the target by -0.005*d, kept within -0.4 to 0.9.
		if(!ZoomedIn && ToRotate != null && EditMode == PlanePart.PartCategory.None && delta != 0) {
			TargetCameraDistance += PinchRate*-delta;
			if(TargetCameraDistance > 0.9f) {
				TargetCameraDistance = 0.9f;
			}
			if(TargetCameraDistance < -0.4) {
				TargetCameraDistance = -0.4f;
			}
		}
		
		// Scale stays within 0.9 to 1.2 times the base, e.g. base 1.0 with delta 5 gives 0.975,
		// adding -0.0125 to the stat getters. The graph is redrawn instantly only when the delta
		// is nonzero.
		if(EditMode == PlanePart.PartCategory.Wing && ChosenWing != null) {
			float diff = ChosenWing.localScale.x;
			diff += PinchRate*-delta;
			if(diff <= WingScale*0.9f) {
				diff = WingScale*0.9f;
			}
			if(diff >= WingScale*1.2f) {
				diff = WingScale*1.2f;
			}
			ChosenWing.localScale = new Vector3(diff, diff, diff);
			
			if(delta != 0) {
				ShowPartsGraph(ChosenWing, 0);	
			}
		} else if(EditMode == PlanePart.PartCategory.Tail && ChosenTail != null) {
			float diff = ChosenTail.localScale.x;
			diff += PinchRate*-delta;
			if(diff <= TailScale*0.9f) {
				diff = TailScale*0.9f;
			}
			if(diff >= TailScale*1.2f) {
				diff = TailScale*1.2f;
			}
			ChosenTail.localScale = new Vector3(diff, diff, diff);
			
			if(delta != 0) {
				ShowPartsGraph(ChosenTail, 0);	
			}
		} 
			
		// A factor of 0 is the starting camera position and 1 is the plane's position; negative
		// values move the camera further back.
		MainCam.transform.position = Vector3.Lerp(OriginalCameraPosition, ToRotate.position, CameraDistance);
	}
	
	/// <summary>
	/// Saves the build like BackButtonPushed and loads the menu scene, but without the lock or the
	/// missions flag.
	/// </summary>
	public void ToMainMenu() {
		if(ChosenFuselage != null)
		{
			Data.FuselagePart = ToRotate.name + "/Fuselage/" + ChosenFuselage.name;
		}
		if(ChosenWing != null)
		{
			Data.WingPart = ToRotate.name + "/Wings/" + ChosenWing.name;
		}
		if(ChosenTail != null)
		{
			Data.TailPart = ToRotate.name + "/Tails/" + ChosenTail.name;
		}
		if(ChosenEngine != null)
		{
			Data.EnginePart = ToRotate.name + "/Engines/" + ChosenEngine.name;
		}
		Data.Camo = ChosenMaterial == PlaneMaterialCamo;
		if(ChosenMissile != null)
		{
			Data.MissilePart = ToRotate.name + "/Wings/" + ChosenWing.name + "/Weapons/" + ChosenMissile.name;
		}
		StartCoroutine(LoadScene(MenuScene));
	}
	
	/// <summary>
	/// Same as ToMainMenu but sets LoadToMissions first.
	/// </summary>
	public void ToMissions() {
		Data.LoadToMissions = true;
		if(ChosenFuselage != null)
		{
			Data.FuselagePart = ToRotate.name + "/Fuselage/" + ChosenFuselage.name;
		}
		if(ChosenWing != null)
		{
			Data.WingPart = ToRotate.name + "/Wings/" + ChosenWing.name;
		}
		if(ChosenTail != null)
		{
			Data.TailPart = ToRotate.name + "/Tails/" + ChosenTail.name;
		}
		if(ChosenEngine != null)
		{
			Data.EnginePart = ToRotate.name + "/Engines/" + ChosenEngine.name;
		}
		Data.Camo = ChosenMaterial == PlaneMaterialCamo;
		if(ChosenMissile != null)
		{
			Data.MissilePart = ToRotate.name + "/Wings/" + ChosenWing.name + "/Weapons/" + ChosenMissile.name;
		}
		StartCoroutine(LoadScene(MenuScene));
	}
	
	/// <summary>
	/// Gives the change in finger spread this frame, positive when the fingers move apart, or a
	/// scroll-wheel value when fewer than two touches are down.
	/// </summary>
	public float GetZoomDelta() {
		float Delta = 0;
		if(Input.touchCount >= 2)
		{
		    // Store both touches.
		    Touch touchZero = Input.GetTouch (0);
		    Touch touchOne = Input.GetTouch (1);
			
		    // Find the position in the previous frame of each touch.
		    Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
		    Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
		
		    // Find the magnitude of the vector (the distance) between the touches in each frame.
		    float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
		    float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
		
		    // Find the difference in the distances between each frame.
		   Delta = touchDeltaMag - prevTouchDeltaMag;
		} else {
			// The wheel axis is scaled by 50, so a 0.1 step gives 5.
			Delta = Input.GetAxis("Mouse ScrollWheel")* 50;
		}
		return Delta;
	}
	
	/// <summary>
	/// Resets every object tagged "Buttons" to its Normal state; each must carry a UIButton.
	/// </summary>
	public void NormalStates() {
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Buttons"))
		{
			UIButton b = go.GetComponent<UIButton>();
			b.SetState(b.GetStateIndex("Normal"));
		}
	}
	/// <summary>
	/// Blocks rotation for 0.6 s and saves the current rotation and the destination, only while
	/// rotation is allowed and a plane exists.
	/// </summary>
	public void ZoomCamera(Vector3 destRotation) {
		if(CanRotate && ToRotate != null) {
			DraggingTimer = 0;
			OriginalRotation = ToRotate.rotation;
			CameraZoomInTimer = 0.6f;
			DestinationRotation = Quaternion.Euler(destRotation);
		}
	}
	
	
	
	
	/// <summary>
	/// Button entry points: each pushes its category through AnimateParts.
	/// </summary>
	public void EnginePushed()
	{
		AnimateParts(PlanePart.PartCategory.Engine);
	}
	
	public void FuselagePushed()
	{
		AnimateParts(PlanePart.PartCategory.Fuselage);
	}
	public void TailPushed()
	{
		AnimateParts(PlanePart.PartCategory.Tail);
	}
	public void WeaponsPushed()
	{
		AnimateParts(PlanePart.PartCategory.Other);
	}
	public void WingsPushed()
	{
		AnimateParts(PlanePart.PartCategory.Wing);
	}
}
