/*
 * Binds the music and sound effect toggles to the sound manager and the saved settings, then
 * restores both toggles from the saved values.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionController : MonoBehaviour
{
    public Toggle m_BGMToggle;
    public Toggle m_SFXToggle;

    // Start is called before the first frame update
    void Start()
    {
        // The listeners are added before the saved values are assigned below, so restoring a value
        // that differs from the toggle's current state runs these handlers and writes the same
        // value back.
        m_BGMToggle.onValueChanged.AddListener((bool b) =>
        {
            if (b)
            {
                SoundManager.GetInstance().ResumeBGM();
            }
            else
            {
                SoundManager.GetInstance().StopBGM();
            }
            //Sound
            SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            SaveDataManager.getInstance().SetBGM(b);
        });

        m_SFXToggle.onValueChanged.AddListener((bool b) =>
        {
            if (b)
            {
                // The select sound plays only when effects are turned on, so switching them off
                // makes no sound.
                SoundManager.GetInstance().PlaySound(SoundClipList.getInstance().m_UISelect);
            }
            SaveDataManager.getInstance().SetSFX(b);
        });

        m_BGMToggle.isOn = SaveDataManager.getInstance().GetBGM();
        m_SFXToggle.isOn = SaveDataManager.getInstance().GetSFX();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
