using UnityEngine;
using UnityEngine.UI;

public class HudFPS : MonoBehaviour {

	public float updateInterval = 0.5F;

	public Text Text;

	float accum; 
	int frames; 
	float timeleft; 
	
	// Use this for initialization
	void Start () {
		timeleft = updateInterval;      
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A paused frame takes no time and gives no rate.
		if (Time.deltaTime == 0)
		{
			return;
		}

		timeleft -= Time.deltaTime;
		// Dividing timeScale by deltaTime gives per-frame rates; averaging them yields frames per
		// second scaled by time scale.
		accum += Time.timeScale/Time.deltaTime;
		++frames; 
		
		// Interval ended - update FPS      
		if (timeleft <= 0.0 )      
		{
			// Averages over the interval; 30 frames summing to 1800 show 60.00 FPS.
			float fps = accum / frames;
			Text.text = fps.ToString("0.00") + " FPS";
			
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
			
		}
	}
}
