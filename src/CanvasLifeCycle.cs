/*
 * Keeps open canvas listeners as a stack in one scene-wide instance. Pushing a canvas calls
 * BlockTouch(false) on the previous top, and removing one calls BlockTouch(true) on the new top.
 */
using UnityEngine;
using System.Collections.Generic;

public class CanvasLifeCycle : MonoBehaviour
{

	private static CanvasLifeCycle instance;

	List<CanvasLifeListener> m_CanvasList;

	public static CanvasLifeCycle getInstance()
	{
		return instance;
	}

	/// <summary>
	/// Only the first instance to wake claims the static slot and builds the list.
	/// </summary>
	void	Awake()
	{
		if(instance == null)
		{
			instance = this;
			Init ();
			Debug.Log ("Init Canvas Life Cycler");
		}
	}

	// Use this for initialization
	void Init ()
	{
		m_CanvasList = new List<CanvasLifeListener> ();
	}

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// The current top is notified before the push, so the new canvas itself is not told anything.
	/// </summary>
	public void AddCanvas(CanvasLifeListener _canvas)
	{
		if (m_CanvasList.Count > 0) {
			m_CanvasList [m_CanvasList.Count - 1].BlockTouch (false);
		}

		m_CanvasList.Add (_canvas);
	}

	/// <summary>
	/// Remove drops the first matching entry, and the new top is notified afterwards; if nothing is
	/// left, nobody is notified.
	/// </summary>
	public void RemoveCanvas(CanvasLifeListener _canvas)
	{
		m_CanvasList.Remove (_canvas);

		if (m_CanvasList.Count > 0) {
			m_CanvasList [m_CanvasList.Count - 1].BlockTouch (true);
		}

	}

	public int GetCanvasCount()
	{
		return m_CanvasList.Count;
	}

	/// <summary>
	/// With an empty list the index is -1, and List throws ArgumentOutOfRangeException.
	/// </summary>
	public CanvasLifeListener GetLastCanvas()
	{
		return m_CanvasList [m_CanvasList.Count - 1];
	}
}
