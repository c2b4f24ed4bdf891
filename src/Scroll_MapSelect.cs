/// <summary>
/// The lobby's mode pager over the labels MapModeSelectAdder adds; a finished drag raises
/// m_isSelectEnd, which GameModeConfirm reads.
/// </summary>
public class Scroll_MapSelect : Scroll
{
    public bool m_isSelectEnd;

    public override void InitScroll()
    {
        SetPage(0);
    }

    protected override void OnPageSettled()
    {
        m_isSelectEnd = true;
    }
}
