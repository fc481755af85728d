/*
 * Drives the example scene through xUnit by feeding input, advancing frames and then reading
 * positions, animator parameters, audio clips and text. Each test covers one player, creature or
 * tip behaviour. Each test gets a scene rebuilt by the constructor with the random seed fixed at
 * 7, so random draws such as pitches and candy counts repeat from run to run. The tests reach the
 * scene through static members of Scene that they all share, so they must run one at a time, as
 * the assembly attribute sets. Until is the common wait: it plays frames until a condition holds
 * or a time budget is spent.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of ../shared/JOBS.md, through the example's scene, then the rules the jobs rest on.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Runs before each test in this order: seed first, then build, then a 0.1 s settle, so any
	/// random draw made while building already follows seed 7.
	/// </summary>
	public JobTests()
	{
		Random.InitState(7);
		Scene.Build();
		Scene.Wait(0.1f);
	}

	// Plays frames until the condition holds, for at most the given time.
	static bool Until(Func<bool> condition, float seconds)
	{
		// Counts 0.02 s per frame played, so a 1 s budget allows about 50 frames. The condition is
		// tested once more after the loop, so one that turns true on the last frame still passes,
		// and one that is already true plays no frame.
		for (float t = 0; t < seconds && !condition(); t += 0.02f)
			Scene.Frame();
		return condition();
	}

	static AudioSource Source(Component owner) => owner.GetComponent<AudioSource>();

	/// <summary>
	/// Holding Vertical at 1 for 0.5 s must give a z of 2 to one decimal place, a walking speed
	/// near 4 units a second. The same 2-unit step is expected sideways once movement is back on.
	/// </summary>
	[Fact]
	public void WalkAndJump()
	{
		var player = Scene.move.transform;
		Scene.Hold("Vertical", 1, 0.5f);
		Assert.Equal(2, player.position.z, 1);
		Input.PressButton("Jump");
		Scene.Frame();
		Assert.True(Until(() => player.position.y > 1, 1));
		// An exact 0 means the landing puts the player back at ground height, not merely near it.
		Assert.True(Until(() => player.position.y == 0, 1));

		Scene.move.MoveOff();
		Scene.Wait(1.5f);
		var still = player.position;
		Input.PressButton("Jump");
		Scene.Hold("Horizontal", 1, 0.5f);
		// MoveOff must also stop jumping: after a Jump press and half a second of Horizontal, the
		// position stays within the 1e-5 that Vector3 == allows.
		Assert.True(still == player.position);

		Scene.move.MoveOn();
		Scene.Wait(1.5f);
		Scene.Hold("Horizontal", 1, 0.5f);
		Assert.Equal(2, player.position.x - still.x, 1);
	}

	[Fact]
	public void MouseLook()
	{
		Scene.Hold("Mouse X", 1, 0.5f);
		float yaw = Scene.move.transform.eulerAngles.y;
		Assert.InRange(yaw, 1, 180);
		Scene.Hold("Mouse Y", 50, 1);
		// 50 units of Mouse Y for 1 s land exactly on 270, which is -90 read back within 0-360, so
		// the pitch has stopped at a bound rather than growing with the input.
		Assert.Equal(270, Scene.look.transform.localRotation.eulerAngles.x, 1);

		Scene.look.LookOff();
		Scene.Wait(1.5f);
		yaw = Scene.move.transform.eulerAngles.y;
		Scene.Hold("Mouse X", 1, 0.5f);
		// This is an exact float comparison: with look off, no yaw at all may be added.
		Assert.Equal(yaw, Scene.move.transform.eulerAngles.y);
		Scene.look.LookOn();
		Scene.Wait(1.5f);
		Scene.Hold("Mouse X", 1, 0.5f);
		Assert.NotEqual(yaw, Scene.move.transform.eulerAngles.y);
	}

	[Fact]
	public void AimSelectsOneAndHiddenOrNothingSelectsNone()
	{
		Assert.True(Scene.AimAt(Scene.candy));
		Assert.True(Scene.candy.isHighlighted);
		// Aiming at the pumpkin drops the candy's highlight, so at most one interactable is
		// highlighted at a time.
		Assert.True(Scene.AimAt(Scene.pumpkin));
		Assert.False(Scene.candy.isHighlighted);
		// Looking straight at hiddenCandy selects nothing and also clears the pumpkin's highlight.
		Scene.LookAt(Scene.hiddenCandy.transform.position, 150);
		Assert.Null(Scene.demon.currentInteractable);
		Assert.False(Scene.pumpkin.isHighlighted || Scene.hiddenCandy.isHighlighted);
		// The point (0, 1.6, 20), with nothing on it, also leaves no current interactable.
		Scene.LookAt(new Vector3(0, 1.6f, 20), 150);
		Assert.Null(Scene.demon.currentInteractable);
	}

	[Fact]
	public void GrabCandyWhileClickingWhenBusyDoesNothing()
	{
		var arms = Scene.arms.GetComponent<Animator>();
		Scene.AimAt(Scene.candy);
		// The callback runs on each animation event. At Busy the grab is under way, and a second
		// Fire1 must not set grab again.
		Scene.Click("Fire1", e =>
		{
			if (e == "Busy")
			{
				Assert.True(Scene.demon.isBusy);
				Scene.Click("Fire1");
				Assert.False(arms.GetBool("grab"));
			}
		});
		// Once the click is done, the test expects the grab sound, one candy counted and the candy
		// gone. Busy must then be cleared, so that Vertical moves the player again.
		Assert.Equal("candyGrab", Source(Scene.demon).clip.name);
		Assert.Equal(1, Scene.samhain.candyCount);
		Assert.True(Scene.candy == null);
		Assert.False(Scene.demon.isBusy);
		var at = Scene.move.transform.position;
		Scene.Hold("Vertical", 1, 0.5f);
		Assert.NotEqual(at.z, Scene.move.transform.position.z);
	}

	[Fact]
	public void ThrowCandyOnlyWithCandy()
	{
		// The bodies are counted first, so the test can show that a throw without candy adds no
		// rigidbody and plays no clip.
		int lying = Object.FindObjectsOfType<Rigidbody>().Length;
		Scene.Click("Fire2");
		Assert.Equal(lying, Object.FindObjectsOfType<Rigidbody>().Length);
		Assert.Null(Source(Scene.demon).clip);

		Scene.samhain.candyCount = 2;
		Scene.Click("Fire2");
		// Last() takes the newest body, so this relies on FindObjectsOfType listing it after the
		// bodies already lying in the scene.
		var thrown = Object.FindObjectsOfType<Rigidbody>().Last();
		Assert.EndsWith("(Clone)", thrown.gameObject.name);
		// The velocity is not normalized, so this asks for more than 0.9 of speed along the look
		// direction rather than setting an angle limit.
		Assert.True(Vector3.Dot(thrown.velocity, Scene.look.transform.forward) > 0.9f);
		Assert.True(thrown.angularVelocity.magnitude > 50);
		Assert.Equal(1, Scene.samhain.candyCount);
		Assert.Equal("candyThrow", Source(Scene.demon).clip.name);
	}

	[Fact]
	public void PunchKillsTheAntOnceAndItNeverPlansAgain()
	{
		var ant = Scene.ants[1];
		var animator = ant.GetComponent<Animator>();
		Scene.WalkTo(ant.transform.position, 2.5f);
		Assert.True(Scene.AimAt(ant));
		Scene.Click("Fire1");
		Assert.True(animator.GetBool("Dead"));
		Assert.Equal("antDead", Source(ant).clip.name);
		Assert.InRange(Source(ant).pitch, 0.8f, 1.2f);
		var died = ant.transform.position;
		animator.ResetTrigger("Dead");

		// The player walks off and back through its radius: a live ant would follow.
		Scene.WalkTo(died + new Vector3(-6, 0, -6), 0.5f);
		Scene.WalkTo(died, 2.5f);
		Scene.Wait(2);
		// The dead ant stays where it fell, within 1e-5, after the player has walked out and back,
		// and the second punch moves it no further.
		Assert.True(died == ant.transform.position);
		Scene.AimAt(ant);
		Scene.Click("Fire1");
		Assert.True(animator.GetBool("Dead"));
		Assert.True(died == ant.transform.position);
	}

	[Fact]
	public void PunchingTheCandysOwnerLetsAnotherAntEatIt()
	{
		Assert.Same(Scene.ants[0], Scene.antCandy.ant);
		Scene.WalkTo(Scene.ants[0].transform.position, 2.5f);
		Assert.True(Scene.AimAt(Scene.ants[0]));
		Scene.Click("Fire1");
		// The candy rolls out of reach and back: the other ant takes it up.
		var at = Scene.antCandy.transform.position;
		// The candy is moved out and back over two frames, one frame each way. After that ants[1]
		// owns the candy and eats it within 8 s.
		Scene.antCandy.transform.position = at + new Vector3(0, 0, 10);
		Scene.Frame();
		Scene.antCandy.transform.position = at;
		Scene.Frame();
		Assert.Same(Scene.ants[1], Scene.antCandy.ant);
		Assert.True(Until(() => Scene.antCandy == null, 8));
	}

	[Fact]
	public void GrabbingAnAntsCandyMakesItPlanAgain()
	{
		var animator = Scene.ants[0].GetComponent<Animator>();
		Scene.WalkTo(Scene.antCandy.transform.position, 1.5f);
		Assert.True(Scene.AimAt(Scene.antCandy));
		Scene.Click("Fire1");
		Assert.True(Scene.antCandy == null);
		// Taking the candy stops eating at once, and no eating starts during the next 6 s.
		Assert.False(animator.GetBool("isEating"));
		Assert.False(Until(() => animator.GetBool("isEating"), 6));
	}

	[Fact]
	public void HexAPumpkinOnlyWithHexAbility()
	{
		var arms = Scene.arms.GetComponent<Animator>();
		Scene.AimAt(Scene.pumpkin);
		Scene.Click("Fire1");
		// Without hexAbility the click leaves hex unset and the pumpkin in place.
		Assert.False(arms.GetBool("hex"));
		Assert.True(Scene.pumpkin != null);

		Scene.samhain.hexAbility = true;
		var at = Scene.pumpkin.transform.position;
		Transform trail = null;
		Scene.Click("Fire1", e =>
		{
			if (e == "TrailOn")
				trail = Scene.arms.finger.Cast<Transform>().Single();
			else if (e == "HexSound")
				Assert.InRange(Source(Scene.arms).pitch, 0.8f, 1.2f);
			else if (e == "TrailOff")
				Assert.Null(trail.parent);
		});
		Assert.True(Source(Scene.arms).isPlaying);
		Assert.True(Scene.pumpkin == null);
		// The single candyBomb sits exactly where the pumpkin stood.
		Assert.True(at == Object.FindObjectsOfType<candyBomb>().Single().transform.position);
	}

	[Fact]
	public void CandyBurstSpawnsCandyNumberLessThreeToPlusTwo()
	{
		// interactType 3 runs ActionDone at once, with no animation.
		Scene.pumpkin.interactType = 3;
		Scene.AimAt(Scene.pumpkin);
		Scene.Click("Fire1");
		Assert.True(Scene.pumpkin == null);
		Assert.False(Scene.arms.GetComponent<Animator>().GetBool("hex"));
		// Holds the distinct per-burst increases in the number of CandyInteract objects.
		var counts = new System.Collections.Generic.HashSet<int>();
		// Burst 0 counts the bomb the pumpkin left. Bursts 1 to 59 each copy an existing bomb to
		// the origin. With seed 7, the 60 bursts must between them produce every count from 3 to 8
		// and no other.
		for (int burst = 0; burst < 60; burst++)
		{
			int before = Object.FindObjectsOfType<CandyInteract>().Length;
			if (burst > 0)
				Object.Instantiate(Object.FindObjectsOfType<candyBomb>()[0].gameObject, Vector3.zero, Quaternion.identity);
			Scene.Frame();
			counts.Add(Object.FindObjectsOfType<CandyInteract>().Length - before);
		}
		Assert.Equal(new[] { 3, 4, 5, 6, 7, 8 }, counts.OrderBy(n => n));
	}

	[Fact]
	public void AntsClaimEatFollowThenWaitAndGoHome()
	{
		var (first, second) = (Scene.ants[0], Scene.ants[1]);
		var animator = first.GetComponent<Animator>();
		Assert.Same(first, Scene.antCandy.ant);
		// The owner must start walking within 1 s while the other ant stays still.
		Assert.InRange(first.GetComponent<UnityEngine.AI.NavMeshAgent>().speed, 0.5f, 0.8f);
		Assert.True(Until(() => animator.GetBool("isWalking"), 1));
		Assert.False(second.GetComponent<Animator>().GetBool("isWalking"));
		Assert.Equal("antMove", Source(first).clip.name);
		Assert.True(Until(() => animator.GetBool("isEating"), 4));
		Assert.Equal("antEat", Source(first).clip.name);
		float start = Time.time;
		Assert.True(Until(() => Scene.antCandy == null, 3));
		// Precision 0 rounds both values to whole numbers, so eating may take anywhere from 1.5 to
		// 2.5 s.
		Assert.Equal(2, Time.time - start, 0);

		Scene.WalkTo(new Vector3(5, 0, 4.5f), 0.2f);
		Scene.Wait(3);
		foreach (var ant in Scene.ants)
			Assert.InRange(Vector3.Distance(ant.transform.position, Scene.move.transform.position), 0.4f, 1.6f);
		Scene.WalkTo(Vector3.zero, 0.2f);
		// Out of reach, it follows for the rest of 2 x antTimer, waits antTimer, then walks home.
		Assert.True(animator.GetBool("isWalking"));
		Assert.True(Until(() => !animator.GetBool("isWalking"), 8));
		// Stopping more than 1 unit from (4, 0, 6) shows the ant waits away from that point before
		// it walks there within the later 16 s.
		Assert.True(Vector3.Distance(first.transform.position, new Vector3(4, 0, 6)) > 1);
		Assert.False(Until(() => animator.GetBool("isWalking"), 3.5f));
		Assert.True(Until(() => Vector3.Distance(first.transform.position, new Vector3(4, 0, 6)) <= 0.25f, 16));
		Scene.Frame();
		// One frame after arriving, the ant's sound has stopped.
		Assert.False(Source(first).isPlaying);
	}

	[Fact]
	public void BubbleGrowsPopsAndStartsAgain()
	{
		var source = Source(Scene.bubble);
		Assert.True(Until(() => Scene.bubble.transform.localScale.x > 0.4f, 3));
		Assert.True(Until(() => source.isPlaying, 3));
		Assert.InRange(source.pitch, 0.5f, 1.5f);
		// The moment the pop sound starts, the scale is exactly 0 again.
		Assert.Equal(0, Scene.bubble.transform.localScale.x);
		// Stopping the sound by hand shows that a new grow-and-pop cycle starts it again within 5
		// s.
		source.Stop();
		Assert.True(Until(() => source.isPlaying, 5));
	}

	[Fact]
	public void CreepBlinksFacesThePlayerAndMovesElsewhereOnTouch()
	{
		Assert.True(Until(() => Scene.creep.GetComponent<Animator>().GetBool("blink"), 4));
		var toPlayer = (Scene.move.transform.position - Scene.creep.transform.position).normalized;
		// Both vectors are unit length, so a dot product above 0.99 means the creep faces the
		// player to within about 8 degrees.
		Assert.True(Vector3.Dot(Scene.creep.transform.forward, toPlayer) > 0.99f);
		// The test touches the creep four times in a row, each time at wherever the creep went
		// last.
		for (int touch = 0; touch < 4; touch++)
		{
			var stood = Scene.creep.transform.position;
			Scene.WalkTo(stood, 0.5f);
			Assert.True(Scene.creep.vanishParticles.isPlaying);
			Scene.Wait(0.2f);
			Assert.False(stood == Scene.creep.transform.position);
			// A single creepMoveSound is left at the old spot, already playing, and it is gone
			// after one more second.
			var sound = Object.FindObjectsOfType<creepMoveSound>().Single();
			Assert.True(stood == sound.transform.position);
			Assert.True(Source(sound).isPlaying);
			Scene.Wait(1);
			Assert.Empty(Object.FindObjectsOfType<creepMoveSound>());
		}
	}

	[Fact]
	public void KathleenJumpsAndPlaysOnlyTheSoundsSheHas()
	{
		var goat = Scene.kathleen;
		goat.Jump();
		// The goat has no clip under the name moo, so nothing plays on sources[0]. The named bleat
		// then goes to sources[0] and the hoof step to sources[1].
		goat.SendMessage("AssignGoatSound", "moo");
		Assert.False(goat.sources[0].isPlaying);
		goat.SendMessage("AssignGoatSound", "goatBleat");
		goat.SendMessage("AssignHoofSound", "hoofStep");
		Assert.True(goat.GetComponent<Animator>().GetBool("jump"));
		Assert.Equal("goatBleat", goat.sources[0].clip.name);
		Assert.Equal("hoofStep", goat.sources[1].clip.name);
		Assert.True(goat.sources[1].isPlaying);
	}

	[Fact]
	public void TipsTypeBoldWithPausesSkipAndFade()
	{
		var text = Scene.tips.GetComponent<Text>();
		Scene.tips.StartTip();
		Assert.True(Scene.tips.transform.Cast<Transform>().Single().GetComponent<Text>().enabled);
		Scene.Wait(0.1f);
		// After 0.1 s, L is finished and o, the newest character, is wrapped in bold grey tags.
		Assert.Equal("L<b><color=grey>o</color></b>", text.text);
		Assert.True(Source(Scene.samhain.UI).isPlaying);
		Assert.Equal(1, text.color.a);

		// The character before a line break stays up ten times the delay, +-20 %.
		Assert.True(Until(() => text.text.EndsWith("unforgiving<b><color=grey>.</color></b>"), 5));
		Scene.Frame();
		Scene.Frame();
		float start = Time.time;
		Assert.True(Until(() => text.text.EndsWith("\n"), 1));
		Assert.InRange(Time.time - start, 0.35f, 0.65f);

		// Skip prints the whole tip at once, trailing space included.
		Scene.tips.Skip();
		Assert.StartsWith("Lo, it is Samhain", text.text);
		Assert.EndsWith("genre is based. ", text.text);
		Scene.tips.TipsInactive();
		// TipsInactive fades alpha from 1 to 0 within 2 s. HexTip then starts a new tip from its
		// first letter.
		Assert.True(Until(() => text.color.a == 0, 2));
		Scene.tips.HexTip();
		Scene.Wait(0.1f);
		Assert.StartsWith("B", text.text);
	}

	/// <summary>
	/// The candy-count cases test the edges 0, 24, 25, 49, 50, 99 and 100, and each range gives its
	/// own verdict. With hex, candyNumber over the cost of 20 picks the tip verdict: 1 over is a
	/// lack of tip, 2 is appropriate, 5 is generous and 10 is excessive. Without hex, Kathleen may
	/// appear only together with the potion line.
	/// </summary>
	[Theory]
	[InlineData(0, false, 0, "failed to return")]
	[InlineData(24, false, 0, "miniscule")]
	[InlineData(25, false, 0, "modest haul")]
	[InlineData(49, false, 0, "modest haul")]
	[InlineData(50, false, 0, "quite a bounty")]
	[InlineData(99, false, 0, "quite a bounty")]
	[InlineData(100, false, 0, "glorious as 100")]
	[InlineData(1, true, 21, "lack of tip")]
	[InlineData(1, true, 22, "appropriate")]
	[InlineData(1, true, 25, "generous")]
	[InlineData(1, true, 30, "excessive")]
	public void EndTipVerdictFollowsCandyHexAndTip(int candyCount, bool hex, int cauldron, string verdict)
	{
		(Scene.samhain.candyCount, Scene.samhain.hexAbility) = (candyCount, hex);
		(Scene.samhain.cauldron.cost, Scene.samhain.cauldron.candyNumber) = (20, cauldron);
		// EndTip reads the values set above. Skip then prints the whole tip, so the checks below
		// see all of it.
		Scene.tips.EndTip();
		Scene.Wait(0.1f);
		Scene.tips.Skip();
		var text = Scene.tips.GetComponent<Text>().text;
		Assert.Contains(verdict, text);
		Assert.Equal(hex, text.Contains("Kathleen The Goat"));
		Assert.Equal(hex, text.Contains("Kathleen") && !text.Contains("potion Kathleen could make"));
		Assert.Contains("Tome eludes thee", text);
	}
}
