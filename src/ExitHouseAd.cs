/*
 * Fills an exit popup with a house ad, switches its labels to Korean on Korean systems, and opens
 * the ad's link when the ad image is pressed. On enable, the sprite and text come from
 * GameManager. If no sprite is cached there yet, it only asks GameManager to fetch one and leaves
 * the image as it was. The Post coroutine can load an ad itself from a web service.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Networking;
using System.Collections;
using UnityEngine.EventSystems;

public class ExitHouseAd : MonoBehaviour
{
    public Image m_AdImage;
    public Text m_AdText;
    private string m_url;

    public Text HouseAD_Text;
    public Image HouseAD_Cancel;
    public Image HouseAD_Exit;

    void Awake()
    {
        if (Application.systemLanguage.ToString() == "Korean") {
            HouseAD_Text.text = "게임을 종료하시겠습니까?";
            HouseAD_Cancel.sprite = Resources.Load<Sprite>("housead/close_popup_button_no_ko");
            HouseAD_Exit.sprite = Resources.Load<Sprite>("housead/close_popup_button_yes_ko");
        }
    }

    private void Start()
    {
        // Added in Start, so the PointerDown entry is registered once per component.
        EventTrigger trigger = m_AdImage.gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry EnterEvent = new EventTrigger.Entry();
        EnterEvent.eventID = EventTriggerType.PointerDown;
        EnterEvent.callback.AddListener((e) => OnTouchDownEvent(e as PointerEventData));

        trigger.triggers.Add(EnterEvent);
    }

    private void OnTouchDownEvent(PointerEventData e)
    {
        // The link is read from GameManager, not from m_url; a length of 0 or 1 makes the press do
        // nothing.
        if(GameManager.getInstance().m_url.Length >1)
            Application.OpenURL(GameManager.getInstance().m_url);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        if (GameManager.getInstance().HouseAd_Spr == null)
        {
            GameManager.getInstance().ReCallHouseAd();
        }
        else
        {
            m_AdImage.sprite = GameManager.getInstance().HouseAd_Spr;
            m_AdText.text = GameManager.getInstance().HouseAd_Text;
        }
    }

    IEnumerator Post()
    {
        WWWForm form = new WWWForm();
        form.AddField("1", "1");

        UnityWebRequest postrequest = UnityWebRequest.Post("http://house-ads.example/v1/house", form);

        // 및 웹 서버에 전송합니다.

        yield return postrequest.Send();

        // 에러가 발생했을 경우에는 에러 결과를 로그에 기록합니다.

        if (postrequest.isNetworkError)

        { Debug.Log(postrequest.error); }

        // 정상이라면 결과를 로그에 기록합니다.

        else
        {
            JSONObject jobject = new JSONObject(postrequest.downloadHandler.text);
            Debug.Log(jobject["HADList"][0]["image"]);

            // The first HADList entry supplies image, name and package, and the image path gets
            // "https:" prepended before download.
            WWW www = new WWW(string.Format("https:{0}", jobject["HADList"][0]["image"].str));
            yield return www;

            Debug.Log("Why on earh is this never called?");

            // The sprite covers the whole downloaded texture, with its pivot at the bottom-left
            // corner.
            Sprite s = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
            m_AdImage.sprite = s;
            m_AdText.text = string.Format("{0}", jobject["HADList"][0]["name"].str);
            m_url = string.Format("https://play.google.com/store/apps/details?id={0}", jobject["HADList"][0]["package"].str);
            www.Dispose();
            www = null;
        }

    }
}
