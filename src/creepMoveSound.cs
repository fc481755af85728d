/*
 * Destroys its own GameObject once its AudioSource clip has had time to play through, timed from
 * Start.
 */
using UnityEngine;

public class creepMoveSound : MonoBehaviour
{
    private AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void Start()
    {
        Invoke("DestroySound", source.clip.length);
    }

    private void DestroySound()
    {
        Destroy(this.gameObject);
    }
}
