using System;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Plays the scene frame by frame, job by job, as a player and the engine would: it feeds input,
/// animation events and the UI's calls, and prints what the game's scripts did.
/// </summary>
public static class Program
{
	static void Say(string line) => Console.WriteLine("   " + line);

	// Each job starts on a fresh scene that has run for a tenth of a second.
	static void Job(string title)
	{
		Console.WriteLine();
		Console.WriteLine(title);
		// Every job seeds 7, as the tests do, so drawn pitches, speeds and counts repeat from run
		// to run and match what the tests expect.
		Random.InitState(7);
		// A fresh scene keeps one job's grabbed candy, dead ants or hexed pumpkins out of the
		// next.
		Scene.Build();
		Scene.Wait(0.1f);
	}

	/// <summary>
	/// Pitch is printed because the scripts draw it at random; a source that never played has no
	/// clip and reads as nothing.
	/// </summary>
	static string Played(AudioSource source) => source.clip == null ? "nothing" : $"'{source.clip.name}' at pitch {source.pitch:F2}";

	/// <summary>
	/// Indents every further line of a multi-line text by six spaces, under a Say line that opens
	/// with a line break.
	/// </summary>
	static string Quote(string text) => text.Replace("\n", "\n      ");

	public static void Main()
	{
		Job("1. Walk and jump");
		var player = Scene.move.transform;
		Scene.Hold("Vertical", -1, 0.5f);
		// 4 m/s for 0.5 s is 2 m, the distance the tests check for Vertical 1.
		Say($"Vertical -1 for 0.5 s at moveSpeed 4: the player stands at {player.position}");
		float peak = 0;
		Input.PressButton("Jump");
		for (int i = 0; i < 60; i++)
		{
			// This second press comes while the player is in the air, to show that it is ignored.
			if (i == 10)
				Input.PressButton("Jump");
			Scene.Frame();
			// Keeps the highest y over the frames; 5² / (2 × 10) puts the peak near 1.25 m.
			peak = Math.Max(peak, player.position.y);
		}
		Say($"Jump at jumpSpeed 5, gravity 10: peak {peak:F2} m, now y {player.position.y:F2}; a second Jump in the air added nothing");
		Scene.move.MoveOff();
		Scene.Wait(1.5f);
		var before = player.position;
		Input.PressButton("Jump");
		Scene.Hold("Vertical", 1, 0.5f);
		// A distance rather than a position, so any drift at all shows; 0.000 is expected.
		Say($"after MoveOff, Vertical 1 and Jump move the player by {Vector3.Distance(before, player.position):F3} m");
		Scene.move.MoveOn();
		Scene.Wait(1.5f);
		Scene.Hold("Horizontal", 1, 0.5f);
		Say($"after MoveOn, Horizontal 1 for 0.5 s: {player.position}");

		Job("2. Mouse look");
		player = Scene.move.transform;
		Scene.Hold("Mouse X", 1, 0.5f);
		Scene.Wait(0.5f);
		Say($"Mouse X 1 for 0.5 s turns the player to yaw {player.eulerAngles.y:F1}");
		Scene.Hold("Mouse Y", 50, 1);
		// A pitch up reads as 270 in 0-360 Euler angles, so 360 − 270 = 90, half of 180.
		Say($"Mouse Y 50 for 1 s pitches the camera up to {360 - Scene.look.transform.localRotation.eulerAngles.x:F1} degrees, held at half of clampInDegrees.y 180");
		float yaw = player.eulerAngles.y;
		Scene.look.LookOff();
		Scene.Wait(1.5f);
		Scene.Hold("Mouse X", 1, 0.5f);
		// Yaw is read in 0-360; with no turn the difference is 0.
		Say($"after LookOff, Mouse X 1 for 0.5 s turns the player by {Math.Abs(player.eulerAngles.y - yaw):F2} degrees");
		Scene.look.LookOn();
		Scene.Wait(1.5f);
		Scene.Hold("Mouse X", 1, 0.5f);
		Say($"after LookOn the mouse turns it again: yaw {player.eulerAngles.y:F1}");

		Job("3. Aim");
		Scene.AimAt(Scene.candy);
		Say($"aiming down at the candy selects it: highlighted {Scene.candy.isHighlighted}");
		Scene.AimAt(Scene.pumpkin);
		Say($"aiming at the pumpkin selects it ({Scene.pumpkin.isHighlighted}) and deselects the candy ({Scene.candy.isHighlighted})");
		Scene.LookAt(Scene.hiddenCandy.transform.position, 150);
		Say($"aiming at the candy behind the headstone selects {Scene.demon.currentInteractable?.name ?? "nothing"}; the pumpkin is deselected ({Scene.pumpkin.isHighlighted})");
		Scene.LookAt(Scene.move.transform.position + new Vector3(0, 1.6f, 20), 150);
		Say($"aiming at the empty sky selects {Scene.demon.currentInteractable?.name ?? "nothing"}");

		Job("4. Grab candy");
		Scene.AimAt(Scene.candy);
		// The callback gets each animation event by name; a click during Busy shows that input is
		// ignored while busy.
		Scene.Click("Fire1", e =>
		{
			if (e == "Busy")
			{
				Scene.Click("Fire1");
				Say($"Busy: isBusy {Scene.demon.isBusy}; a second click while busy triggers nothing more ({Scene.arms.GetComponent<Animator>().GetBool("grab")})");
			}
		});
		Say($"Fire1 on the candy plays {Played(Scene.demon.GetComponent<AudioSource>())}; after ActionDone and NotBusy candyCount is {Scene.samhain.candyCount}, the candy is gone ({Scene.candy == null}), isBusy {Scene.demon.isBusy}");
		Scene.Hold("Vertical", 1, 0.5f);
		Say($"moving again after NotBusy: the player stands at {Scene.move.transform.position}");

		Job("5. Throw candy");
		// Counted first, so the empty throw can be shown to add no Rigidbody.
		int lying = Object.FindObjectsOfType<Rigidbody>().Length;
		Scene.Click("Fire2");
		Say($"Fire2 with no candy throws nothing: candyCount {Scene.samhain.candyCount}, still {Object.FindObjectsOfType<Rigidbody>().Length} of {lying} candy in the scene");
		Scene.AimAt(Scene.candy);
		Scene.Click("Fire1");
		Scene.Click("Fire2");
		var thrown = Object.FindObjectsOfType<Rigidbody>().Last();
		Say($"after a grab, Fire2 throws a {thrown.gameObject.name} from the camera at {thrown.transform.position}, velocity {thrown.velocity}, spin {thrown.angularVelocity}; candyCount {Scene.samhain.candyCount}; sound {Played(Scene.demon.GetComponent<AudioSource>())}");
		Scene.Wait(1);
		Say($"a second later it lies at {thrown.transform.position}");

		Job("6. Punch an ant");
		// Job 9 shows that the first ant claims the candy and the second waits at home, so
		// punching the second leaves that claim alone.
		var ant = Scene.ants[1];
		var antAnimator = ant.GetComponent<Animator>();
		var antSource = ant.GetComponent<AudioSource>();
		Scene.WalkTo(ant.transform.position, 2.5f);
		Scene.AimAt(ant);
		Scene.Click("Fire1");
		var stopped = ant.transform.position;
		Say($"Fire1 on the ant: Dead {antAnimator.GetBool("Dead")}, sound {Played(antSource)}");
		// Cleared, so a later true Dead can only come from the second punch.
		antAnimator.ResetTrigger("Dead");
		// 6 m off along −x and −z, then back: a live ant whose radius the player crosses would
		// follow.
		Scene.WalkTo(ant.transform.position + new Vector3(-6, 0, -6), 0.5f);
		Say($"while the player walks off and back, the dead ant moves {Vector3.Distance(stopped, ant.transform.position):F3} m; its animator keeps isWalking {antAnimator.GetBool("isWalking")}");
		Scene.WalkTo(ant.transform.position, 2.5f);
		Scene.AimAt(ant);
		Scene.Click("Fire1");
		Say($"a second punch replays only Dead {antAnimator.GetBool("Dead")} and {Played(antSource)}; it still stands where it died ({ant.transform.position == stopped})");

		Job("7. Hex a pumpkin");
		var armsAnimator = Scene.arms.GetComponent<Animator>();
		Scene.AimAt(Scene.pumpkin);
		Scene.Click("Fire1");
		Say($"without hexAbility, Fire1 on the pumpkin triggers hex {armsAnimator.GetBool("hex")}; the pumpkin stays ({Scene.pumpkin != null})");
		Scene.samhain.hexAbility = true;
		Transform trail = null;
		var pumpkinAt = Scene.pumpkin.transform.position;
		Scene.Click("Fire1", e =>
		{
			if (e == "TrailOn")
			{
				// Once TrailOn has run, the trail is the finger's first child.
				trail = Scene.arms.finger.Cast<Transform>().First();
				Say($"TrailOn: a trail under the finger at local {trail.localPosition}");
			}
			else if (e == "HexSound")
				Say($"HexSound: the arms play {Played(Scene.arms.GetComponent<AudioSource>())}");
			else if (e == "TrailOff")
			{
				// Recorded before the view turns, so equal positions show the trail stays put in
				// the world.
				var left = trail.position;
				Scene.Hold("Mouse X", 1, 0.3f);
				Say($"TrailOff: the trail is detached ({trail.parent == null}) and stays at {trail.position} as the view turns ({left == trail.position})");
			}
		});
		Say($"ActionDone: the pumpkin is gone ({Scene.pumpkin == null}) and a candyBomb stands at {Object.FindObjectsOfType<candyBomb>().Single().transform.position}, where it was {pumpkinAt}");

		Job("8. Candy burst");
		// interactType 3 takes the burst path: ActionDone runs at once, with no hex animation.
		Scene.pumpkin.interactType = 3;
		Scene.AimAt(Scene.pumpkin);
		pumpkinAt = Scene.pumpkin.transform.position;
		// Counted first, so Skip below keeps only the candies the burst adds.
		int candies = Object.FindObjectsOfType<CandyInteract>().Length;
		Scene.Click("Fire1");
		Say($"with interactType 3 Fire1 bursts the pumpkin at once ({Scene.pumpkin == null}), with no animation (hex {Scene.arms.GetComponent<Animator>().GetBool("hex")})");
		// The bomb bursts in its Start, which needs a frame.
		Scene.Frame();
		var burst = Object.FindObjectsOfType<CandyInteract>().Skip(candies).ToArray();
		// candyNumber 6 spreads from 6 − 3 = 3 to 6 + 2 = 8 candies.
		Say($"on its Start the candyBomb (candyNumber 6) burst into {burst.Length} candies at the pumpkin's place ({burst.All(c => c.transform.position == pumpkinAt)}): {string.Join(", ", burst.Select(c => c.gameObject.name))}");

		Job("9. Ants");
		var (first, second) = (Scene.ants[0], Scene.ants[1]);
		var firstAnimator = first.GetComponent<Animator>();
		var agents = Scene.ants.Select(a => a.GetComponent<NavMeshAgent>()).ToArray();
		Say($"speeds {agents[0].speed} and {agents[1].speed}, walkSpeed {firstAnimator.GetFloat("walkSpeed")}; the candy in both radii is claimed by the first ant ({Scene.antCandy.ant == first}), the second ant waits at home");
		Scene.Wait(1);
		Say($"after 1 s the first ant walks ({firstAnimator.GetBool("isWalking")}) with {Played(first.GetComponent<AudioSource>())}, {Vector3.Distance(first.transform.position, Scene.antCandy.transform.position):F2} m from the candy");
		float start = Time.time;
		while (!firstAnimator.GetBool("isEating"))
			Scene.Frame();
		Say($"{Time.time - start:F1} s later it eats (isEating, {Played(first.GetComponent<AudioSource>())}), facing the candy ({Vector3.Dot(first.transform.forward, (Scene.antCandy.transform.position - first.transform.position).normalized):F2})");
		start = Time.time;
		while (Scene.antCandy != null)
			Scene.Frame();
		// One frame more lets the ant react to the destroyed candy before isEating is read.
		Scene.Frame();
		Say($"after antTimer/2 = {Time.time - start:F1} s the candy is destroyed; the ant plans again: isEating {firstAnimator.GetBool("isEating")}");
		Scene.WalkTo(new Vector3(5, 0, 4.5f), 0.2f);
		Scene.Wait(3);
		Say($"the player walks up to {Scene.move.transform.position}; both ants follow it: {string.Join(", ", Scene.ants.Select(a => $"{Vector3.Distance(a.transform.position, Scene.move.transform.position):F2} m"))} away, stop distances 0.5-1.5");
		Scene.WalkTo(Vector3.zero, 0.2f);
		start = Time.time;
		// (4, 0, 6) is the first ant's home; within 0.25 m counts as arrived.
		while (Vector3.Distance(first.transform.position, new Vector3(4, 0, 6)) > 0.25f)
			Scene.Frame();
		Say($"the player walks away; the first ant follows for the rest of 2 x antTimer, waits antTimer, then walks home: there after {Time.time - start:F1} s, and IdleSound stopped its walking sound ({!first.GetComponent<AudioSource>().isPlaying})");

		Job("10. Bubble");
		var bubbleSource = Scene.bubble.GetComponent<AudioSource>();
		float biggest = 0;
		// The largest scale is tracked before the pop, because the pop resets the scale to 0.
		while (!bubbleSource.isPlaying)
		{
			biggest = Math.Max(biggest, Scene.bubble.transform.localScale.x);
			Scene.Frame();
		}
		Say($"at {Time.time:F1} s the bubble has grown to {biggest:F2} and pops with {Played(bubbleSource)}; its scale is back to {Scene.bubble.transform.localScale.x}");
		// Stopped, so the next isPlaying marks the next pop and not the end of the first sound.
		bubbleSource.Stop();
		while (!bubbleSource.isPlaying)
			Scene.Frame();
		Say($"and again at {Time.time:F1} s, with {Played(bubbleSource)}");

		Job("11. Creep");
		var blinkAnimator = Scene.creep.GetComponent<Animator>();
		Say($"the creep starts at {Scene.creep.transform.position}, one of {Scene.creep.creepLocation.Count} locations");
		start = Time.time;
		while (!blinkAnimator.GetBool("blink"))
			Scene.Frame();
		Say($"it blinks after {Time.time - start:F1} s, facing the player on the level ({Vector3.Dot(Scene.creep.transform.forward, (Scene.move.transform.position - Scene.creep.transform.position).normalized):F2})");
		for (int touch = 0; touch < 3; touch++)
		{
			var stood = Scene.creep.transform.position;
			Scene.WalkTo(stood, 0.5f);
			Say($"the player touches it: vanish particles play ({Scene.creep.vanishParticles.isPlaying})");
			// 0.2 s covers the 0.15 s before it reappears.
			Scene.Wait(0.2f);
			var sound = Object.FindObjectsOfType<creepMoveSound>().Single();
			Say($"0.15 s later it appears at {Scene.creep.transform.position}, not where it stood ({stood != Scene.creep.transform.position}), leaving {sound.gameObject.name} at {sound.transform.position} playing {Played(sound.GetComponent<AudioSource>())}");
			// 1 s covers the move sound's clip, after which the sound removes itself.
			Scene.Wait(1);
			Say($"the move sound removes itself after its clip's 1 s: {Object.FindObjectsOfType<creepMoveSound>().Length} left");
		}

		Job("12. Kathleen the goat");
		var goat = Scene.kathleen;
		goat.Jump();
		// SendMessage makes the calls the jump clip's events would make, each passing a clip name.
		goat.SendMessage("AssignGoatSound", "goatBleat");
		goat.SendMessage("AssignHoofSound", "hoofStep");
		Say($"Jump sets jump ({goat.GetComponent<Animator>().GetBool("jump")}); the clip's events play {Played(goat.sources[0])} and {Played(goat.sources[1])}");
		// Stopped first, so a false isPlaying after "moo" shows that the unknown name started
		// nothing.
		goat.sources[0].Stop();
		goat.SendMessage("AssignGoatSound", "moo");
		Say($"AssignGoatSound(\"moo\"), a name she lacks, plays nothing: playing {goat.sources[0].isPlaying}");

		Job("13. Tips");
		var text = Scene.tips.GetComponent<Text>();
		Say($"before a tip the text is empty and transparent: alpha {text.color.a}");
		Scene.tips.StartTip();
		Scene.Wait(0.5f);
		Say($"StartTip types a character at a time with {Played(Scene.samhain.UI.GetComponent<AudioSource>())}, the skip prompt shown ({Scene.tips.transform.Cast<Transform>().Single().GetComponent<Text>().enabled}): \"{text.text}\"");
		float longest = 0;
		// shown and changed hold the last text and the time it changed; longest is the widest gap
		// between changes up to the line break.
		for (var (shown, changed) = (text.text, Time.time); !shown.EndsWith("\n"); Scene.Frame())
			if (text.text != shown)
				(longest, shown, changed) = (Math.Max(longest, Time.time - changed), text.text, Time.time);
		// 10 × 0.05 = 0.5 s, so ±20 % allows 0.4 to 0.6 s.
		Say($"before the line break it pauses {longest:F2} s, ten times the delay of 0.05 s with up to 20 % either way");
		Scene.tips.Skip();
		Say($"Skip shows the whole verse at once ({!Scene.tips.isRunning}):\n      {Quote(text.text)}");
		Scene.tips.TipsInactive();
		Scene.Wait(0.3f);
		// The interpolation reads the alpha after 0.3 s first; FadeOut then plays frames until the
		// alpha reaches 0.
		Say($"TipsInactive fades it out: alpha {text.color.a:F2} after 0.3 s, then {FadeOut(text)}");
		Scene.tips.HexTip();
		Scene.Wait(1);
		Say($"HexTip types its verse the same way: \"{text.text}\"");

		Job("14. End of the night");
		// Fetched again, because Job built a new scene and the old Text belongs to the scene
		// before it.
		text = Scene.tips.GetComponent<Text>();
		Scene.tips.EndTip();
		Scene.tips.Skip();
		Say($"with no candy, no hex and no book:\n      {Quote(text.text)}");
		// One grab sets candyCount to 1 for the verdict.
		Scene.AimAt(Scene.candy);
		Scene.Click("Fire1");
		(Scene.samhain.hexAbility, Scene.samhain.openedBook, Scene.samhain.cauldron.candyNumber) = (true, true, 13);
		// 13 candy stands against the cauldron's cost of 10.
		Scene.tips.EndTip();
		Scene.Wait(0.5f);
		Scene.tips.Skip();
		Say($"with {Scene.samhain.candyCount} candy grabbed, the hex learned, 13 candy left in the cauldron for a cost of 10, and the book opened:\n      {Quote(text.text)}");
	}

	/// <summary>
	/// Plays frames with no limit until the alpha is 0, so it returns 0.
	/// </summary>
	static float FadeOut(Text text)
	{
		while (text.color.a > 0)
			Scene.Frame();
		return text.color.a;
	}
}
