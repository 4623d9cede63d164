// Stand-in for the vehicle physics asset (Drivetrain, CarDynamics, AxisCarController, wheels, cameras, sound).
// The Drivetrain works each physics step from the pedals, the clutch, the boost and the track grip.
using System;
using UnityEngine;

// The player's pedals: throttle 0..1; clutch 1 is the pedal down (disengaged).
public class AxisCarController : MonoBehaviour
{
    public float throttleInput, clutchInput;
    public bool touch_throttle, touch_clutch;
}

public struct CarPhysicMaterial
{
    public float grip;
}

// The grips of the surfaces the tires meet; [3] is the pulling track.
public class CarDynamics : MonoBehaviour
{
    public CarPhysicMaterial[] physicMaterials = {
        new CarPhysicMaterial { grip = 1f }, new CarPhysicMaterial { grip = 1f },
        new CarPhysicMaterial { grip = 1f }, new CarPhysicMaterial { grip = 1f }
    };
}

public class Wheel : MonoBehaviour
{
    public float camber;
}

public class CarCameras : MonoBehaviour
{
    public Transform target;
    public float yawAngle;
}

public class SoundController : MonoBehaviour
{
    public bool stopping, finished;
    public void Explosion () { Console.WriteLine ("sound: explosion"); }
}

public class Drivetrain : MonoBehaviour
{
    public float rpm, minRPM = 800f, maxRPM = 3000f, throttle, velo, wheelTireVelo, engine_temp, turbo_psi;
    public bool has_turbo;
    public Wheel[] poweredWheels;
    public float top_speed = 6f;       // m/s at full power and no load
    public float track_length = 120f;  // m pulled at which the sled's load matches full power
    AxisCarController acc;
    CarDynamics cd;

    void Start ()
    {
        acc = GetComponent<AxisCarController> ();
        cd = GetComponent<CarDynamics> ();
        rpm = minRPM;
    }

    void FixedUpdate ()
    {
        float step = Time.deltaTime;
        throttle = acc.throttleInput;
        float engaged = 1f - acc.clutchInput;
        // An engaged clutch at low speed holds the engine down; held in, the engine revs free.
        float lug = engaged * (1f - Mathf.Clamp01 (velo / top_speed));
        rpm = Mathf.Lerp (rpm, minRPM + (maxRPM - minRPM) * throttle * (1f - 0.4f * lug), 4f * step);
        float rev = (rpm - minRPM) / (maxRPM - minRPM);
        turbo_psi = has_turbo ? Mathf.Lerp (turbo_psi, 60f * rev * rev, 2f * step) : 0f;
        float boost = has_turbo ? 0.7f + 0.3f * Mathf.Clamp01 (turbo_psi / 30f) : 1f;
        // The sled's weight moves forward as it is pulled, so the load grows with the distance.
        float load = transform.position.z / track_length;
        float power = throttle * engaged * boost * cd.physicMaterials [3].grip;
        velo = Mathf.Lerp (velo, top_speed * Math.Max (0f, power - load), 2f * step);
        wheelTireVelo = velo + top_speed * power * Mathf.Clamp01 (load);
        engine_temp = Mathf.Lerp (engine_temp, 10f * rev, 0.2f * step);
        transform.position += transform.forward * velo * step;
    }
}
