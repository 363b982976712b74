using UnityEngine;

/// <summary>
/// Plays one song at a time: songs[1] and up a level's music, 2 combat, 3 the shop.
/// </summary>
public class MusicManager : MonoBehaviour {
	public AudioSource[] songs;
	
	static MusicManager musicScript;
	
	void Awake () {
		musicScript = this;
	}
	
	public static void setSongVolume (int song, float volume) {
		// Nothing to do while no MusicManager is loaded.
		if (musicScript == null) {
			return;
		}
		for (int i = 0; i < musicScript.songs.Length; i++) {
			AudioSource source = musicScript.songs[i];
			if (!source) {
				continue;
			}
			if (i == song) {
				source.volume = volume;
				if (!source.isPlaying) {
					source.Play();
				}
			} else {
				source.volume = 0f;
			}
		}
	}
}
