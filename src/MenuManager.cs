/*
 * Runs the main menu scene. It slides the settings, mission list, mission briefing and
 * saved-aircraft dialogs in and out, and drives the UI sounds. It reads and writes the player's
 * preferences, then hands off to the hangar or results scene through an async load. Start finds or
 * creates the shared GameData object, and the rest of the class reads settings, scores and the
 * chosen mission from it. Button handlers reach the dialogs through ShowDialog and HideDialog. The
 * LockOut timer makes handlers ignore presses until the previous slide has had TimeToSlide
 * seconds. Back buttons are re-pointed by writing a method name into UIButton.methodToInvoke.
 */
using UnityEngine;
using System.Collections;

public class MenuManager : MonoBehaviour 
{
	public Transform MainLogo;
	public Transform SettingsPanel;
	public Transform SettingsButton;
	public Transform MusicOn,MusicOff;
	public Transform FxOff,FxOn;
	public Transform AcceptMissionScreen;
	public Transform MissionScreen;
	public Transform LoadingScreen;
	public Transform SavedAircraftButton;
	public Transform SavedAircraftScreen;
	public Transform MenuScreen;
	public Transform MainLoad;
	public UIButton  BackButton;
	
	/// <summary>
	/// The dialog now on screen; ShowDialog sets it and every HideDialog branch clears it to null,
	/// so callers hide first and show second.
	/// </summary>
	public Transform CurrentDialog;
	
	/// <summary>
	/// Seconds for a full dialog slide; most panel moves use half of it, and each gated handler
	/// reloads LockOut with it.
	/// </summary>
	public float TimeToSlide;
	public float ElapsedTime;
	
	public GameData Data;
	public Transform GameDataPrefab;
	
	public Camera UICam;
	/// <summary>
	/// Saved-plane slot in use, 0 to 4, matching the suffix of the per-plane PlayerPrefs keys; -1
	/// means no plane is selected.
	/// </summary>
	int WhichPlane = -1;
	
	public Transform ZALTERELLogo;
	
	
	/// <summary>
	/// Sub-panel that SwitchOptions opens when its callback fires: 0 options, 1 help, 2 about.
	/// </summary>
	int SwitchTo;
	// The settings back button's method, kept for the return from help or about.
	string OptionsBackMethod;
	public string ResultsScene;
	public string HangarScene;
	
	public AsyncOperation LoadingHangarOperation;
	
	/// <summary>
	/// Seconds left before the gated handlers accept input again. Update lowers it every frame and
	/// each accepted press resets it, e.g. TimeToSlide 1 at 60 fps blocks about 60 frames.
	/// </summary>
	public float LockOut;
	
	/// <summary>
	/// True only for the three listed device generations; every other generation reports false.
	/// </summary>
	public bool Is3G
	{
		get
		{
			if ( (iPhoneSettings.generation == iPhoneGeneration.iPhone4) || (iPhoneSettings.generation == iPhoneGeneration.iPhone3GS) || (iPhoneSettings.generation == iPhoneGeneration.iPodTouch4Gen) )
			{
				return true;	
			}	
			return false;	
		}	
	}
	
	
	public void AirForcePushed()
	{
		Debug.Log("LAUNCHING SITE");
		Application.OpenURL("http://m.recruiting.example");		
	}
	
	/// <summary>
	/// Each value maps to one named AudioSource child of the UI camera in PlaySound and StopSound.
	/// </summary>
	public enum SoundID{MouseClick,LockUI,ButtonAction,BGMusic};
	
	/// <summary>
	/// Stops the matching source whatever the FX and Music settings are, so muted sounds can still
	/// be silenced.
	/// </summary>
	public void StopSound(SoundID id)
	{
		if (id == SoundID.MouseClick)
		{			
			((AudioSource)UICam.transform.FindChild("sfx_button_press").GetComponent("AudioSource")).Stop();
		}
		else if (id == SoundID.LockUI)
		{			
			((AudioSource)UICam.transform.FindChild("UI_locks_in_place").GetComponent("AudioSource")).Stop();
		}		
		else if (id == SoundID.ButtonAction)
		{			
			((AudioSource)UICam.transform.FindChild("sfx_button_press action").GetComponent("AudioSource")).Stop();
		}
		if (id == SoundID.BGMusic)
		{			
			((AudioSource)UICam.transform.FindChild("audio_low_ambient_bg").GetComponent("AudioSource")).Stop();
		}
	}
	
	
	public void FaceBookLoggedOut()
	{
	}

	public void FaceBookLoggedIn()
	{
	}
	
	/// <summary>
	/// Plays a sound found by child name under UICam. The three effects play only while Data.FX is
	/// on and the background track only while Data.Music is on, so Data must be assigned before the
	/// first call.
	/// </summary>
	public void PlaySound(SoundID id)
	{
		if (Data.FX)
		{
			if (id == SoundID.MouseClick)
			{			
				((AudioSource)UICam.transform.FindChild("sfx_button_press").GetComponent("AudioSource")).Play();
			}
			else if (id == SoundID.LockUI)
			{			
				((AudioSource)UICam.transform.FindChild("UI_locks_in_place").GetComponent("AudioSource")).Play();
			}		
			else if (id == SoundID.ButtonAction)
			{			
				((AudioSource)UICam.transform.FindChild("sfx_button_press action").GetComponent("AudioSource")).Play();
			}
		}
		if (Data.Music)
		{
			if (id == SoundID.BGMusic)
			{			
				((AudioSource)UICam.transform.FindChild("audio_low_ambient_bg").GetComponent("AudioSource")).Play();
			}	
		}
	}
	
	/// <summary>
	/// A parameterless wrapper, so it can be passed as an Animator callback that plays when a panel
	/// finishes sliding into place.
	/// </summary>
	public void PlayLockSound()
	{
		PlaySound(SoundID.LockUI);		
	}
	
	// Use this for initialization
	public void Start () 
	{
		GoogleAnalyticsHelper.Settings("UA-00000000-0","127.0.0.1");
	    GoogleAnalyticsHelper.LogPage("MIF-Android");
		// Integer division: a 640-pixel-high screen gives size 320, so one world unit equals one
		// pixel vertically.
		UICam.orthographicSize = Screen.height / 2;
		
		// The layout is built for a 320-pixel height; at 640 pixels the Scaler root is doubled
		// (scale 2).
		float scale = Screen.height / 320f;
		
		GameObject.Find("Scaler").transform.localScale = new Vector3(scale,scale,1);
		
		// Blocks the gated menu handlers for the first two seconds after the scene starts.
		LockOut = 2;
		
		FxOff.gameObject.SetActiveRecursively(false);
		MusicOff.gameObject.SetActiveRecursively(false);
		
		// MouseInput has an empty body, so this listener is registered but acts on nothing.
		UIManager.instance.AddMouseTouchPtrListener(MouseInput);
		
		 LoadingScreen.gameObject.SetActiveRecursively(false);
		 SettingsPanel.gameObject.SetActiveRecursively(false);
		 MissionScreen.gameObject.SetActiveRecursively(false);
		 AcceptMissionScreen.gameObject.SetActiveRecursively(false);
		SavedAircraftScreen.gameObject.SetActiveRecursively(false);
		
		Resources.UnloadUnusedAssets();
		// Reuses an existing object named GameData or spawns the prefab and gives it that name, so
		// a later Find locates the same object. Data must be set here before LoadScores,
		// LoadToMissions and PlaySound read it.
		GameObject go = GameObject.Find("GameData");
		
		
			
		if (go == null)
		{
			go = (GameObject)GameObject.Instantiate(GameDataPrefab.gameObject);
			go.name = "GameData";
			Data = go.GetComponent<GameData>();
		}
		else
		{
			Data = go.transform.GetComponent<GameData>();
			
		}
		
		Data.LoadScores();
		
		// The flag is cleared after use, so only the next menu start after it is set opens
		// directly on the mission list.
		if (Data.LoadToMissions)
		{
			LoadToMissions();
			
			Data.LoadToMissions = false;
		}
		
		// A missing key defaults to 1, so music and effects start on for a new player.
		Data.Music = PlayerPrefs.GetInt("MUSIC",1) == 1;
		Data.FX = PlayerPrefs.GetInt("FX",1) == 1;
		
		PlaySound(SoundID.BGMusic);
		
		// Moves the saved-aircraft button and its direct children onto the GUI layer.
		foreach(Transform t in SavedAircraftButton)
		{
			t.gameObject.layer = LayerMask.NameToLayer("GUI");
		}
		SavedAircraftButton.gameObject.layer = LayerMask.NameToLayer("GUI");
	
		
		Debug.Log("SAVED CRAFT COUNT : " + SavedAircraftCount());
		
		// LASTPLANE is absent (-1) until a plane has been saved; in that case the button is
		// disabled and its parent panel runs "Bring In Forward".
		if (SavedAircraftCount() == -1)
		{
			UIPanel panel = SavedAircraftButton.parent.GetComponent<UIPanel>();
			
			panel.StartTransition("Bring In Forward");
			SavedAircraftButton.gameObject.layer = LayerMask.NameToLayer("GUI");
			SavedAircraftButton.GetComponent<UIButton>().controlIsEnabled = false;
		}
		else
		{
			SavedAircraftButton.GetComponent<UIButton>().controlIsEnabled = true;	
		}
		
		// On the first menu start the loading panel plays its "Dismiss Forward" transition; on
		// later starts it is simply deactivated.
		if (Data.FirstLoad)
		{
			Data.FirstLoad = false;
			
			UIPanel panel = MainLoad.parent.GetComponent<UIPanel>();
				
			panel.StartTransition("Dismiss Forward");
		
		}
		else
		{
			UIPanel panel = MainLoad.parent.GetComponent<UIPanel>();
			
			panel.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Opens the saved-aircraft list. It slides the menu logo up 400 and the buttons down 400 over
	/// half a slide, the same move that ToMenuFromSaved reverses.
	/// </summary>
	public void ToSavedFromMenu()
	{
		if (LockOut <= 0)
		{
			ShowDialog(SavedAircraftScreen,MissionScreen);
				
			Transform buttons = MenuScreen.FindChild("Buttons");
			Transform logo = MenuScreen.FindChild("PlaneLogo");
		
			Animator.Instance.MoveBy(logo,new Vector3(0,400,0),Space.World,TimeToSlide / 2);
			Animator.Instance.MoveBy(buttons,new Vector3(0,-400,0),Space.World,TimeToSlide / 2);
			
			
			ZALTERELLogo.gameObject.SetActiveRecursively(false);
			SettingsButton.gameObject.SetActiveRecursively(false);
			
			
			PlaySound(SoundID.MouseClick);
			LockOut = TimeToSlide;
		}
	}
	
	/// <summary>
	/// Returns the stored LASTPLANE value, or -1 when no plane has been saved.
	/// </summary>
	public int SavedAircraftCount()
	{
		return PlayerPrefs.GetInt("LASTPLANE",-1);
	}
	
	public void MouseInput(POINTER_INFO info)
	{
	}
	
	/// <summary>
	/// Clears the UI input block after every frame's updates have run.
	/// </summary>
	public void LateUpdate()
	{
		UIManager.instance.blockInput = false;	
	}
	/// <summary>
	/// Flips and saves the effects flag. The icon swap follows which icon is active, not the flag,
	/// so the two stay in step only while the icons match Data.FX.
	/// </summary>
	public void ToggleSound()
	{
		Data.FX = !Data.FX;
		PlayerPrefs.SetInt("FX",Data.FX ? 1 : 0);
		
		if (FxOff.gameObject.active)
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
	
	/// <summary>
	/// The new music state is taken from which icon is showing: if MusicOn is active, music turns
	/// off. The background track is then stopped or restarted and the result saved.
	/// </summary>
	public void ToggleMusic()
	{
		
		if (MusicOn.gameObject.active)
		{
			Data.Music = false;
			
			MusicOn.gameObject.SetActiveRecursively(false);
			MusicOff.gameObject.SetActiveRecursively(true);
		}
		else
		{
			Data.Music = true;
			
			MusicOn.gameObject.SetActiveRecursively(true);
			MusicOff.gameObject.SetActiveRecursively(false);			
		}
		
		if (!Data.Music)
		{
			StopSound(SoundID.BGMusic);	
		}
		else
		{
			PlaySound(SoundID.BGMusic);	
		}
		
		PlayerPrefs.SetInt("MUSIC",Data.Music ? 1 : 0);
		
	}
	/// <summary>
	/// Slides the settings main panel down by half a slide; SwitchOptions runs when that move ends.
	/// subDialog is 0 for options, 1 for help, 2 for about.
	/// </summary>
	public void ShowSubDialog(int subDialog)
	{
		Transform mainPanel = CurrentDialog.FindChild("MainPanel");
		
		Animator.Instance.MoveBy(mainPanel,new Vector3(0,-400,0),Space.World,TimeToSlide / 2);
		Animator.Instance.Callback(mainPanel,SwitchOptions);
		
		// SwitchOptions reads this only when its callback fires after the slide, so it can be set
		// after Callback is registered.
		SwitchTo = subDialog;
		
	}
	
	/// <summary>
	/// Runs mid-transition while the settings main panel is out of view. It shows one sub-panel,
	/// re-points the back button and then slides the panel back up 400.
	/// </summary>
	public void SwitchOptions()
	{
		Transform mainPanel = CurrentDialog.FindChild("MainPanel");
		Transform optionsPanel = CurrentDialog.FindChild("MainPanel/OptionsPanel");
			
		Transform helpPanel = CurrentDialog.FindChild("MainPanel/HelpPanel");
		Transform aboutPanel = CurrentDialog.FindChild("MainPanel/AboutPanel");
		
		if (SwitchTo == 0)
		{
			
			
			optionsPanel.gameObject.SetActiveRecursively(true);
			helpPanel.gameObject.SetActiveRecursively(false);
			aboutPanel.gameObject.SetActiveRecursively(false);
			
			// Restores the back target ShowDialog chose when settings opened, so leaving options
			// still returns to the screen settings came from.
			BackButton.methodToInvoke = OptionsBackMethod;
			
			if (Data.FX)
			{
				SettingsPanel.FindChild("MainPanel/OptionsPanel/FxOff").gameObject.SetActiveRecursively(false);
				SettingsPanel.FindChild("MainPanel/OptionsPanel/FxOn").gameObject.SetActiveRecursively(true);	
			}
			else
			{
				SettingsPanel.FindChild("MainPanel/OptionsPanel/FxOff").gameObject.SetActiveRecursively(true);
				SettingsPanel.FindChild("MainPanel/OptionsPanel/FxOn").gameObject.SetActiveRecursively(false);	
			}
			
			if (Data.Music)
			{
				SettingsPanel.FindChild("MainPanel/OptionsPanel/MusicOff").gameObject.SetActiveRecursively(false);
				SettingsPanel.FindChild("MainPanel/OptionsPanel/MusicOn").gameObject.SetActiveRecursively(true);	
			}
			else
			{
				SettingsPanel.FindChild("MainPanel/OptionsPanel/MusicOn").gameObject.SetActiveRecursively(false);
				SettingsPanel.FindChild("MainPanel/OptionsPanel/MusicOff").gameObject.SetActiveRecursively(true);	
			}
		}
		else if (SwitchTo == 1)
		{
			optionsPanel.gameObject.SetActiveRecursively(false);
			helpPanel.gameObject.SetActiveRecursively(true);
			aboutPanel.gameObject.SetActiveRecursively(false);
			BackButton.methodToInvoke = "ToSettingsFromHelp";
		}
		else if (SwitchTo == 2)
		{
			optionsPanel.gameObject.SetActiveRecursively(false);
			helpPanel.gameObject.SetActiveRecursively(false);
			aboutPanel.gameObject.SetActiveRecursively(true);
			BackButton.methodToInvoke = "ToSettingsFromAbout";
		}
		// Any SwitchTo other than 0, 1 or 2 changes no panels, and the panel just slides back.
		Animator.Instance.MoveBy(mainPanel,new Vector3(0,400,0),Space.World,TimeToSlide / 2);
		Animator.Instance.Callback(mainPanel,PlayLockSound);
	}
	
	/// <summary>
	/// Slot buttons 1 to 5 map to plane indices 0 to 4 before opening that plane's detail view.
	/// </summary>
	public void Slot1Pushed()
	{
		WhichPlane = 0;
		SwitchAirCraftView();	
		
	}
	public void Slot2Pushed()
	{
		WhichPlane = 1;
		SwitchAirCraftView();		
	}
	public void Slot3Pushed()
	{
		WhichPlane = 2;
		SwitchAirCraftView();
	}
	public void Slot4Pushed()
	{
		WhichPlane = 3;
		SwitchAirCraftView();
	}
	public void Slot5Pushed()
	{
		WhichPlane = 4;
		SwitchAirCraftView();
	}
	
	/// <summary>
	/// Reverses SwitchAirCraftView: both panels drop 800, SavedReturning swaps back to the slot
	/// list, then they rise 800 and the lock sound plays.
	/// </summary>
	public void UnSwitchAirCraftView()
	{
		if (LockOut <= 0)
		{
			Transform firstPanel =  CurrentDialog.FindChild("FirstPanel");
		 	Transform mainPanel =  CurrentDialog.FindChild("MainPanel");
		
			LockOut = TimeToSlide;
		 	Animator.Instance.MoveBy(firstPanel,new Vector3(0,-800,0),Space.World,TimeToSlide / 2);
		 	Animator.Instance.MoveBy(mainPanel,new Vector3(0,-800,0),Space.World,TimeToSlide / 2);
		 
		 	// The callback is registered between the down and up moves of mainPanel, so the swap
		 	// happens while the panels are out of view.
		 	Animator.Instance.Callback(mainPanel,SavedReturning);
		 
		 	Animator.Instance.MoveBy(firstPanel,new Vector3(0,800,0),Space.World,TimeToSlide / 2);
		 	Animator.Instance.MoveBy(mainPanel,new Vector3(0,800,0),Space.World,TimeToSlide / 2);	
		 	Animator.Instance.Callback(mainPanel,PlayLockSound);
		
			
		 	UIButton btn = CurrentDialog.FindChild("TopPanel/BackButton").GetComponent<UIButton>();
			
		 	// From the slot list, the back button now leaves the saved-aircraft screen entirely.
		 	btn.methodToInvoke = "ToMenuFromSaved";
		
		 	// Clearing the selection tells ToSavedFromOptions to reopen the slot list rather than
		 	// a plane's details.
		 	WhichPlane = -1;
		}
	}
	
	/// <summary>
	/// Shows the slot list again and refreshes each slot. A slot is enabled and shows its icon only
	/// when that plane's stored score is above zero.
	/// </summary>
	public void SavedReturning()
	{
		Transform firstPanel =  CurrentDialog.FindChild("FirstPanel");
		Transform mainPanel =  CurrentDialog.FindChild("MainPanel");
		
		firstPanel.gameObject.SetActiveRecursively(true);
		mainPanel.gameObject.SetActiveRecursively(false);
			
		for (int i = 0; i < 5;i++)
		{
			// Slot names are 1-based and score keys are 0-based: Slot1 reads PLANESCORE0.
			Transform p = firstPanel.FindChild("Slot" + (i + 1));
			UIButton button = p.GetComponent<UIButton>();
					
			int score = PlayerPrefs.GetInt("PLANESCORE"+i,0);
			Debug.Log(" S    " + score); 
			if (score > 0)
			{
				button.controlIsEnabled = true;
				p.FindChild("Icon").gameObject.SetActiveRecursively(true);
			}
			else
			{
				button.controlIsEnabled = false;
				p.FindChild("Icon").gameObject.SetActiveRecursively(false);
			}
				
				
		}

				
				
		
	}
	/// <summary>
	/// Slides both saved-aircraft panels down 800, fills in the chosen plane's details via
	/// SetCraftInfo, then slides them back up.
	/// </summary>
	public void SwitchAirCraftView()
	{
		if (LockOut <= 0)
		{
			Transform firstPanel =  CurrentDialog.FindChild("FirstPanel");
			Transform mainPanel =  CurrentDialog.FindChild("MainPanel");
		
			LockOut = TimeToSlide;
			
			
			
			
			
			Animator.Instance.MoveBy(firstPanel,new Vector3(0,-800,0),Space.World,TimeToSlide / 2);
			Animator.Instance.MoveBy(mainPanel,new Vector3(0,-800,0),Space.World,TimeToSlide / 2);
			Animator.Instance.Callback(mainPanel,SetCraftInfo);
		
		
			Animator.Instance.MoveBy(firstPanel,new Vector3(0,800,0),Space.World,TimeToSlide / 2);
			Animator.Instance.MoveBy(mainPanel,new Vector3(0,800,0),Space.World,TimeToSlide / 2);	
		
			Animator.Instance.Callback(mainPanel,PlayLockSound);
			
			UIButton btn = CurrentDialog.FindChild("TopPanel/BackButton").GetComponent<UIButton>();
			
			// From the detail view, the back button returns to the slot list.
			btn.methodToInvoke = "UnSwitchAirCraftView";
		}	
	}
	
	/// <summary>
	/// Fills the detail panel from the PlayerPrefs entries stored for WhichPlane. A missing key
	/// reads as 0, or as "MISSION DESCRIPTION" for the mission text.
	/// </summary>
	public void SetCraftInfo()
	{
		Debug.Log("SETTING UP CRAFT INFO ");
		Transform firstPanel =  CurrentDialog.FindChild("FirstPanel");
		Transform mainPanel =  CurrentDialog.FindChild("MainPanel");
		
		firstPanel.gameObject.SetActiveRecursively(false);
		mainPanel.gameObject.SetActiveRecursively(true);
		
		int currentPlane = WhichPlane;
		
		int currentScore = PlayerPrefs.GetInt("PLANESCORE"+currentPlane,0);
		
		int currentStar = PlayerPrefs.GetInt("PLANESTAR"+currentPlane,0);
		
		float weight = PlayerPrefs.GetFloat("PlaneWeight"+currentPlane,0);
		
		float thrust = PlayerPrefs.GetFloat("PlaneThrust"+currentPlane,0);
		float drag = PlayerPrefs.GetFloat("PlaneDrag"+currentPlane,0);
		float lift = PlayerPrefs.GetFloat("PlaneLift"+currentPlane,0);
		
		// Each bar's fill is stretched on x by 14 times its stat, e.g. a drag of 0.5 gives an
		// x-scale of 7.
		float scale = 14;
		
		Transform dragScale = mainPanel.FindChild("Drag/Fill");
		Transform liftScale = mainPanel.FindChild("Lift/Fill");
		Transform weightScale = mainPanel.FindChild("Weight/Fill");
		Transform thrustScale = mainPanel.FindChild("Thrust/Fill");
	
		dragScale.localScale = new Vector3(scale * drag,1,1);
		liftScale.localScale = new Vector3(scale * lift,1,1);
		weightScale.localScale = new Vector3(scale * weight,1,1);
		thrustScale.localScale = new Vector3(scale * thrust,1,1);	
		
		UIButton FBButton = mainPanel.FindChild("FaceBook").GetComponent<UIButton>();
		
		SpriteText faceBookButtonText = FBButton.transform.FindChild("TEXT").GetComponent<SpriteText>();
		
		Data.FaceBookLoggedIn = false;
		
		if (Data.FaceBookLoggedIn)
		{
			faceBookButtonText.Text = "POST";
			FBButton.methodToInvoke = "FaceBookPost";
		}
		else
		{
			faceBookButtonText.Text = "LOGIN";
			FBButton.methodToInvoke = "FaceBookPushed";
		}
		SpriteText score = mainPanel.FindChild("LastScore").GetComponent<SpriteText>();
		
		// 1234567 shows as "1,234,567" and 0 as "0".
		score.Text = string.Format("{0:#,###,##0.##}",currentScore);
		
		Transform star1 = mainPanel.FindChild("Star1");
		
		Transform star2 = mainPanel.FindChild("Star2");
		
		Transform star3 = mainPanel.FindChild("Star3");
		
		star1.gameObject.SetActiveRecursively(false);star2.gameObject.SetActiveRecursively(false);star3.gameObject.SetActiveRecursively(false);
		
		// Stars are reset first, so a star count of 0 or above 3 shows none.
		if (currentStar == 1)
		{
			star1.gameObject.SetActiveRecursively(true);
		}
		else if (currentStar == 2)
		{
			star1.gameObject.SetActiveRecursively(true);star2.gameObject.SetActiveRecursively(true);	
		}
		else if (currentStar ==3)
		{
			star1.gameObject.SetActiveRecursively(true);star2.gameObject.SetActiveRecursively(true);star3.gameObject.SetActiveRecursively(true);
		}
		
		SpriteText name = mainPanel.FindChild("CraftName").GetComponent<SpriteText>();
		
		// Names are 1-based: plane 0 shows "AIRCRAFT 1".
		name.Text = "AIRCRAFT " + (WhichPlane+1);
		
		string desc = PlayerPrefs.GetString("LastMission"+WhichPlane,"MISSION DESCRIPTION");
		
		SpriteText missionDesc = mainPanel.FindChild("LastMission").GetComponent<SpriteText>();
		
		missionDesc.Text = desc;
	}
	
	/// <summary>
	/// Loads the selected plane into GameData, flags free flight and loads the results scene, not
	/// the hangar.
	/// </summary>
	public void FreeFly()
	{
		Data.LoadPlane(WhichPlane);
			
		Data.FreeFlying = true;
		 StartCoroutine(LoadResultsAsync());
	}
	
	
	
	/// <summary>
	/// Activates dialog and slides it in. The branch depends on both the target and the screen it
	/// came from. The main panel rises 900 over a full slide. Where the top bar animates, it waits
	/// half a slide and then drops 100 together with its title.
	/// </summary>
	public void ShowDialog(Transform dialog,Transform fromDialog)
	{		
		
		
		PlaySound(SoundID.ButtonAction);
		
		dialog.gameObject.SetActiveRecursively(true);
		
		Transform main = dialog.FindChild("MainPanel");
		Transform topPanel = dialog.FindChild("TopPanel");
		Transform title = topPanel.FindChild("Title");
		
		// The first two branches run the same animation for the menu and for settings.
		if (dialog == MissionScreen)
		{
			
			if(fromDialog == null)
			{
				Animator.Instance.MoveBy(main,new Vector3(0,900,0),Space.World,TimeToSlide);
		
				Animator.Instance.WaitFor(topPanel,TimeToSlide / 2);
				Animator.Instance.MoveBy(topPanel,new Vector3(0,-100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.MoveBy(title,new Vector3(0,-100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.Callback(main,PlayLockSound);
			}
			else if (fromDialog == SettingsPanel)
			{
				Animator.Instance.MoveBy(main,new Vector3(0,900,0),Space.World,TimeToSlide);
		
				Animator.Instance.WaitFor(topPanel,TimeToSlide / 2);
				Animator.Instance.MoveBy(topPanel,new Vector3(0,-100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.MoveBy(title,new Vector3(0,-100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.Callback(main,PlayLockSound);
			}
			else
			{
				// Coming back from the briefing, the two screens' top bars are swapped at once
				// instead of animated, and only the main panel slides.
				if (fromDialog == AcceptMissionScreen)
				{
					Transform tp = fromDialog.FindChild("TopPanel");
					Transform ti = tp.FindChild("Title");
					
					tp.gameObject.SetActiveRecursively(false);
					ti.gameObject.SetActiveRecursively(false);
					
					topPanel.gameObject.SetActiveRecursively(true);
					title.gameObject.SetActiveRecursively(true);
				}
				Animator.Instance.MoveBy(main,new Vector3(0,900,0),Space.World,TimeToSlide);
				Animator.Instance.Callback(main,PlayLockSound);
			}
		}
		else if (dialog == SavedAircraftScreen)
		{
			
			
			
			
			
			
			// The saved screen always reopens on its slot list, with the detail panel hidden;
			// ToSavedFromOptions may change that afterwards.
			Transform firstPanel =  dialog.FindChild("FirstPanel");
			
			main.gameObject.SetActiveRecursively(false);
			firstPanel.gameObject.SetActiveRecursively(true);
		
			Animator.Instance.MoveBy(main,new Vector3(0,900,0),Space.World,TimeToSlide);
			Animator.Instance.MoveBy(firstPanel,new Vector3(0,900,0),Space.World,TimeToSlide);
			
			// The same slot refresh as SavedReturning: a slot is enabled only when its PLANESCORE
			// is above zero.
			for (int i = 0; i < 5;i++)
			{
				Transform p = firstPanel.FindChild("Slot" + (i + 1));
				UIButton button = p.GetComponent<UIButton>();
					
				int score = PlayerPrefs.GetInt("PLANESCORE"+i,0);
				
				if (score > 0)
				{
					button.controlIsEnabled = true;
					p.FindChild("Icon").gameObject.SetActiveRecursively(true);
				}
				else
				{
					button.controlIsEnabled = false;
					p.FindChild("Icon").gameObject.SetActiveRecursively(false);
				}
				
				
			}

				
				
			Animator.Instance.WaitFor(topPanel,TimeToSlide / 2);
			Animator.Instance.MoveBy(topPanel,new Vector3(0,-100,0),Space.World,TimeToSlide / 2);
			Animator.Instance.MoveBy(title,new Vector3(0,-100,0),Space.World,TimeToSlide / 2);
			
			Animator.Instance.Callback(main,PlayLockSound);
		}
		else if (dialog == AcceptMissionScreen)
		{
			if (fromDialog == SettingsPanel)
			{
				Animator.Instance.MoveBy(main,new Vector3(0,900,0),Space.World,TimeToSlide);
		
				Animator.Instance.WaitFor(topPanel,TimeToSlide / 2);
				Animator.Instance.MoveBy(topPanel,new Vector3(0,-100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.MoveBy(title,new Vector3(0,-100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.Callback(main,PlayLockSound);
			}
			else
			{
				
				// This branch reads fromDialog's top panel, so it needs a non-null source;
				// ToAcceptFromMission passes MissionScreen.
				Transform tp = fromDialog.FindChild("TopPanel");
				Transform ti = tp.FindChild("Title");
				
				tp.gameObject.SetActiveRecursively(false);
				ti.gameObject.SetActiveRecursively(false);
				
				Animator.Instance.MoveBy(main,new Vector3(0,900,0),Space.World,TimeToSlide);
		
				// The top bar is snapped 100 down at once; HideDialog(AcceptMissionScreen,
				// AcceptMissionScreen) snaps it back up.
				topPanel.localPosition += new Vector3(0,-100,0);
				title.localPosition += new Vector3(0,-100,0);
				
				Animator.Instance.Callback(main,PlayLockSound);
			}
		}
		else
		{
			Animator.Instance.MoveBy(main,new Vector3(0,900,0),Space.World,TimeToSlide);
		
			Animator.Instance.WaitFor(topPanel,TimeToSlide / 2);
			Animator.Instance.MoveBy(topPanel,new Vector3(0,-100,0),Space.World,TimeToSlide / 2);
			Animator.Instance.MoveBy(title,new Vector3(0,-100,0),Space.World,TimeToSlide / 2);
			Animator.Instance.Callback(main,PlayLockSound);
		}
		// Set after the branch code, because the settings setup below and later handlers find
		// their panels through CurrentDialog.
		CurrentDialog = dialog;
		
		if (dialog == SettingsPanel)
		{
			Transform optionsPanel = dialog.FindChild("MainPanel/OptionsPanel");
			
			Transform helpPanel = dialog.FindChild("MainPanel/HelpPanel");
			Transform aboutPanel = dialog.FindChild("MainPanel/AboutPanel");
			optionsPanel.gameObject.SetActiveRecursively(true);
			helpPanel.gameObject.SetActiveRecursively(false);
			aboutPanel.gameObject.SetActiveRecursively(false);
			
			// Later checks override this default, and the chosen name is saved so SwitchOptions
			// can restore it after help or about.
			BackButton.methodToInvoke = "ToMenuFromSettings";
			
			if (fromDialog == SavedAircraftScreen)
			{
				BackButton.methodToInvoke = "ToSavedFromOptions";
			}
			
			if (fromDialog == MissionScreen)
			{
				BackButton.methodToInvoke = "ToMissionsFromOptions";
			}
			
			if (fromDialog == AcceptMissionScreen)
			{
				BackButton.methodToInvoke = "ToAcceptFromOptions";
			}
			OptionsBackMethod = BackButton.methodToInvoke;
			
			
			// Syncs the option icons with the saved flags every time settings opens.
			if (Data.FX)
			{
				dialog.FindChild("MainPanel/OptionsPanel/FxOff").gameObject.SetActiveRecursively(false);
				dialog.FindChild("MainPanel/OptionsPanel/FxOn").gameObject.SetActiveRecursively(true);	
			}
			else
			{
				dialog.FindChild("MainPanel/OptionsPanel/FxOff").gameObject.SetActiveRecursively(true);
				dialog.FindChild("MainPanel/OptionsPanel/FxOn").gameObject.SetActiveRecursively(false);	
			}
			
			if (Data.Music)
			{
				Debug.Log("MUSIC ON");
				dialog.FindChild("MainPanel/OptionsPanel/MusicOff").gameObject.SetActiveRecursively(false);
				dialog.FindChild("MainPanel/OptionsPanel/MusicOn").gameObject.SetActiveRecursively(true);	
			}
			else
			{
				dialog.FindChild("MainPanel/OptionsPanel/MusicOn").gameObject.SetActiveRecursively(false);
				dialog.FindChild("MainPanel/OptionsPanel/MusicOff").gameObject.SetActiveRecursively(true);	
			}

		}
		
	}
	
	/// <summary>
	/// Slides fromDialog out. dialog names the screen about to be shown, or null when returning to
	/// the menu. Every branch leaves CurrentDialog null, so a ShowDialog call must follow when
	/// another dialog should be current.
	/// </summary>
	public void HideDialog(Transform dialog,Transform fromDialog)
	{
		Transform main = fromDialog.FindChild("MainPanel");
		Transform topPanel = fromDialog.FindChild("TopPanel");
		Transform title = topPanel.FindChild("Title");
		
		// With no next dialog, the title rises at once, the top bar rises 100 after half a slide,
		// and the main panel drops 900.
		if (dialog == null)
		{
			if (fromDialog == MissionScreen)
			{
				Animator.Instance.MoveBy(title,new Vector3(0,100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.WaitFor(topPanel,TimeToSlide / 2);
				Animator.Instance.MoveBy(topPanel,new Vector3(0,100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.MoveBy(main,new Vector3(0,-900,0),Space.World,TimeToSlide);
				CurrentDialog = null;
			}
			else if (fromDialog == SavedAircraftScreen)
			{
				Transform firstPanel = fromDialog.FindChild("FirstPanel");
				
				Animator.Instance.MoveBy(title,new Vector3(0,100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.WaitFor(topPanel,TimeToSlide / 2);
				Animator.Instance.MoveBy(topPanel,new Vector3(0,100,0),Space.World,TimeToSlide / 2);
				
				Animator.Instance.MoveBy(firstPanel,new Vector3(0,-900,0),Space.World,TimeToSlide);
						
				Animator.Instance.MoveBy(main,new Vector3(0,-900,0),Space.World,TimeToSlide);
				CurrentDialog = null;
			}
			else
			{
				Animator.Instance.MoveBy(title,new Vector3(0,100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.WaitFor(topPanel,TimeToSlide / 2);
				Animator.Instance.MoveBy(topPanel,new Vector3(0,100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.MoveBy(main,new Vector3(0,-900,0),Space.World,TimeToSlide);
				CurrentDialog = null;
			}
		}
		else if (dialog == MissionScreen)
		{
			Animator.Instance.MoveBy(main,new Vector3(0,-900,0),Space.World,TimeToSlide);
			CurrentDialog = null;
		}
		else if (dialog == AcceptMissionScreen)
		{
			// Leaving the briefing for the mission list: its top bar is hidden and snapped up 100,
			// undoing ShowDialog's instant drop.
			if (fromDialog == AcceptMissionScreen)
			{
				title.gameObject.SetActiveRecursively(false);
				topPanel.gameObject.SetActiveRecursively(false);
				topPanel.localPosition += new Vector3(0,100,0);
				title.localPosition += new Vector3(0,100,0);
				Animator.Instance.MoveBy(main,new Vector3(0,-900,0),Space.World,TimeToSlide);
				CurrentDialog = null;
			}
			else
			{
				Transform firstPanel = fromDialog.FindChild("FirstPanel");
				
				Animator.Instance.MoveBy(title,new Vector3(0,100,0),Space.World,TimeToSlide / 2);
				Animator.Instance.WaitFor(topPanel,TimeToSlide / 2);
				Animator.Instance.MoveBy(topPanel,new Vector3(0,100,0),Space.World,TimeToSlide / 2);
				
				Animator.Instance.MoveBy(firstPanel,new Vector3(0,-900,0),Space.World,TimeToSlide / 2);
			
				Animator.Instance.MoveBy(main,new Vector3(0,-900,0),Space.World,TimeToSlide / 2);
				CurrentDialog = null;
			}	
		}
		else
		{
			Animator.Instance.MoveBy(title,new Vector3(0,100,0),Space.World,TimeToSlide / 2);
			Animator.Instance.WaitFor(topPanel,TimeToSlide / 2);
			Animator.Instance.MoveBy(topPanel,new Vector3(0,100,0),Space.World,TimeToSlide / 2);
			Animator.Instance.MoveBy(main,new Vector3(0,-900,0),Space.World,TimeToSlide);
			CurrentDialog = null;		
		}
		
		
	}
	
	/// <summary>
	/// Clears every chosen part name and both flight flags, so the next hangar visit starts with an
	/// empty aircraft.
	/// </summary>
	public void ResetPlane()
	{
		Data.FuselagePart = string.Empty;
		Data.RootPart = string.Empty;
		Data.EnginePart = string.Empty;
		Data.TailPart = string.Empty;
		Data.WingPart = string.Empty;
		
		Data.FreeFlying = false;
		Data.Flying = false;
	}
	
	/// <summary>
	/// Hides every dialog behind the loading screen before the hangar scene loads.
	/// </summary>
	public void AcceptMission()
	{
		
		LoadingScreen.gameObject.SetActiveRecursively(true);
		SettingsPanel.gameObject.SetActiveRecursively(false);
		MissionScreen.gameObject.SetActiveRecursively(false);
		AcceptMissionScreen.gameObject.SetActiveRecursively(false);
		
		StartCoroutine(LoadHangarAsync());
		
	}
	
	
	/// <summary>
	/// Clears the mission goal and hides the whole menu as well as the dialogs before loading the
	/// hangar.
	/// </summary>
	public void StartFreeFly()
	{
		Data.CurrentMission.MissionGoal = string.Empty;
		
		MenuScreen.gameObject.SetActiveRecursively(false);
		LoadingScreen.gameObject.SetActiveRecursively(true);
		SettingsPanel.gameObject.SetActiveRecursively(false);
		MissionScreen.gameObject.SetActiveRecursively(false);
		AcceptMissionScreen.gameObject.SetActiveRecursively(false);
		
		StartCoroutine(LoadHangarAsync());
	}
	
	/// <summary>
	/// Loads the results scene and yields one frame at a time until it finishes. The operation is
	/// kept in LoadingHangarOperation while it runs.
	/// </summary>
	IEnumerator LoadResultsAsync()
    {
     	SavedAircraftScreen.gameObject.SetActiveRecursively(false);
		LoadingScreen.gameObject.SetActiveRecursively(true);
        LoadingHangarOperation = Application.LoadLevelAsync (ResultsScene);
		
     	Resources.UnloadUnusedAssets();
		while (!LoadingHangarOperation.isDone)
		{
			yield return 0;
		}
    }
	
	/// <summary>
	/// Hides settings first, because HideDialog clears CurrentDialog, then shows the mission list
	/// and refreshes its level buttons.
	/// </summary>
	public void ToMissionsFromOptions()
	{
		if (LockOut <= 0)
		{
			HideDialog(null,SettingsPanel);
			ShowDialog(MissionScreen,SettingsPanel);
			PlaySound(SoundID.MouseClick);
			LockOut = TimeToSlide;
			SetUpForMissions();
		}
		
	}
	
	public void ToAcceptFromOptions()
	{
		if (LockOut <= 0)
		{
			HideDialog(null,CurrentDialog);
			ShowDialog(AcceptMissionScreen,SettingsPanel);
			PlaySound(SoundID.MouseClick);
			LockOut = TimeToSlide;
		}
	}
	
	public void ToOptionsFromAccept()
	{
		if (LockOut <= 0)
		{
			HideDialog(null,CurrentDialog);
			ShowDialog(SettingsPanel,AcceptMissionScreen);
			PlaySound(SoundID.MouseClick);
			LockOut = TimeToSlide;
		}
	}
	
	public void ToOptionsFromMissions()
	{
		if (LockOut <= 0)
		{
			HideDialog(null,CurrentDialog);
			ShowDialog(SettingsPanel,MissionScreen);
			PlaySound(SoundID.MouseClick);
			LockOut = TimeToSlide;
		}	
	}
	
	
	/// <summary>
	/// When a plane was selected before settings opened, this reopens its detail view instead of
	/// the slot list ShowDialog shows. The back button is pointed back at UnSwitchAirCraftView.
	/// </summary>
	public void ToSavedFromOptions()
	{
		if (LockOut <= 0)
		{
			
				HideDialog(null,SettingsPanel);
			
			
				ShowDialog(SavedAircraftScreen,SettingsPanel);
				PlaySound(SoundID.MouseClick);
				LockOut = TimeToSlide;
					
				if(WhichPlane != -1)
				{
					Transform firstPanel =  CurrentDialog.FindChild("FirstPanel");
					Transform mainPanel =  CurrentDialog.FindChild("MainPanel");
		
					firstPanel.gameObject.SetActiveRecursively(false);
					mainPanel.gameObject.SetActiveRecursively(true);
					
					UIButton btn = CurrentDialog.FindChild("TopPanel/BackButton").GetComponent<UIButton>();
			
					btn.methodToInvoke = "UnSwitchAirCraftView";
				}
		}	
	}
	
	public void ToOptionsFromSaved()
	{
		if (LockOut <= 0)
		{
			
			
				HideDialog(null,CurrentDialog);
				ShowDialog(SettingsPanel,SavedAircraftScreen);
				PlaySound(SoundID.MouseClick);
				LockOut = TimeToSlide;
			
		} 
		
	}
	
	/// <summary>
	/// Dims the loading screen's black sprite to a quarter alpha, then loads the hangar scene and
	/// waits frame by frame until it is done.
	/// </summary>
	IEnumerator LoadHangarAsync()
    {
		PackedSprite black = (PackedSprite)LoadingScreen.FindChild("Black").GetComponent("PackedSprite");
			
		black.color = new Color(1,1,1,0.25f);
		black.SetColor(new Color(1,1,1,0.25f));
		// A flight asked for from the menu is flown as the mission chosen there.
		Data.FreeFlying = false;
		
     	Resources.UnloadUnusedAssets();
        LoadingHangarOperation = Application.LoadLevelAsync (HangarScene);
    	
		while (!LoadingHangarOperation.isDone)
		{
			yield return 0;
		}
    }
	
	public void ToAcceptFromMission()
	{
		if (LockOut <= 0)
		{
			// LockOut is set before any work, so a second press in the same frame is ignored.
			LockOut = TimeToSlide;
			Debug.Log("TO ACCEPT FROM MISSION");
			HideDialog(CurrentDialog,  MissionScreen);
			ShowDialog(AcceptMissionScreen,  MissionScreen);
			
			SettingsButton.gameObject.SetActiveRecursively(false);
		
			// The focused control is the pressed level button, and its MissionHolder supplies the
			// chosen mission.
			Transform ft  = UIManager.instance.FocusTransform;
			
			MissionHolder mh = (MissionHolder)ft.GetComponent("MissionHolder");
			
			// Choosing a different mission from the stored one discards the aircraft built for it;
			// reselecting the same mission keeps it.
			if (Data.CurrentMission != null)
			{
				if (Data.CurrentMission.ID != mh.Info.ID)
				{
					ResetPlane();
				}
			}
			Data.CurrentMission =  mh.Info;
			
			// Must come after CurrentMission is assigned, since it reads that mission's score,
			// stars and text.
			SetMissionInfo();
			PlaySound(SoundID.MouseClick);
		}
	}
	
	/// <summary>
	/// Opens straight onto the mission list at scene start. The logo and buttons are offset at once
	/// instead of animated, and the lock timer and click sound are skipped.
	/// </summary>
	public void LoadToMissions()
	{
		ShowDialog(MissionScreen,null);
		ZALTERELLogo.gameObject.SetActiveRecursively(false);
		Transform buttons = MenuScreen.FindChild("Buttons");
		Transform logo = MenuScreen.FindChild("PlaneLogo");
		
		logo.localPosition += new Vector3(0,400,0);
		buttons.localPosition += new Vector3(0,-400,0);
		
		SettingsButton.gameObject.SetActiveRecursively(false);
		SetUpForMissions();
		
	}
	
	public void ToMissionFromMenu()
	{
		if (LockOut <= 0)
		{
			ShowDialog(MissionScreen,null);
			Transform buttons = MenuScreen.FindChild("Buttons");
			Transform logo = MenuScreen.FindChild("PlaneLogo");
		
			Animator.Instance.MoveBy(logo,new Vector3(0,400,0),Space.World,TimeToSlide / 2);
			Animator.Instance.MoveBy(buttons,new Vector3(0,-400,0),Space.World,TimeToSlide / 2);
			ZALTERELLogo.gameObject.SetActiveRecursively(false);
			SettingsButton.gameObject.SetActiveRecursively(false);
			PlaySound(SoundID.MouseClick);
			SetUpForMissions();
			LockOut = TimeToSlide;
		}
	}
	
	/// <summary>
	/// The three columns of three levels each map to fixed mission IDs; every button is refreshed
	/// from the saved stars, scores and unlock state.
	/// </summary>
	public void SetUpForMissions()
	{
		Transform combat = MissionScreen.FindChild("MainPanel/CombatColumn");
		Transform recon = MissionScreen.FindChild("MainPanel/ReconColumn");
		Transform transport = MissionScreen.FindChild("MainPanel/TransportColumn");
		
		SetLevelDisplay(combat.FindChild("Level1"),MissionInfo.MissionID.Combat1);
		SetLevelDisplay(combat.FindChild("Level2"),MissionInfo.MissionID.Combat2);
		SetLevelDisplay(combat.FindChild("Level3"),MissionInfo.MissionID.Combat3);		
	
		SetLevelDisplay(recon.FindChild("Level1"),MissionInfo.MissionID.Recon1);
		SetLevelDisplay(recon.FindChild("Level2"),MissionInfo.MissionID.Recon2);
		SetLevelDisplay(recon.FindChild("Level3"),MissionInfo.MissionID.Recon3);
		
		SetLevelDisplay(transport.FindChild("Level1"),MissionInfo.MissionID.Transport1);
		SetLevelDisplay(transport.FindChild("Level2"),MissionInfo.MissionID.Transport2);
		SetLevelDisplay(transport.FindChild("Level3"),MissionInfo.MissionID.Transport3);
		
		
	}
	
	public void SetMissionInfo()
	{
		
		SpriteText mTitle = AcceptMissionScreen.FindChild("MainPanel/MissionName").GetComponent<SpriteText>();
		SpriteText mText = AcceptMissionScreen.FindChild("MainPanel/MissionDescription").GetComponent<SpriteText>();
				
		SpriteText mLevel = AcceptMissionScreen.FindChild("MainPanel/Level").GetComponent<SpriteText>();
		SpriteText mScore = AcceptMissionScreen.FindChild("MainPanel/Score").GetComponent<SpriteText>();
		
		
		Transform reconLogo = AcceptMissionScreen.FindChild("MainPanel/ReconLogo");
		
		Transform transportLogo = AcceptMissionScreen.FindChild("MainPanel/TransportLogo");
		Transform combatLogo = AcceptMissionScreen.FindChild("MainPanel/CombatLogo");
		
		// Scores and Stars are indexed by the mission ID's integer value.
		int score = Data.Scores[(int)Data.CurrentMission.ID];
		int star = Data.Stars[(int)Data.CurrentMission.ID];
		
		mScore.Text = string.Format("{0:#,###,##0.##}",score);
		
		
		Transform star1 = AcceptMissionScreen.FindChild("MainPanel/Star1");
		
		Transform star2 = AcceptMissionScreen.FindChild("MainPanel/Star2");
		
		Transform star3 = AcceptMissionScreen.FindChild("MainPanel/Star3");
		
		star1.gameObject.SetActiveRecursively(false);star2.gameObject.SetActiveRecursively(false);star3.gameObject.SetActiveRecursively(false);
		
		if (star == 1)
		{
			star1.gameObject.SetActiveRecursively(true);
		}
		else if (star == 2)
		{
			star1.gameObject.SetActiveRecursively(true);star2.gameObject.SetActiveRecursively(true);	
		}
		else if (star ==3)
		{
			star1.gameObject.SetActiveRecursively(true);star2.gameObject.SetActiveRecursively(true);star3.gameObject.SetActiveRecursively(true);
		}
		
		reconLogo.gameObject.SetActiveRecursively(false);
		
		transportLogo.gameObject.SetActiveRecursively(false);
		combatLogo.gameObject.SetActiveRecursively(false);
		
		
		mTitle.Text = Data.CurrentMission.MissionTitle.ToUpper();
		mText.Text = Data.CurrentMission.MissionDescription;
		
		
		// The type logo and level text follow the mission ID, e.g. Recon2 shows the recon logo and
		// "LEVEL 2". An ID outside these nine leaves the level text unchanged.
		if (Data.CurrentMission.ID == MissionInfo.MissionID.Transport1 || Data.CurrentMission.ID == MissionInfo.MissionID.Transport2 || 
			Data.CurrentMission.ID == MissionInfo.MissionID.Transport3 )
		{
			transportLogo.gameObject.SetActiveRecursively(true);	
		}
		if (Data.CurrentMission.ID == MissionInfo.MissionID.Recon1 || Data.CurrentMission.ID == MissionInfo.MissionID.Recon2 ||
			Data.CurrentMission.ID == MissionInfo.MissionID.Recon3)
		{
			reconLogo.gameObject.SetActiveRecursively(true);	
		}
	
		if (Data.CurrentMission.ID == MissionInfo.MissionID.Combat1 || Data.CurrentMission.ID == MissionInfo.MissionID.Combat2 ||
			Data.CurrentMission.ID == MissionInfo.MissionID.Combat3)
		{
			combatLogo.gameObject.SetActiveRecursively(true);			
		}
		
		if (Data.CurrentMission.ID == MissionInfo.MissionID.Combat1 || Data.CurrentMission.ID == MissionInfo.MissionID.Recon1 || 
			Data.CurrentMission.ID == MissionInfo.MissionID.Transport1)
		{
			mLevel.Text = "LEVEL 1";
		}
		else if (Data.CurrentMission.ID == MissionInfo.MissionID.Combat2 || Data.CurrentMission.ID == MissionInfo.MissionID.Recon2  ||
				Data.CurrentMission.ID == MissionInfo.MissionID.Transport2 )
		{
			mLevel.Text = "LEVEL 2";
		}
		else if (Data.CurrentMission.ID == MissionInfo.MissionID.Combat3 || Data.CurrentMission.ID == MissionInfo.MissionID.Recon3  ||
				Data.CurrentMission.ID == MissionInfo.MissionID.Transport3)
		{
			mLevel.Text = "LEVEL 3";
		}
	}
	
	/// <summary>
	/// Shows one level button. A locked level is disabled, shows its lock, hides its stars and
	/// scores and dismisses its logo panel. An unlocked level shows stars matching its count (none
	/// for 0 or above 3) and its score.
	/// </summary>
	public void SetLevelDisplay(Transform t,MissionInfo.MissionID id)
	{
		
		
		int star = Data.Stars[(int)id];
		int score = Data.Scores[(int)id];
		
		
		
		bool isLocked = !Data.IsLevelUnlocked(id);
		
		UIButton button = t.GetComponent<UIButton>();
		
		Transform lockIt = t.FindChild("Lock");
		
		Transform star1 = t.FindChild("Star1");
		
		Transform star2 = t.FindChild("Star2");
		
		Transform star3 = t.FindChild("Star3");
		
		UIPanel panel = t.FindChild("LogoPanel").GetComponent<UIPanel>();
		
		SpriteText scr = t.FindChild("Score").GetComponent<SpriteText>();
		
		SpriteText hscr = t.FindChild("HighScore").GetComponent<SpriteText>();
		
		if (isLocked)
		{
			button.controlIsEnabled = false;
			
			lockIt.gameObject.SetActiveRecursively(true);
			
			star1.gameObject.SetActiveRecursively(false);star2.gameObject.SetActiveRecursively(false);star3.gameObject.SetActiveRecursively(false);
			
			scr.gameObject.SetActiveRecursively(false);
			hscr.gameObject.SetActiveRecursively(false);
			panel.StartTransition("Dismiss Forward");
			
		}
		else
		{
			button.controlIsEnabled = true;
			
			lockIt.gameObject.SetActiveRecursively(false);
			if (star == 3)
			{
				star1.gameObject.SetActiveRecursively(true);star2.gameObject.SetActiveRecursively(true);star3.gameObject.SetActiveRecursively(true);
			}
			else if (star == 2)
			{
				star1.gameObject.SetActiveRecursively(true);star2.gameObject.SetActiveRecursively(true);star3.gameObject.SetActiveRecursively(false);
			}
			
			else if (star == 1)
			{
				star1.gameObject.SetActiveRecursively(true);star2.gameObject.SetActiveRecursively(false);star3.gameObject.SetActiveRecursively(false);
			}
			else
			{
				star1.gameObject.SetActiveRecursively(false);star2.gameObject.SetActiveRecursively(false);star3.gameObject.SetActiveRecursively(false);
			}
			scr.gameObject.SetActiveRecursively(true);
			hscr.gameObject.SetActiveRecursively(true);
			
			// This pattern has no zero placeholder, so 0 formats as an empty string; the check
			// below shows "0" instead. 12345 shows as "12,345".
			scr.Text = string.Format("{0:#,###,###.##}",score);
			
			if (score == 0)
			{
				scr.Text = "0";
			}
		}
	}
	
	/// <summary>
	/// Replays the last mission saved for the selected plane. It searches the nine level buttons
	/// for the stored ID (0 when missing). If no button matches, CurrentMission becomes null; if
	/// several match, the last one found wins.
	/// </summary>
	public void BeatHighscore()
	{
		Transform combat = MissionScreen.FindChild("MainPanel/CombatColumn");
		Transform recon = MissionScreen.FindChild("MainPanel/ReconColumn");
		Transform transport = MissionScreen.FindChild("MainPanel/TransportColumn");
		MissionInfo info = null;
		
		int lastMission = PlayerPrefs.GetInt("LastMissionID"+ WhichPlane,0);
		
		for (int i = 1; i < 4;i++)
		{
			Transform t = combat.FindChild("Level" + i);
			MissionHolder mh = (MissionHolder)t.GetComponent("MissionHolder");
			
			if ((int)mh.Info.ID == lastMission)
			{
				info = mh.Info;
			}
			
			t = recon.FindChild("Level" + i);
			 mh = (MissionHolder)t.GetComponent("MissionHolder");
			
			if ((int)mh.Info.ID == lastMission)
			{
				info = mh.Info;
			}
			
			t = transport.FindChild("Level" + i);
			mh = (MissionHolder)t.GetComponent("MissionHolder");
			
			if ((int)mh.Info.ID == lastMission)
			{
				info = mh.Info;
			}
		}
		
		Data.CurrentMission = info;
		
		Data.LoadPlane(WhichPlane);	
		
		// Hides all dialogs behind the loading screen before the hangar loads.
		SavedAircraftScreen.gameObject.SetActiveRecursively(false);
		LoadingScreen.gameObject.SetActiveRecursively(true);
		SettingsPanel.gameObject.SetActiveRecursively(false);
		MissionScreen.gameObject.SetActiveRecursively(false);
		AcceptMissionScreen.gameObject.SetActiveRecursively(false);
		
		
		
		StartCoroutine(LoadHangarAsync());
	}
	
	public void DeleteCraft()
	{
		
	}
	public void FaceBookPost()
	{
		
	}
	
	public void FaceBookLogOut()
	{
		
	}
	
	public void FaceBookPushed()
	{
		// Starts the Facebook login through the plugin's binding.
		FacebookBinding.login();
	}
	
	/// <summary>
	/// Undoes ToMissionFromMenu: after the dialog starts leaving, the logo and buttons wait half a
	/// slide and move 400 back into place.
	/// </summary>
	public void ToMenuFromMission()
	{
		if (LockOut <= 0)
		{
			HideDialog(null,MissionScreen);
			Transform buttons = MenuScreen.FindChild("Buttons");
			Transform logo = MenuScreen.FindChild("PlaneLogo");
		
			Animator.Instance.WaitFor(logo,TimeToSlide / 2);
			Animator.Instance.WaitFor(buttons,TimeToSlide / 2);
			Animator.Instance.MoveBy(logo,new Vector3(0,-400,0),Space.World,TimeToSlide / 2);
			Animator.Instance.MoveBy(buttons,new Vector3(0,400,0),Space.World,TimeToSlide / 2);
		
			SettingsButton.gameObject.SetActiveRecursively(true);
			ZALTERELLogo.gameObject.SetActiveRecursively(true);
			PlaySound(SoundID.MouseClick);
			LockOut = TimeToSlide;
		}
	}
	
	/// <summary>
	/// Help and about both return to the options sub-panel through ShowSubDialog(0).
	/// </summary>
	public void ToSettingsFromHelp()
	{
		if (LockOut <= 0)
		{
			PlaySound(SoundID.MouseClick);
			ShowSubDialog(0);
			LockOut = TimeToSlide;
		}
	}
	
	public void ToHelpFromSettings()
	{
		if (LockOut <= 0)
		{
			PlaySound(SoundID.MouseClick);
			ShowSubDialog(1);
			LockOut = TimeToSlide;
		}
	}
	
	public void ToAboutFromSettings()
	{
		if (LockOut <= 0)
		{
			PlaySound(SoundID.MouseClick);
			ShowSubDialog(2);
			LockOut = TimeToSlide;
		}
	}
	
	public void ToSettingsFromAbout()
	{
		if (LockOut <= 0)
		{
			PlaySound(SoundID.MouseClick);
			ShowSubDialog(0);
			LockOut = TimeToSlide;
		}
	}
	
	/// <summary>
	/// Opens settings from the menu with the same logo and button slide as the other menu exits.
	/// </summary>
	public void ToSettingsFromMenu()
	{
		if (LockOut <= 0)
		{
			LockOut = TimeToSlide;
			PlaySound(SoundID.MouseClick);
			ShowDialog(SettingsPanel,null);
		
			Transform buttons = MenuScreen.FindChild("Buttons");
			Transform logo = MenuScreen.FindChild("PlaneLogo");
		
			Animator.Instance.MoveBy(logo,new Vector3(0,400,0),Space.World,TimeToSlide / 2);
			Animator.Instance.MoveBy(buttons,new Vector3(0,-400,0),Space.World,TimeToSlide / 2);
			ZALTERELLogo.gameObject.SetActiveRecursively(false);
			SettingsButton.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Same return animation as ToMenuFromMission, applied to whichever dialog is current.
	/// </summary>
	public void ToMenuFromSaved()
	{
		if (LockOut <= 0)
		{
			PlaySound(SoundID.MouseClick);
			HideDialog(null,CurrentDialog);
			Transform buttons = MenuScreen.FindChild("Buttons");
			Transform logo = MenuScreen.FindChild("PlaneLogo");
		
			Animator.Instance.WaitFor(logo,TimeToSlide / 2);
			Animator.Instance.WaitFor(buttons,TimeToSlide / 2);
			Animator.Instance.MoveBy(logo,new Vector3(0,-400,0),Space.World,TimeToSlide / 2);
			Animator.Instance.MoveBy(buttons,new Vector3(0,400,0),Space.World,TimeToSlide / 2);

			ZALTERELLogo.gameObject.SetActiveRecursively(true);
			SettingsButton.gameObject.SetActiveRecursively(true);
			LockOut = TimeToSlide;
		}
	}
	public void ToMenuFromSettings()
	{
			if (LockOut <= 0)
			{
				
				PlaySound(SoundID.MouseClick);
				HideDialog(null,CurrentDialog);
				Transform buttons = MenuScreen.FindChild("Buttons");
				Transform logo = MenuScreen.FindChild("PlaneLogo");
			
				Animator.Instance.WaitFor(logo,TimeToSlide / 2);
				Animator.Instance.WaitFor(buttons,TimeToSlide / 2);
				Animator.Instance.MoveBy(logo,new Vector3(0,-400,0),Space.World,TimeToSlide / 2);
				Animator.Instance.MoveBy(buttons,new Vector3(0,400,0),Space.World,TimeToSlide / 2);

				ZALTERELLogo.gameObject.SetActiveRecursively(true);
				SettingsButton.gameObject.SetActiveRecursively(true);
				LockOut = TimeToSlide;
			}
		
	}
	/// <summary>
	/// Passing the briefing as both arguments selects the HideDialog branch that snaps its top bar
	/// back. ShowDialog then brings back the mission list's own top bar.
	/// </summary>
	public void ToMissionsFromAccept()
	{
		if (LockOut <= 0)
		{
			LockOut = TimeToSlide;
			PlaySound(SoundID.MouseClick);
			
			HideDialog(AcceptMissionScreen,AcceptMissionScreen);
			ShowDialog(MissionScreen,AcceptMissionScreen);
			
			SetUpForMissions();
			Debug.Log("SETUP FOR MISSIONS");
		}
	}
	
	
	/// <summary>
	/// LockOut keeps falling below zero; the handlers only test it against zero before resetting it
	/// to TimeToSlide.
	/// </summary>
	public void Update()
	{
		LockOut -= Time.deltaTime;
	}
}
