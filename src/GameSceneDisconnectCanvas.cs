using UnityEngine;
using UnityEngine.UI;
using SocketIO;

public class GameSceneDisconnectCanvas : MonoBehaviour
{

    public Button m_Button;

    // Start is called before the first frame update
    void Start()
    {
        m_Button.onClick.AddListener(() =>
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            ExitToTitle();
        });
    }

    /// <summary>
    /// Hides this canvas before the scene change so it does not remain over the title screen.
    /// </summary>
    public void ExitToTitle()
    {
        gameObject.SetActive(false);
        CustomSceneManager.getInstance().ChangeScene("TitleScene");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
