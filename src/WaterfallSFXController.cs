/*
 * Moves a looping-free waterfall sound to each new waterfall position and replays it.
 */
using UnityEngine;

public class WaterfallSFXController : MonoBehaviour
{
    public static WaterfallSFXController instance = null;

    Transform transform;
    AudioSource audioSource;

    void Awake()
    {
        instance = this;
        CacheComponents();
    }

    void CacheComponents()
    {
        transform = GetComponent<Transform>();
        audioSource = GetComponent<AudioSource>();
    }

    public void OnWaterfallRepositioned(Vector3 newPosition)
    {
        // Uses the player's z with a y raised by 2.4; for example, a waterfall at y 10 plays from
        // y 12.4.
        newPosition.z = PlayerController.instance.Transform.position.z;
        newPosition.y += 2.4f;
        transform.position = newPosition;
        
        audioSource.Play();
    }
}
