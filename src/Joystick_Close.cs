/*
 * Closes the joystick settings canvas. Start finds the nearest parent Canvas and takes its
 * CanvasLifeListener, and a click plays the UI sound and calls CloseButton on that listener. A
 * Korean system language swaps the button sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Joystick_Close : MonoBehaviour {
    private CanvasLifeListener m_ParentCanvas;

    void Start () {
        Canvas _canvas = GetComponentInParent<Canvas>();
        Debug.Log("Canvas name : " + _canvas.gameObject.name);
        m_ParentCanvas = _canvas.GetComponent<CanvasLifeListener>();
   
        GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            m_ParentCanvas.CloseButton();
        });

        if (Application.systemLanguage.ToString() == "Korean")
        {
            GetComponent<Image>().sprite = Resources.Load<Sprite>("buttons/uiset_button_exit");
        }
    }

    void Update () {
		
	}
}
