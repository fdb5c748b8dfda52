using UnityEngine;

/// <summary>
/// One playing sound; it removes itself when a clip that does not loop has ended.
/// </summary>
public class SoundObject : MonoBehaviour
{
    public AudioSource source;

    private void Update()
    {
        if (!source.loop && !source.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
