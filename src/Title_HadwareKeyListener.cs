using UnityEngine;

/// <summary>
/// Escape toggles the popup canvas open and closed.
/// </summary>
public class Title_HadwareKeyListener : MonoBehaviour
{

    public GameObject m_PopupCanvas;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (m_PopupCanvas.activeInHierarchy == true)
            {
                m_PopupCanvas.SetActive(false);
            }
            else
            {
                m_PopupCanvas.SetActive(true);
            }
        }
    }
}
