using UnityEngine;

/// <summary>
/// Each ad call goes through the shared Admob instance.
/// </summary>
public class TestAdmob : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void InvokeShow()
    {
        // Shows the interstitial after a one second delay; it is called by name, so the method
        // name must not change.
        Invoke("InvokeInterstitialShow", 1.0f);
    }

    public void InvokeInterstitialShow()
    {
        Admob.getInstance().ShowInterstitial();
    }

    public void InterstitialShow()
    {
        Admob.getInstance().ShowInterstitial();
    }
}
