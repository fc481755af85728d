/*
 * Plays the arms' grab, hex and punch animations for DemonManager and throws candy. Busy and
 * NotBusy lock and unlock the demon, TrailOn and TrailOff attach and release a finger trail, and
 * ActionDone calls Interact on the demon's activeInteractable.
 */
using UnityEngine;

public class DemonArmsManager : MonoBehaviour {

	public GameObject trailPrefab;
	public Transform finger;

	private AudioSource source;

	private DemonManager demon;
	private Animator demonAnim;

	private GameObject candy;
	private GameObject trail;


	void Awake () 
	{
		source = GetComponentInChildren<AudioSource>();
		demon = SamhainManager.instance.demon;
		demonAnim = GetComponent<Animator>();
	}

	void Start () 
	{
	
	}

	void Busy()
	{
		demon.isBusy = true;
		demon.Inactive();
	}

	void NotBusy()
	{
		demon.isBusy = false;
		demon.Active();
	}

	public void Interact(int type)
	{
		if (type == 0) // Grab
		{
			Grab();
		}
		else if (type == 1 && SamhainManager.instance.hexAbility) // Hex
		{
			Hex();
		}
		else if (type == 2) // Punch
		{
			Punch();
		}
		else if (type == 3)
		{
			ActionDone();
		}
	}


	public void Throw()
	{
		int rand = Random.Range(0, SamhainManager.instance.candy.Count);

		candy = Instantiate(SamhainManager.instance.candy[rand], Camera.main.transform.position, Random.rotation);

		SamhainManager.instance.SubtractCandy();

		Rigidbody candyRB = candy.GetComponent<Rigidbody>();
		candyRB.AddTorque(Camera.main.transform.up * 100, ForceMode.Impulse);
		// Forward is a unit vector, so the throw impulse has a magnitude of 1 along the camera's
		// view.
		candyRB.AddForce(Camera.main.transform.forward, ForceMode.Impulse);
	}

	void Grab()
	{
		demonAnim.SetTrigger("grab");
	}

	void Hex()
	{
		demonAnim.SetTrigger("hex");
	}

	void Punch()
	{
		demonAnim.SetTrigger("punch");
	}

	void TrailOn()
	{
		trail = Instantiate(trailPrefab, finger.position, Quaternion.identity, finger);
		trail.transform.localPosition = new Vector3(-0.03f, 0.005f, -0.01f);
	}

	void TrailOff()
	{
		// Unparenting leaves the trail in the world where it is, instead of following the finger.
		trail.transform.parent = null;
		trail = null;
	}

	void HexSound()
	{
		float pitch = Random.Range(0.8f, 1.2f);
		source.pitch = pitch;
		source.Play();
	}

	void ActionDone()
	{
		demon.activeInteractable.Interact();
	}
}
