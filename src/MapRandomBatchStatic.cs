/*
 * Keeps per-map tables of spawn cells and deals them out in random order through one lazily
 * created shared instance. Shuffle must run first for a map: it builds fresh shuffled lists of
 * free cells and stay-zone cells and resets both cursors. PopBatch and PopStayBatch then return
 * cells in that order and wrap around with a modulo, so once a list is used up the same order
 * repeats until the next Shuffle. Before any Shuffle, or for a map without stay cells, the list is
 * empty and the modulo throws DivideByZeroException; isStayZoneAvailable reports whether stay
 * cells exist.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawn cells per map: the free cells and the stay-zone cells that SpawnPositionMaker prints for
/// each map prefab. Shuffle picks the map's cells in a new random order, and PopBatch and
/// PopStayBatch hand them out one by one, starting over when all are used.
/// </summary>
public class MapRandomBatchStatic
{
    private static MapRandomBatchStatic instance;

    /// <summary>
    /// These are parallel arrays: element i of the x array and of the y array form cell i. Each y
    /// array must be at least as long as its x array, since ShuffleCells indexes both by the x
    /// length.
    /// </summary>
    private class BatchData
    {
        /// <summary>
        /// Cell centres in the shown tables sit on a 2-unit grid, with x from -9.8 to 10.2 and y
        /// from 9.8 to -10.2.
        /// </summary>
        public float[] xbatch;
        public float[] ybatch;
        /// <summary>
        /// Left empty for maps without a stay zone, which leaves m_StayBatch empty after Shuffle.
        /// </summary>
        public float[] stayxbatch;
        public float[] stayybatch;
    }

    // Maps with two houses.
    private static BatchData m_HouseMap = new BatchData
    {
        xbatch = new float[] {-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-5.8f,-5.8f,-5.8f,-5.8f,-5.8f,-5.8f,-5.8f,-5.8f,-3.8f,-3.8f,-3.8f,-3.8f,-3.8f,-3.8f,-3.8f,-3.8f,-1.8f,-1.8f,-1.8f,-1.8f,-1.8f,-1.8f,-1.8f,-1.8f,0.2f,0.2f,0.2f,0.2f,0.2f,0.2f,0.2f,0.2f,0.2f,0.2f,0.2f,2.2f,2.2f,2.2f,2.2f,2.2f,2.2f,2.2f,2.2f,2.2f,2.2f,2.2f,4.2f,4.2f,4.2f,4.2f,4.2f,4.2f,4.2f,4.2f,4.2f,6.2f,6.2f,6.2f,6.2f,6.2f,6.2f,6.2f,6.2f,6.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f},
        ybatch = new float[] {9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f},
        stayxbatch = new float[] {},
        stayybatch = new float[] {},
    };

    // The same houses with the stay zone in the middle.
    private static BatchData m_StayZoneMap = new BatchData
    {
        xbatch = new float[] {-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-9.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-7.8f,-5.8f,-5.8f,-5.8f,-5.8f,-5.8f,-5.8f,-5.8f,-5.8f,-3.8f,-3.8f,-3.8f,-3.8f,-3.8f,-3.8f,-3.8f,-3.8f,-1.8f,-1.8f,-1.8f,-1.8f,-1.8f,-1.8f,0.2f,0.2f,0.2f,0.2f,0.2f,0.2f,0.2f,0.2f,2.2f,2.2f,2.2f,2.2f,2.2f,2.2f,2.2f,2.2f,4.2f,4.2f,4.2f,4.2f,4.2f,4.2f,4.2f,4.2f,4.2f,6.2f,6.2f,6.2f,6.2f,6.2f,6.2f,6.2f,6.2f,6.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,8.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f,10.2f},
        ybatch = new float[] {9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f,9.8f,7.8f,5.8f,3.8f,1.8f,-0.2f,-2.2f,-4.2f,-6.2f,-8.2f,-10.2f},
        stayxbatch = new float[] {-1.8f,-1.8f,-1.8f,0.2f,0.2f,0.2f,2.2f,2.2f,2.2f},
        stayybatch = new float[] {1.8f,-0.2f,-2.2f,1.8f,-0.2f,-2.2f,1.8f,-0.2f,-2.2f},
    };

    /// <summary>
    /// Several modes share m_HouseMap. ShuffleCells only reads the arrays, so one shuffle cannot
    /// change another map's cells. A name not listed here makes Shuffle throw KeyNotFoundException.
    /// </summary>
    private Dictionary<string, BatchData> m_Maps = new Dictionary<string, BatchData>
    {
        { "map_stayzone", m_StayZoneMap },
        { "map_allkill", m_HouseMap },
        { "map_taggercatch", m_HouseMap },
        { "map_assasin", m_HouseMap },
        { "map_awakening", m_HouseMap },
    };

    private List<Vector3> m_Batch = new List<Vector3>();
    private List<Vector3> m_StayBatch = new List<Vector3>();
    private int m_BatchIndex;
    private int m_StayBatchIndex;

    public static MapRandomBatchStatic getInstance()
    {
        if (instance == null)
        {
            instance = new MapRandomBatchStatic();
        }
        return instance;
    }

    public void Shuffle(string _mapName)
    {
        BatchData data = m_Maps[_mapName];
        m_Batch = ShuffleCells(data.xbatch, data.ybatch);
        m_StayBatch = ShuffleCells(data.stayxbatch, data.stayybatch);
        m_BatchIndex = 0;
        m_StayBatchIndex = 0;
    }

    private List<Vector3> ShuffleCells(float[] _x, float[] _y)
    {
        List<Vector3> cells = new List<Vector3>();
        for (int i = 0; i < _x.Length; i++)
        {
            // Inserting each cell at a random slot among Count + 1 gives every order an equal
            // chance. For the third cell, Random.Range(0, 3) picks slot 0, 1 or 2, since the int
            // upper bound is exclusive.
            cells.Insert(Random.Range(0, cells.Count + 1), new Vector3(_x[i], _y[i], 0));
        }
        return cells;
    }

    public Vector3 PopBatch()
    {
        // With 5 cells and m_BatchIndex at 7, this returns cell 7 % 5 = 2.
        Vector3 cell = m_Batch[m_BatchIndex % m_Batch.Count];
        m_BatchIndex++;
        return cell;
    }

    public Vector3 PopStayBatch()
    {
        Vector3 cell = m_StayBatch[m_StayBatchIndex % m_StayBatch.Count];
        m_StayBatchIndex++;
        return cell;
    }

    public bool isStayZoneAvailable()
    {
        return m_StayBatch.Count > 0;
    }
}
