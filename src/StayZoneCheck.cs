using UnityEngine;

/// <summary>
/// On each character's body, enabled in the stay-zone mode. While the local player's body is inside
/// the object named "stayzone" its gauge fills each frame; otherwise it drains.
/// </summary>
public class StayZoneCheck : MonoBehaviour
{
    private bool m_isInStayZone;

    void OnEnable()
    {
        m_isInStayZone = false;
    }

    void Update()
    {
        if (gameObject.tag.CompareTo("Player_Body") != 0 || !GameManager.getInstance().m_isGameStart)
        {
            return;
        }

        if (m_isInStayZone)
        {
            GameManager.getInstance().m_ScoreBoard_StayZone.SetStayZoneFillIncrease(PlayerInfo.getInstance().m_RoomSocketID);
        }
        else
        {
            GameManager.getInstance().m_ScoreBoard_StayZone.SetStayZoneFillDecrease(PlayerInfo.getInstance().m_RoomSocketID);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name.CompareTo("stayzone") == 0)
        {
            m_isInStayZone = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.name.CompareTo("stayzone") == 0)
        {
            m_isInStayZone = false;
        }
    }
}
