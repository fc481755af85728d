// A stand-in for the Unity engine's built-in components, not the engine: simple physics, sound
// and animation state that can be read back, with only the members that the game's scripts, the
// example and the tests call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => Engine.Live(c) && c.tag == "MainCamera");
	}

	/// <summary>Every collider is a sphere of its radius around its object.</summary>
	public class Collider : Component
	{
		public float radius = 0.5f;
		public bool isTrigger;
	}

	public class SphereCollider : Collider
	{
	}

	/// <summary>The ground is y = 0.</summary>
	public class CharacterController : Collider
	{
		public bool isGrounded { get; private set; }

		public void Move(Vector3 motion)
		{
			var p = transform.position + motion;
			isGrounded = p.y <= 0;
			transform.position = isGrounded ? new Vector3(p.x, 0, p.z) : p;
		}
	}

	public enum ForceMode
	{
		Impulse
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity, angularVelocity;

		public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;

		public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += torque / mass;

		// Falls, and stops on the ground at y = 0.
		void Update()
		{
			velocity.y -= 9.81f * Time.deltaTime;
			var p = transform.position + velocity * Time.deltaTime;
			if (p.y <= 0)
				(p.y, velocity) = (0, Vector3.zero);
			transform.position = p;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>The nearest collider that the ray enters within maxDistance; triggers and any it starts inside are skipped.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			foreach (var c in Engine.components.OfType<Collider>().Where(c => Engine.Live(c) && !c.isTrigger))
			{
				var toCentre = c.transform.position - origin;
				float along = Vector3.Dot(toCentre, direction.normalized);
				float enter = along - System.MathF.Sqrt(c.radius * c.radius - Vector3.Dot(toCentre, toCentre) + along * along);
				if (enter >= 0 && enter <= hitInfo.distance)
					hitInfo = new RaycastHit { transform = c.transform, distance = enter };
			}
			return hitInfo.transform != null;
		}
	}

	/// <summary>Keeps the parameters it is given; a trigger stays set until ResetTrigger.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, float> parameters = new Dictionary<string, float>();

		public void SetTrigger(string name) => parameters[name] = 1;
		public void ResetTrigger(string name) => parameters[name] = 0;
		public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public bool GetBool(string name) => GetFloat(name) != 0;
		public float GetFloat(string name) => parameters.TryGetValue(name, out var value) ? value : 0;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	/// <summary>Plays nothing aloud: isPlaying holds from Play until Stop.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }

		void Awake()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = new Color(0.2f, 0.2f, 0.2f);
	}
}

namespace UnityEngine.AI
{
	/// <summary>
	/// Goes straight to its destination at its speed, facing its way on the level, and stops within
	/// stoppingDistance: no mesh and no obstacles.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		Vector3? destination;

		public float remainingDistance => destination.HasValue ? Vector3.Distance(transform.position, destination.Value) : 0;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return true;
		}

		void Update()
		{
			if (remainingDistance <= stoppingDistance)
				return;
			var way = destination.Value - transform.position;
			transform.position += way.normalized * Mathf.Min(speed * Time.deltaTime, way.magnitude);
			transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0, way.z));
		}
	}
}
