using UnityEngine;

/// <summary>
/// Plays the game's sound effects by clip name through one AudioSource; silent while sound is off.
/// </summary>
public class AudioSourcePlayer : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] clipArr;

    public void PlayWithName(string clipName)
    {
        if (!Helper.SV().isSound)
        {
            return;
        }
        foreach (var clip in clipArr)
        {
            if (clip.name == clipName)
            {
                audioSource.PlayOneShot(clip);
                return;
            }
        }
        Debug.Log("No sound named " + clipName);
    }
}
