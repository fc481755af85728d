using UnityEngine;
using System.Collections.Generic;

public class SamhainManager : MonoBehaviour
{
    public static SamhainManager instance;

    public DemonManager demon;
    public List<GameObject> candy = new List<GameObject>();
    public int candyCount;
    public bool hexAbility;
    public bool openedBook;
    public Cauldron cauldron;
    public UIManager UI;

    void Awake()
    {
        // Must wake first: the other scripts read the instance in their own Awake.
        instance = this;
    }

    public void SubtractCandy()
    {
        candyCount--;
    }
}
