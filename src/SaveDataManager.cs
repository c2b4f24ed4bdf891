/*
 * Reads and writes the game's saved settings and counters through PlayerPrefs behind one lazily
 * created shared instance. Each getter passes a default, so a missing key yields the first-run
 * value, and each setter writes straight to PlayerPrefs under a fixed key.
 */
using UnityEngine;

/// <summary>
/// Saved settings and counters, kept in PlayerPrefs. The defaults let a first run work: BGM and
/// SFX on, no nickname, icon 0 and the joystick at its default place and size.
/// </summary>
public class SaveDataManager
{
    private static SaveDataManager instance;

    /// <summary>
    /// Returned by the joystick getters only while their keys have never been set.
    /// </summary>
    public const float JoystickDefaultX = 100f;
    public const float JoystickDefaultY = 80f;
    public const float JoystickDefaultSize = 240f;

    public static SaveDataManager getInstance()
    {
        if (instance == null)
        {
            instance = new SaveDataManager();
        }
        return instance;
    }

    /// <summary>
    /// Booleans are stored as 1 or 0, and any other stored int reads as false.
    /// </summary>
    public bool GetBGM() { return PlayerPrefs.GetInt("BGM", 1) == 1; }
    public void SetBGM(bool _b) { PlayerPrefs.SetInt("BGM", _b ? 1 : 0); }

    public bool GetSFX() { return PlayerPrefs.GetInt("SFX", 1) == 1; }
    public void SetSFX(bool _b) { PlayerPrefs.SetInt("SFX", _b ? 1 : 0); }

    public string GetNickName() { return PlayerPrefs.GetString("NickName", string.Empty); }
    public void SetNickName(string _name) { PlayerPrefs.SetString("NickName", _name); }

    /// <summary>
    /// The title's icon pager opens on this index as its page number.
    /// </summary>
    public int GetIcon() { return PlayerPrefs.GetInt("Icon", 0); }
    public void SetIcon(int _icon) { PlayerPrefs.SetInt("Icon", _icon); }

    public Vector2 GetJoystickPos()
    {
        return new Vector2(PlayerPrefs.GetFloat("JoystickX", JoystickDefaultX), PlayerPrefs.GetFloat("JoystickY", JoystickDefaultY));
    }
    public void SetJoystickPos(float _x, float _y)
    {
        PlayerPrefs.SetFloat("JoystickX", _x);
        PlayerPrefs.SetFloat("JoystickY", _y);
    }

    public float GetJoystickSize() { return PlayerPrefs.GetFloat("JoystickSize", JoystickDefaultSize); }
    public void SetJoystickSize(float _size) { PlayerPrefs.SetFloat("JoystickSize", _size); }

    public int GetTotalGameCount() { return PlayerPrefs.GetInt("TotalGameCount", 0); }
    /// <summary>
    /// Reads, then writes: a stored 4 becomes 5, and a missing key becomes 1.
    /// </summary>
    public void AddTotalGameCount() { PlayerPrefs.SetInt("TotalGameCount", GetTotalGameCount() + 1); }

    public int GetWinGameCount() { return PlayerPrefs.GetInt("WinGameCount", 0); }
    public void AddWinGameCount() { PlayerPrefs.SetInt("WinGameCount", GetWinGameCount() + 1); }

    public int GetAdCount() { return PlayerPrefs.GetInt("AdCount", 0); }
    public void SetAdCount(int _count) { PlayerPrefs.SetInt("AdCount", _count); }
    /// <summary>
    /// Takes the same read-then-write step as the game counters, through the setter.
    /// </summary>
    public void AddAdCount() { SetAdCount(GetAdCount() + 1); }
}
