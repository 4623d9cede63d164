using UnityEngine;

public class FerrisWheel : MonoBehaviour {
	// Use this for initialization
	
	public Transform wheel;
	public Transform[] seats;
	void Start () {
		wheel = transform;
	}

	// Update is called once per frame
	void FixedUpdate () {
		// A fixed 0.05 degrees per physics step, so the speed follows the fixed timestep.
		wheel.Rotate (Vector3.forward, 0.05f);
		foreach(Transform seat in seats){
			// Negating the wheel's angles keeps the seats upright as it turns.
			seat.localRotation = Quaternion.Euler(wheel.localRotation.eulerAngles*-1);
		}
	}
}
