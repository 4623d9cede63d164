/*
 * Drives a vehicle's visuals and the end of a pulling run from the state of its Drivetrain and
 * input components. Awake collects the sibling components and the scene's Controller. Each frame,
 * Update turns the gauge needles, jitters the driver with speed, ends the pull once throttle,
 * clutch or rpm stay low for three seconds, and aims the chain at the sled hitch. Explosion and
 * BreakWheel put the sound controller into its finished state and alter the vehicle. SwitchCameras
 * cycles through the cameras and adds post-processing according to the saved quality level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class VehicleController : MonoBehaviour
{
    public Controller controller;
    public Drivetrain dt;
    public AxisCarController acc;
    public SoundController sc;
    public Wheelie wheelie;
    public bool auto_clutch;
    public bool is_truck;
    public float steering_multiplier = 500f;

    public GameObject[] cameras;
    public List<GameObject> cameras_list = new List<GameObject>();
    public Transform rpm_needle;
    public Transform mph_needle;
    public float needle_max_angle;
    public float max_lateral_force;
    public Transform frame;
    public Transform driver;
    public Vector3 driver_orig_location;
    public GameObject[] exhausts;
    public GameObject flames;
    public Transform chain;
    public bool explosion;
    public float shutdown_timer;
    public float throttle_timer;

    void Awake()
    {
        // The Controller is looked up by its "Controller" tag only in scenes other than "Garage".
        if (!Application.loadedLevelName.Equals("Garage"))
        {
            controller = GameObject.FindWithTag("Controller").GetComponent<Controller>();
        }
        dt = gameObject.GetComponent<Drivetrain>();
        acc = gameObject.GetComponent<AxisCarController>();
        sc = gameObject.GetComponent<SoundController>();

        // Wheelie is fetched only for non-trucks, because only the non-truck branch of BreakWheel
        // uses it.
        if (frame && !is_truck)
        {
            
            wheelie = frame.gameObject.GetComponent<Wheelie>();
        }
        // The starting position is stored so that Update jitters the driver around a fixed point
        // instead of drifting.
        if (driver)
            driver_orig_location = driver.localPosition;

        // The inspector array is copied into the list that SwitchCameras indexes.
        for (int _i = 0; _i < cameras.Length; _i++)
        {
            cameras_list.Add(cameras[_i]);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (rpm_needle)
        {
            // The angle is proportional to the share of maxRPM reached, so half of maxRPM with
            // needle_max_angle 270 gives 135 degrees.
            rpm_needle.localRotation= Quaternion.Euler(0f, dt.rpm / dt.maxRPM * needle_max_angle, 0f);
            // 2.237 turns m/s into mph, with 35 mph as full scale: 7.8 m/s is about 17.4 mph, or
            // half the maximum angle. The value is not clamped, so faster speeds push the needle
            // past needle_max_angle.
            mph_needle.localRotation= Quaternion.Euler(0f, Mathf.Abs(dt.velo*2.237f) / 35f * needle_max_angle, 0f);
        }
        // The random offset of up to 0.01 reaches full size at velo 10 or more and is zero when
        // velo is zero or below. Lerping halfway each frame smooths the jitter.
        if(driver)
            driver.localPosition = new Vector3(Mathf.Lerp(driver.localPosition.x, driver_orig_location.x + UnityEngine.Random.Range(-0.01f, 0.01f) * Mathf.Clamp01(dt.velo / 10f), 0.5f),
                driver_orig_location.y,
                Mathf.Lerp(driver.localPosition.z, driver_orig_location.z + UnityEngine.Random.Range(-0.01f, 0.01f) * Mathf.Clamp01(dt.velo / 10f), 0.5f)
                );

        
        // All three branches share throttle_timer, and the final else resets it. A low-input
        // condition must therefore hold without a break for more than 3 seconds to finish the
        // pull.
        if (controller.pulling_status == Controller.Pull_Statuses.pulling && acc.throttleInput < 0.5f)
        {
            throttle_timer += Time.deltaTime;
            if (throttle_timer > 3.0f)
            {
                controller.pulling_status = Controller.Pull_Statuses.finished;
                
            }
        }
        else if (controller.pulling_status == Controller.Pull_Statuses.starting  && acc.throttleInput < 0.25 && acc.clutchInput < 0.75f)
        {
            throttle_timer += Time.deltaTime;
            if (throttle_timer > 3.0f)
            {
                controller.pulling_status = Controller.Pull_Statuses.finished;
                
            }
        }
        else if (controller.pulling_status == Controller.Pull_Statuses.starting && dt.rpm < dt.minRPM + 0.2f * dt.minRPM)
        {
            throttle_timer += Time.deltaTime;
            if (throttle_timer > 3.0f)
            {
                controller.pulling_status = Controller.Pull_Statuses.finished;
            }
        }
        else
        {
            throttle_timer = 0f;
        }

        // The timer is never reset, so after 2 seconds at rest in total, the exhausts are switched
        // off again every frame.
        if (explosion && dt.velo < 0.1f)
        {
            shutdown_timer += Time.deltaTime;
            if (shutdown_timer > 2f)
            {
                foreach (GameObject exhaust in exhausts)
                {
                    exhaust.GetComponent<ParticleSystem>().enableEmission = false;
                }
            }
        }

        if(controller.pulling_status != Controller.Pull_Statuses.finished)
            chain.LookAt(controller.sled_controller.chain_hitch);
        else
        {
            // Once the pull is finished, the chain is reparented to the sled and its height is
            // eased toward y = 0.
            chain.parent = controller.sled;
            chain.position = new Vector3(chain.position.x, Mathf.Lerp(chain.position.y, 0f, 1.5f * Time.deltaTime), chain.position.z);
            chain.LookAt(controller.sled_controller.chain_hitch);
        }
    }

    void FixedUpdate()
    {
        

    }

    /// <summary>
    /// With first_cam_only, camera 0 is activated and all others are disabled. Otherwise the first
    /// active camera is swapped for the next one, and the last wraps to index 0. If none are
    /// active, nothing changes.
    /// </summary>
    public void SwitchCameras(bool first_cam_only)
    {
        for (int _i = 0; _i < cameras_list.Count; _i++)
        {
            if(first_cam_only)
            {
                if (_i == 0)
                {
                    cameras_list[0].SetActive(true);
                    SetupPP(cameras_list[0]);
                }
                else
                {
                    cameras_list[_i].SetActive(false);
                }
            }
            else
            {
                if (cameras_list[_i].activeSelf)
                {
                    if (_i == cameras_list.Count - 1)
                    {

                        cameras_list[_i].SetActive(false);
                        cameras_list[0].SetActive(true);
                        SetupPP(cameras_list[0]);
                    }
                    else
                    {
                        cameras_list[_i].SetActive(false);
                        cameras_list[_i + 1].SetActive(true);
                        SetupPP(cameras_list[_i + 1]);
                    }
                    return;
                }
            }
            
        }
    }

    void SetupPP(GameObject cam)
    {
        // Quality 0 adds nothing. Because the behaviour is added only once per camera, its profile
        // is set at first activation, and levels other than 1 or 2 leave it without a profile.
        if (PlayerPrefs.GetInt("quality_level") > 0)
        {
            Camera cam_cam = cam.GetComponent<Camera>();
            if (cam_cam.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>() == null)
            {
                UnityEngine.PostProcessing.PostProcessingBehaviour pp_behaviour = cam_cam.gameObject.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
                if (PlayerPrefs.GetInt("quality_level") == 1)
                {
                    pp_behaviour.profile = controller.PP_med;
                }
                else if (PlayerPrefs.GetInt("quality_level") == 2)
                {
                    pp_behaviour.profile = controller.PP_high;
                }
            }
        }
    }

    public void UseTouchControls(bool use)
    {
         // The touch clutch is offered only when the clutch is not automatic.
         acc.touch_clutch = use && !auto_clutch;
         acc.touch_throttle = use;
         
    }

    public void Explosion()
    {
        // This flag enables the timed exhaust shutdown in Update.
        explosion = true;
        sc.Explosion();

        sc.stopping = true;
        sc.finished = true;
        if(flames!=null)
            flames.SetActive(true);

    }

    public void BreakWheel()
    {
        sc.Explosion();

        sc.stopping = true;
        sc.finished = true;

        // Both branches index poweredWheels, and the non-truck branch also needs wheelie to be
        // set.
        if (is_truck)
        {

            dt.poweredWheels[1].camber = 20;
            
        }
        else
        {
            wheelie.force_down = true;
            frame.Rotate(Vector3.up, 10);
            frame.Translate(0, -0.2f, 1.25f, Space.Self);
            dt.poweredWheels[0].camber = -15;
            dt.poweredWheels[1].camber = -25;
        }
        
    }

    public void DisableExhausts()
    {
        // Emission is switched off at once, unlike the timed path in Update.
        foreach (GameObject exhaust in exhausts)
        {
            exhaust.GetComponent<ParticleSystem>().enableEmission = false;
        }
    }
}
