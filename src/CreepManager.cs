using UnityEngine;
using System.Collections.Generic;

public class CreepManager : MonoBehaviour
{
	public Transform demon;
	public ParticleSystem vanishParticles;

	public GameObject creepLocations;
	public GameObject creepMoveSound;
	public List<Transform> creepLocation = new List<Transform>();
	List<Transform> availableLocation = new List<Transform>();

	float secondsToBlink;

	private Animator creepAnimator;
	private Vector3 targetPos;

	void Awake()
	{
		// Iterating a Transform yields its direct children. The ID check keeps the container
		// object itself out of the list.
		foreach (Transform point in creepLocations.GetComponentInChildren<Transform>())
		{
			if (point.gameObject.GetInstanceID() != creepLocations.GetInstanceID()) {
				creepLocation.Add(point);
			}
		}

		creepAnimator = GetComponent<Animator>();
		// Set the random position of the Creep before randomizing.
		int rand = Random.Range(0, creepLocation.Count);
		transform.position = creepLocation[rand].position;
	}

	void Start()
	{
		ResetList();
		SetBlink();
	}


        /// <summary>
        /// Rebuilds the choices as every location except the one at the current position. The loop
        /// runs backwards so a removal does not skip the next entry.
        /// </summary>
        void ResetList()
        { 
		// Use the Creep location to choose from the list of locations available at that time.
		availableLocation = new List<Transform>(creepLocation);

		// Remove current Creep location from the list of available locations.
		for (int i = availableLocation.Count - 1; i >= 0; i--) {
			if (availableLocation[i].position == transform.position) {
				availableLocation.Remove(availableLocation[i]);
			}
		}
	}
        void SetBlink()
        {
            // Call the Creep to blink on random time intervals.
            secondsToBlink = Random.Range(0.5f, 4f);
            // Blink reschedules itself each time, so blinking repeats at 0.5-4 second intervals
            // for the object's lifetime.
            Invoke("Blink", secondsToBlink);
        }

        void Blink()
        {
            creepAnimator.SetTrigger("blink");

            // Set a new random wait time for the Creep's next blink.
            SetBlink();

        }

        void MoveCreep()
        {
        // Spawn the creep's move sound at the location it is leaving.
        Instantiate(this.creepMoveSound, transform.position, Quaternion.identity);

		// Choose a new, random location from the available Creep locations.
		int rand = Random.Range(0, availableLocation.Count);
		// The current spot was excluded, so the creep always lands somewhere else. With one
		// location the list is empty and this throws.
		transform.position = availableLocation[rand].position;

		// Reset the list before another choice is made.
		ResetList();
        }

	// on touch, play particle, invoke creepmove.
	void OnTriggerEnter(Collider playerCollider)
	{
		if (playerCollider.tag == "Player")
        {
            vanishParticles.Play();
			// The short delay lets the vanish particles start before the creep jumps.
			Invoke("MoveCreep", 0.15f);
		}
    }

	void Update()
	{
		// Face the player's current location but not looking up/down.
		targetPos = new Vector3(demon.position.x, transform.position.y, demon.position.z);
		transform.LookAt(targetPos);
	}
}
