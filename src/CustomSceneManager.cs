/*
 * Shows one scene root at a time from a fixed set of GameObjects, looked up by object name.
 * ChangeScene only records the target name and raises a flag. On the next Update the current root
 * is deactivated and the target activated, and entering "LobbyScene" on a non-host client also
 * emits "RequestRefresh" to the server.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomSceneManager : MonoBehaviour
{
    public GameObject m_FirstScene;
    public GameObject[] m_Scenes;
    private static CustomSceneManager instance;
    private Dictionary<string, GameObject> m_ScenesDic;

    private GameObject m_NowScene;

    private string m_SceneName;

    

    private bool m_ChangeSceneFlag;

    static public CustomSceneManager getInstance()
    {
        return instance;
    }

    private void Awake()
    {
        // The first controller to wake keeps the singleton; a later one still builds its own
        // dictionary but is not returned by getInstance.
        if (instance == null)
        {
            instance = this;
        }


        m_ChangeSceneFlag = false;
        m_SceneName = "null";
        m_ScenesDic = new Dictionary<string, GameObject>();
        for(int i=0; i<m_Scenes.Length; i++)
        {
            
            // Scene objects need unique names, because Dictionary.Add throws on a duplicate key.
            m_ScenesDic.Add(m_Scenes[i].gameObject.name, m_Scenes[i]);
        }

    }


    void Start()
    {
        m_NowScene = m_FirstScene;
        m_SceneName = m_FirstScene.transform.name;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_ChangeSceneFlag)
        {
            m_NowScene.SetActive(false);
            // A name passed to ChangeScene that is not in m_Scenes throws KeyNotFoundException
            // here.
            m_NowScene = m_ScenesDic[m_SceneName];
            m_NowScene.SetActive(true);

            
            if (m_SceneName.CompareTo("LobbyScene") == 0)
            {
                if (PlayerInfo.getInstance().m_isHost == false)
                {
                    SocketIO.Testsingleton.getInstance().Emit("RequestRefresh");
                }
            }

            m_ChangeSceneFlag = false;
        }
    }

    public void ChangeScene(string _scenename)
    {
        // Asking for the current scene is ignored, so no swap or lobby refresh happens.
        if (m_SceneName != _scenename)
        {
            m_SceneName = _scenename;
            m_ChangeSceneFlag = true;
            Debug.Log("ChangeScene");
        }
    }

    public Transform GetCurrentSceneTransform()
    {
        return m_NowScene.transform;
    }

    public string GetCurrentSceneName()
    {
        return m_SceneName;
    }
}
