/*
 * Holds the shared audio clips and exposes them through a static accessor. The accessor returns
 * the instance whose Awake ran last, or null before any Awake has run.
 */
using UnityEngine;

public class SoundClipList : MonoBehaviour {
    private static SoundClipList instance;

    public AudioClip m_UISelect;
    public AudioClip m_JoinExit;
    public AudioClip m_CountDown;
    public AudioClip m_StayZoneAlert;

    public AudioClip m_Win;
    public AudioClip m_Draw;
    public AudioClip m_Lose;

    public static SoundClipList getInstance()
    {
        return instance;
    }

	// Use this for initialization
	void Awake () {
        instance = this;
	}

    void Start () {
    }

    // Update is called once per frame
    void Update () {
    }
}
