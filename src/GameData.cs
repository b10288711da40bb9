/*
 * Holds the player's current plane (part names and flight stats), the best score and stars for
 * each mission, and settings flags, all on an object that Start keeps alive across scene loads.
 * Scores and stars are kept in PlayerPrefs as semicolon-joined strings: SetScore merges a result
 * and rewrites both strings, and LoadScores parses them back. SavePlane writes the plane and
 * CurrentMission into the next of five numbered slots, and LoadPlane reads one slot back by its
 * number. IsLevelUnlocked opens missions within each group of three, based on the stars earned on
 * the previous mission.
 */
using UnityEngine;

public class GameData : MonoBehaviour {


	public string FuselagePart;
	public string RootPart;
	public string EnginePart;
	public string TailPart;

	public string WingPart;

	public string MissilePart;

	//to hide/show mountins in the hangar
	public bool Flying;
	
	// to idnetify if is inshop or in the map selection
	public bool FreeFlying;

	public float Consumption;
	
	// points for the armament
	public float Armament;
	//points of the carrying capacity
	public float CarryingCapacity;
	// used to locad mountings
	public bool LoadToMissions;
	public bool Camo;

	public float MaxVolume = float.MinValue;
	public float MinVolume = float.MaxValue;


	// Stats of the plan---
	// weight
	public float PlaneWeight;

	// thrust 
	public float PlaneThrust;

	//drag
	public float PlaneDrag;

	//by the expensive lift system (more clouds good for this)
	public float PlaneLift;

	//how hard is the model to flip
	public float Stability;

	// the handling 
	public float Handling;

	// weapon max
	public float PayLoad;

	// color of the player
	
	public Color PlaneColor = new Color(1F,1F,1F,1F);






	// ---- score
	// best scores for this mapes
	public int[] Scores = new int[10];


	// stars for the 10 levles
	public int[] Stars = new int[10];


	public bool Music = true;
	public bool FX = true;

	public bool FirstLoad = true;


	public bool FaceBookLoggedIn;


	/// <summary>
	/// SavePlane reads its MissionDescription and ID, so it must be assigned before a save.
	/// </summary>
	public MissionInfo CurrentMission;




	/// <summary>
	/// A missing key returns an empty string, which splits into one empty piece and so gives 0 for
	/// mission 0. The trailing ";" that SetScore writes adds an eleventh empty piece, which the
	/// length bound skips. Entries past the stored count keep their current values.
	/// </summary>
	public void LoadScores()
	{
		string s = string.Empty;
		string st = string.Empty;
		s = PlayerPrefs.GetString("Scores");
		st = PlayerPrefs.GetString("Stars");

		string[] scores = s.Split(';');
		string[] stars = st.Split(';');

		Debug.Log(" STRING " + s);
	
		for (int i =0 ; i < scores.Length && i < Scores.Length; ++i )
		{
			Scores[i] = 0;
			// A piece that fails to parse, such as an empty one, leaves 0 in the array.
			int.TryParse(scores[i], out Scores[i]);
		}

		for (int j =0 ; j < stars.Length && j < Stars.Length; ++j )
		{
			Stars[j] = 0;
			int.TryParse(stars[j], out Stars[j]);
		}
	}

	/// <summary>
	/// Each key is the field name plus the slot number, so slot 2 reads "EnginePart2". Missing keys
	/// give empty part names and 0 stats. Score, stars and mission for the slot are not read here.
	/// </summary>
	public void LoadPlane(int lastPlane)
	{

		FuselagePart =PlayerPrefs.GetString("FuselagePart" + lastPlane.ToString(), string.Empty);
		EnginePart =PlayerPrefs.GetString("EnginePart" + lastPlane.ToString(), string.Empty);
		TailPart =PlayerPrefs.GetString("TailPart" + lastPlane.ToString(), string.Empty);
		WingPart =PlayerPrefs.GetString("WingPart" + lastPlane.ToString(), string.Empty);
		MissilePart =PlayerPrefs.GetString("MissilePart" + lastPlane.ToString(), string.Empty);



		PlaneWeight = PlayerPrefs.GetFloat("PlaneWeight" + lastPlane.ToString(), 0);
		PlaneThrust = PlayerPrefs.GetFloat("PlaneThrust" + lastPlane.ToString(), 0);
		PlaneDrag = PlayerPrefs.GetFloat("PlaneDrag" + lastPlane.ToString(), 0);
		PlaneLift = PlayerPrefs.GetFloat("PlaneLift" + lastPlane.ToString(), 0);
		Stability = PlayerPrefs.GetFloat("Stability" + lastPlane.ToString(), 0);
		Handling = PlayerPrefs.GetFloat("Handling" + lastPlane.ToString(), 0);
		PayLoad = PlayerPrefs.GetFloat("PayLoad" + lastPlane.ToString(), 0);

	}

	/// <summary>
	/// Score and stars go under "PLANESCORE" and "PLANESTAR" plus the slot number.
	/// </summary>
	public void SavePlane(int score,  int stars)
	{
		int lastPlane = PlayerPrefs.GetInt("LASTPLANE", -1);
		// Advances a ring of five save slots, one for each slot the menu lists: the first save goes
		// to slot 0 (from -1), and the sixth save overwrites slot 0 again.
		lastPlane  = (lastPlane + 1) % 5; 
		PlayerPrefs.SetInt("LASTPLANE", lastPlane);
		PlayerPrefs.SetInt("PLANESCORE" + lastPlane.ToString(), score);
		PlayerPrefs.SetInt("PLANESTAR" + lastPlane.ToString(), stars);

		PlayerPrefs.SetString("FuselagePart" + lastPlane.ToString(), FuselagePart);
		PlayerPrefs.SetString("EnginePart" + lastPlane.ToString(), EnginePart);
		PlayerPrefs.SetString("TailPart" + lastPlane.ToString(), TailPart);
		PlayerPrefs.SetString("WingPart" + lastPlane.ToString(), WingPart);
		PlayerPrefs.SetString("MissilePart" + lastPlane.ToString(), MissilePart);
		PlayerPrefs.SetFloat("PlaneWeight" + lastPlane.ToString(), PlaneWeight);
		PlayerPrefs.SetFloat("PlaneThrust" + lastPlane.ToString(), PlaneThrust);
		PlayerPrefs.SetFloat("PlaneDrag" + lastPlane.ToString(), PlaneDrag);
		PlayerPrefs.SetFloat("PlaneLift" + lastPlane.ToString(), PlaneLift);
		PlayerPrefs.SetFloat("Stability" + lastPlane.ToString(), Stability);
		PlayerPrefs.SetFloat("Handling" + lastPlane.ToString(), Handling);
		PlayerPrefs.SetFloat("PayLoad" + lastPlane.ToString(), PayLoad);


		// save last mission 
		PlayerPrefs.SetString("LastMission" + lastPlane.ToString(), CurrentMission.MissionDescription);
		// The mission ID is stored as its integer value.
		PlayerPrefs.SetInt("LastMissionID" + lastPlane.ToString(), (int)CurrentMission.ID);

	}

	/// <summary>
	/// The id is used directly as an array index, so its integer value must be below 10. Score and
	/// stars are maxed separately, so the saved best score and best stars may come from different
	/// runs.
	/// </summary>
	public void SetScore(MissionInfo.MissionID id, int score,  int stars)
	{
		if (score > Scores[(int)id])
		{
			Scores[(int)id] = score;
		}
		if (stars > Stars[(int)id])
		{
			Stars[(int)id] = stars;
		}

		string s = string.Empty;
		string st = string.Empty;

		// Each loop writes all ten entries, giving for example "120;0;0;0;0;0;0;0;0;0;", the
		// layout that LoadScores splits.
		for (int i = 0; i < 10; ++i)
		{
			s = s + Scores[i].ToString() + ";";
			st = st + Stars[i].ToString() + ";";
		}

		PlayerPrefs.SetString("Scores", s);
		PlayerPrefs.SetString("Stars", st);
	}


	/// <summary>
	/// Combat1, Recon1 and Transport1 are always open. The second and third missions in each group
	/// need at least one star on the mission before them. A failed check falls through to false, as
	/// does any other id.
	/// </summary>
	public bool  IsLevelUnlocked(MissionInfo.MissionID id)
	{
		// Air combat stage
		if (id == MissionInfo.MissionID.Combat1)
		{
		 	return true;
		}
		
		// subset 1
		if (id == MissionInfo.MissionID.Combat2)
		{
			if (Stars[(int)MissionInfo.MissionID.Combat1]  > 0)
			{
				return true;
			}
		}
		if (id == MissionInfo.MissionID.Combat3)
		{
			if (Stars[(int)MissionInfo.MissionID.Combat2]  > 0)
			{
				return true;
			}
		}	
		
		
		// subset 3:
		//recon level
		if (id == MissionInfo.MissionID.Recon1)
		{
		 	return true;
		}
		if (id == MissionInfo.MissionID.Recon2)
		{
			if (Stars[(int)MissionInfo.MissionID.Recon1]  > 0)
			{
				return true;
			}
		}		
		if (id == MissionInfo.MissionID.Recon3)
		{
			if (Stars[(int)MissionInfo.MissionID.Recon2]  > 0)
			{
				return true;
			}
		}
		
		//transport		
		if (id == MissionInfo.MissionID.Transport1)
		{
		 	return true;
		}
		if (id == MissionInfo.MissionID.Transport2)
		{
			if (Stars[(int)MissionInfo.MissionID.Transport1]  > 0)
			{
				return true;
			}
		}		
		if (id == MissionInfo.MissionID.Transport3)
		{
			if (Stars[(int)MissionInfo.MissionID.Transport2]  > 0)
			{
				return true;
			}
		}
		
		
		return false;
	}
	
	
	void Start () 
	{
		// Keeps this object across scene loads, so later scenes read and update the same plane and
		// score data.
		DontDestroyOnLoad(this);	
	}

}
