/*
 * Shows a waiting message with an animated trail of dots, then runs a success or failure callback
 * once SetComplete reports the outcome. Callers set the text and the callbacks, enable the object,
 * and later call SetComplete. The next Update invokes the matching callback and hides the canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaitingCanvas : MonoBehaviour
{
    public delegate void WaitingAfterSuccessMethod();
    public delegate void WaitingAfterFailMethod();

    public Text m_Text; 

    System.Text.StringBuilder m_Dots;
    float m_ElapsedTime;

    string m_Description;

    WaitingAfterSuccessMethod m_AfterSuccessMethod = null;
    WaitingAfterFailMethod m_AfterFailMethod = null;
    /// <summary>
    /// 0 means pending, 1 success and 2 failure; SetComplete sets it and Update reads and clears
    /// it.
    /// </summary>
    int m_isComplete = 0;

    private void Awake()
    {
        m_Dots = new System.Text.StringBuilder();
        if (Application.systemLanguage.ToString() == "Korean")
        {
            m_Text.text = "기다리는중...";
        }
        else
        {
            m_Text.text = "Waiting...";

        }
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        m_ElapsedTime += Time.deltaTime;

        // A dot is added once at least 0.04 s has built up, and the builder is emptied at the
        // tenth dot, so the trail cycles through 0 to 9 dots.
        if (m_ElapsedTime >= 0.04f)
        {
            m_Dots.Append(".");
            if (m_Dots.Length >= 10)
            {
                m_Dots.Remove(0, m_Dots.Length);
            }

            m_ElapsedTime = 0.0f;
        }

        m_Text.text = string.Format("{0}{1}", m_Description, m_Dots.ToString());

        // The matching callback must be set beforehand; the state is cleared before hiding so that
        // the callback fires only once.
        if (m_isComplete == 1)
        {
            m_AfterSuccessMethod.Invoke();
            m_isComplete = 0;
           
            this.gameObject.SetActive(false);
            return;
        }

        if(m_isComplete == 2)
        {
            m_AfterFailMethod.Invoke();
            m_isComplete = 0;

            this.gameObject.SetActive(false);
            return;
        }

    }



    void OnEnable()
    {
        // Clearing the flag here discards any outcome reported while the canvas was inactive.
        m_isComplete = 0;
        m_ElapsedTime = 0f;
        m_Dots.Remove(0, m_Dots.Length);
    }

    void OnDisable()
    {
        m_isComplete = 0;
        m_ElapsedTime = 0f;
        m_Dots.Remove(0, m_Dots.Length);
        this.gameObject.SetActive(false);
    }

    public void SetText(string _text)
    {
        m_Description = _text;
    }

    public void SetProgressAfterSuccessFunc(WaitingAfterSuccessMethod temp)
    {
        m_AfterSuccessMethod = temp;
    }

    public void SetProgressAfterFailFunc(WaitingAfterFailMethod temp)
    {
        m_AfterFailMethod = temp;
    }

    public void SetComplete(bool _isSuccess)
    {
        if(_isSuccess)
        {
            m_isComplete = 1;
        }
        else
        {
            m_isComplete = 2;
        }
    }
    
}
