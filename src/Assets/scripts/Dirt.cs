/*
 * Sets a wheel's dirt or dust particle emission from the drivetrain on the root object. Start sets
 * lifetime and particle cap once, and Update eases the emission rate toward a target that follows
 * tire speed.
 */
using UnityEngine;

public class Dirt : MonoBehaviour {
	public Drivetrain DTS;
	public ParticleSystem PS;
	public float prev_vel;
	public bool is_dustcloud;
	public bool is_front_wheel;
	// Use this for initialization
	void Start () {
		PS = GetComponent<ParticleSystem>();
		DTS = transform.parent.root.GetComponent<Drivetrain>();
		// Dirt particles are tinted by the scene's ambient light; dust clouds keep their colour.
		PS.GetComponent<Renderer>().material.renderQueue = 3098;
		if(is_front_wheel){ PS.startLifetime = 0.5f; }else{ PS.startLifetime = 0.2f; }
		if(is_dustcloud){ PS.maxParticles = 25; }else{ PS.maxParticles = 200; PS.startColor = PS.startColor*RenderSettings.ambientLight; }
	}

	// Update is called once per frame
	void Update () {
		// Above speed 5 the target is speed/15 times 25 for dust or 500 for dirt, so speed 30
		// gives 50 or 1000. Rising speed eases slowly; steady or falling speed eases fast. At or
		// below 5 the rate eases toward zero.
		if(DTS.wheelTireVelo>5){
			if(DTS.wheelTireVelo>prev_vel){
				if(is_dustcloud){
					PS.emissionRate	= Mathf.Lerp(PS.emissionRate, (DTS.wheelTireVelo/15)*25, 	0.0025f);
				}else{
					PS.emissionRate = Mathf.Lerp(PS.emissionRate, (DTS.wheelTireVelo/15)*500, 	0.01f);
				}
			}else{
				if(is_dustcloud){
					PS.emissionRate = Mathf.Lerp(PS.emissionRate, (DTS.wheelTireVelo/15)*25,   0.1f);
				}else{
					PS.emissionRate = Mathf.Lerp(PS.emissionRate, (DTS.wheelTireVelo/15)*500, 0.5f);
				}
			}
		}else{
			if(is_dustcloud){
				PS.emissionRate = Mathf.Lerp(PS.emissionRate,0, 0.1f);
			}else{
				PS.emissionRate = Mathf.Lerp(PS.emissionRate,0, 0.5f);
			}
		}
		// Stored for the next frame's rising check.
		prev_vel = DTS.wheelTireVelo;
	}
}
