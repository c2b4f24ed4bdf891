/*
 * Lays out a grid of tile prefab instances under m_Tiles when the object wakes, placing one copy
 * for each column and row pair.
 */
using UnityEngine;

public class MapTileMaker : MonoBehaviour
{
    public static float m_StaticPosition = 7.2f;

    public Transform m_Tiles;
    public GameObject m_TilePrefab;
    public int m_XTileCount;
    public int m_YTileCount;
    public float m_StartPosX;
    public float m_StartPosY;

    void Awake()
    {
        for (int i = 0; i < m_XTileCount; ++i)
        {
            for (int j = 0; j < m_YTileCount; ++j)
            {
                GameObject tile = Instantiate(m_TilePrefab);
                tile.transform.SetParent(m_Tiles);
                tile.transform.localScale = Vector3.one;
                // Columns step right and rows step down by the shared m_StaticPosition spacing;
                // with start (0,0), i=2 and j=1 place a tile at (14.4, -7.2).
                tile.transform.localPosition = new Vector3(m_StartPosX + i * m_StaticPosition, m_StartPosY - j * m_StaticPosition, 0);
            }
        }
    }

    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
