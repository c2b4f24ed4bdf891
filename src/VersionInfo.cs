using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the build version from the player settings, set once at start.
/// </summary>
public class VersionInfo : MonoBehaviour
{
    void Start()
    {
        GetComponent<Text>().text = string.Format("Version {0}", Application.version);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
