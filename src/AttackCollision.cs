/*
 * Reports the trigger hits of an attack hitbox to the server. Awake stores the local room socket
 * ID as the hitter. Each trigger entry reads a bot or enemy ID from the collider's parent and
 * serialises the hitter and hurt IDs to JSON. It then emits that data under an event named for the
 * target kind and turns the hitbox off.
 */
using UnityEngine;
using Newtonsoft.Json;

public class AttackCollision : MonoBehaviour
{
    class Hit
    {
        public string hitID;
        public string hurtID;
    }
    
	// Use this for initialization
	Hit _hit;
	void Awake()
    {
        _hit = new Hit();
        _hit.hitID = PlayerInfo.getInstance().m_RoomSocketID;
	}
	
	// Update is called once per frame
	void Update ()
    {

	}

    void OnTriggerEnter2D(Collider2D collision)
    {
        // The tagged body collider sits on a child object, so its manager component is read from
        // the parent.
        GameObject obj = collision.gameObject.transform.parent.gameObject;
        Debug.Log("Hit : " + collision.gameObject.name);

        if(collision.tag.CompareTo("AI_Body") == 0)
        {
            Debug.Log("Bot");
            AIManager aiManager = obj.GetComponent<AIManager>();
            _hit.hurtID = aiManager.m_BotID;
            
            string _sendData = JsonConvert.SerializeObject(_hit);
            JSONObject sendData = JSONObject.Create(_sendData);
            SocketIO.Testsingleton.getInstance().Emit("BotHit", sendData);
            
            // Bot hits use up a punch from the limit only while the local player is not awakened;
            // the enemy branch below never touches the limit.
            if(!CustomCharacterController.getInstance().m_Player.m_isAwakenFlag)
                GameManager.getInstance().PunchLimit_Use();

            gameObject.SetActive(false);
        }

        if (collision.tag.CompareTo("Enemy_Body") == 0)
        {
            Debug.Log("Enemy");
            EnemyManager enemyManager = obj.GetComponent<EnemyManager>();
            _hit.hurtID = enemyManager.m_SocketRoomID;

            string _sendData = JsonConvert.SerializeObject(_hit);
            JSONObject sendData = JSONObject.Create(_sendData);
            SocketIO.Testsingleton.getInstance().Emit("EnemyHit", sendData);
            gameObject.SetActive(false);
        }
    }
}
