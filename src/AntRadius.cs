/*
 * Trigger collider on a child of the ant: objects tagged Candy or Player that enter or leave it
 * are forwarded to the parent AntInteract, and other tags are ignored.
 */
using UnityEngine;

public class AntRadius : MonoBehaviour
{

	AntInteract ant;

	void Awake ()
	{
		ant = GetComponentInParent<AntInteract>();
	}

	void Start ()
	{

	}

	void OnTriggerEnter(Collider objectCollider)
	{
		if (objectCollider.tag == "Candy")
		{
			ant.CandyEnter(objectCollider.transform);
		}
		else if (objectCollider.tag == "Player")
		{
			ant.PlayerEnter();
		}
	}

	void OnTriggerExit(Collider objectCollider)
	{
		if (objectCollider.tag == "Candy")
		{
			ant.CandyExit(objectCollider.transform);
		}
		else if (objectCollider.tag == "Player")
		{
			ant.PlayerExit();
		}
	}

}
