/*
 * Keeps its canvas registered with CanvasLifeCycle while the canvas is active. m_isStart leaves
 * the first registration to Start, so OnEnable, which runs before Start, does not add the canvas
 * twice. On disable it turns raycast blocking back on and unregisters the canvas. CloseButton
 * deactivates the object only after Start has run.
 */
using UnityEngine;

public class CanvasLifeListener : MonoBehaviour
{
    CanvasGroup m_CanvasGroup;

	// Use this for initialization
    bool m_isStart;

	void Awake ()
    {
        Debug.Log("Awake");
        m_CanvasGroup = GetComponent<CanvasGroup>();
	}

    void Start()
    {
        if (!m_isStart)
        {
            CanvasLifeCycle.getInstance().AddCanvas(this);
        }

        m_isStart = true;
    }
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void BlockTouch(bool _b)
    {
        m_CanvasGroup.blocksRaycasts = _b;
    }

    void OnEnable()
    {
        if (m_isStart)
        {
            Debug.Log("Enable Canvas : " + gameObject.name);
            CanvasLifeCycle.getInstance().AddCanvas(this);
        }
    }

    void OnDisable()
    {
        if(m_isStart)
        {
            Debug.Log("Disable Canvas : " + gameObject.name);
            BlockTouch(true);
            CanvasLifeCycle.getInstance().RemoveCanvas(this);
        }
    }

    public void CloseButton()
    {
        if(m_isStart)
        {
            Debug.Log("Close");
            gameObject.SetActive(false);
        }
    }
}
