/*
 * Spawns a burst of random candy prefabs at this position once, on start.
 */
using UnityEngine;

public class candyBomb : MonoBehaviour
{

	public int candyNumber;
	int newNumber;

	void Start()
	{
		// Integer Random.Range excludes the top value, so a candyNumber of 10 gives 7 to 12
		// candies.
		newNumber = Random.Range(candyNumber - 3, candyNumber + 3);
		CandyBurst();
	}

	void CandyBurst()
	{
		for (int i = 0; i < newNumber; i++)
		{
			int candyType = Random.Range(0, SamhainManager.instance.candy.Count);
			Instantiate(SamhainManager.instance.candy[candyType], transform.position, Random.rotation);
		}
	}
}
