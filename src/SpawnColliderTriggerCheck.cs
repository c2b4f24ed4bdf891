using UnityEngine;

/// <summary>
/// Marks one grid probe: 0 = nothing hit, 1 = some trigger, 2 = the object named "stayzone". The
/// value stays set once a hit happens.
/// </summary>
public class SpawnColliderTriggerCheck : MonoBehaviour {
    //0 -> 충돌 x, 1 -> triggerenter, 2-> collisionenter

    //이전에 어떤 버튼을 눌렀든, 디폴트는 충돌 0이다.
    //어떤 버튼을 눌러도 0에서 1or2로 된 후 그냥 두고,
    // 스타트에서 검사 결과, 1, 2가 아닌 애들의 좌표를 슬롯 배치 스크립트로 넘겨줌.
    public int isCollision;

    public void OnCollisionEnter(Collision collision)
    {
        Debug.Log("OnCollisionEnter");
    }

    public void OnTriggerEnter(Collider other)
    {
        Debug.Log("other : " + other.gameObject.name);
        // Matched by exact object name, so renaming the zone object turns its hits into 1.
        if (other.gameObject.name.CompareTo("stayzone") == 0)
        {
            Debug.Log("OnTriggerEnter_Stayzone");
            isCollision = 2;
        }
        else
        {
            Debug.Log("OnTriggerEnter");
            isCollision = 1;
        }
    }

    void Awake()
    {
        isCollision = 0;
    }
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
