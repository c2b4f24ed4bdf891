using UnityEngine;

public class autodestroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// The object is destroyed as soon as it is disabled, so this component cannot be reused by
	/// toggling it off and on.
	/// </summary>
	void OnDisable()
	{
		Object.DestroyObject (gameObject);
	}

    public void thisDestroy()
    {
        Object.DestroyObject(gameObject);
    }
}
