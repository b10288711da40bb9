/*
 * Shows the average frames per second in FPSText, refreshed every UpdateInterval seconds.
 */
using UnityEngine;

public class HudFPS : MonoBehaviour {
	public float UpdateInterval = 0.5F;
	
	private float Accumulated = 0;
	private int Frames = 0; 
	private float TimeLeft;

    public SpriteText FPSText;
	void Start()
	{
		TimeLeft = UpdateInterval;
	}

	void Update()
	{
		TimeLeft -= Time.deltaTime;
		// Frames with zero deltaTime add nothing but still count in Frames, which lowers that
		// interval's average.
		Accumulated += Time.deltaTime > 0 ? Time.timeScale/Time.deltaTime : 0;
		++Frames;

		if (TimeLeft <= 0.0)
		{
			float fps = Accumulated / Frames;
			string format = System.String.Format ("FPS: {0:F2}", new object[]{fps});
            FPSText.Text = format;

			TimeLeft = UpdateInterval;
			Accumulated = 0.0F;
			Frames = 0;
		}
	}
}
