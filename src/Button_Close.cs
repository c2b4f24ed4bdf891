/*
 * On click, plays the UI select sound and asks the CanvasLifeListener on the nearest parent Canvas
 * to close; Start looks up that listener once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_Close : MonoBehaviour
{
    CanvasLifeListener m_ParentCanvas;

	// Use this for initialization
	void Start ()
    {
        Canvas canvas = GetComponentInParent<Canvas>();
        Debug.Log("Canvas name : " + canvas.gameObject.name);
        m_ParentCanvas = canvas.GetComponent<CanvasLifeListener>();

        GetComponent<Button>().onClick.AddListener(delegate
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            m_ParentCanvas.CloseButton();
        });
    }
	
	// Update is called once per frame
	void Update ()
    {
     
    }
}
