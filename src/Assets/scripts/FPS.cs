using UnityEngine;

public class FPS : MonoBehaviour {

	public Controller controller;

    private float updateInterval = 0.1f;
    private float accum = 0; // FPS accumulated over the interval
    private float frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private UILabel label;

	// Use this for initialization
	void Start () {
		controller = GameObject.FindWithTag("Controller").GetComponent<Controller>();
        timeleft = updateInterval;
		label  = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
        timeleft -= Time.deltaTime;
        
		// This sums the time-scaled rate for each frame, which is averaged over the interval
		// below.
		accum += Time.timeScale/Time.deltaTime;
        ++frames;
            // Interval ended - update GUI text and start new interval
        if( timeleft <= 0.0 )
        {
            // Shows the rate from the controller's real delta time, the averaged scaled rate, the
            // screen height and the tilt on x.
            label.text = (1.0f/controller.real_deltatime).ToString("f0") + "/(" + (accum/frames).ToString("f0") + ")FPS@(" + Screen.height+")"+Input.acceleration.x.ToString("f3");
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
	}
}
