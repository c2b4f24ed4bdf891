/*
 * Runs the wait before a rematch. After OnEnable, the host picks a mode and a map index once and
 * sends them as JSON on the "ReadyForGame" socket event. Every frame it returns to the title scene
 * if the room list holds fewer than two entries. Once m_Flag is set from outside, it waits 0.5
 * seconds and then loads the game scene. Each enable also logs an analytics event and adds one to
 * the saved ad count that ResultCanvasSetting.ShowAd checks.
 */
using UnityEngine;
using Newtonsoft.Json;
using SocketIO;
using Firebase.Analytics;

public class RematchWaitSceneAction : MonoBehaviour
{
    //MapLoader의 최대값을 이용하여 난수 생성
    public MapLoader m_MapLoader;
    public bool m_Flag;
    private float m_ElapsedTime;
    /// <summary>
    /// Serialized by field name, so the JSON keys are origin, name and rand.
    /// </summary>
    private class ModeName2
    {
        public int origin;
        public string name;
        public int rand;
    }

    private ModeName2 m_ModeName2;
    //리매치 한번만 시행
    private bool m_RematchEmitFlag;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (m_RematchEmitFlag && PlayerInfo.getInstance().m_isHost)
        {
            m_ModeName2 = new ModeName2();

            m_ModeName2.origin = (int)GameManager.getInstance().m_RoomBaseModeType;
            int mode = (int)GameManager.getInstance().m_RoomBaseModeType;
            // For random rooms a concrete mode is drawn; the integer Random.Range excludes its
            // upper bound, so only modes numbered below MODE_RANDOM can come out.
            if (mode == (int)GameManager.STAGEMODE.MODE_RANDOM)
            {
                mode = Random.Range(0, (int)GameManager.STAGEMODE.MODE_RANDOM);
                m_ModeName2.name = string.Format("{0}", mode);
            }
            else
            {
                m_ModeName2.name = string.Format("{0}", mode);
            }

            // The map index is drawn for the resolved mode, not the random one, so it always falls
            // within that mode's map array.
            m_ModeName2.rand = Random.Range(0, m_MapLoader.m_Maps[mode].GameObjectArray.Length);

            string jsonString = JsonConvert.SerializeObject(m_ModeName2);
            JSONObject j = JSONObject.Create(jsonString);
            SocketIO.Testsingleton.getInstance().Emit("ReadyForGame", j);
            // Cleared after one send, so only one emit happens per enable.
            m_RematchEmitFlag = false;
        }

        if (PlayerInfo.getInstance().m_RoomInfoList.Count <= 1)
        {
            //리스트중 최소 2인 이상 들어있지 않다면
            CustomSceneManager.getInstance().ChangeScene("TitleScene");
        }

        if (m_Flag)
        {
            m_ElapsedTime -= Time.deltaTime;
            if (m_ElapsedTime <= 0)
            {
                CustomSceneManager.getInstance().ChangeScene("GameScene");
                m_Flag = false;
                // Re-armed to 0.5 seconds so the next m_Flag set waits the full delay again.
                m_ElapsedTime = 0.5f;
            }
        }
    }

    private void OnEnable()
    {
        FirebaseAnalytics.LogEvent(gameObject.name);

        // Each visit to this scene adds one to the ad count; ShowAd shows an ad once it reaches 3.
        SaveDataManager.getInstance().AddAdCount();
        m_ElapsedTime = 0.5f;
        m_RematchEmitFlag = true;
    }

    private void OnDisable()
    {
        //소켓연 잠시 휴식
        m_RematchEmitFlag = false;
        m_Flag = false;
    }
}
