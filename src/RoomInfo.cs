/// <summary>
/// One room member: socket id, nickname and profile icon name.
/// </summary>
public class RoomInfo
{
    public string m_RoomSocketID;
    public string m_UserName;
    public string m_Icon;

    public RoomInfo(string _socketid, string _username, string _icon)
    {
        m_RoomSocketID = _socketid;
        m_UserName = _username;
        m_Icon = _icon;
    }
}
