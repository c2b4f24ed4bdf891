/*
 * Fades a house sprite, the child named img under this object's parent, to 30% opacity while a
 * Player_Body collider is inside its trigger, and back to opaque when it leaves. While the
 * Player_Main object's PlayerManager reports death, Update keeps the sprite faded every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseCollision : MonoBehaviour
{
    SpriteRenderer m_Sprite;

    PlayerManager m_Player;

    // Start is called before the first frame update
    void Start()
    {
        m_Player = GameObject.FindGameObjectWithTag("Player_Main").GetComponent<PlayerManager>();
        m_Sprite = transform.parent.Find("img").GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_Player != null)
        if (m_Player.m_isDeath)
        {
            m_Sprite.color = new Color(1, 1, 1, 0.3f);
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player_Body")
        {
            Debug.Log("enter");
            // The alpha check only skips writing a colour that is already set.
            if (m_Sprite.color.a!=0.3f)
            {
                m_Sprite.color = new Color(1, 1, 1, 0.3f);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player_Body")
        {
            Debug.Log("exit");
            if (m_Sprite.color.a!=1f)
            {
                m_Sprite.color = new Color(1, 1, 1, 1);
            }
        }
    }
}
