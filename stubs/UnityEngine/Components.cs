// Stand-in for the Unity engine's built-in components and assets (UnityEngine): no renderer, no audio device, no physics engine.
namespace UnityEngine
{
    public class Material : Object
    {
        public int renderQueue;
    }

    public class Texture2D : Object { }

    public class Renderer : Component
    {
        /// <summary>
        /// Every read returns this same object, unlike Unity, where the first read gives the
        /// renderer its own copy of the material.
        /// </summary>
        public Material material = new Material ();
    }

    public class Camera : Behaviour { }

    public class HingeJoint : Component { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true once set, unlike Unity, where it turns false when the clip ends.
        /// </summary>
        public void Play () { isPlaying = true; }
    }

    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2 }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public RigidbodyConstraints constraints;
    }

    public enum ParticleSystemSimulationSpace { Local, World }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5f, startSpeed = 5f, startSize = 1f, emissionRate = 10f;
        public int maxParticles = 1000;
        public Color startColor = Color.white;
        public bool loop = true, enableEmission = true, isPlaying = true;
        public ParticleSystemSimulationSpace simulationSpace;
        public MinMaxGradient main_start_color = new MinMaxGradient { colorMin = Color.white, colorMax = Color.white };
        public bool inherit_velocity;
        public float inherit_velocity_multiplier;

        public void Play () { isPlaying = true; }
        public void Stop () { isPlaying = false; }

        public MainModule main { get { return new MainModule (this); } }
        public InheritVelocityModule inheritVelocity { get { return new InheritVelocityModule (this); } }

        public struct MinMaxGradient
        {
            public Color colorMin, colorMax;
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule (ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get { return ps.main_start_color; } set { ps.main_start_color = value; } }
        }

        public struct InheritVelocityModule
        {
            readonly ParticleSystem ps;
            internal InheritVelocityModule (ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.inherit_velocity; } set { ps.inherit_velocity = value; } }
            public float curveMultiplier { get { return ps.inherit_velocity_multiplier; } set { ps.inherit_velocity_multiplier = value; } }
        }
    }
}
