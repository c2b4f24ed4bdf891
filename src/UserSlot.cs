/*
 * Shows a player's icon and nickname in a slot. RefreshUI and ResetUI only queue a Resources
 * sprite path, and Update applies it on the next frame, using the literal string "null" to mean
 * nothing is pending.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserSlot : MonoBehaviour
{
    public Image m_IconImage;
    public Text m_NickNameText;

    public bool m_isHost;

    public string m_Icon;
    public string m_NickName;

    string m_ChangeSprite;

    void Awake()
    {
        m_ChangeSprite = "null";
    }

    public void Init()
    {
        GetComponent<HostUIChecker>().SetHostUI(m_isHost); 
    }

    // Use this for initialization
    void Start ()
    {
       
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_ChangeSprite.CompareTo("null") != 0)
        {
            m_IconImage.sprite = Resources.Load<Sprite>(m_ChangeSprite);
            // The placeholder path from ResetUI starts with otherResources, so the nickname is
            // cleared. Profile icons show m_NickName instead.
            if (m_ChangeSprite.IndexOf("otherResources") == 0)
            {
                m_NickNameText.text = string.Empty;
            }
            else
            {
                m_NickNameText.text = m_NickName;
            }
            m_ChangeSprite = "null";
        }
    }

    public void RefreshUI()
    {
        m_ChangeSprite = string.Format("profile/{0}", m_Icon);
    }

    public void ResetUI()
    {
        m_ChangeSprite = string.Format("otherResources/{0}", "user_icon");
    }
}
