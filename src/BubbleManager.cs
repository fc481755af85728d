/*
 * Loops a bubble forever: it waits 0.5 to 2 s, grows toward a random uniform scale of 0.5 to 1,
 * then pops with a randomly pitched sound, snaps to zero scale and starts over. The first cycle
 * grows from whatever scale the object starts with.
 */
using UnityEngine;
using System.Collections;

public class BubbleManager : MonoBehaviour
{
    public float bubbleSpeed;
    private AudioSource source;
    private Vector3 shrinkSize = new Vector3(0f, 0f, 0f);
    
    void Awake ()
    {
        source = GetComponent<AudioSource>();
    }
    
    void Start ()
    {
        StartCoroutine("BubbleGrow");
    }
    
    void ResetBubble ()
    {
        float pitch = Random.Range(0.5f, 1.5f);
        source.pitch = pitch;
        source.Play();
        
        transform.localScale = shrinkSize;
        StartCoroutine("BubbleGrow");
    }
    
    IEnumerator BubbleGrow ()
    {
        float waitTime = Random.Range(0.5f, 2f);
        float size = Random.Range(0.5f, 1f);
        Vector3 growSize = new Vector3(size, size, size);
        
        yield return new WaitForSeconds(waitTime);
        
        // Lerp only approaches the target, so growth stops once within 0.05 of it.
        while (Vector3.Distance(transform.localScale, growSize) > 0.05f)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, growSize, Time.deltaTime * bubbleSpeed);
            yield return null;
        }
        
        ResetBubble();
    }
}
