/*
 * Runs two endless coroutines, each timing a request to its own fixed server address. Each shows
 * the elapsed milliseconds in its own text field and repeats one second after the response. The
 * figure covers the whole request, from its start to the finished download, read from
 * DateTime.Now.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class CheckPing : MonoBehaviour
{
    public Text m_USAText;
    public Text m_KORText;
	// Use this for initialization
	void Start ()
    {
        StartCoroutine(USAPingCheck());
        StartCoroutine(KORPingCheck());
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    IEnumerator USAPingCheck()
    {
        while (true)
        {
            long start = System.DateTime.Now.Ticks;
            WWW www = new WWW("http://global-1-game.example/");
            yield return www;

            long end = System.DateTime.Now.Ticks;
            // Ticks are 100 ns units, so dividing by TicksPerMillisecond (10,000) turns 850,000
            // ticks into 85 ms.
            m_USAText.text = string.Format("USA Ping : {0}ms", (end - start) / TimeSpan.TicksPerMillisecond);

            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator KORPingCheck()
    {
        while (true)
        {
            long start = System.DateTime.Now.Ticks;
            WWW www = new WWW("http://kr-2-game.example/");
            yield return www;

            long end = System.DateTime.Now.Ticks;
            m_KORText.text = string.Format("KOR Ping : {0}ms", (end - start) / TimeSpan.TicksPerMillisecond);

            yield return new WaitForSeconds(1);
        }
    }
}
