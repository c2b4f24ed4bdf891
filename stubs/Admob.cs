// Stand-in for the Admob ad wrapper: prints what it would show; no ad service is reached.
public class Admob
{
    static readonly Admob s_Instance = new Admob();
    public static Admob getInstance() { return s_Instance; }
    public void Init() { UnityEngine.Debug.Log("[Ad] init"); }
    public void ShowBanner() { UnityEngine.Debug.Log("[Ad] banner shown"); }
    public void HideBanner() { UnityEngine.Debug.Log("[Ad] banner hidden"); }
    public void ShowInterstitial() { UnityEngine.Debug.Log("[Ad] interstitial shown"); }
}
