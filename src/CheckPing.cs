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

    /// <summary>
    /// Measures the full HTTP round trip including request setup, not an ICMP ping, once per second
    /// forever.
    /// </summary>
    IEnumerator USAPingCheck()
    {
        while (true)
        {
            DateTime temp1 = System.DateTime.Now;
            long start = temp1.Ticks;
            // The extra true argument has no placeholder, so the URL is unchanged.
            WWW www = new WWW(string.Format("http://global-1-game.example/", true));
            yield return www;

            long end = System.DateTime.Now.Ticks;
            // Ticks are 100 ns; 1,230,000 ticks shows as 123ms.
            m_USAText.text = string.Format("USA Ping : {0}ms", (end - start) / TimeSpan.TicksPerMillisecond);

            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator KORPingCheck()
    {
        while (true)
        {
            DateTime temp1 = System.DateTime.Now;
            long start = temp1.Ticks;
            WWW www = new WWW(string.Format("http://kr-2-game.example/", true));
            yield return www;

            long end = System.DateTime.Now.Ticks;
            m_KORText.text = string.Format("KOR Ping : {0}ms", (end - start) / TimeSpan.TicksPerMillisecond);

            yield return new WaitForSeconds(1);
        }
    }
}
