/*
 * Each LateUpdate, a raycast along the camera's forward direction up to interactRange finds the
 * Interactable being looked at, and when it differs from the previous frame's, the old one is
 * deselected and the new one selected. Fire1 starts an interaction through DemonArmsManager and
 * Fire2 throws candy, and both are refused while isBusy. Active and Inactive switch movement and
 * look together.
 */
using UnityEngine;
using System.Collections.Generic;

public class DemonManager : MonoBehaviour {

	public float interactRange;
	public Interactable currentInteractable;
	public Interactable previousInteractable;
	public Interactable activeInteractable;
	/// <summary>
	/// Set by the arms while an action plays; it blocks new interactions and throws.
	/// </summary>
	public bool isBusy;

	public List<AudioClip> demonSounds = new List<AudioClip>();

	private AudioSource source;
	private DemonArmsManager demonArms;
	private ControllerMove move;
	private ControllerLook look;

	void Awake () 
	{
		source = GetComponent<AudioSource>();
		demonArms = GetComponentInChildren<DemonArmsManager>();
		move = GetComponent<ControllerMove>();
		look = GetComponentInChildren<ControllerLook>();
	}

	void Start () 
	{

	}

	void CheckInteractable () 
	{
		if (currentInteractable != previousInteractable) 
		{
			Deselect();
			Select();
		}
	}

	void Select () 
	{
		if (currentInteractable != null) 
		{
			currentInteractable.Select();
		}
	}

	void Deselect () 
	{
		if (previousInteractable != null) 
		{
			previousInteractable.Deselect();
		}
	}

	void Interact () 
	{
		if (currentInteractable != null && !isBusy) 
		{
			// Kept apart from currentInteractable, which LateUpdate overwrites every frame, so the
			// finishing call still reaches the object first clicked.
			activeInteractable = currentInteractable; 
			demonArms.Interact(activeInteractable.interactType);

			if (activeInteractable.interactType == 0)
			{
				AssignDemonSound("candyGrab");
            }
		}
	}

	void Throw ()
	{
		// Needs at least one candy left, and the arms decrement the count.
		if (SamhainManager.instance.candyCount > 0 && !isBusy)
		{
			demonArms.Throw();
			AssignDemonSound("candyThrow");
		}
	}

    void PlayDemonSound(AudioClip clip)
	{
		// Each clip plays at a random pitch between 0.8 and 1.2.
		float pitch = Random.Range(0.8f, 1.2f);
		source.pitch = pitch;
		source.clip = clip;
		source.Play();
	}

    public void AssignDemonSound(string clipName)
    {
        foreach (AudioClip clip in demonSounds)
        {
            if (clip.name == clipName)
            {
                PlayDemonSound(clip);
            }
        }
    }

	// Turn move and look on
	public void Active ()
	{
		move.MoveOn();
		look.LookOn();
	}

	public void Inactive ()
	{
		move.MoveOff();
		look.LookOff();
	}

	/// <summary>
	/// Fire1 wins when both buttons go down in the same frame.
	/// </summary>
	void Update () 
	{
		// if interact button
		if (Input.GetButtonDown("Fire1")) 
		{
			// Interact with current
			Interact();
		} 
		// else if Throw button
		else if (Input.GetButtonDown("Fire2")) 
		{
			// Throw Candy
			Throw();
		}
	}

	void LateUpdate () 
	{
		// Cache current as previous
		previousInteractable = currentInteractable;
		
		// if raycast distance
		RaycastHit hit;
		// hit.transform is the hit Rigidbody's transform when there is one, so the Interactable
		// must sit on that object.
		if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, interactRange)) 
		{
			// if raycast object is interactable
			if (hit.transform.GetComponent<Interactable>() != null) 
			{
				// Set raycast interactable as current interactable 
				currentInteractable = hit.transform.GetComponent<Interactable>();
				// Check current interactable
				CheckInteractable();
			}
			else 
			{
				// No current interactable
				currentInteractable = null;
				// Check current interactable
				CheckInteractable();
			}
		} 
		else 
		{
			// No current interactable
			currentInteractable = null;
			// Check current interactable
			CheckInteractable();
		}
	}
}
