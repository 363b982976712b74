using UnityEngine;

public class soundFX_combat : MonoBehaviour
{
    public AudioSource[] soundFX_hit;
    public AudioSource[] soundFX_damage;
    public AudioSource[] soundFX_death;

    /// <summary>
    /// Plays one random source at a pitch of 0.9 to 1.1.
    /// </summary>
    public void playRandomSoundFX(AudioSource[] audio_arr)
    {
        playRandomSoundFX(audio_arr, false);
    }

    public void playRandomSoundFX(AudioSource[] audio_arr, bool unParentAndRemove)
    {
        if (audio_arr.Length == 0)
        {
            return;
        }

        AudioSource au = audio_arr[Random.Range(0, audio_arr.Length)];

        if (!au)
        {
            Debug.Log("returned :(");
            return;
        }

        au.pitch = Random.Range(0.9f, 1.1f);

        if (unParentAndRemove)
        {
            au.transform.parent = null;
            // Detaching lets the sound finish after its owner is destroyed; it is removed once
            // the clip has played at its pitch.
            Destroy(au.gameObject, au.clip.length / au.pitch);
        }
        au.Play();
    }
}
