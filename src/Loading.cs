/*
 * Shows a loading screen with an animated sprite and a tip for the current game mode for about
 * four seconds, then hides itself. Awake chooses Korean or English tips. OnEnable picks the tip by
 * the mode's numeric value and starts the Load coroutine. Update accumulates the elapsed time that
 * Load checks before each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour {
	public Text m_Text;
	public Image m_Transform;
	public static int m_Index;
	public Sprite[] _sprite;
    public int m_TipNumber;
    public static string str;
    float loadingtime;

    string[] tips;

    private void Awake()
    {
        if (Application.systemLanguage.ToString() == "Korean")
        {
            tips = new string[5] { "tip : 점령전은 중앙의 'STAY ZONE'에서 게이지 100%를 채우거나 다른 유저들은 모두 죽이면 승리!",
                                   "tip : 올킬모드는 모든 유저들을 죽이고 혼자 살아남으면 승리!",
                                   "tip : 술래잡기는 도망자가 술래를 피해 제한시간동안 살아남으면 승리!\r\n술래는 AI속에 숨어있는 유저들을 찾아 모두 죽이면 승리!",
                                   "tip : 암살모드는 은신을 사용할수 있으며, 은신중에는 발소리가 나지 않는다. 하지만 지속시간이 끝나거나 공격 및 방어를 하면 은신이 풀린다!",
                                   "tip : 각성모드는 각성 게이지를 모두 채워 각성을 하면 이동속도가 대폭 상승하고 무적이 되며 공격 범위가 늘어난다!\r\n모든 유저를 죽이면 승리!"};
        }
        else
        {
            tips = new string[5] { "tip : Fill the gauge 100% in the center 'STAY ZONE' before the occupation, or win all other users!",
                                   "tip : Allkill mode kills all users and survives alone to win!",
                                   "tip : If you survive for a limited time, the fugitive will win the tagger!\r\nTagger is find out who is hiding in AI and kill all of them!",
                                   "tip : The assassination mode can use a stealth, and no footsteps during the stealth. However, if the duration is over, or if you attack and defend, the hiding will be solved!\r\nWhen you kill all users, you win!",
                                   "tip : The awakening mode fills up all of the awakening gauges, and when you awaken, your movement speed increases greatly, you become invincible, the range of attack increases!\r\nYou win by killing all users!"};
        }
    }

    // Update is called once per frame
    void Update ()
    {
        loadingtime += Time.deltaTime;
	}

	void OnEnable()
	{
        // The mode's integer value indexes the five-entry tips array directly, so it must be 0 to
        // 4, and the order of the tips must match the modes.
        m_TipNumber = (int)GameManager.getInstance().m_ModeType;
        m_Text.text = tips[m_TipNumber];
        m_Index = 0;
        loadingtime = 0f;
        StartCoroutine(Load());
    }

	void OnDisable()
	{ }
	
	IEnumerator Load()
	{
        // The time is checked only before each frame, so the screen can stay up one 0.40 s pause
        // past four seconds.
        while(loadingtime <= 4f)
		{
            m_Transform.sprite = _sprite[m_Index];
			
			if(m_Index == 5 || m_Index == 10 || m_Index == 14 || m_Index == 19 || m_Index == 24)
			{ yield return new WaitForSeconds(0.40f); }
			else
			{ yield return new WaitForSeconds(0.016f); }
			
			m_Index++;

			// Wrapping restarts at index 1, so frame 0 appears only on the first pass. With 25
			// sprites, the cycle after index 24 resumes at 1.
			if (m_Index >= _sprite.Length)
			{ m_Index = 1; }
		}

        gameObject.SetActive(false);
    }
}
