using UnityEngine;
using UnityEngine.UI;

public class SkipManager : MonoBehaviour
{
    Text skipText;

    void Awake()
    {
        skipText = GetComponent<Text>();
    }

    // Shows the skip prompt while a tip is typed.
    public void SkipTextActive()
    {
        skipText.enabled = true;
    }
}
