/*
 * On Start, lays a grid of trigger-check cells over the map area. The grid starts at the top-left
 * cell centre and is sized from MapTileMaker's start position and m_StaticPosition. Each cell's
 * SpawnColliderTriggerCheck records what its trigger touched. On the A key, the positions of cells
 * that touched nothing and of cells that touched the stay zone are logged as C# float array
 * declarations. Cells that touched anything else are left out of both lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnPositionMaker : MonoBehaviour {
    List<Vector3> m_NormalBatch;
    List<Vector3> m_StayBatch;
    /// <summary>
    /// The grid is indexed [column][row] and sized (xcount + 1) by (ycount + 1).
    /// </summary>
    SpawnColliderTriggerCheck[][] m_Checker;

    public GameObject m_ColliderCheckerPrefab;

    MapTileMaker m_TileMaker;
    BoxCollider m_Collider;
	// Use this for initialization
	void Start () {
        m_NormalBatch = new List<Vector3>();
        m_StayBatch = new List<Vector3>();

        // The prefab's BoxCollider size sets the cell spacing on both axes.
        m_Collider = m_ColliderCheckerPrefab.transform.GetComponent<BoxCollider>();
        
        m_TileMaker = GetComponent<MapTileMaker>();

        float _startXPos = m_TileMaker.m_StartPosX;
        float _startYPos = m_TileMaker.m_StartPosY;

        _startXPos = _startXPos - MapTileMaker.m_StaticPosition * 0.5f;
        // Centre of the first column, half a cell right of the left edge.
        float xpos = _startXPos + m_Collider.size.x * 0.5f;

        _startYPos = _startYPos + MapTileMaker.m_StaticPosition * 0.5f;
        //y는 음수 넣길 권해함.
        float ypos = _startYPos - m_Collider.size.y * 0.5f;

        // The counts assume the area runs from xpos to -xpos. Example: xpos -9.5 with a cell size
        // of 1 gives 19 + 0.5 = 19.5, truncated to 19, so 20 columns.
        int xcount = (int)((Mathf.Abs(xpos) * 2) / m_Collider.size.x + m_Collider.size.x * 0.5f);
        int ycount = (int)(Mathf.Abs(ypos) * 2 / m_Collider.size.y + m_Collider.size.y * 0.5f);

        // Each axis gets one extra slot because the loops below run up to xcount and ycount
        // inclusive.
        m_Checker = new SpawnColliderTriggerCheck[xcount + 1][];
        for (int i = 0; i < m_Checker.Length; i++)
        {
            m_Checker[i] = new SpawnColliderTriggerCheck[ycount + 1];
        }

        Debug.Log("totalxcount : " + xcount);
        Debug.Log("totalycount : " + ycount);

        float _xval = 0;
        float _yval = 0;

        for (int i = 0; i <= xcount; i++)
        {
            for (int j = 0; j <= ycount; j++)
            {
                // Copies the prefab's own GameObject, so every cell carries the same BoxCollider
                // and checker.
                GameObject _spawncolliderGameobject = GameObject.Instantiate<GameObject>(m_Collider.gameObject);
                _spawncolliderGameobject.transform.SetParent(transform);
                _spawncolliderGameobject.transform.localScale = Vector3.one;

                _xval = xpos + i * m_Collider.size.x;

                // Cells past the right edge are pulled back onto it, so the last column may
                // overlap the one before it.
                if (_xval >= Mathf.Abs(m_TileMaker.m_StartPosX) + MapTileMaker.m_StaticPosition * 0.5f - 0.5f)
                {
                    _xval = Mathf.Abs(m_TileMaker.m_StartPosX) + MapTileMaker.m_StaticPosition * 0.5f - 0.5f;
                }

                _yval = ypos - j * m_Collider.size.y;

                // Applies the same clamp at the bottom edge, with rows running downward from ypos.
                if (_yval <= -Mathf.Abs( m_TileMaker.m_StartPosY) - MapTileMaker.m_StaticPosition * 0.5f + 0.5f)
                {
                    _yval = -Mathf.Abs(m_TileMaker.m_StartPosY) - MapTileMaker.m_StaticPosition * 0.5f + 0.5f;
                }

                _spawncolliderGameobject.transform.localPosition = new Vector3(_xval, _yval, 0);
                m_Checker[i][j] = _spawncolliderGameobject.GetComponent<SpawnColliderTriggerCheck>();
            }
        }
    }

    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown (KeyCode.A))
        {
            //normal list에 담겨있는 것들의 놈들을 찍어낸다.
            //이는 나중에
            //클라이언트에서 서버로 게임 시작 요청 시에 같이 보내면 된다.
            //매치존 존재 여부와, 노멀리스트만 보내도 문제 없이 시스템이 돌아간다.
            System.Text.StringBuilder xsb = new System.Text.StringBuilder();
            System.Text.StringBuilder ysb = new System.Text.StringBuilder();

            xsb.Append("float []xbatch = {");
            ysb.Append("float []ybatch = {");
            //stay
            System.Text.StringBuilder xstaybuilder = new System.Text.StringBuilder();
            System.Text.StringBuilder ystaybuilder = new System.Text.StringBuilder();

            xstaybuilder.Append("float []stayxbatch = {");
            ystaybuilder.Append("float []stayybatch = {");

            m_NormalBatch.Clear();
            m_StayBatch.Clear();
            // Cells with isCollision 0 go to the normal lists and cells with 2 go to the stay
            // lists; cells with 1 are dropped.
            for (int i = 0; i < m_Checker.Length; i++)
            {
                for (int j = 0; j < m_Checker[i].Length; j++)
                {
                    if (m_Checker[i][j].isCollision == 0)
                    {
                        // Each entry is written as a float literal followed by a comma, such as
                        // "-9.5f,".
                        xsb.Append(m_Checker[i][j].transform.localPosition.x);
                        xsb.Append("f,");

                        ysb.Append(m_Checker[i][j].transform.localPosition.y);
                        ysb.Append("f,");
                    }
                    else if (m_Checker[i][j].isCollision == 2)
                    {
                        xstaybuilder.Append(m_Checker[i][j].transform.localPosition.x);
                        xstaybuilder.Append("f,");

                        ystaybuilder.Append(m_Checker[i][j].transform.localPosition.y);
                        ystaybuilder.Append("f,");
                    }
                }
            }

            // Drops the trailing comma. A zone list with no entries has none, so it keeps its "{".
            xsb.Remove(xsb.Length - 1, 1);
            ysb.Remove(ysb.Length - 1, 1);

            xsb.Append("};");
            ysb.Append("};");

            // The stay lists remove the comma only if one is there, so with no stay cells they end
            // as "{};".
            if (xstaybuilder[xstaybuilder.Length - 1] == ',') xstaybuilder.Remove(xstaybuilder.Length - 1, 1);
            if (ystaybuilder[ystaybuilder.Length - 1] == ',') ystaybuilder.Remove(ystaybuilder.Length - 1, 1);
            xstaybuilder.Append("};");
            ystaybuilder.Append("};");

            Debug.Log(xsb.ToString());
            Debug.Log(ysb.ToString());
            
            // An empty list means no zone cell was found, usually because the zone lacks the
            // physics parts needed to fire triggers.
            if (xstaybuilder.ToString().EndsWith("{};"))
            {
                Debug.Log("StayZone에 RigidBody, SphereCollider를 붙였나요?");
            }
            Debug.Log(xstaybuilder.ToString());
            Debug.Log(ystaybuilder.ToString());
        }
	}
}
