/*
 * Runs one vehicle pull in the arena scene, reading and writing its setup through the shared
 * SceneController. Start loads the track and vehicle, maps the class name, rolls track moisture,
 * day or night lighting and a possible engine-explosion distance, and parks same-folder vehicles
 * in the pits. PullButton turns the tire pressure and weight sliders into the grip of one physic
 * material and shows the driving interface. Update drives the gauges and moves pulling_status from
 * idle through starting and pulling to finished, ending early on a stall, no boost, out of bounds
 * or an explosion. Two seconds after finishing, PullingResults ranks the player against random
 * opponents and either sets up a pulloff round on the SceneController or pays money and points
 * into PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.PostProcessing;

public class Controller:MonoBehaviour{
	//dt.rpm = the RPM of the vehicle
	public enum Pull_Statuses{idle,starting,pulling,finished}
	/// <summary>
	/// The enum order has no effect in the shown code; Start picks a value by matching
	/// sc.competition_class against display strings.
	/// </summary>
	public enum Pull_Classes{super_farm,pro_stock,super_stock,limited_modified,unlimited_modified,mini_modified,garden,work_stock_truck,super_stock_truck,super_semi,twd_truck,super_modified_fwd_truck}
	
	/// <summary>
	/// Result rows results1 to results6 are filled in rank order by PullingResults; payout and
	/// points are only shown after a final round.
	/// </summary>
	public UILabel feet_label,track_condition,results1,results2,results3,results4,results5,results6,payout,points,stats,message_label;
	public bool debug=false;
	public GameObject scene_controller_debug;
	/// <summary>
	/// use_small_sled is switched on in Start for the Garden and Mini Modified classes.
	/// </summary>
	public bool use_touch_controls=false,use_small_sled=false;
	public SceneController sc;
	public UISlider throttle_slider,clutch_slider,psi,weight;
	public GameObject pulling_interface,track_conditions_menu,pull_results_menu,pulloff_button,pull_again_button,garage_button,challenge_button;
	public Transform rpm_needle,mph_needle,temp_needle,boost_needle;
	public GameObject boost_message1,boost_message2;
	
	public Pull_Statuses pulling_status;
	public Pull_Classes pulling_class;
	/// <summary>
	/// Rebuilt from 1 on every PullButton press, so repeated presses do not stack the level
	/// penalties.
	/// </summary>
	public float vehicle_power_factor=1;
	
	public CarCameras arena_camera,bleacher_camera;
	public GameObject vehicle;
	public VehicleController vc;
	public Drivetrain dt;
	public CarDynamics cd;
	public Transform sled;
	public SledController sled_controller;
	public HingeJoint chain;
	/// <summary>
	/// num1 is the lateral push direction, -1, 0 or 1, fixed for the whole pull; num2 is the push
	/// size rolled each frame while pulling. start_timer counts down the hold at the line,
	/// finish_timer is shared by every end-of-pull countdown, and break_distance is the z position
	/// where the explosion fires.
	/// </summary>
	public float max_lateral_force,num1,num2,start_timer=3,finish_timer=0,break_distance;
	/// <summary>
	/// oob, explosion and broken record why a pull ended; while any is true the finished state does
	/// not re-apply the X freeze.
	/// </summary>
	public bool oob=false,explosion=false,broken=false,cause_explosion=false,cause_break_wheel=false;
	public DateTime last_dt;
	/// <summary>
	/// real_deltatime is measured from wall-clock DateTime.Now, so it keeps real seconds even when
	/// Time.timeScale changes; tdt holds Unity's smoothed frame time.
	/// </summary>
	public float real_deltatime,tdt;
	
	private float ft_label_timer=0;
	
	public AudioSource[] animal_sounds;
	
	public bool day_lm, night_lm;
	public Texture2D[] lightmaps_day_color,lightmaps_day_scale,lightmaps_night_color,lightmaps_night_scale;
	public Color[] day_ambient_color,night_ambient_color;
	public Material[] day_skyboxes,night_skyboxes;
	public ParticleSystem track_dirt_ps;
	public PostProcessingProfile PP_med,PP_high;
	public HBAO hbao_ref;
	
	public bool pulloff_round;
    public bool track_is_wet;
    /// <summary>
    /// Both fall in 0 to 1 to match the psi and weight slider range; PullButton scores how close
    /// the sliders are to them.
    /// </summary>
    public float optimal_psi;
    public float optimal_weight;
    
    public float pull_distance;
    
    // Inital spawn locations for other vehicles
    
    public Transform[] pit_spawns;
    
    // List of other vehicles spawned in with this one
    
    public List<GameObject> spawned_vehicles;
    
    /// <summary>
    /// Keyed by the same display strings as sc.competition_class and sc.competition_level, and
    /// filled in Start; a key missing here makes the lookups in PullingResults throw.
    /// </summary>
    public Dictionary<string,int> payout_values = new Dictionary<string, int>();
    public Dictionary<string,int> point_values = new Dictionary<string, int>();
    public Dictionary<string,float> difficulty_multipliers = new Dictionary<string, float>();
    
    public GameObject BeatChallengeLabel;
	
	/// <summary>
	/// Runs once per scene load; PulloffButton and PullAgainButton reload the scene, so every round
	/// rebuilds these dictionaries on a fresh instance.
	/// </summary>
	void Start () { 
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// A fixed 30 fps cap keeps Time.deltaTime-based timers and needle smoothing in a steady
		// range.
		Application.targetFrameRate = 30;
		
		start_timer = 3;
		
		// Set up Arena Scene and Vehicles For Testing or Normal Play
		
		if(!debug){
			
			sc = GameObject.FindWithTag("SceneController").GetComponent<SceneController>();
			
			// A level string that matches none of these branches loads no track prefab at all.
			if(sc.competition_level.Equals("County")){
				Instantiate(Resources.Load("Tracks/County_1"));
			}
			
			else if(sc.competition_level.Equals("State")){
				Instantiate(Resources.Load("Tracks/State_1"));
			}
			
			else if(sc.competition_level.Equals("Regional")){
				
				// Regional levels pick the State or National track with equal odds.
				if(UnityEngine.Random.Range(0.0f,1.0f)<0.5f){
					Instantiate(Resources.Load("Tracks/State_1"));
				}
				
				else{
					Instantiate(Resources.Load("Tracks/National_1"));
				}
			}
			
			else if(sc.competition_level.Equals("National")){
				Instantiate(Resources.Load("Tracks/National_1"));
			}
			
			else if(sc.competition_level.Equals("Grand National")){
				Instantiate(Resources.Load("Tracks/Grand_National"));
			}
			
			// Instantiate the vehicle from the Resources folder 
			//		where the folder name is the vehicles name
			
			vehicle = Instantiate(Resources.Load(sc.vehicle_resources[sc.vehicle_to_pull]+sc.vehicle_to_pull)) as GameObject;
			vehicle.name = sc.vehicle_to_pull;
		}
		
		else{
			
			// In debug a SceneController is created from the prefab only when none is in the
			// scene, so one left over from an earlier scene is reused.
			if(!GameObject.FindWithTag("SceneController")){
				sc = Instantiate(scene_controller_debug).GetComponent<SceneController>();
			}
			
			else{
				sc = GameObject.FindWithTag("SceneController").GetComponent<SceneController>();
			}
			
			// Debug play uses a vehicle already placed in the scene and forces a County Garden
			// outdoor setup.
			vehicle = GameObject.FindWithTag("Vehicle");
			sc.vehicle_to_pull = vehicle.name;
			
			// Class Options
			// Work Stock Truck, Super Stock Truck, TWD Truck, Super Modified FWD Truck, Super Semi, Super Farm, Pro Stock, Super Stock, Modified
			
			sc.competition_class = "Garden";
			
			// Level Options
			// County, State, Regional, National, Grand National
			
			sc.competition_level = "County";
			
			// Indoor or Outdoor Arena
			
			sc.is_indoor_arena = false;
		}
		
		// A class string with no case, such as "Limited Modified", leaves pulling_class unchanged
		// and keeps the large sled.
		switch(sc.competition_class){
			case "Work Stock Truck":
				pulling_class = Pull_Classes.work_stock_truck;
			break;
			
			case "Super Stock Truck":
				pulling_class = Pull_Classes.super_stock_truck;
			break;
			
			case "TWD Truck":
				pulling_class = Pull_Classes.twd_truck;
			break;
			
			case "Super Semi":
				pulling_class = Pull_Classes.super_semi;
			break;
			
			case "Super Modified FWD Truck":
				pulling_class = Pull_Classes.super_modified_fwd_truck;
			break;
			
			case "Super Farm":
				pulling_class = Pull_Classes.super_farm;
			break;
			
			case "Pro Stock":
				pulling_class = Pull_Classes.pro_stock;
			break;
			
			case "Super Stock":
				pulling_class = Pull_Classes.super_stock;
			break;
			
			case "Unlimited Modified":
				pulling_class = Pull_Classes.unlimited_modified;
			break;
			
			case "Mini Modified":
				pulling_class = Pull_Classes.mini_modified;
				use_small_sled = true;
			break;
			
			case "Garden":
				pulling_class = Pull_Classes.garden;
				use_small_sled = true;
			break;
		}
		
		dt = vehicle.GetComponent<Drivetrain>();
		vc = vehicle.GetComponent<VehicleController>();
		cd = vehicle.GetComponent<CarDynamics>();
		bleacher_camera = GameObject.FindWithTag("BleacherCamera").GetComponent<CarCameras>();
		bleacher_camera.gameObject.SetActive(false);
		// Requires the vehicle to carry Drivetrain, VehicleController and CarDynamics, and a
		// BleacherCamera-tagged object in the scene, or later calls fail.
		sled_controller = sled.gameObject.GetComponent<SledController>();
		
		
		// Game Controls
		
		vc.UseTouchControls(use_touch_controls);
		
		if(!use_touch_controls){
			throttle_slider.gameObject.SetActive(false);
			clutch_slider.gameObject.SetActive(false);
		}
		
		else{
			throttle_slider.gameObject.SetActive(true);
			clutch_slider.gameObject.SetActive(true);
		}
		
		// Auto clutch hides the clutch slider even with touch controls on, so this must run after
		// the touch branch above.
		if(vc.auto_clutch){
			clutch_slider.gameObject.SetActive(false);
		}
		
		message_label.gameObject.SetActive(false);
		
		pulling_interface.SetActive(false);
		track_conditions_menu.SetActive(true);
		
		pulloff_round = sc.pulloff_round;
		
		// Fresh rounds roll lighting and moisture, each with a 50 of 100 chance from Next(100)
		// being even, and save them on sc; a pulloff round reuses the saved values so conditions
		// match the qualifying pull.
		if(!pulloff_round){
			System.Random random = new System.Random();
			day_lm = random.Next(100)%2==0;
			sc.day_lm = day_lm;
			
			track_is_wet = random.Next(100)%2==0;
			sc.track_is_wet = track_is_wet;
		}
		
		else{
			day_lm = sc.day_lm;
			track_is_wet = sc.track_is_wet;
		}
		
		night_lm = !day_lm;
		
		if(track_is_wet){
			track_condition.text = "The track has high moisture.";
		}
		
		else{
			track_condition.text = "The track has low moisture.";
		}
		
		// Wet tracks want settings in the upper half of the slider range, dry tracks in the lower
		// half; e.g. a dry roll might give optimal_psi 0.31.
		if(track_is_wet){
			optimal_psi = UnityEngine.Random.Range(.5f,1.0f);
			optimal_weight = UnityEngine.Random.Range(.5f,1.0f);
		}
		
		else{
			optimal_psi = UnityEngine.Random.Range(0f,.5f);
			optimal_weight = UnityEngine.Random.Range(0f,.5f);
		}
		
		// Indoor arenas keep their scene lighting; outdoors the skybox index is rolled only on the
		// first round and then reused, and indexes both the skybox and ambient arrays, so each
		// pair must be the same length.
		if(!sc.is_indoor_arena){
			if(night_lm){
			
				if(!pulloff_round){
					sc.skybox_num = UnityEngine.Random.Range(0,night_skyboxes.Length);
				}
				
				RenderSettings.ambientLight = night_ambient_color[sc.skybox_num];
				RenderSettings.skybox = night_skyboxes[sc.skybox_num];
			}
		
			else if(day_lm){
			
				if(!pulloff_round){
					sc.skybox_num = UnityEngine.Random.Range(0,day_skyboxes.Length);
				}
			
				RenderSettings.ambientLight = day_ambient_color[sc.skybox_num];
				RenderSettings.skybox = day_skyboxes[sc.skybox_num];
			}
		}
		
		// Dirt particles only show above quality level 0, and their start colours are tinted by
		// the ambient light chosen above so dust matches day or night.
		if(PlayerPrefs.GetInt("quality_level")>0){
			track_dirt_ps.gameObject.SetActive(true);
			var main = track_dirt_ps.main;
			var start_color = main.startColor;
			start_color.colorMin = start_color.colorMin*RenderSettings.ambientLight;
			start_color.colorMax = start_color.colorMax*RenderSettings.ambientLight;
			main.startColor = start_color;
		}
		
		max_lateral_force = vc.max_lateral_force;
		
		num1 = UnityEngine.Random.Range(-1.0f,1.0f);
		
		// Rounding the roll in -1 to 1 gives -1, 0 or 1; a 0 means no sideways push for this pull.
		num1 = Mathf.Round(num1);
		
		if(debug){
			num1=0;
		}
		
		// Integer Range(0,40) returns 0 to 39, so the engine explosion has a 1 in 40 chance, set
		// off somewhere between 4 and 90 units down the track.
		if(UnityEngine.Random.Range(0,40)==5){
			cause_explosion = true;
			break_distance = UnityEngine.Random.Range(4.0f,90f);
		}
		
		else if(UnityEngine.Random.Range(0,40)==5){
		}
		
		pulling_status = Pull_Statuses.idle;
		
		// Seeds the wall-clock timer so the first Update measures from here instead of from
		// DateTime's default value.
		last_dt = DateTime.Now;
		
		arena_camera.target = vehicle.transform;
		bleacher_camera.target = vehicle.transform;
		
		vc.cameras_list.Add(bleacher_camera.gameObject);
		
		// Spawn in the other vehicles of the same type at the pit spots
		
		int counter = 0;
		
		// Collects every vehicle name stored under the same resource folder as the player's
		// vehicle, which includes the player's own.
		var vehicles = from pair in sc.vehicle_resources
		              where pair.Value == sc.vehicle_resources[sc.vehicle_to_pull]
		              select pair.Key;
		              
		foreach(var v in vehicles){
				
			// The player's vehicle is skipped by substring match, so any other name contained in
			// the player's name is skipped as well.
			if(!vehicle.name.Contains(v)){
				
				var temp = Instantiate(Resources.Load(sc.vehicle_resources[v]+v)) as GameObject;
				// Each spawned vehicle takes the next pit spawn, so pit_spawns needs at least one
				// entry per other vehicle in the folder or indexing fails.
				temp.transform.position = new Vector3(pit_spawns[counter].position.x,temp.transform.position.y+0.1f,pit_spawns[counter].position.z);
				temp.transform.rotation = pit_spawns[counter].rotation;
				// Kinematic bodies with every script and particle emission off leave these
				// vehicles as still props in the pits.
				temp.GetComponent<Rigidbody>().isKinematic = true;
				
				foreach(MonoBehaviour mb in temp.GetComponentsInChildren<MonoBehaviour>()){
					mb.enabled = false;
				}
				
				foreach(ParticleSystem ps in temp.GetComponentsInChildren<ParticleSystem>()){
					ps.enableEmission = false;
				}
				
				spawned_vehicles.Add(temp);
				counter++;
			}
		}
		
		payout_values.Add("Work Stock Truck",150);
		payout_values.Add("Super Stock Truck",200);
		payout_values.Add("TWD Truck",175);
		payout_values.Add("Super Modified FWD Truck",175);
		payout_values.Add("Super Semi",350);
		payout_values.Add("Super Farm",150);
		payout_values.Add("Pro Stock",175);
		payout_values.Add("Super Stock",200);
		payout_values.Add("Limited Modified",250);
		payout_values.Add("Unlimited Modified",350);
		
		payout_values.Add("Garden",135);
		payout_values.Add("Mini Modified",150);
		
		point_values.Add("County",5);
		point_values.Add("State",15);
		point_values.Add("Regional",30);
		point_values.Add("National",50);
		point_values.Add("Grand National",80);
		
		difficulty_multipliers.Add("County",1.0f);
		difficulty_multipliers.Add("State",1.1f);
		difficulty_multipliers.Add("Regional",1.2f);
		difficulty_multipliers.Add("National",1.3f);
		difficulty_multipliers.Add("Grand National",1.5f);
		
		// Runs last so the challenges are built after the class and level are final.
		sc.RebuildChallenges();
	}
	
	void Update(){
		
		// Measured before last_dt is reset, giving the real seconds since the previous frame.
		real_deltatime = (float)DateTime.Now.Subtract(last_dt).TotalSeconds;
		last_dt = DateTime.Now;
		
		tdt = Time.smoothDeltaTime;
		
		ft_label_timer += Time.deltaTime;
		
		// The distance label refreshes ten times a second; sled z in metres times 3.2808 gives
		// feet, e.g. 30.48 m shows 100.0 FT.
		if(ft_label_timer>0.1f){
			ft_label_timer = 0;
			feet_label.text = (sled.position.z*3.2808f).ToString("F1") + " FT";
		}
		
		// velo times 2.237 converts metres per second to mph, and Abs keeps reversing from showing
		// negative.
		stats.text = "RPM: "+dt.rpm.ToString("F0")+"\nMPH: "+Mathf.Abs(dt.velo*2.237f).ToString("F0")+"\nTMP: "+dt.engine_temp.ToString("F0")+"\nPSI: "+dt.turbo_psi.ToString("F0");
		// Each needle sweeps to -270 degrees at full scale (9000 rpm, 30 mph, 10 on temperature,
		// 60 psi) and moves a quarter of the remaining way each frame to smooth jitter.
		rpm_needle.transform.localRotation = Quaternion.Lerp(rpm_needle.transform.localRotation,Quaternion.Euler(new Vector3(0,0,(dt.rpm/9000.0f)*-270.0f)),0.25f);
		mph_needle.transform.localRotation = Quaternion.Lerp(mph_needle.transform.localRotation,Quaternion.Euler(new Vector3(0,0,(Mathf.Abs(dt.velo*2.237f)/30.0f)*-270.0f)),0.25f);
		temp_needle.transform.localRotation = Quaternion.Lerp(temp_needle.transform.localRotation,Quaternion.Euler(new Vector3(0,0,(dt.engine_temp/10.0f)*-270.0f)),0.25f);
		boost_needle.transform.localRotation = Quaternion.Lerp(boost_needle.transform.localRotation,Quaternion.Euler(new Vector3(0,0,(dt.turbo_psi/60.0f)*-270.0f)),0.25f);
		
		arena_camera.yawAngle += 5f*Time.deltaTime;
		
		if(pulling_status == Pull_Statuses.idle){
			
			// For the first three seconds the vehicle is held at x 0, z 0; after that only x is
			// pinned, so it can roll forward while staying centred.
			start_timer -= Time.deltaTime;
			
			if(start_timer>0){
				vehicle.transform.position = new Vector3(0,vehicle.transform.position.y,0);
			}
			
			vehicle.transform.position = new Vector3(0,vehicle.transform.position.y,vehicle.transform.position.z);
			
			// A pull begins with throttle above 0.3, or on turbo vehicles while the clutch is
			// partly let out; the speed and sled checks below make sure the chain has actually
			// moved the sled past 0.5 m.
			if(dt.throttle>0.3f || (dt.has_turbo && (vc.acc.clutchInput<0.7f || (vc.acc.clutchInput<0.95f && sled.position.z>2f)))){
				
				if(Mathf.Abs(dt.velo*2.237f)>0.2f){
					
					if(sled.position.z > 0.5f){
						pulling_status = Pull_Statuses.starting;
					}
				}
			}
		}
		
		if(pulling_status == Pull_Statuses.starting){
			
			// Above 3 mph the pull is under way; a turbo vehicle that drops the clutch below 0.65
			// with under half throttle before then is treated as stalled.
			if(Mathf.Abs(dt.velo*2.237f)>3){
				pulling_status = Pull_Statuses.pulling;
			}
			
			else if(dt.has_turbo && (vc.acc.clutchInput<0.65f && dt.throttle<0.5f)){
				message_label.gameObject.SetActive(true);
				message_label.text = "You Killed The Engine!\nNot Enough Throttle!";
				pulling_status = Pull_Statuses.finished;
			}
		}
		
		if(pulling_status == Pull_Statuses.pulling){
			
			// Sideways force is only rolled above 3 m/s, a random size up to max_lateral_force in
			// num1's direction, e.g. num1 -1 and a roll of 40 gives num2 -40.
			if(num1!=0 && Math.Abs(dt.velo) > 3){
				num2 = num1*UnityEngine.Random.Range(0.0f,max_lateral_force);
			}
			
			else{
				num2 = 0;
			}
			
			// Creeping below 0.5 m/s adds to finish_timer; once the sum passes one second the pull
			// ends.
			if(Mathf.Abs(dt.velo)<0.5f){
				finish_timer += Time.deltaTime;
				
				if(finish_timer>1.0f){
					pulling_status = Pull_Statuses.finished;
					finish_timer = 0;
				}
			}
			
			if(!vc.auto_clutch){
				// With a manual clutch, a turbo under 10 psi shows the boost hint, and staying
				// under 3 m/s adds to the same finish_timer until five seconds end the pull.
				if(dt.has_turbo && dt.turbo_psi<10){
					
					boost_message1.SetActive(true);
					boost_message2.SetActive(true);
					
					if(Mathf.Abs(dt.velo)<3){
						finish_timer += Time.deltaTime;
						
						if(finish_timer>5.0f){
							pulling_status = Pull_Statuses.finished;
							finish_timer = 0;
							
							message_label.gameObject.SetActive(true);
							message_label.text = "No Boost Built\n\nSlowly Raise Clutch Pedal to Build Boost!";
						}
					}
				}
				
				else{
					boost_message1.SetActive(false);
					boost_message2.SetActive(false);
				}
			}
		}
		
		if(pulling_status == Pull_Statuses.finished){
			num2 = 0;
			
			if(use_touch_controls){
				clutch_slider.gameObject.SetActive(false);
				throttle_slider.gameObject.SetActive(false);
			}
			
			// X is frozen for a normal finish here; each failure branch below freezes it at the
			// moment of failure and sets its flag.
			if(!oob && !explosion && !broken){
				vehicle.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX;
			}
			
			finish_timer += Time.deltaTime;
			
			// After two seconds finish_timer jumps far negative so PullingResults runs only once
			// and the timer never reaches two again.
			if(finish_timer>2.0f){
				finish_timer = -100000;				
				PullingResults();
			}
		}
		
		if(pulling_status == Pull_Statuses.starting || pulling_status == Pull_Statuses.pulling){
			// Two rays run 90 units down the track from x 4.8 and x -4.8 at 1 unit high, ignoring
			// the VehicleLayer; anything crossing either boundary line ends the pull as out of
			// bounds.
			if(Physics.Raycast(new Vector3(4.8f,1.0f,0),Vector3.forward,90f,~(1<<LayerMask.NameToLayer("VehicleLayer"))) || Physics.Raycast(new Vector3(-4.8f,1.0f,0),Vector3.forward,90f,~(1<<LayerMask.NameToLayer("VehicleLayer")))){
				
				Debug.Log("OOB!");
								
				message_label.gameObject.SetActive(true);
				message_label.text = "OUT OF BOUNDS";
				
				oob = true;
				
				pulling_status = Pull_Statuses.finished;
				vehicle.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX;
			}
			
			if(cause_explosion){
				
				// The failure fires once the vehicle is within 1 unit of break_distance along z,
				// and the flag is cleared so it fires only once.
				if(Mathf.Abs(break_distance-vehicle.transform.position.z)<=1.0f){
					
					Debug.Log("Explosion");
					
					message_label.gameObject.SetActive(true);
					message_label.text = "ENGINE EXPLOSION";
						
					cause_explosion = false;
					explosion = true;
					
					pulling_status = Pull_Statuses.finished;
					vehicle.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX;
					
					vc.Explosion();
				}
			}
			
			if(cause_break_wheel){
				
				if(Mathf.Abs(break_distance-vehicle.transform.position.z)<=1.0f){
					
					vc.BreakWheel();
					
					Debug.Log("Wheel Broken");
					
					message_label.gameObject.SetActive(true);
					message_label.text = "BROKEN AXLE";
						
					cause_break_wheel = false;
					broken = true;
					
					pulling_status = Pull_Statuses.finished;
					vehicle.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX;
				}
			}
		}
		
		if(!sc.is_indoor_arena && UnityEngine.Random.Range(0,100)==50){
		}
	}
	
	public void SwitchCameras(){
		vc.SwitchCameras(false);
	}
	
	/// <summary>
	/// Base factor is 0.94; each level takes off more and adds back a part if sc.no_fi is set. E.g.
	/// County with no_fi: 1 - 0.06 - 0.11 + 0.03 = 0.86 before slider bonuses.
	/// </summary>
	public void PullButton(){
		
		vehicle_power_factor = 1;
		vehicle_power_factor -= 0.06f;
		
		if(sc.competition_level.Equals("County")){
			
			vehicle_power_factor -= 0.11f;
			
			if(sc.no_fi){
				vehicle_power_factor += 0.03f;
			}
		}
		
		else if(sc.competition_level.Equals("State")){
			
			vehicle_power_factor -= 0.23f;
			
			if(sc.no_fi){
				vehicle_power_factor += 0.06f;
			}
		}
		
		else if(sc.competition_level.Equals("Regional")){
			
			vehicle_power_factor -= 0.35f;
			
			if(sc.no_fi){
				vehicle_power_factor += 0.09f;
			}
		}
		
		else if(sc.competition_level.Equals("National")){
			
			vehicle_power_factor -= 0.46f;
			
			if(sc.no_fi){
				vehicle_power_factor += 0.12f;
			}
		}
		
		else if(sc.competition_level.Equals("Grand National")){
			
			vehicle_power_factor -= 0.57f;
			
			if(sc.no_fi){
				vehicle_power_factor += 0.15f;
			}
		}
		
		// Each slider adds up to 0.03 when it matches its optimum; psi 0.2 against optimum 0.3
		// adds (1 - 0.1) * 0.03 = 0.027.
		vehicle_power_factor += (1.0f-Mathf.Abs(optimal_psi-psi.value))*0.03f;
		vehicle_power_factor += (1.0f-Mathf.Abs(optimal_weight-weight.value))*0.03f;
		
		// Each upgrade adds 0.01, e.g. 12 upgrades add 0.12.
		vehicle_power_factor += sc.upgrade_count / 100.0f;
		
		// The factor becomes the grip of physicMaterials[3], clamped between 0 and a cap rolled
		// each press between 1.02 and 1.10.
		cd.physicMaterials[3].grip = Mathf.Clamp(vehicle_power_factor,0,UnityEngine.Random.Range(1.02f,1.10f));
		
		if(debug){
			cd.physicMaterials[3].grip = 1;
		}
		
		pulling_interface.SetActive(true);
		track_conditions_menu.SetActive(false);
		arena_camera.gameObject.SetActive(false);
		vc.SwitchCameras(true);
	}
	
	public void HintsButton(){
	}
	
	/// <summary>
	/// Reloading restarts the scene; Start then sees sc.pulloff_round, which PullingResults set,
	/// and reuses the saved conditions.
	/// </summary>
	public void PulloffButton(){
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void PullAgainButton(){
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void GarageButton(){
		// Clearing the flag makes the next arena visit a fresh round.
		sc.pulloff_round = false;
		Application.LoadLevel("Garage");
	}
	
	public void PullingResults(){
		
		pulling_interface.SetActive(false);
		
		var place_results = new List<float>();
		var pulloff_results = new List<float>();
		
		// Throws if the level string has no entry in difficulty_multipliers.
		float difficulty_multiplier = difficulty_multipliers[sc.competition_level];
		
		// Edit Player Stats!!
		
		pull_distance = sled.position.z*3.2808f;
		
		// Feet
		
		if(sc.FPMatch()){
			// The whole-foot distance is stored only when sc.FPMatch returns true; the average
			// below also needs at least 50 feet.
			sc.UpdateFP(Mathf.RoundToInt(sled.position.z*3.2808f));
		}
		
		else{
			Debug.Log("Feet don't match!");
		}
		
		// Average Feet
		
		if(sled.position.z*3.2808f>=50 && sc.APMatch()){
			sc.UpdateAP(Mathf.RoundToInt(sled.position.z*3.2808f));
		}
		
		else{
			Debug.Log("AVG FT don't match! OR <50ft");
		}
		
		if(pulloff_round){
			place_results = sc.place_results;
			
			// j is 5 minus the saved place count, so the rows add up to six: e.g. 3 saved place
			// results give 2 random pulloff opponents plus the player.
			for(int i=0,j=(6-place_results.Count-1);i<j;i++){
				// Each opponent distance is 0 to 250 times 1 to 2 times the level multiplier,
				// capped by a cap rolled between 320 and 325 feet.
				var temp = Mathf.Clamp(UnityEngine.Random.Range(0f,250f)*UnityEngine.Random.Range(1.0f,2.0f)*difficulty_multiplier,0,UnityEngine.Random.Range(320f,325f));
				pulloff_results.Add(temp);
			}
			
			pulloff_results.Add(pull_distance);
		}
		
		else{
			
			for(int i=0;i<5;i++){
				var temp = Mathf.Clamp(UnityEngine.Random.Range(0f,250f)*UnityEngine.Random.Range(1.0f,2.0f)*difficulty_multiplier,0,UnityEngine.Random.Range(320f,325f));
				// In a normal round anyone at 300 feet or more goes to the pulloff list and the
				// rest are placed by distance.
				if(temp >= 300){
					pulloff_results.Add(temp);
				}
				
				else{
					place_results.Add(temp);
				}
			}
			
			if(pull_distance >= 300f){
				pulloff_results.Add(pull_distance);
			}
			
			else{
				place_results.Add(pull_distance);
			}
		}
		
		// Both lists are sorted descending so the longest pull comes first.
		place_results.Sort();
		place_results.Reverse();
		
		pulloff_results.Sort();
		pulloff_results.Reverse();
		
		int result_number=0;
		
		// Pulloff entries fill rows from the top; the row whose value equals pull_distance is
		// shown in blue and sets result_number to its 1-based place.
		for(int i=0;i<pulloff_results.Count;i++){
			if(i==0){
				
				if(pulloff_results[i]==pull_distance){
					results1.color = Color.blue;
					results1.effectColor = Color.white;
				}
				
				else{
					results1.color = Color.white;
					results1.effectColor = Color.black;
				}
				
				results1.text = pulloff_results[i].ToString("f1")+" FT PULLOFF";
			}
			
			else if(i==1){
				
				if(pulloff_results[i]==pull_distance){
					results2.color = Color.blue;
					results2.effectColor = Color.white;
				}
				
				else{
					results2.color = Color.white;
					results2.effectColor = Color.black;
				}
				
				results2.text = pulloff_results[i].ToString("f1")+" FT PULLOFF";
			}
			
			else if(i==2){
				
				if(pulloff_results[i]==pull_distance){
					results3.color = Color.blue;
					results3.effectColor = Color.white;
				}
				
				else{
					results3.color = Color.white;
					results3.effectColor = Color.black;
				}
				
				results3.text = pulloff_results[i].ToString("f1")+" FT PULLOFF";
			}
			
			else if(i==3){
				
				if(pulloff_results[i]==pull_distance){
					results4.color = Color.blue;
					results4.effectColor =Color.white;
				}
				
				else{
					results4.color = Color.white;
					results4.effectColor = Color.black;
				}
				
				results4.text = pulloff_results[i].ToString("f1")+" FT PULLOFF";
			}
			
			else if(i==4){
				
				if(pulloff_results[i]==pull_distance){
					results5.color = Color.blue;
					results5.effectColor =Color.white;
				}
				
				else{
					results5.color = Color.white;
					results5.effectColor = Color.black;
				}
				
				results5.text = pulloff_results[i].ToString("f1")+" FT PULLOFF";
			}
			
			else if(i==5){
				
				if(pulloff_results[i]==pull_distance){
					results6.color = Color.blue;
					results6.effectColor =Color.white;
				}
				
				else{
					results6.color = Color.white;
					results6.effectColor = Color.black;
				}
				
				results6.text = pulloff_results[i].ToString("f1")+" FT PULLOFF";
			}
			
			if(pulloff_results[i]==pull_distance){
				result_number = i+1;
			}
		}
		
		for(int i=0;i<place_results.Count;i++){
			
			// Place entry i goes to row i + pulloff count + 1, so placed pulls follow the pulloff
			// rows, e.g. with 2 pulloff entries place entry 0 lands in results3; entries past row
			// six are not shown.
			if(i==-pulloff_results.Count){
				
				if(place_results[i]==pull_distance){
					results1.color = Color.blue;
					results1.effectColor =Color.white;
				}
				
				else{
					results1.color = Color.white;
					results1.effectColor = Color.black;
				}
				
				results1.text = place_results[i].ToString("f1")+" FT";
			}
			
			else if(i==1-pulloff_results.Count){
				
				if(place_results[i]==pull_distance){
					results2.color = Color.blue;
					results2.effectColor =Color.white;
				}
				
				else{
					results2.color = Color.white;
					results2.effectColor = Color.black;
				}
				
				results2.text = place_results[i].ToString("f1")+" FT";
			}
			
			else if(i==2-pulloff_results.Count){
				
				if(place_results[i]==pull_distance){
					results3.color = Color.blue;
					results3.effectColor =Color.white;
				}
				
				else{
					results3.color = Color.white;
					results3.effectColor = Color.black;
				}
				
				results3.text = place_results[i].ToString("f1")+" FT";
			}
			
			else if(i==3-pulloff_results.Count){
				
				if(place_results[i]==pull_distance){
					results4.color = Color.blue;
					results4.effectColor =Color.white;
				}
				
				else{
					results4.color = Color.white;
					results4.effectColor = Color.black;
				}
				
				results4.text = place_results[i].ToString("f1")+" FT";
			}
			
			else if(i==4-pulloff_results.Count){
				
				if(place_results[i]==pull_distance){
					results5.color = Color.blue;
					results5.effectColor =Color.white;
				}
				
				else{
					results5.color = Color.white;
					results5.effectColor = Color.black;
				}
				
				results5.text = place_results[i].ToString("f1")+" FT";
			}
			
			else if(i==5-pulloff_results.Count){
				
				if(place_results[i]==pull_distance){
					results6.color = Color.blue;
					results6.effectColor =Color.white;
				}
				
				else{
					results6.color = Color.white;
					results6.effectColor = Color.black;
				}
				
				results6.text = place_results[i].ToString("f1")+" FT";
			}
			
			if(place_results[i]==pull_distance){
				result_number = i+pulloff_results.Count+1;
			}
		}
		
		// A pulloff is only held when the player reached 300 feet and at least one opponent did
		// too; the place list is saved on sc for the rerun.
		if(!pulloff_round && (pull_distance>=300f) && pulloff_results.Count > 1){
			
			pulloff_round = true;
			sc.pulloff_round = true;
			sc.place_results = place_results;
			
			pulloff_button.SetActive(true);
			pull_again_button.SetActive(false);
			garage_button.SetActive(false);
			
			payout.gameObject.SetActive(false);
			points.gameObject.SetActive(false);
		}
		
		else{
			
			// Update track challenge and spawn check mark
			
			if(sc.CheckChallenge(sc.competition_class,sc.competition_level,Mathf.RoundToInt(pull_distance))){
				BeatChallengeLabel.SetActive(true);
			}
			
			sc.pulloff_round = false;
			sc.place_results = null;
			
			pulloff_button.SetActive(false);
			pull_again_button.SetActive(true);
			garage_button.SetActive(true);
			challenge_button.SetActive(true);
			
			payout.gameObject.SetActive(true);
			points.gameObject.SetActive(true);
			
			// point_values divided by 10 is integer division (County 0, State 1, Regional 3,
			// National 5, Grand National 8). E.g. Super Semi at State in 4th: (350 + 1 * 350) / 2
			// = 350 dollars.
			var player_payout = Mathf.RoundToInt((payout_values[sc.competition_class] + point_values[sc.competition_level]/10 * payout_values[sc.competition_class]) / Mathf.Sqrt(result_number));
			// Points also shrink with the square root of place, e.g. National in 4th gives 50 / 2
			// = 25.
			var player_points = Mathf.RoundToInt(point_values[sc.competition_level] / Mathf.Sqrt(result_number));
			
			payout.text = "$"+player_payout.ToString("#,##0");
			points.text = player_points.ToString("#,##0");
			
			if(sc.TPMatch()){
				sc.UpdateTP(player_points);
			}
			
			else{
				Debug.Log("Points don't match!");
			}
			
			// Money and per-class points add to existing PlayerPrefs totals and are written to
			// disk at once.
			PlayerPrefs.SetInt("player_money",PlayerPrefs.GetInt("player_money")+player_payout);
			PlayerPrefs.SetInt(sc.competition_class+"_points",PlayerPrefs.GetInt(sc.competition_class+"_points")+player_points);
			PlayerPrefs.Save();
		}
		
		// Shown for both outcomes, with the buttons set above deciding whether the player pulls
		// off or leaves.
		pull_results_menu.SetActive(true);
	}
	
	public void SubmitChallenge(){
		
		var cc = sc.competition_class;
		var cl = sc.competition_level;
		
		// Spaces become underscores so the class and level can go into the query string as they
		// are.
		cc = cc.Replace(" ","_");
		cl = cl.Replace(" ","_");
		
		Application.OpenURL("http://www.pullstudio.example/game_requests/pulling_usa_challenge2.php?action=SubmitChallenge&device_id="+sc.EC(PlayerPrefs.GetString("device_id"))+"&vehicle_class="+cc+"&comp_level="+cl+"&feet_pulled="+Mathf.RoundToInt(pull_distance));
	}
}
