using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the scroll view with one image per sprite in Resources/profile.
/// </summary>
public class TitleIconAdder : MonoBehaviour {
    public Image m_IconPrefab;
    /*
     * 이미지 스크롤뷰는 이 스프라이트 배치만 적용하면 된다. 
     * 
     * 따라서 위 프리팹을 만들어서 여기 인스펙터에 끼워넣기해주고 컨테이너(스크롤뷰)를 넣어준다.
     */

    public RectTransform m_Container;

    Sprite [] m_IconSprites;
    Dictionary<string, Sprite> m_IconSpriteDic;

    // Use this for initialization
    void Start () {
        m_IconSpriteDic = new Dictionary<string, Sprite>();
        m_IconSprites = Resources.LoadAll<Sprite>("profile");
        
        for (int i = 0; i < m_IconSprites.Length; i++)
        {
            // Sprite names must be unique, or Add throws.
            m_IconSpriteDic.Add(m_IconSprites[i].name, m_IconSprites[i]);
        }

        // Pages are 0-based, so N icons give a max page of N-1.
        GetComponent<Scroll>().m_MaxPage = m_IconSprites.Length - 1;

        for (int i = 0; i < m_IconSprites.Length; i++)
        {
            string _iconname = string.Format("icon_{0}", i);

            Image _icon = Instantiate<Image> (m_IconPrefab);
            // Sprites must be named icon_0 to icon_N-1 with no gaps, or the lookup throws.
            _icon.sprite = m_IconSpriteDic [string.Format("icon_{0}", i)];

            _icon.transform.SetParent(m_Container);
            _icon.rectTransform.localPosition = Vector3.zero;
            _icon.transform.localScale = Vector3.one;

            _icon.name = _iconname;
        }

        // Runs after all icons are parented so the scroll sees the full set.
        GetComponent<Scroll>().InitScroll();
    }

    // Update is called once per frame
    void Update () {
		
	}
}
