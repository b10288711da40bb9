/*
 * Sets up the loading screen by sizing the orthographic camera to pixels, hiding the loading
 * visuals, showing only the Droid one if assigned, then loading the DroidMenu scene; nothing here
 * calls IsRetina.
 */
using UnityEngine;

public class Loader : MonoBehaviour 
{	
	public Transform LoadingRetina;
	public Transform LoadingIPod;
	public Transform LoadingDroid;
	
	public iPhoneGeneration EditorGeneration;
	public Camera MainCam;
	
	public bool IsRetina(iPhoneGeneration gen)
	{
		// Exact screen size overrides the passed generation: 960x640 counts as retina and 480x320
		// does not, while other sizes keep the argument.
		if (Screen.height == 640 && Screen.width == 960)
			gen = iPhoneGeneration.iPodTouch4Gen;
		else if (Screen.height == 320 && Screen.width == 480)
			gen = iPhoneGeneration.iPhone3G;
		
		if (gen == iPhoneGeneration.iPhone4 || gen == iPhoneGeneration.iPodTouch4Gen)
			return true;
		
		return false;		
	}
	
	void Start()
	{
		// Half the pixel height makes one world unit one pixel; for example, 640 gives size 320.
		MainCam.camera.orthographicSize = Screen.height / 2;
		LoadingIPod.gameObject.SetActiveRecursively(false);
		LoadingRetina.gameObject.SetActiveRecursively(false);
		
		if (LoadingDroid != null)
			LoadingDroid.gameObject.SetActiveRecursively(false);
		
		if (LoadingDroid != null)
			LoadingDroid.gameObject.SetActiveRecursively(true);
		Application.LoadLevel("DroidMenu");
	}
	
}
