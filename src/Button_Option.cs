using UnityEngine;
using UnityEngine.UI;

public class Button_Option : MonoBehaviour
{
    public GameObject m_OptionCanvas;

	// Use this for initialization
	void Start ()
    {
        GetComponent<Button>().onClick.AddListener(delegate
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            // Opening only activates the canvas; its own listener registers it on enable.
            m_OptionCanvas.SetActive(true);
        });
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
