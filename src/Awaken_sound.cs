using UnityEngine;

public class Awaken_sound : MonoBehaviour
{
    AudioSource sound;
    // Use this for initialization

    void Awake ()
    {
        sound = gameObject.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// Plays whatever clip is on this object's AudioSource.
    /// </summary>
    public void SoundPlay()
    {
        sound.Play();
    }
}
