/*
 * Wires this button to play the UI select sound and then act on the current scene name. On the
 * title scene it quits the application. On the game scene it closes the socket, loads the title
 * scene and shows an interstitial ad. Start swaps in a Korean label when the system language is
 * Korean.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ApplicationQuitButton : MonoBehaviour
{
    public Text m_text;
    
	// Use this for initialization
	void Start ()
    {
        GetComponent<Button>().onClick.AddListener(delegate
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("TitleScene") == 0)
            {
                Application.Quit();
            }
            else if (CustomSceneManager.getInstance().GetCurrentSceneName().CompareTo("GameScene") == 0)
            {
                SocketIO.Testsingleton.getInstance().SocketCloseOnApplication();
                CustomSceneManager.getInstance().ChangeScene("TitleScene");

                Admob.getInstance().ShowInterstitial();
            }
        });

        if(Application.systemLanguage.ToString() == "Korean")
        {
            m_text.text = "게임을 종료하시겠습니까?";
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

 private void OnDisable()
 {
                   // Disabling this object also deactivates its grandparent, so the enclosing
                   // panel closes with it.
                   this.transform.parent.parent.gameObject.SetActive(false);
 }
}
