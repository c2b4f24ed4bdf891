/*
 * Builds the playfield for a match each time this object is enabled, and tears it down when it is
 * disabled. OnEnable reads the mode type from GameManager, calls InitModeRule, and then reads the
 * random index. It uses both values to instantiate a map prefab under this transform. It then
 * places the character at the map's start tile, turns on all four abilities and logs the mode to
 * Firebase Analytics. Update shows the disconnect canvas when m_DisconnectRefresh is raised and
 * toggles the exit canvas on Escape. OnDisable destroys the map instance and calls
 * ReleaseModeRule, pairing with OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class MapLoader : MonoBehaviour
{
    public GameObject m_MainCamera;
    public Loading m_Loading;

    [System.Serializable]
    public class MultiDimensionalGameObject
    {
        public GameObject[] GameObjectArray;
    }
    /// <summary>
    /// Indexed first by the integer value of the mode type, then by the mode's random index; both
    /// must be in range or OnEnable throws.
    /// </summary>
    public MultiDimensionalGameObject[] m_Maps;
    public CustomCharacterController m_CharacterController; 

    private GameObject m_CurrentMap;

	public bool m_DisconnectRefresh;
	public Canvas m_DisconnectCanvas;
	public Canvas m_ExitCanvas;

    private class RoomID
    {
        public string id;
    };

    void Start()
    {
    }

    private void OnEnable()
    {
        m_MainCamera.SetActive(false);
		m_DisconnectRefresh = false;

		PlayerInfo.getInstance().m_isCreateRoom = false;

        m_Loading.gameObject.SetActive(true);

        int iModeType = (int)GameManager.getInstance().m_ModeType;

        // The mode type is captured before InitModeRule runs, while m_ModeRand is read only after
        // it returns.
        GameManager.getInstance().InitModeRule();

        int iModeRand = GameManager.getInstance().m_ModeRand;

        GameObject myGameObject = Instantiate(m_Maps[iModeType].GameObjectArray[iModeRand]);
        myGameObject.transform.SetParent(transform);
        myGameObject.transform.localScale = Vector3.one;
        myGameObject.transform.localPosition = Vector3.zero;

        m_CurrentMap = myGameObject;
        m_CharacterController.SetOutBlock(myGameObject.GetComponent<MapTileMaker>().m_StartPosX, myGameObject.GetComponent<MapTileMaker>().m_StartPosY);
        m_CharacterController.SetPunchAvailable(true);
        m_CharacterController.SetGuardAvailable(true);
        m_CharacterController.SetHideAvailable(true);
        m_CharacterController.SetAwakenAvailable(true);
    
        // Uses the prefab's name rather than the instance's, because Instantiate names the clone
        // with a "(Clone)" suffix.
        MapRandomBatchStatic.getInstance().Shuffle(m_Maps[iModeType].GameObjectArray[iModeRand].name);

        if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_STAYZONE)
        {
            FirebaseAnalytics.LogEvent("StayZone");
        }
        else if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_ALLKILL)
        {
            FirebaseAnalytics.LogEvent("AllKill");
        }
        else if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_CATCH)
        {
            FirebaseAnalytics.LogEvent("TaggerCatch");
        }
        else if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_HIDE)
        {
            FirebaseAnalytics.LogEvent("Assasin");
        }
        else if (GameManager.getInstance().m_ModeType == GameManager.STAGEMODE.MODE_AWAKEN)
        {
            FirebaseAnalytics.LogEvent("Awaken");
        }
    }

    // Update is called once per frame
    void Update()
    {
		if (this.m_DisconnectRefresh)
		{
			this.m_DisconnectCanvas.gameObject.SetActive (true);
			// Cleared right after showing, so each raised flag activates the canvas once; nothing
			// here hides it again.
			this.m_DisconnectRefresh = false;
		}

		if (Input.GetKeyDown (KeyCode.Escape))
		{
			if (this.m_ExitCanvas.gameObject.activeInHierarchy == true) 
			{
				this.m_ExitCanvas.gameObject.SetActive (false);
			} 
			else 
			{
				this.m_ExitCanvas.gameObject.SetActive (true);
			}
		}
    }

    private void OnDisable()
    {
        // m_CurrentMap is only assigned in OnEnable, so this relies on OnEnable having run first.
        Object.DestroyObject(m_CurrentMap.gameObject);

        GameManager.getInstance().ReleaseModeRule();

        m_Loading.gameObject.SetActive(false);
    }
}
