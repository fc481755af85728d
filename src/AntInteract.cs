/*
 * Drives one ant's NavMesh behaviour, with one activity coroutine running at a time. ResetActivity
 * picks the next job by priority: the first known candy, then following the demon's transform
 * while the player is near, else idling in place and then walking home. AntRadius feeds the Candy
 * and Player enter and exit calls, and CandyInteract.ant records which ant owns a candy. Each
 * activity's timer, taken from antTimer, ends the job by choosing again, and Interact kills the
 * ant so the dead flag blocks every later reset and animator update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;

public class AntInteract : Interactable
{
    /// <summary>
    /// Base duration in seconds for each activity; with 4, the ant tries for 4 s to reach a candy,
    /// eats for 2 s, follows the player for 8 s and waits 4 s before going home.
    /// </summary>
    public float antTimer;
    public List<AudioClip> antSounds = new List<AudioClip>();
    /// <summary>
    /// Candies inside the ant's trigger radius, in arrival order; only the first entry is ever
    /// pursued.
    /// </summary>
    private List<Transform> candies = new List<Transform>();
    private AudioSource source;
    private NavMeshAgent ant;
    private Animator antAnimator;
    private Transform demon;
    private Vector3 home;
    private float stopDistance;
    private float timer;
    /// <summary>
    /// Set once a candy is claimed and kept through eating, so while it is true new candies and the
    /// player do not interrupt the current job.
    /// </summary>
    private bool toCandy;
    private bool playerNear;
    private bool eating;
    private bool dead;

    public override void Awake()
    {
        base.Awake();
        ant = GetComponent<NavMeshAgent>();
        antAnimator = GetComponent<Animator>();
        demon = SamhainManager.instance.demon.transform;
        source = GetComponent<AudioSource>();
        home = transform.position;
    }

    public override void Start()
    {
        base.Start();
        RandomizeAnt();
    }

    public override void Interact()
    {
        base.Interact();
        // Stops whichever activity coroutine is running so it cannot call ResetActivity or
        // MoveToCandy after death.
        StopAllCoroutines();

        // Play Animation & Sound
        antAnimator.SetTrigger("Dead");
        DeadSound();

        // No longer search options
        if (!dead)
        {
            Dead();
        }
    }

    public void AssignAntSound(string clipName)
    {
        // Plays every clip whose name matches; on the one AudioSource only the last match is
        // heard, and no match leaves the source untouched.
        foreach (AudioClip clip in antSounds)
        {
            if (clip.name == clipName)
            {
                PlayAntSound(clip);
            }
        }
    }

    public void CandyEnter (Transform candy)
	{
        if (!candies.Contains(candy))
        {
            candies.Add(candy);
            if (!toCandy)
            {
                ResetActivity();
            }
        }
    }

    public void CandyExit(Transform candy)
    {
        if (candies.Contains(candy))
        {
            candies.Remove(candy);
        }
    }

    public void PlayerEnter ()
	{
        playerNear = true;
        if (!toCandy)
        {
            ResetActivity();
        }
    }

    public void PlayerExit()
    {
        playerNear = false;
    }

    public void RemoveCandy(Transform candy)
	{
        StopAllCoroutines();
		candies.Remove(candy);
		ResetActivity();
	}

    void PlayAntSound(AudioClip clip)
    {
        source.clip = clip;
        source.Play();
    }

    void RandomizeAnt ()
    {
        // Rounds to one decimal: 0.87 becomes 8.7, rounds to 9 and gives 0.9, so stop distances
        // fall between 0.5 and 1.5 in steps of 0.1.
        stopDistance = Mathf.Round(Random.Range(0.5f, 1.5f) * 10) / 10;
        ant.speed = Mathf.Round(Random.Range(0.5f, 0.8f) * 10) / 10;
        antAnimator.SetFloat("walkSpeed", ant.speed * 2);
        ResetActivity();
    }

    void Dead()
    {
        ant.SetDestination(transform.position);
        dead = true;
        // Release any candy it claimed, so another ant may eat it.
        foreach (CandyInteract candy in FindObjectsOfType<CandyInteract>())
        {
            if (candy.ant == this)
            {
                candy.ant = null;
            }
        }
    }

    void ResetActivity ()
	{
        if (!dead)
        {
            StopAllCoroutines();
            toCandy = false;
            eating = false;
            if (candies.Count != 0)
            {
                // Unity's equality treats a destroyed candy as null; such an entry is dropped, and
                // RemoveCandy calls back into ResetActivity, so the list is worked through until a
                // live candy, the player or waiting is chosen.
                if (candies[0] != null)
                {
                    MoveToCandy(candies[0]);
                }
                else
                {
                    RemoveCandy(candies[0]);
                }
            }
            else if (playerNear)
            {
                MoveToPlayer();
            }
            else
            {
                Wait();
            }
        }
    }

	/// <summary>
	/// The first ant to claim a candy keeps it until it dies. Any other ant drops it from its list and moves on.
	/// </summary>
	void MoveToCandy(Transform candy) {
		// Set as owner of this candy
		if (candy.GetComponent<CandyInteract>().ant == null) {
			candy.GetComponent<CandyInteract>().ant = this;
		} 
		else if (candy.GetComponent<CandyInteract>().ant != this) {
			// The return matters: RemoveCandy has already chosen a new activity, and the lines
			// below would otherwise send this ant to a candy it does not own.
			RemoveCandy(candy);
			return;
		}

        toCandy = true;
        eating = false;
        ant.stoppingDistance = 0.25f;
        ant.SetDestination(candy.position);
        timer = antTimer;
        StartCoroutine("ToCandy", candy);
	}

	void EatCandy(Transform candy)
	{
        eating = true;
        timer = antTimer / 2;
		StartCoroutine("Eat", candy);
	}

    void MoveToPlayer()
    {
        ant.stoppingDistance = stopDistance;
        ant.SetDestination(demon.position);
        timer = antTimer * 2;
        StartCoroutine("ToPlayer");
    }

    void Wait()
    {
        ant.stoppingDistance = 0.25f;
        ant.SetDestination(transform.position);
        timer = antTimer;
        StartCoroutine("Waiting");
    }

    void GoHome()
    {
        ant.SetDestination(home);
    }

    void IdleSound ()
	{
		source.Stop();
	}

    void WalkSound()
    {
        AssignAntSound("antMove");
    }

    void EatSound()
    {
        AssignAntSound("antEat");
    }

    void DeadSound()
    {
        float pitch = Random.Range(0.8f, 1.2f);
        source.pitch = pitch;
        AssignAntSound("antDead");
    }

    IEnumerator ToCandy(Transform candy)
	{
		while (timer > 0) 
		{
			// Arrival is judged against the agent's stopping distance; if the timer runs out
			// first, the ant gives up and ResetActivity picks again, possibly the same candy.
			if (ant.remainingDistance <= ant.stoppingDistance)
			{
				EatCandy(candy);
				yield break;
			}

			timer -= Time.deltaTime;
			ant.SetDestination(candy.position);
			yield return null;
		}

        ResetActivity();
    }

	IEnumerator Eat(Transform candy)
	{
		// while not yet facing the candy
		while (Vector3.Dot(transform.forward, (candy.position - transform.position).normalized) < .9f)
		{
			// if not arrived
			if (ant.remainingDistance > ant.stoppingDistance)
			{
				// If the ant is no longer within stopping distance, MoveToCandy restarts the
				// approach with a full antTimer.
				MoveToCandy(candy);
				yield break;
			}

			Vector3 direction = (candy.position - transform.position);
			// Turns a fraction of 5 × deltaTime of the remaining angle each frame; the loop ends
			// once the dot product reaches 0.9, with the candy within roughly 26 degrees of
			// straight ahead.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 5.0f);
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            yield return null;
		}

        while (timer > 0)
        {
            // if not arrived
            if (ant.remainingDistance > ant.stoppingDistance)
            {
                MoveToCandy(candy);
                yield break;
            }

            timer -= Time.deltaTime;
            yield return null;
        }

        // Eat candy
        candy.GetComponent<CandyInteract>().EatCandy();
        RemoveCandy(candy);
    }

    IEnumerator ToPlayer()
    {
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            ant.SetDestination(demon.position);
            yield return null;
        }

        ResetActivity();
    }

    IEnumerator Waiting()
    {
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        // Waiting ends with a trip home and starts no new coroutine, so the ant stays there until
        // a candy or the player enters its radius.
        GoHome();
    }

    void Update ()
    {
        if (!dead)
        {
            if (eating)
            {
                antAnimator.SetBool("isEating", true);
            }
            else if (ant.remainingDistance > ant.stoppingDistance)
            {
                antAnimator.SetBool("isEating", false);
                antAnimator.SetBool("isWalking", true);
            }
            else if (ant.remainingDistance <= ant.stoppingDistance)
            {
                antAnimator.SetBool("isEating", false);
                antAnimator.SetBool("isWalking", false);
            }
        }
    }
}
