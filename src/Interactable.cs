using UnityEngine;

/// <summary>
/// What the demon acts on. interactType picks the arms' action: 0 grab, 1 hex, 2 punch, 3 at once.
/// </summary>
public class Interactable : MonoBehaviour
{
    public int interactType;
    public bool isHighlighted;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Interact()
    {
    }

    // The aim highlights at most one interactable at a time.
    public void Select()
    {
        isHighlighted = true;
    }

    public void Deselect()
    {
        isHighlighted = false;
    }
}
