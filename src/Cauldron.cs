using UnityEngine;

public class Cauldron : MonoBehaviour
{
    // Candy left in Kathleen's cauldron, and the price of her potion.
    public int candyNumber;
    public int cost;
}
