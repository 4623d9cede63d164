/*
 * Drives one exhaust particle system from the drivetrain on the root object, in one of several
 * effect modes picked by the bool flags. The first true flag in the LateUpdate chain wins. Start
 * caches the particle system, its starting alpha and the drivetrain, and sets the render queue.
 * LateUpdate reads rpm as a fraction of maxRPM, plus engine temperature, to set emission, colour
 * and playback each frame.
 */
using UnityEngine;

public class Exhaust : MonoBehaviour {
	public bool turbo_diesel;
	public bool v8;
	public bool turbine;
	public bool allison_flame;
	public bool allison_smoke;
	public bool turbine_always_lit;
	public bool diesel_truck;
	public bool diesel_fast;
	public bool diesel_flame;
	
	public Drivetrain DTS;
	public ParticleSystem PS;
	
	public float turbo_max_emission_rate = 100;
	public Color StartColor;
	public Color Endcolor;
	private Color particleColor; 
	private float lit_alpha;
	
	private float progress;
	private float timer;
	public Quaternion orig_rot;
	
	public int rq = 31000;
	
	// Use this for initialization
	void Start () {
		orig_rot = transform.rotation;
		PS = GetComponent<ParticleSystem>();
		lit_alpha = PS.startColor.a;
		DTS = transform.parent.root.GetComponent<Drivetrain>();
		
		// Gives a 10% chance that a turbine meant to stay lit flickers instead.
		if(Random.Range(0.0f,1.0f)<0.1f){
			turbine_always_lit = false;
		}
		
		PS.GetComponent<Renderer>().material.renderQueue = rq;
		
		// Plain turbo diesel smoke is simulated in world space and takes on the emitter's
		// velocity.
		if(turbo_diesel && !diesel_fast && !diesel_flame){
			PS.simulationSpace = ParticleSystemSimulationSpace.World;
			ParticleSystem.InheritVelocityModule inheritvel = PS.inheritVelocity;
			inheritvel.enabled = true;
			inheritvel.curveMultiplier = 1.0f;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		timer+=Time.deltaTime;
		if(turbo_diesel){
			// Resets to the world rotation saved in Start on every frame.
			transform.rotation = orig_rot;
			if(diesel_flame){
				// Engine temperature over 8 makes the flame pulse with alpha |sin(timer)|.
				// Otherwise it is hidden.
				progress = DTS.engine_temp/10;
				if(progress>0.8f){
					particleColor = PS.startColor;
					particleColor.a = Mathf.Abs(Mathf.Sin(timer));
					PS.startColor = particleColor;
				}else{
					particleColor = PS.startColor;
					particleColor.a = 0;
					PS.startColor = particleColor;
				}
			}else{
				// Above a quarter of max rpm, emission is proportional to rpm: half rpm with the
				// default 100 gives 50. Below that, trucks emit nothing and the others emit 10.
				if(DTS.rpm/DTS.maxRPM>0.25f){
					PS.emissionRate = (DTS.rpm/DTS.maxRPM)*turbo_max_emission_rate;
				}else{
					if(diesel_truck){
						PS.emissionRate = 0;
					}else{
						PS.emissionRate = 10;
					}
				}
				progress = DTS.rpm/DTS.maxRPM;
				if(diesel_fast){
					PS.startSpeed = progress*20;
					// At progress 0.5, speed is 10 and lifetime is 0.05 + 0.0625 = 0.1125.
					PS.startLifetime = 0.05f+((1-progress)/8);
				}
				particleColor = Color.Lerp(StartColor, Endcolor, DTS.engine_temp/10);
				PS.startColor = particleColor;
			}
		}else if(v8){
			// Fires a burst with a chance of rpm fraction/10 per frame, which is 10% at max rpm.
			if(Random.Range(0.0f,1.0f)<DTS.rpm/DTS.maxRPM/10){
				PS.Play();
			}
		}else if(turbine){
			PS.emissionRate = DTS.rpm/DTS.maxRPM*25;
			PS.startLifetime = DTS.rpm/DTS.maxRPM;
			if(!turbine_always_lit){
				if(DTS.rpm/DTS.maxRPM>0.75f){
					// An alpha of exactly 0.01 marks the dimmed state above 0.75 rpm. It is
					// checked so the saved lit alpha comes back only once rpm drops.
					if(PS.startColor.a!=0.01f){
						particleColor = PS.startColor;
						particleColor.a = 0.01f;
						PS.startColor = particleColor;
					}
				}else if(PS.startColor.a==0.01f){
					particleColor = PS.startColor;
					particleColor.a = lit_alpha;
					PS.startColor = particleColor;
				}
			}
			// Between a quarter and three quarters of max rpm, playback starts at random and now
			// and then loops. Above that it loops continuously.
			if(DTS.rpm/DTS.maxRPM>0.25f){
				if(DTS.rpm/DTS.maxRPM<0.75f || turbine_always_lit){
					if(Random.Range(0.0f,1.0f)<0.1f || turbine_always_lit){
						if(!PS.isPlaying){
							if(Random.Range(0.0f,1.0f)<0.01f || turbine_always_lit){
								PS.loop = true;
							}
							PS.Play();
						}
					}
				}else if(DTS.rpm/DTS.maxRPM>0.75f){
					PS.loop = true;
					PS.Play();
				}else{
					PS.Stop();
				}
			}else{
				PS.Stop();
			}
		}else if(allison_flame){
			if(Random.Range(0.0f,1.0f)<0.5f){
				PS.loop = true;
			}else{
				PS.loop = false;
			}
			// Every 0.1 s, picks a new lifetime and size. In this mode the timer is reset only
			// here.
			if(timer>0.1f){
				PS.startLifetime = Random.Range(0.05f, 0.5f);
				PS.startSize = Random.Range(0.3f, 0.7f);
				
				timer = 0;
			}
			if(DTS.rpm/DTS.maxRPM<0.75 || DTS.velo<2){
				if(Random.Range(0.0f,1.0f)<0.005f){
					if(!PS.isPlaying){
						PS.Play();
					}
				}
			}
		}else if(allison_smoke){
			// Above half rpm, plays with a chance of half the rpm fraction each frame.
			if(DTS.rpm/DTS.maxRPM>0.5f && Random.Range(0.0f,1.0f)<(DTS.rpm/DTS.maxRPM)/2){
				PS.Play();
			}else{
				PS.Stop();
			}
		}
	}
}
