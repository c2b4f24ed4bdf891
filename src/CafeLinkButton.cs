/*
 * Registers a click handler that opens a fixed web address, then keeps the button visible only
 * when the system language is Korean.
 */
using UnityEngine;
using UnityEngine.UI;

public class CafeLinkButton : MonoBehaviour
{
    private Button m_Button;

	// Use this for initialization
	void Start ()
    {
        m_Button = GetComponent<Button>();

        m_Button.onClick.AddListener(delegate
        {
            Application.OpenURL("http://cafe.example/gamecommunity");
        });

        if(Application.systemLanguage.ToString() == "Korean")
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
