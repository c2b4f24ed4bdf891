/*
 * Builds a row of user slots from a prefab when the object wakes, then asks RefreshManager to
 * refresh them each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserSlotAdder : MonoBehaviour
{
    public UserSlot[] m_UserSlot;

    public GameObject m_SlotPrefab;

    public float m_Distance;
    public float m_BaseScale;

    const float m_StartPosX = 140f;
    const float m_StartPosY = -206f;

    public int m_UserCount;

    void Awake()
    {
        m_UserSlot = new UserSlot[m_UserCount];

        // Slots run left to right from (140, -206), so with m_Distance 100 the slot at index 2
        // sits at x = 340; a count of zero leaves the array empty.
        for (int i = 0; i < m_UserCount; ++i)
        {
            GameObject slot = Instantiate(m_SlotPrefab);

            slot.transform.SetParent(transform);
            // Scale and position are set after parenting, so they are applied in the parent's
            // space.
            slot.GetComponent<RectTransform>().localScale = new Vector3(m_BaseScale, m_BaseScale, 1f);

            slot.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                                                            m_StartPosX + i * m_Distance,
                                                            m_StartPosY);

            slot.name = string.Format("slot{0}", i + 1);

            m_UserSlot[i] = slot.GetComponent<UserSlot>();
            // Only the first slot is flagged as host and initialized here.
            if (i == 0)
            {
                m_UserSlot[i].m_isHost = true;
                m_UserSlot[i].Init();
            }
        }
    }
    void OnEnable()
    {
        // Awake has already filled m_UserSlot before the first OnEnable runs.
        RefreshManager.getInstance().RefreshUserSlot();
    }
    void OnDisable()
    {
        
    }
    // Start is called before the first frame update
    void Start()
    {
     
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
