using UnityEngine;
using UnityEngine.UI;

public class HostUIChecker : MonoBehaviour
{
    public Image m_NameFrame;
    public GameObject m_HostCrown;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Switches the name frame and crown between host and normal looks.
    /// </summary>
    public void SetHostUI(bool _b)
    {
        if (_b)
        {
            m_NameFrame.sprite = Resources.Load<Sprite>("otherResources/name_frame_host");
            m_HostCrown.SetActive(true);
        }
        else
        {
            m_NameFrame.sprite = Resources.Load<Sprite>("otherResources/name_frame_normal");
            m_HostCrown.SetActive(false);
        }
    }
}
