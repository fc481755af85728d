using UnityEngine;

public class PumpkinInteract : Interactable
{
    public GameObject candyBomb;

    /// <summary>
    /// Hexed: the pumpkin bursts into candy where it stood.
    /// </summary>
    public override void Interact()
    {
        base.Interact();
        Instantiate(candyBomb, transform.position, transform.rotation);
        Destroy(gameObject);
    }
}
