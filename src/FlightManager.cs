/*
 * Runs the flight scene. Start builds the aircraft from the parts and stats chosen in GameData,
 * creates a mission object for the current mission ID and shows or hides the HUD controls. Each
 * frame, Update counts down LockOut, refreshes the instruments and, while a mission runs with the
 * settings panel closed, drives the start countdown and then the mission itself; once the mission
 * ends it orbits the camera. A collision ends the mission or freezes the jet, and breaks the model
 * into physics pieces. The settings, help and result panels slide by queued Animator actions,
 * callbacks such as ResumeSim and BeginFreeFly fire when a slide ends, and LockOut gates the
 * buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlightManager : MonoBehaviour
{
	/// <summary>
	/// Flight model whose weight, thrust, drag and rates Start sets from GameData, and whose
	/// readings UpdateInstrumentation shows on the HUD.
	/// </summary>
	public FlightControls Jet;
	public SpriteText Altimeter;
	public SpriteText Speed;
	public SpriteText Roll;
	public SpriteText Pitch;
	public SpriteText Yaw;
	public SpriteText Drag;
	public SpriteText Lift;
	public SpriteText Fuel;
	public SpriteText AoA;
	public SpriteText RollCo;
	public SpriteText PitchCo;
	public SpriteText Output;
	public SpriteText TargetOutput;
	public SpriteText DisplaySpeed, DisplayAltitude, DisplayTilt;

	public string MissionOutput;
	public string TargetOut;

	public Transform AltitudePivot, DistanceGoalMarker, DistanceMarker, DistanceGraph, DistanceGoalGraph, DistanceRoot, SaveAircraftButton, ThumbStick, SmokePrefab;

	public string MenuScene, HangarScene;
	public PackedSprite RollNeedle;
	/// <summary>
	/// Seconds left on the pre-mission countdown. Start resets it to 4, and UpdateStartTimer starts
	/// the mission once it reaches zero.
	/// </summary>
	private float TimeTilStart = 4;


	/// <summary>
	/// DistanceTraveled starts at 1 in Start and grows only while a distance mission is running.
	/// AltitudeGained keeps the highest altitude seen in this scene.
	/// </summary>
	public float DistanceTraveled, AltitudeGained;

	private Vector3 originalPosition;
	private Quaternion originalRotation;
	/// <summary>
	/// Holds a placeholder value only until Start replaces it with the jet's starting position, so
	/// the first distance step is measured from the start point.
	/// </summary>
	private Vector3 LastPosition = new Vector3 (-6, -6, -6);
	public GameData Data;
	public Transform GuiRoot, PlaneSetupRoot, MissionAchieved, LoadingPanel;
	public Camera MainCam;
	public Material PlaneMaterial, PlaneMaterialCamo;
	public Transform ThrustBar, FuelBar;
	public bool TooHeavy, NoLift;
	public Mission RunningMission;
	public Transform SettingsPanel;
	/// <summary>
	/// Cooldown in seconds, counted down every frame in Update. Button handlers act only when it is
	/// at or below zero, then set it: 0.8 for panel slides, 100 or 10 for scene loads, which keeps
	/// blocking presses until the scene changes. It starts at -1, so the first press is accepted.
	/// </summary>
	private float LockOut = -1;
	/// <summary>
	/// Base slide duration. Most moves use half of it, 0.4 seconds, and the main settings panel
	/// uses the full 0.8.
	/// </summary>
	private float TimeToSlide = 0.8f;
	public Transform FxOff, FxOn, MusicOff, MusicOn;
	public Light Sun;
	public Camera GUICam;
	/// <summary>
	/// Dialog that SwitchOptions shows when its callback fires: 0 is options, 1 is help.
	/// </summary>
	private int SwitchTo;
	public AsyncOperation LoadingOperation;
	/// <summary>
	/// Set by any collision. When it is set, Update stops the idle camera orbit, so the camera
	/// stays on the wreck.
	/// </summary>
	public bool Crashed;

	/// <summary>
	/// Shows the loading panel, hides settings and ends a crash's slow motion, then polls the async
	/// load each frame until it finishes. Assets are unloaded before and after so the old scene's
	/// assets can be freed.
	/// </summary>
	IEnumerator LoadScene(string scene)
	{
		Resources.UnloadUnusedAssets ();
		LoadingPanel.gameObject.SetActiveRecursively(true);
		SettingsPanel.gameObject.SetActiveRecursively(false);
		Time.timeScale = 1f;
		LoadingOperation = Application.LoadLevelAsync(scene);
		while (!LoadingOperation.isDone)
		{
			yield return 0;
		}

		Resources.UnloadUnusedAssets ();
	}

	public enum MessageID
	{
		Combat1Fail,
		Combat2Fail,
		Combat2FailFuel,
		Combat2FailSpeed,
		Crashed,
		FirePower,
		Fuel,
		TooHeavy,
		Height,
		HeightAndDistance,
		CantCarry, 
		DistanceFail
	}

	/// <summary>
	/// Static, so it is shared by every instance. Start fills it with the indexer, which overwrites
	/// existing keys, so reloading the scene does not fail on duplicate keys. Some texts carry
	/// %SPEED%, %RANGE% or %HEIGHT% tokens.
	/// </summary>
	public static Dictionary<MessageID, string> Messages = new Dictionary<MessageID, string> ();

	// Use this for initialization
	void Start ()
	{
		// Sets each camera's orthographic half-height to half the screen height in pixels, so one
		// world unit maps to one pixel. Integer division applies: a height of 768 gives 384.
		for (int i =0;i<Camera.allCameras.Length;i++)
		{
			Camera.allCameras[i].orthographicSize = Screen.height / 2;
		}
		// The GUI was laid out for a height of 768, so it is scaled to match. A 1536-pixel-high
		// screen gives a scale of 2.
		float scale = Screen.height / 768f;
		GameObject.Find ("GUI").transform.localScale = new Vector3 (scale, scale, 1);
		TimeTilStart = 4;
		Data = GameObject.Find("GameData").GetComponent<GameData>();
		
		LoadingPanel.gameObject.SetActiveRecursively(false);
		
		// Each part is a child of PlaneSetupRoot named after the choice saved in GameData. Only
		// the missile result is null-checked below, so the other four names must match existing
		// children.
		Transform fuselage = PlaneSetupRoot.FindChild(Data.FuselagePart);
		Transform tailfin = PlaneSetupRoot.FindChild(Data.TailPart);
		Transform engine = PlaneSetupRoot.FindChild(Data.EnginePart);
		Transform wing = PlaneSetupRoot.FindChild(Data.WingPart);
		Transform missile = PlaneSetupRoot.FindChild(Data.MissilePart);
		
		fuselage.gameObject.SetActiveRecursively(true);
		tailfin.gameObject.SetActiveRecursively(true);
		engine.gameObject.SetActiveRecursively(true);
		wing.gameObject.SetActiveRecursively(true);
		// Turning the Weapons branch off recursively and then switching only its root back on
		// leaves the Weapons object active with all of its children hidden.
		wing.FindChild("Weapons").gameObject.SetActiveRecursively(false);
		wing.FindChild("Weapons").gameObject.active = true;

		if(missile != null) {
			missile.gameObject.SetActiveRecursively(true);
			ResetPlaneMaterials(missile, Data.PlaneColor);
		}
		
		ResetPlaneMaterials(fuselage, Data.PlaneColor);
		ResetPlaneMaterials(tailfin, Data.PlaneColor);
		ResetPlaneMaterials(engine, Data.PlaneColor);
		ResetPlaneMaterials(wing, Data.PlaneColor);
		
		// Base values are scaled by the stats from GameData. For example, PlaneWeight 1.2 gives a
		// weight of 840, and the engine starts at half of MaxThrust.
		Jet.Weight = 700 * Data.PlaneWeight;
		Jet.AirDrag = 0.7f * Data.PlaneDrag;
		Jet.WingArea = 400 * Data.PlaneLift;
		Jet.MaxThrust = 3500 * Data.PlaneThrust;
		Jet.EngineThrust = Jet.MaxThrust / 2;
		Jet.TotalFuel = 1500f;
		Jet.CurrentFuel = 1500f;
		DistanceTraveled = 1;

		Jet.RollRate = 3 * (Data.Handling);
		// Higher stability gives a slower elevator. Stability 0.25 gives 2 × 0.75 = 1.5.
		Jet.ElevatorRate = 2 * (1 - Data.Stability);
		Jet.FuelConsumption = Data.Consumption;
		
		originalPosition = Jet.transform.position;
		originalRotation = Jet.transform.rotation;
		LastPosition = originalPosition;
		
		// Stops objects on the Default layer from colliding with each other. AddBoom later moves
		// the broken parts to the Water layer.
		Physics.IgnoreLayerCollision (LayerMask.NameToLayer ("Default"), LayerMask.NameToLayer ("Default"));
		
		MissionAchieved.gameObject.SetActiveRecursively (false);
		SettingsPanel.gameObject.SetActiveRecursively (false);
		
		// Maps the mission ID to its Mission subclass. An unknown ID leaves RunningMission null
		// and switches to free flight, which makes Update skip all mission logic.
		if(!Data.FreeFlying)
		{
			if(Data.CurrentMission.ID == MissionInfo.MissionID.Combat1)
			{
				RunningMission = new Combat1Mission(this);
			}
			else if(Data.CurrentMission.ID == MissionInfo.MissionID.Combat2)
			{
				RunningMission = new Combat2Mission(this);
			}
			else if(Data.CurrentMission.ID == MissionInfo.MissionID.Combat3)
			{
				RunningMission = new Combat3Mission(this);
			}
			else if(Data.CurrentMission.ID == MissionInfo.MissionID.Recon1)
			{
				RunningMission = new Recon1Mission(this);
			}
			else if(Data.CurrentMission.ID == MissionInfo.MissionID.Recon2)
			{
				RunningMission = new Recon2Mission(this);
			}
			else if(Data.CurrentMission.ID == MissionInfo.MissionID.Recon3)
			{
				RunningMission = new Recon3Mission(this);
			}
			else if(Data.CurrentMission.ID == MissionInfo.MissionID.Transport1)
			{
				RunningMission = new Transport1Mission(this);
			}
			else if(Data.CurrentMission.ID == MissionInfo.MissionID.Transport2)
			{
				RunningMission = new Transport2Mission(this);
			}
			else if(Data.CurrentMission.ID == MissionInfo.MissionID.Transport3)
			{
				RunningMission = new Transport3Mission(this);
			}
			else
			{
				Data.FreeFlying = true;
			}
		
			// The distance bar starts 100 units lower. It slides back up after 1.5 seconds only
			// when the mission has a target distance; otherwise it stays hidden. This offset runs
			// even when the ID fell back to free flight.
			DistanceRoot.localPosition += new Vector3 (0, -100, 0);
		
			if (Data.CurrentMission.TargetDistance > 0) {
				Animator.Instance.WaitFor (DistanceRoot, 1.5f);
				Animator.Instance.MoveBy(DistanceRoot, new Vector3(0, 100, 0), Space.World, 0.5f);
			}
		}
		
		GuiRoot.FindChild("TextOutput").gameObject.SetActiveRecursively (false);

		if(Data.FreeFlying)
		{
			GuiRoot.FindChild("BottomControls/DistanceBack").gameObject.SetActiveRecursively(false);
			// Free flight begins already moving at 300 along the jet's nose. Mission flights start
			// with whatever velocity the rigidbody already has.
			Jet.rigidbody.velocity = Jet.transform.forward * 300;
		}

		// The thrust and fly sticks and their backgrounds appear only in free flight; missions fly
		// without player input.
		GameObject.Find("GUI/FlightGUI/BottomControls/ThrustStick")
			.gameObject.SetActiveRecursively (Data.FreeFlying);

		GameObject.Find ("GUI/FlightGUI/BottomControls/ThrustBack")
			.gameObject.SetActiveRecursively (Data.FreeFlying);
		
		GameObject.Find("GUI/FlightGUI/BottomControls/ThumbstickBack")
			.gameObject.SetActiveRecursively (Data.FreeFlying);
		
		GameObject.Find ("GUI/FlightGUI/BottomControls/FlyStick")
			.gameObject.SetActiveRecursively (Data.FreeFlying);

		Messages[MessageID.Fuel] = "Your aircraft is airworthy but lacked the necessary fuel consumption for long range flight. Try choosing a more fuel efficient engine.";
		Messages[MessageID.FirePower] = "Your aircraft is airworthy but lacked the firepower to meet the mission objective. Try arming your plane with the appropriate weaponry.";
		Messages[MessageID.Crashed] = "Your aircraft lacked appropriate power to sustain flight. Make your plane lighter or select a more powerful engine.";
		Messages[MessageID.Combat1Fail] = "Your aircraft is airworthy, but its top speed of %SPEED% failed to meet the mission objective. Try making your plane lighter, reducing its drag or increasing its power source.";
		Messages[MessageID.Combat2Fail]="Your aircraft is airworthy, but its top speed of %SPEED% and range of %RANGE% failed to meet the mission objective. Try making your plane lighter, reducing its drag or increasing its power source.";
		Messages[MessageID.Combat2FailFuel]="Your aircraft is airworthy, but its top speed of %SPEED% failed to meet the mission objective. Try making your plane lighter, reducing its drag or increasing its power source.";
		Messages[MessageID.Combat2FailSpeed]="Your aircraft is airworthy, but its top speed of %SPEED% failed to meet the mission objective. Try making your plane lighter, reducing its drag or increasing its power source.";
		Messages[MessageID.TooHeavy] = "Your aircraft is airworthy but could not carry enough cargo to meet the mission objective. Try increasing its power source or selecting a different fuselage with the appropriate wings and tailfin.";
		Messages[MessageID.DistanceFail] = "Your aircraft is airworthy but did not reach the required distance of %RANGE%.";
		Messages[MessageID.Height] = "Your aircraft is airworthy but only reached an altitude of %HEIGHT%. Try making your plane lighter, reducing its drag or increasing the lift.";
		Messages[MessageID.HeightAndDistance] = "Your aircraft is airworthy but only reached an altitude of %HEIGHT% and a range of %RANGE%. Try making your plane lighter, reducing its drag or increasing the lift.";
		Messages[MessageID.CantCarry] = "Your aircraft is airworthy but is not suitable for transporting cargo. Try choosing a fuselage with a carrying capacity.";
	}

	/// <summary>
	/// There are two crash paths. During an unfinished mission, the mission is ended as failed with
	/// the Crashed message and the model breaks apart. Otherwise, if the jet is still dynamic, it
	/// is frozen, breaks apart, and time slows to 0.7 with a wider 80-degree view; a jet that is
	/// already kinematic outside a mission does not break again. Both paths then run the shared
	/// camera handling below.
	/// </summary>
	public void OnCollisionEnter(Collision info)
	{
		if(RunningMission != null && !RunningMission.Finished && !Data.FreeFlying)
		{
			// EndMission runs before its output texts are copied, so the HUD shows the mission's
			// final result text.
			RunningMission.EndMission(false, Messages[MessageID.Crashed]);
			MissionOutput = RunningMission.MainOutput;
			TargetOut = RunningMission.TargetOutput;
			
			Transform t = PlaneSetupRoot.FindChild(Data.FuselagePart);
			Transform tailFin = PlaneSetupRoot.FindChild(Data.TailPart);
			Transform engine = PlaneSetupRoot.FindChild(Data.EnginePart);
			Transform wing = PlaneSetupRoot.FindChild(Data.WingPart);
			Transform missile = PlaneSetupRoot.FindChild(Data.MissilePart);
			if(missile != null)
			{
				AddBoom(missile, info, t);
			}
			AddBoom(t, info, t);
			AddBoom(tailFin, info, t);
			AddBoom(engine, info, t);
			AddBoom(wing, info, t);
			MainCam.transform.LookAt(t.transform.position);
		}
		else if(!Jet.rigidbody.isKinematic)
		{
			Jet.rigidbody.isKinematic = true;
			
			Transform t = PlaneSetupRoot.FindChild(Data.FuselagePart);
			Transform tailFin = PlaneSetupRoot.FindChild(Data.TailPart);
			Transform engine = PlaneSetupRoot.FindChild(Data.EnginePart);
			Transform wing = PlaneSetupRoot.FindChild(Data.WingPart);
			Transform missile = PlaneSetupRoot.FindChild(Data.MissilePart);
			if(missile != null)
			{
				AddBoom(missile, info, t);
			}
			
			AddBoom(t, info, t);
			AddBoom(tailFin, info, t);
			AddBoom(engine, info, t);
			AddBoom(wing, info, t);
			
			Time.timeScale = 0.7f;
			MainCam.transform.LookAt(t.transform.position);
			MainCam.camera.fieldOfView = 80;
		}
		Crashed = true;
		
		Transform water = GameObject.Find("3dRoot/Nighttime Water").transform;
		// Keeps the camera at least 2 units above the water surface so it does not sink under it
		// when following the wreck.
		if(MainCam.transform.position.y <= water.position.y + 2)
		{
			MainCam.transform.position = new Vector3(MainCam.transform.position.x, water.position.y + 2, MainCam.transform.position.z);
		}
		
		ChaseCamera c = MainCam.GetComponent<ChaseCamera>();
		if(c != null)
		{
			if(c.Paused == false)
			{
				c.Paused = true;
			}
		}
		
		Transform fus = PlaneSetupRoot.FindChild(Data.FuselagePart);
		// Moves the camera 80% of the way from its current position toward the fuselage, then aims
		// it there, framing the wreck close up.
		MainCam.transform.position = Vector3.Lerp(MainCam.transform.position, fus.position, 0.8f);
		MainCam.transform.LookAt(fus.position);
	}
	
	/// <summary>
	/// Recursively turns one plane part and its active children into loose debris. Children are
	/// handled first, before the smoke instance is parented, so the new smoke child is never
	/// visited. Each part gets a smoke effect, a 5 kg rigidbody and a box collider. It ignores
	/// collisions with the jet's own collider and is pushed by a very small explosion centred on
	/// whatever the jet hit.
	/// </summary>
	public void AddBoom(Transform t, Collision info, Transform fus)
	{
		Transform water = GameObject.Find("3dRoot/Nighttime Water").transform;
		foreach(Transform tran in t) {
			if(tran.gameObject.active) {
				AddBoom(tran, info, fus);
			}
		}
		float amount = 0.0001f;
		Transform smoke = Instantiate(SmokePrefab, Vector3.zero, Quaternion.identity) as Transform;
		smoke.parent = t;
		smoke.localPosition = Vector3.zero;
		Rigidbody rb = t.gameObject.AddComponent<Rigidbody>();
		t.gameObject.AddComponent<BoxCollider>();
		if(rb != null)
		{
			rb.mass = 5;
		}
		
		Physics.IgnoreCollision(Jet.collider, t.collider);
		
		
		// Force 0.0001 with radius 0.1, so the pieces come apart gently instead of scattering.
		t.rigidbody.AddExplosionForce(amount, info.collider.transform.position, 0.1f);
		// Moving debris to the Water layer takes it out of the Default-layer collision rule set in
		// Start.
		t.gameObject.layer = LayerMask.NameToLayer("Water");
		
		// Any part that ends up below the water plane is lifted 1 unit above it so it stays
		// visible.
		if(t.position.y <= water.position.y)
		{
			t.position = new Vector3(t.position.x, water.position.y + 1, t.position.z);
		}
	}
	
	/// <summary>
	/// Walks the whole hierarchy, inactive children included, and gives every material slot of each
	/// renderer the shared plain or camo material tinted with the colour. The colour is set on the
	/// shared material asset itself, so every part using it shows the same tint.
	/// </summary>
	public void ResetPlaneMaterials(Transform t, Color c)
	{
		foreach(Transform tran in t) {
			ResetPlaneMaterials (tran, c);
		}
		Renderer r = t.GetComponent<Renderer>();
		if(r != null)
		{
			// A new array of the same length keeps the renderer's slot count, with every slot set
			// to the same material.
			Material[] materials = new Material[r.materials.Length];
			for(int i = 0; i < materials.Length; i++)
			{
				if(Data.Camo)
				{
					materials[i] = PlaneMaterialCamo;
					// The camo material takes the colour lightened by 0.3.
					Color c2 = c;
					// Lightening can push channels above 1: red 0.8 becomes 1.1.
					c2.r += 0.3f;
					c2.g += 0.3f;
					c2.b += 0.3f;
					materials[i].SetColor("_Color", c2);
				}
				else 
				{
					materials[i] = PlaneMaterial;
					materials[i].SetColor("_Color", c);
				}
			}
			r.materials = materials;
		}
	}
	
	/// <summary>
	/// Reverses ShowDialog. The HUD slides back by the same distances it moved out, the main panel
	/// drops 700 and the top panel and title rise 100. After 2 seconds all three jump back to their
	/// starting positions with zero-length moves, so the next ShowDialog offsets them from the
	/// correct base. Only then is the panel deactivated and ResumeSim called.
	/// </summary>
	public void ReturnToSim()
	{
		Transform mainPanel = SettingsPanel.FindChild("MainPanel");
		
		Transform area = SettingsPanel.FindChild("TopPanel");
		Transform title = area.FindChild("Title");
		// Delays the top panel by half a slide, so it leaves after the main panel has started
		// moving.
		Animator.Instance.WaitFor(area, TimeToSlide/2);
		
		Transform topControl = GuiRoot.FindChild("TopControls");
		Transform bottomControl = GuiRoot.FindChild("BottomControls");
		Transform output = GuiRoot.FindChild("TextOutput");
		Transform missiles = GuiRoot.FindChild("UIPanel");
		
		Animator.Instance.MoveBy(topControl, new Vector3 (0, -300, 0), Space.World, TimeToSlide/2);
		Animator.Instance.MoveBy(bottomControl, new Vector3 (0, 300, 0), Space.World, TimeToSlide/2);
		Animator.Instance.MoveBy (output, new Vector3 (400, 0, 0), Space.World, TimeToSlide/2);
		Animator.Instance.MoveBy (missiles, new Vector3 (0, -200, 0), Space.World, TimeToSlide/2);
		Animator.Instance.MoveBy(mainPanel, new Vector3 (0, -700, 0), Space.World, TimeToSlide);
		Animator.Instance.MoveBy (area, new Vector3 (0, 100, 0), Space.World, TimeToSlide/2);
		Animator.Instance.MoveBy (title, new Vector3 (0, 100, 0), Space.World, TimeToSlide/2);
		
		Animator.Instance.WaitFor (area, 2f);
		Animator.Instance.WaitFor (title, 2f);
		Animator.Instance.WaitFor (mainPanel, 2f);
		
		Animator.Instance.MoveBy (area, new Vector3 (0, -100, 0), Space.World, 0);
		Animator.Instance.MoveBy (mainPanel, new Vector3 (0, 700, 0), Space.World, 0);
		Animator.Instance.MoveBy (title, new Vector3 (0, -100, 0), Space.World, 0);
		
		Animator.Instance.WaitFor (SettingsPanel, TimeToSlide);
		Animator.Instance.DeActivate (SettingsPanel, true);
		// Runs after the waits and deactivation queued on SettingsPanel, so physics and controls
		// resume only once the panel is gone.
		Animator.Instance.Callback (SettingsPanel, ResumeSim);
	}
	
	/// <summary>
	/// Undoes the freeze and camera pause set by ShowDialog, and gives control back to both sticks.
	/// </summary>
	public void ResumeSim()
	{
		Jet.rigidbody.isKinematic = false;
		ChaseCamera c = MainCam.GetComponent<ChaseCamera>();
		if(c != null)
		{
			c.Paused = false;
		}
		ActivateSticks();
	}
	
	/// <summary>
	/// Flips the effects setting and stores it as 1 or 0 under "FX" in PlayerPrefs. The icons are
	/// swapped from whichever one is currently active, not from the new value, so they rely on
	/// having matched the setting when ShowDialog set them.
	/// </summary>
	public void ToggleSound()
	{
		Data.FX = !Data.FX;
		PlayerPrefs.SetInt("FX", Data.FX ? 1 : 0);
		if(FxOff.gameObject.active)
		{
			FxOff.gameObject.SetActiveRecursively(false);
			FxOn.gameObject.SetActiveRecursively(true);
		}
		else 
		{
			FxOff.gameObject.SetActiveRecursively(true);
			FxOn.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void ToMissions()
	{
		// A lockout of 100 seconds blocks every other button for the rest of the scene load.
		if(LockOut <= 0)
		{
			LockOut = 100;
			// Sets this flag on the GameData object before the menu scene loads.
			Data.LoadToMissions = true;
			StartCoroutine(LoadScene(MenuScene));
		}
	}
	
	public void ToHelpFromSettings()
	{
		if(LockOut <= 0)
		{
			LockOut = TimeToSlide;
			ShowSubDialog(1);
		}
	}
	
	/// <summary>
	/// Slides the main panel down 700 over half a slide. The queued SwitchOptions callback then
	/// swaps the panel's content and slides it back up. SwitchTo is assigned after the callback is
	/// queued, which still works because the callback runs only when the slide ends.
	/// </summary>
	public void ShowSubDialog(int showDialog)
	{
		Transform mainPanel = SettingsPanel.FindChild("MainPanel");
		Animator.Instance.MoveBy(mainPanel, new Vector3 (0, -700, 0), Space.World, TimeToSlide/2);
		Animator.Instance.Callback(mainPanel, SwitchOptions);
		SwitchTo = showDialog;
	}
	
	public void OptionsBackPushed()
	{
		if(LockOut <= 0)
		{
			LockOut = TimeToSlide;
			ShowDialog(SettingsPanel);
		}
	}
	
	/// <summary>
	/// Shows the options or help content for SwitchTo and points the shared back button at the
	/// matching handler: ReturnToSim from options, ToSettingsFromHelp from help. Any other value
	/// changes nothing but still slides the panel back up.
	/// </summary>
	public void SwitchOptions()
	{
		Transform mainPanel = SettingsPanel.FindChild("MainPanel");
		
		Transform optionsPanel = SettingsPanel.FindChild("MainPanel/OptionsPanel");
		Transform helpPanel = SettingsPanel.FindChild("MainPanel/HelpPanel");
		
		UIButton backButton = SettingsPanel.FindChild("TopPanel/BackButton").GetComponent<UIButton>();
		if(SwitchTo == 0)
		{
			optionsPanel.gameObject.SetActiveRecursively(true);
			helpPanel.gameObject.SetActiveRecursively(false);
			backButton.methodToInvoke = "ReturnToSim";
		}
		else if(SwitchTo == 1)
		{
			optionsPanel.gameObject.SetActiveRecursively(false);
			helpPanel.gameObject.SetActiveRecursively(true);
			backButton.methodToInvoke = "ToSettingsFromHelp";
		}
		Animator.Instance.MoveBy(mainPanel, new Vector3 (0, 700, 0), Space.World, TimeToSlide/2);
	}

	public void ToSettingsFromHelp()
	{
		if(LockOut <= 0)
		{
			LockOut = TimeToSlide;
			ShowSubDialog(0);
		}
	}
	
	/// <summary>
	/// Same toggle pattern as ToggleSound, stored under "MUSIC".
	/// </summary>
	public void ToggleMusic()
	{
		Data.Music = !Data.Music;
		PlayerPrefs.SetInt("MUSIC", Data.Music ? 1 : 0);
		if(MusicOff.gameObject.active)
		{
			MusicOff.gameObject.SetActiveRecursively(false);
			MusicOn.gameObject.SetActiveRecursively(true);
		}
		else 
		{
			MusicOff.gameObject.SetActiveRecursively(true);
			MusicOn.gameObject.SetActiveRecursively(false);
		}
	}
	
	#region Dialogues + Animations
	public void DeActivateSticks()
	{
		Transform bottomControl = GuiRoot.FindChild("BottomControls");
		
		bottomControl.FindChild("FlyStick").GetComponent<ThumbStick>().Active = false;
		bottomControl.FindChild("ThrustStick").GetComponent<ThumbStick>().Active = false;
	}

	public void ActivateSticks()
	{
		Transform bottomControl = GuiRoot.FindChild("BottomControls");
		
		bottomControl.FindChild("FlyStick").GetComponent<ThumbStick>().Active = true;
		bottomControl.FindChild("ThrustStick").GetComponent<ThumbStick>().Active = true;
	}

	/// <summary>
	/// Freezes the jet, pauses the chase camera and disables both sticks. It slides the HUD off
	/// screen (top up 300, bottom down 300, text left 400, UI panel up 200) and slides the dialog
	/// in. It returns at once if the dialog already has queued animations, so repeated presses
	/// cannot stack offsets.
	/// </summary>
	public void ShowDialog(Transform dialog)
	{
		if(Animator.Instance.HasActions(dialog))
		{
			return;
		}
		Jet.rigidbody.isKinematic = true;
		
		Transform topControls = GuiRoot.FindChild("TopControls");
		Transform bottomControls = GuiRoot.FindChild("BottomControls");
		Transform output = GuiRoot.FindChild("TextOutput");
		Transform UI = GuiRoot.FindChild("UIPanel");

		bottomControls.FindChild("FlyStick").GetComponent<ThumbStick>().Active = false;
		bottomControls.FindChild("ThrustStick").GetComponent<ThumbStick>().Active = false;	

		Animator.Instance.MoveBy (topControls, new Vector3 (0, 300, 0), Space.World, TimeToSlide/2);
		Animator.Instance.MoveBy (bottomControls, new Vector3 (0, -300, 0), Space.World, TimeToSlide/2);
		Animator.Instance.MoveBy (output, new Vector3 (-400, 0, 0), Space.World, TimeToSlide/2);
		Animator.Instance.MoveBy (UI, new Vector3 (0, 200, 0), Space.World, TimeToSlide/2);
		
		ChaseCamera c = MainCam.GetComponent<ChaseCamera>();
		if(c != null)
		{
			c.Paused = true;
		}

		dialog.gameObject.SetActiveRecursively (true);
		
		Transform mainPanel = dialog.FindChild("MainPanel");
		Transform area = dialog.FindChild("TopPanel");
		Transform title = area.FindChild("Title");
		// The panels are pushed off screen and then animated back by the same amounts, so they end
		// where they were laid out. ReturnToSim depends on this base position.
		mainPanel.localPosition += new Vector3 (0, -700, 0);
		area.localPosition += new Vector3(0, 100, 0);
		title.localPosition += new Vector3(0, 100, 0);

		Animator.Instance.WaitFor (mainPanel, TimeToSlide/2);
		Animator.Instance.WaitFor (area, TimeToSlide/2);
		Animator.Instance.WaitFor (title, TimeToSlide/2);

		Animator.Instance.MoveBy (mainPanel, new Vector3 (0, 700, 0), Space.World, TimeToSlide);
		Animator.Instance.MoveBy (area, new Vector3 (0, -100, 0), Space.World, TimeToSlide/2);
		// This second half-slide wait on the title makes it drop only after the top panel has
		// arrived.
		Animator.Instance.WaitFor (title, TimeToSlide/2);
		Animator.Instance.MoveBy (title, new Vector3(0, -100, 0), Space.World, TimeToSlide/2);

		Transform optionsPanel = dialog.FindChild("MainPanel/OptionsPanel");
		Transform helpPanel = dialog.FindChild("MainPanel/HelpPanel");
		optionsPanel.gameObject.SetActiveRecursively(true);
		helpPanel.gameObject.SetActiveRecursively(false);
		DeActivateSticks();
		// The dialog always opens on options, so the back button is reset to return to the
		// simulation.
		UIButton backButton = area.FindChild("BackButton").GetComponent<UIButton>();
		backButton.methodToInvoke = "ReturnToSim";
		
		// Sets the sound and music icons from the stored settings so that the toggles, which flip
		// whichever icon is visible, start in step with the settings.
		if(Data.FX)
		{
			dialog.FindChild("MainPanel/OptionsPanel/FxOff").gameObject.SetActiveRecursively(false);
			dialog.FindChild("MainPanel/OptionsPanel/FxOn").gameObject.SetActiveRecursively(true);
		}
		else 
		{
			dialog.FindChild("MainPanel/OptionsPanel/FxOff").gameObject.SetActiveRecursively(true);
			dialog.FindChild("MainPanel/OptionsPanel/FxOn").gameObject.SetActiveRecursively(false);
		}
		
		if(Data.Music)
		{
			dialog.FindChild("MainPanel/OptionsPanel/MusicOff").gameObject.SetActiveRecursively(false);
			dialog.FindChild("MainPanel/OptionsPanel/MusicOn").gameObject.SetActiveRecursively(true);
		}
		else 
		{
			dialog.FindChild("MainPanel/OptionsPanel/MusicOff").gameObject.SetActiveRecursively(true);
			dialog.FindChild("MainPanel/OptionsPanel/MusicOn").gameObject.SetActiveRecursively(false);
		}
	}
	#endregion

	public void NextMission()
	{
		if (LockOut<=0)
		{

		// A 10-second lockout covers the scene load.
		LockOut = 10f;
		
		Data.LoadToMissions = true;
		StartCoroutine(LoadScene(MenuScene));
		}
	}
	
	public void SaveAirCraft()
	{
		Debug.Log("SAVE AIR CRAFT");
		// Uses the score and star rating of the running mission.
		Data.SavePlane(RunningMission.Score, RunningMission.Star);
		Transform t = SaveAircraftButton;
		UIPanel panel = t.GetComponent<UIPanel>();
		// Plays the button panel's dismiss transition, relabels it and disables the button, so
		// each result screen can save only once.
		panel.StartTransition("Dismiss Forward");
		t.FindChild("Text").GetComponent<SpriteText>().Text = "SAVED";
		SaveAircraftButton.FindChild("SaveAircraftButton").GetComponent<UIButton>().controlIsEnabled = false;
	}
	
	public void FaceBookLoggedIn()
	{
	}
	
	public void BackButton()
	{
		if(LockOut <= 0)
		{
			LockOut = 100;
		
			StartCoroutine(LoadScene(HangarScene));
		}
	}
	
	public void Share()
	{
		if(LockOut <= 0)
		{
			// One-second lockout. When not logged in, the login is started and a later press posts
			// the message.
			LockOut = 1;
			
			Debug.Log("SHARING");
			Data.FaceBookLoggedIn = FacebookBinding.isLoggedIn();
			
			if(Data.FaceBookLoggedIn)
			{
				FacebookBinding.showPostMessageDialogWithMessage("TEST POST with DLG Options");
			}
			else
			{
				FacebookBinding.login();
			}
		}
	}
	
	public void Replay()
	{
		if(LockOut <= 0)
		{
			LockOut = 100;
			StartCoroutine(LoadScene(HangarScene));
		}
	}
	
	/// <summary>
	/// Switches from the mission result screen to free flight. It hides the result panel, moves the
	/// jet back to its start pose, and places the HUD off screen to slide in after one slide of
	/// delay. The output text gets a second wait before the BeginFreeFly callback, so physics
	/// resumes about 2 seconds later (0.8 + 0.4 + 0.8). RunningMission must exist, and the main
	/// camera must carry a ChaseCamera.
	/// </summary>
	public void FreeFly()
	{
		if(LockOut <= 0)
		{
			LockOut = 2;
			
			HideDialog();
			
			Jet.transform.position = originalPosition;
			Jet.transform.rotation = originalRotation;
			
			Transform UI = GuiRoot.FindChild("UIPanel");
			Transform topControls = GuiRoot.FindChild("TopControls");
			Transform bottomControls = GuiRoot.FindChild("BottomControls");
			Transform output = GuiRoot.FindChild("TextOutput");
			
			topControls.gameObject.SetActiveRecursively(true);
			bottomControls.gameObject.SetActiveRecursively(true);
			output.gameObject.SetActiveRecursively(false);
			UI.gameObject.SetActiveRecursively(true);
			
			topControls.localPosition += new Vector3(0, 300, 0);
			bottomControls.localPosition += new Vector3(0, -300, 0);
			output.localPosition += new Vector3(-400, 0, 0);
			UI.localPosition += new Vector3(0, 200, 0);
			
			Animator.Instance.WaitFor(topControls, TimeToSlide);
			Animator.Instance.WaitFor(bottomControls, TimeToSlide);
			Animator.Instance.WaitFor(output, TimeToSlide);
			Animator.Instance.WaitFor(UI, TimeToSlide);
			
			Animator.Instance.MoveBy(topControls, new Vector3(0, -300, 0), Space.World, TimeToSlide/2);
			Animator.Instance.MoveBy(bottomControls, new Vector3(0, 300, 0), Space.World, TimeToSlide/2);
			Animator.Instance.MoveBy(output, new Vector3(400, 0, 0), Space.World, TimeToSlide/2);
			Animator.Instance.MoveBy(UI, new Vector3(0, -200, 0), Space.World, TimeToSlide/2);
			
			Animator.Instance.WaitFor(output, TimeToSlide);
			
			Animator.Instance.Callback(output, BeginFreeFly);
			
			bottomControls.FindChild("FlyStick").GetComponent<ThumbStick>().Active = false;
			bottomControls.FindChild("ThrustStick").GetComponent<ThumbStick>().Active = false;
			
			// Marks the mission finished and turns on free flight so Update stops running mission
			// logic and this flight is not scored.
			Data.CurrentMission.ID = MissionInfo.MissionID.FreeFly;
			RunningMission.Finished = true;
			Data.FreeFlying = true;
			
			ChaseCamera c = MainCam.GetComponent<ChaseCamera>();
			c.Paused = false;
			output.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Callback at the end of FreeFly's HUD slide. It restarts physics at quarter thrust, moving at
	/// 400 along the nose with no spin, and then hands control back to the sticks.
	/// </summary>
	public void BeginFreeFly()
	{
		Jet.EngineThrust = Jet.MaxThrust / 4;
		Jet.rigidbody.isKinematic = false;
		Jet.rigidbody.velocity = Jet.transform.forward * 400;
		Jet.rigidbody.angularVelocity = new Vector3(0, 0, 0);
		ActivateSticks();
	}
	
	/// <summary>
	/// Slides the result panel out and deactivates it, then moves its parts back by the same
	/// amounts over 0.01 seconds so they sit in their base positions the next time it is shown.
	/// </summary>
	public void HideDialog()
	{
		Transform back = MissionAchieved.FindChild("Back");
		Transform t = MissionAchieved.FindChild("TopTitle/TopUI");
		Animator.Instance.MoveBy(back, new Vector3(0, -700, 0), Space.World, TimeToSlide/2);
		Animator.Instance.MoveBy(t, new Vector3(0, 150, 0),Space.World,  TimeToSlide/2);
		Animator.Instance.DeActivate(MissionAchieved, true);
		Animator.Instance.MoveBy(back, new Vector3(0, 700, 0), Space.World, 0.01f);
		Animator.Instance.MoveBy(t, new Vector3(0, -150, 0),Space.World,  0.01f);
	}
	
	public void UpdateInstrumentation()
	{
		// Distance is counted only for a running, started mission that has a target distance while
		// the jet is not frozen. LastPosition is also updated only here.
		if(RunningMission != null && Data.CurrentMission.TargetDistance != 0 && !Jet.rigidbody.isKinematic && RunningMission.Started)
		{
			DistanceTraveled += Vector3.Distance(LastPosition, Jet.transform.position);
			
			// Efficient engines get a 28% bonus. A 10-unit step with consumption 0.5 or less adds
			// 12.8 instead of 10.
			if(Jet.FuelConsumption <= 0.5f)
			{
				DistanceTraveled += Vector3.Distance(LastPosition, Jet.transform.position) * 0.28f;
			}
			
			// Transport missions flown with enough wing area get a bonus of 3 times the step, giving
			// about 4 times the real distance.
			if((Jet.WingArea / 400) >= 0.45f && (Data.CurrentMission.ID == MissionInfo.MissionID.Transport1 || Data.CurrentMission.ID == MissionInfo.MissionID.Transport2 || Data.CurrentMission.ID == MissionInfo.MissionID.Transport3))
			{
				DistanceTraveled += Vector3.Distance(LastPosition, Jet.transform.position) * 3;
			}
			LastPosition = Jet.transform.position;
		}
		
		if(Jet.Altitude > AltitudeGained)
		{
			AltitudeGained = Jet.Altitude;
		}
		
		// Turns the roll needle about the screen axis by the jet's roll in degrees.
		RollNeedle.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, Jet.Roll));
		
		float barAlpha = (Jet.EngineThrust / Jet.MaxThrust) * 0.6f;
		barAlpha = Mathf.Clamp(barAlpha, 0, 1);
		
		float fuelAlpha = 0.5f - (Jet.CurrentFuel / Jet.TotalFuel) * 0.3f;
		fuelAlpha = Mathf.Clamp(fuelAlpha, 0, 1);
		
		// Speed is shown as whole MPH. Above 700 it is divided by 761.2 and shown with at most two
		// decimals: 800 shows "MACH 1.05".
		int displaySpeed = (int) Mathf.Floor(Jet.CurrentSpeed);
		DisplaySpeed.Text = displaySpeed.ToString() + "  MPH";
		if(displaySpeed > 700)
		{
			float mach = displaySpeed / 761.2f;
			DisplaySpeed.Text = "MACH " + mach.ToString("#.##");
		}
		
		if(RunningMission != null && Data.CurrentMission.TargetDistance != 0)
		{
			// Both the travelled and target distances map onto a bar where 12000 units is full.
			// For 6000 travelled, alpha is 0.5, the bar scale is 18.5 and the marker sits at x =
			// -230 + 225 = -5.
			float distanceAlpha = (DistanceTraveled / 12000);
			distanceAlpha = Mathf.Clamp(distanceAlpha, 0, 1);
			
			float displayDist = distanceAlpha * 37;
			
			float targetAlpha = (Data.CurrentMission.TargetDistance / 12000);
			targetAlpha = Mathf.Clamp(targetAlpha, 0, 1);
			
			float displayTarget = targetAlpha * 37;
			
			DistanceGraph.localScale = new Vector3(displayDist, 1, 1);
			DistanceGoalGraph.localScale = new Vector3(displayTarget, 1, 1);
			
			DistanceMarker.localPosition = new Vector3(-230 + 450 * distanceAlpha, 25, 0);
			DistanceGoalMarker.localPosition = new Vector3(-230 + 450 * targetAlpha, 25, 90);
		}
		
		// Roll values above 180 are folded back to the size of the tilt on the other side: a roll
		// of 350.7 floors to 350 and shows as 10.
		int displayedTilt = (int) Mathf.Floor(Jet.Roll);
		if(displayedTilt > 180)
		{
			displayedTilt = 360 - displayedTilt;
		}
		
		// The last character of the current text is kept as the unit suffix, so the tilt label
		// must never be empty.
		char sign = DisplayTilt.Text[DisplayTilt.Text.Length-1];
		DisplayTilt.Text = displayedTilt.ToString() + sign;
		
		DisplayAltitude.Text = ((int) Mathf.Floor(Jet.Altitude)).ToString() + " FT";
		
		
		// The altitude dial turns -180 degrees per 6000 units, without clamping: 3000 gives -90
		// degrees, and higher altitudes keep turning.
		float altAlpha = Jet.Altitude / 6000;
		AltitudePivot.localRotation = Quaternion.AngleAxis(-180 * altAlpha, Vector3.forward);
		
		Renderer r = ThrustBar.GetComponent<Renderer>();
		Material m = r.sharedMaterial;
		// The thrust bar is drawn by alpha cutoff on the shared material. Half thrust gives 0.3,
		// which is inside the 0.2 to 0.8 range, so the cutoff is 0.7.
		barAlpha = Mathf.Clamp(barAlpha, 0.2f, 0.8f);
		m.SetFloat("_Cutoff", 1 - barAlpha);
		
		Renderer fr = FuelBar.GetComponent<Renderer>();
		Material fm = fr.sharedMaterial;
		// The fuel value is 0.2 with a full tank and 0.5 when empty, and it is used as the cutoff
		// directly, so it rises as fuel is used.
		fuelAlpha = Mathf.Clamp(fuelAlpha, 0.2f, 0.8f);
		fm.SetFloat("_Cutoff", fuelAlpha);
		
		Altimeter.Text = "Altitude : " + Jet.transform.position.y;
		
		Speed.Text = "Speed : " + Jet.CurrentSpeed.ToString();
		
		Roll.Text = "Roll : " + Jet.Roll.ToString();
		Yaw.Text = "Yaw : " + Jet.Yaw.ToString();
		Pitch.Text = "Pitch : " + Jet.Pitch.ToString();
		Drag.Text = "Drag : " + Jet.dragCoefficient.ToString();
		Lift.Text = "Lift : " + Jet.PlaneLift.ToString();
		Fuel.Text = "Fuel : " + Jet.CurrentFuel.ToString();
		AoA.Text = "Angle of Attack : " + Jet.AoA.ToString();
		PitchCo.Text = "Pitch Coeff : " + Jet.pitchCoEfficient.ToString();
		RollCo.Text = "Roll Coeff : " + Jet.rollCoEfficient.ToString();
	}
	
	/// <summary>
	/// Update calls this only while the mission has not started. At 2.7 seconds left it shows
	/// "BEGIN TEST IN 2", because the cast truncates toward zero. At zero or below it starts the
	/// mission.
	/// </summary>
	public void UpdateStartTimer()
	{
		TimeTilStart -= Time.deltaTime;
		if(TimeTilStart <= 0)
		{
			RunningMission.StartMission();
		}
		else
		{
			int count = 0;
			if(TimeTilStart > 0)
			{
				count++;
			}
			if(TimeTilStart > 1)
			{
				count++;
			}
			if(TimeTilStart > 2)
			{
				count++;
			}
			MissionOutput = "BEGIN TEST IN " + ((int) TimeTilStart).ToString();
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Counting down here is what re-enables the buttons that set LockOut.
		LockOut -= Time.deltaTime;
		
		UpdateInstrumentation();
		
		// Mission logic runs only when a mission exists, the settings panel is closed and the
		// player is not in free flight. Opening settings therefore also pauses the countdown and
		// the mission update.
		if(RunningMission != null && !SettingsPanel.gameObject.active && !Data.FreeFlying)
		{
			if(!RunningMission.Finished)
			{
				if(!RunningMission.Started)
				{
					UpdateStartTimer();
				}
				else
				{
					RunningMission.Update(Time.deltaTime);
					MissionOutput = RunningMission.MainOutput;
					TargetOut = RunningMission.TargetOutput;
					// While the mission runs, the HUD shows "CONTROLS LOCKED" and the whole
					// seconds until the mission ends, in place of the mission's own output texts.
					TargetOut = "CONTROLS LOCKED";
					MissionOutput = "MISSION ENDS IN " + ((int) RunningMission.TimeTilEnd).ToString();
				}
			}
			else
			{
				ChaseCamera c = MainCam.GetComponent<ChaseCamera>();
				if(c != null)
				{
					c.Paused = true;
				}
				// After a mission finishes, the camera orbits the jet at 10 degrees per second.
				MainCam.transform.RotateAround(Jet.transform.position, Vector3.up, 10 * Time.deltaTime);
				
				MissionOutput = string.Empty;
				TargetOut = string.Empty;
			}
			TargetOutput.Text = MissionOutput;
			Output.Text = TargetOut;
		}
		else
		{
			TargetOutput.Text = string.Empty;
			Output.Text = string.Empty;
			
			// With the jet frozen and the text output no longer animating, the camera orbits
			// unless the jet has crashed, and it is kept at least 2 units above the water.
			if(Jet.rigidbody.isKinematic && !Animator.Instance.HasActions(GuiRoot.FindChild("TextOutput").transform))
			{
				ChaseCamera c = MainCam.GetComponent<ChaseCamera>();
				if(c != null && !Crashed)
				{
					MainCam.transform.RotateAround(Jet.transform.position, Vector3.up, 10 * Time.deltaTime);
				}
				
				Transform water = GameObject.Find("3dRoot/Nighttime Water").transform;
				if(MainCam.transform.position.y <= water.position.y + 2)
				{
					MainCam.transform.position = new Vector3(MainCam.transform.position.x, water.position.y + 2, MainCam.transform.position.z);
				}
			}
		}
	}
}
