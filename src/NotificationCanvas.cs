using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotificationCanvas : MonoBehaviour
{
    public Text m_Text;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetOpen()
    {
        StartCoroutine(NotificationCoroutine());
    }

    /// <summary>
    /// Hides the notification 10 seconds after SetOpen; calling SetOpen again starts another timer
    /// without cancelling the first.
    /// </summary>
    IEnumerator NotificationCoroutine()
    {
        yield return new WaitForSeconds(10.0f);
        gameObject.SetActive(false);
    }
}
