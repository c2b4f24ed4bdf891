/*
 * Shows a five-second countdown, one sprite and one sound per second, then changes to GameScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStartTimer : MonoBehaviour
{
    public Sprite[] m_TimeSprites;
    public Image m_TimeImage;

    private long m_NowTime;
    private long m_EndTime;
    private long m_PrevTime;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnEnable()
    {
        m_NowTime = System.DateTime.Now.Ticks;
        // The end is 5 s away.
        m_EndTime = m_NowTime + System.TimeSpan.TicksPerSecond * 5;
        m_TimeImage.sprite = m_TimeSprites[4];
        // -1 never equals a count, so the first Update plays the sound.
        m_PrevTime = -1;
    }

    // Update is called once per frame
    void Update()
    {
        m_NowTime = System.DateTime.Now.Ticks;
        // Long division truncates toward zero: with 4.3 s left this gives 4, plus 1 makes 5, which
        // is sprite index 4. The count stays 1 from 1 s before the end until 1 s after it, so the
        // scene changes about 6 s after enable.
        long secondsLeft = (m_EndTime - m_NowTime) / System.TimeSpan.TicksPerSecond;
        secondsLeft++;
        if (secondsLeft > 0)
        {
            if (secondsLeft != m_PrevTime)
            {
                m_PrevTime = secondsLeft;
                SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_CountDown);
                if (secondsLeft <= 5)
                {
                    m_TimeImage.sprite = m_TimeSprites[secondsLeft - 1];
                }
            }
        }
        else
        {
            CustomSceneManager.getInstance().ChangeScene("GameScene");
        }
    }
}
