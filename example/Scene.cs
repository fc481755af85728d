using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The small scene that a Unity scene file would hold, with the inspector's values set before the
/// first frame, and the player's hands on it: input, and the animation events that the clips fire.
/// </summary>
public static class Scene
{
	public static SamhainManager samhain;
	public static ControllerMove move;
	public static ControllerLook look;
	public static DemonManager demon;
	public static DemonArmsManager arms;
	public static CandyInteract candy;
	public static CandyInteract hiddenCandy;
	public static CandyInteract antCandy;
	public static AntInteract[] ants;
	public static PumpkinInteract pumpkin;
	public static BubbleManager bubble;
	public static CreepManager creep;
	public static Kathleen kathleen;
	public static TipsManager tips;

	// The events that each of the arms' clips fires after its trigger, in order.
	static readonly Dictionary<string, string[]> clips = new Dictionary<string, string[]>
	{
		["grab"] = new[] { "Busy", "ActionDone", "NotBusy" },
		["punch"] = new[] { "Busy", "ActionDone", "NotBusy" },
		["hex"] = new[] { "Busy", "TrailOn", "HexSound", "TrailOff", "ActionDone", "NotBusy" },
	};
	static string[] antStates;

	public static AudioClip Clip(string name, float seconds = 0.5f) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

	static T Make<T>(string name, Vector3 localPosition, Transform parent = null, string tag = "Untagged") where T : Component, new()
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.parent = parent;
		g.transform.localPosition = localPosition;
		return g.AddComponent<T>();
	}

	static T Collide<T>(T owner, float radius, bool isTrigger = false) where T : Component
	{
		var collider = owner.gameObject.AddComponent<SphereCollider>();
		(collider.radius, collider.isTrigger) = (radius, isTrigger);
		return owner;
	}

	static AudioSource Source(Component owner, AudioClip clip = null)
	{
		var source = owner.gameObject.AddComponent<AudioSource>();
		(source.clip, source.playOnAwake) = (clip, false);
		return source;
	}

	static CandyInteract Candy(string name, Vector3 position)
	{
		var c = Collide(Make<CandyInteract>(name, position, null, "Candy"), 0.2f);
		c.gameObject.AddComponent<Rigidbody>();
		return c;
	}

	static AntInteract Ant(Vector3 position)
	{
		var ant = Make<NavMeshAgent>("Ant", position).gameObject;
		ant.AddComponent<Animator>();
		Source(ant.transform);
		var ai = Collide(ant.AddComponent<AntInteract>(), 0.3f);
		(ai.interactType, ai.antTimer) = (2, 4);
		ai.antSounds.AddRange(new[] { Clip("antMove"), Clip("antEat"), Clip("antDead") });
		Collide(Make<AntRadius>("Radius", Vector3.zero, ant.transform), 3, true);
		return ai;
	}

	/// <summary>Empties the world and lays the scene out afresh; nothing wakes before the first frame.</summary>
	public static void Build()
	{
		Engine.Reset();
		samhain = Make<SamhainManager>("SamhainManager", Vector3.zero);
		foreach (var name in new[] { "candyCorn", "lollipop" })
		{
			var prefab = Candy(name, Vector3.zero).gameObject;
			prefab.SetActive(false);
			samhain.candy.Add(prefab);
		}
		samhain.UI = Make<UIManager>("UI", Vector3.zero);
		samhain.UI.UISounds.Add(Clip("marker1", 0.05f));
		Source(samhain.UI);
		samhain.cauldron = Make<Cauldron>("Cauldron", new Vector3(8, 0, -4));
		samhain.cauldron.cost = 10;

		// The player, its camera and the arms under it.
		move = Make<ControllerMove>("Player", Vector3.zero, null, "Player");
		(move.moveSpeed, move.jumpSpeed, move.gravity) = (4, 5, 10);
		move.gameObject.AddComponent<CharacterController>().radius = 0.3f;
		demon = samhain.demon = move.gameObject.AddComponent<DemonManager>();
		demon.interactRange = 4;
		demon.demonSounds.AddRange(new[] { Clip("candyGrab"), Clip("candyThrow") });
		Source(demon);
		look = Make<ControllerLook>("Camera", new Vector3(0, 1.6f, 0), move.transform, "MainCamera");
		look.gameObject.AddComponent<Camera>();
		arms = Make<DemonArmsManager>("Arms", new Vector3(0, -0.3f, 0.3f), look.transform);
		arms.gameObject.AddComponent<Animator>();
		Source(arms, Clip("hexCast"));
		arms.finger = new GameObject("Finger").transform;
		arms.finger.parent = arms.transform;
		arms.finger.localPosition = new Vector3(0.1f, 0, 0.3f);
		arms.trailPrefab = new GameObject("Trail");
		arms.trailPrefab.SetActive(false);

		// Candy before the player, and more behind a headstone.
		candy = Candy("candy", new Vector3(0, 0, 2));
		hiddenCandy = Candy("candy", new Vector3(2, 0, 2));
		Collide(new GameObject("Headstone").transform, 0.4f).position = new Vector3(1, 0.8f, 1);

		// Two ants, both in reach of one candy.
		ants = new[] { Ant(new Vector3(4, 0, 6)), Ant(new Vector3(6, 0, 6)) };
		antStates = new string[ants.Length];
		antCandy = Candy("candy", new Vector3(5, 0, 7.5f));

		pumpkin = Collide(Make<PumpkinInteract>("Pumpkin", new Vector3(-2, 0, 2.5f)), 0.4f);
		pumpkin.interactType = 1;
		var bomb = Make<candyBomb>("CandyBomb", Vector3.zero);
		bomb.candyNumber = 6;
		bomb.gameObject.SetActive(false);
		pumpkin.candyBomb = bomb.gameObject;

		bubble = Make<BubbleManager>("Bubble", new Vector3(-6, 1, 0));
		bubble.bubbleSpeed = 3;
		bubble.transform.localScale = Vector3.zero;
		Source(bubble, Clip("bubblePop"));

		var locations = new GameObject("CreepLocations");
		locations.transform.position = new Vector3(0, 0, -8);
		for (int x = -4; x <= 4; x += 4)
		{
			var location = new GameObject("CreepLocation").transform;
			location.parent = locations.transform;
			location.localPosition = new Vector3(x, 0, 0);
		}
		creep = Collide(Make<CreepManager>("Creep", Vector3.zero), 0.5f, true);
		(creep.demon, creep.creepLocations) = (move.transform, locations);
		creep.gameObject.AddComponent<Animator>();
		creep.vanishParticles = creep.gameObject.AddComponent<ParticleSystem>();
		var moveSound = Make<creepMoveSound>("CreepMoveSound", Vector3.zero);
		moveSound.gameObject.AddComponent<AudioSource>().clip = Clip("creepMove", 1);
		moveSound.gameObject.SetActive(false);
		creep.creepMoveSound = moveSound.gameObject;

		kathleen = Make<Kathleen>("Kathleen", new Vector3(8, 0, -2));
		kathleen.gameObject.AddComponent<Animator>();
		Source(kathleen);
		Source(kathleen);
		kathleen.goatSounds.Add(Clip("goatBleat"));
		kathleen.hoofSounds.Add(Clip("hoofStep"));

		tips = Make<TipsManager>("Tips", Vector3.zero);
		tips.delay = 0.05f;
		tips.gameObject.AddComponent<Text>();
		var skip = Make<SkipManager>("Skip", Vector3.zero, tips.transform).gameObject.AddComponent<Text>();
		(skip.text, skip.enabled) = ("Skip", false);
	}

	/// <summary>One frame of 0.02 s; then each ant's animator fires the sound event of the state it is in now.</summary>
	public static void Frame()
	{
		Engine.Frame(0.02f);
		for (int i = 0; i < ants.Length; i++)
		{
			var animator = ants[i].GetComponent<Animator>();
			var state = animator.GetBool("isEating") ? "EatSound" : animator.GetBool("isWalking") ? "WalkSound" : "IdleSound";
			if (state != antStates[i])
				ants[i].SendMessage(antStates[i] = state);
		}
	}

	public static void Wait(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.02f)
			Frame();
	}

	/// <summary>Holds the axis at the value, frame by frame, for the given time.</summary>
	public static void Hold(string axis, float value, float seconds)
	{
		for (float t = 0; t < seconds; t += 0.02f)
		{
			Input.SetAxis(axis, value);
			Frame();
		}
	}

	/// <summary>
	/// Presses the button for a frame; then the clip that the arms were triggered to play fires its
	/// events 0.3 s apart, and afterEvent sees each.
	/// </summary>
	public static void Click(string button, Action<string> afterEvent = null)
	{
		Input.PressButton(button);
		Frame();
		var animator = arms.GetComponent<Animator>();
		foreach (var clip in clips)
			if (animator.GetBool(clip.Key))
			{
				animator.ResetTrigger(clip.Key);
				foreach (var e in clip.Value)
				{
					arms.SendMessage(e);
					Wait(0.3f);
					afterEvent?.Invoke(e);
				}
			}
	}

	/// <summary>Moves the mouse toward the point for the given frames, as a player would.</summary>
	public static void LookAt(Vector3 point, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			LookToward(point);
			Frame();
		}
	}

	/// <summary>Moves the mouse toward the target until the aim selects it; false if it never does.</summary>
	public static bool AimAt(Component target)
	{
		for (int i = 0; i < 300 && demon.currentInteractable != target; i++)
		{
			LookToward(target.transform.position);
			Frame();
		}
		return demon.currentInteractable == target;
	}

	static void LookToward(Vector3 point)
	{
		var camera = look.transform;
		var to = Quaternion.Inverse(camera.rotation) * (point - camera.position);
		Input.SetAxis("Mouse X", MathF.Atan2(to.x, to.z) * 2);
		Input.SetAxis("Mouse Y", MathF.Atan2(to.y, MathF.Sqrt(to.x * to.x + to.z * to.z)) * 2);
	}

	/// <summary>Walks the player toward the point with the movement axes until it is within reach on the level.</summary>
	public static void WalkTo(Vector3 point, float reach)
	{
		for (int i = 0; i < 1000; i++)
		{
			var to = Quaternion.Inverse(move.transform.rotation) * (point - move.transform.position);
			to.y = 0;
			if (to.magnitude <= reach)
				return;
			Input.SetAxis("Horizontal", to.normalized.x);
			Input.SetAxis("Vertical", to.normalized.z);
			Frame();
		}
	}
}
