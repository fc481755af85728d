using UnityEngine;

public class CandyInteract : Interactable
{
    // The ant that claimed this candy, if any.
    public AntInteract ant;

    /// <summary>
    /// Grabbed by the demon: the only way candyCount grows.
    /// </summary>
    public override void Interact()
    {
        base.Interact();
        SamhainManager.instance.candyCount++;
        // The ant heading for it plans again.
        if (ant != null)
        {
            ant.RemoveCandy(transform);
        }
        Destroy(gameObject);
    }

    public void EatCandy()
    {
        Destroy(gameObject);
    }
}
