// The scenes, built in code as the engine would load them: every script placed, every public field
// wired, inspector-wired events added, prefabs kept under an inactive root.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's object tree in code. Helpers create an object under a parent, add one
/// component and return it, so callers can wire fields inline.
/// </summary>
static class Scenes
{
    /// <summary>
    /// SetParent with worldPositionStays false keeps the local values. An object created inactive
    /// hides its whole subtree from activeInHierarchy, which both Find and Show rely on.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Calls pass (Transform)null for roots because a bare null would be ambiguous between this
    /// overload and the one above.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, bool active = true) { return Obj(name, parent.transform, active); }

    /// <summary>
    /// Both values default to zero. A zero width means Show prints no coordinates, and Center lands
    /// on the position itself.
    /// </summary>
    static RectTransform Place(Component c, float x, float y, float w = 0, float h = 0)
    {
        RectTransform rt = (RectTransform)c.transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    /// <summary>
    /// The sprite and its texture share one name. Show prints that name, so names are how images
    /// are identified in the output.
    /// </summary>
    static Sprite Spr(string name) { return new Sprite { name = name, texture = new Texture2D { name = name } }; }

    static Sprite[] Sprites(string prefix, int count)
    {
        Sprite[] sprites = new Sprite[count];
        // Names run from 0 to count-1. Sprites("walk", 8) gives walk_0 to walk_7.
        for (int i = 0; i < count; i++) sprites[i] = Spr(prefix + "_" + i);
        return sprites;
    }

    /// <summary>
    /// Every clip built here has a length of one second.
    /// </summary>
    static AudioClip Clip(string name) { return new AudioClip { name = name, length = 1f }; }

    static Text Txt(string name, GameObject parent, string text = "", bool active = true)
    {
        Text t = Obj(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, GameObject parent, string sprite = null, bool active = true)
    {
        Image img = Obj(name, parent, active).AddComponent<Image>();
        if (sprite != null) img.sprite = Spr(sprite);
        return img;
    }

    static Button Btn(string name, GameObject parent, UnityAction onClick = null, bool active = true)
    {
        // The sprite name comes from the lowercased button name. "QuickMatch" gets
        // "button_quickmatch".
        Image img = Img(name, parent, "button_" + name.ToLower(), active);
        Button b = img.gameObject.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static Toggle Tgl(string name, GameObject parent, bool isOn = true)
    {
        // Toggles start on unless the caller passes false, as the score-board rows do.
        Toggle t = Img(name, parent, "toggle").gameObject.AddComponent<Toggle>();
        t.isOn = isOn;
        return t;
    }

    static InputField Field(string name, GameObject parent, string placeholder)
    {
        InputField f = Img(name, parent).gameObject.AddComponent<InputField>();
        // The placeholder is a child Text named "Placeholder". It shares the field's active state.
        f.placeholder = Txt("Placeholder", f.gameObject, placeholder);
        return f;
    }

    /// <summary>
    /// Each screen gets a Canvas and a CanvasGroup. The group is what Refusal checks through
    /// blocksRaycasts. The lifeListener flag adds CanvasLifeListener.
    /// </summary>
    static GameObject Screen(string name, GameObject parent, bool active, bool lifeListener)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Canvas>();
        go.AddComponent<CanvasGroup>();
        if (lifeListener) go.AddComponent<CanvasLifeListener>();
        return go;
    }

    // Scene 0: the logo, its update prompt and the server notice.
    public static void BuildLogo()
    {
        GameObject root = Obj("LogoScene", (Transform)null);
        LogoScene logo = root.AddComponent<LogoScene>();
        logo.BackgroundImage = Img("Background", root, "logo_background");
        logo.LogoImage = Img("Logo", root, "logo");
        // Rises from 0 at time 0 to 1 at time 1, then falls back to 0 at time 2.
        logo.m_ColorCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1), new Keyframe(2, 0));

        GameObject update = Screen("UpdateUI", root, false, false);
        logo.UpdateUI_Text = Txt("Content", update, "A new version is available.\r\n\r\nGo to the market.");
        // The same Text goes into both fields, so writing through either one changes a single
        // label.
        logo.UpdateUI_Version_Text = logo.m_VersionText = Txt("Version", update);
        logo.UpdateUI_Ps_Text = Txt("Ps", update, "(If the update keeps appearing or cannot be found, restart the device)");
        // The button gets UpdateYes as its click listener, and its child Text goes to the logo
        // script. Clicking "Yes" therefore runs that method directly.
        logo.UpdateUI_Button_Yes_Text = Txt("Text", Btn("Yes", update, logo.UpdateYes).gameObject, "Yes");
        logo.UpdateUI_Button_No_Text = Txt("Text", Btn("No", update, logo.UpdateNo).gameObject, "No");
        logo.UpdateUI = update;

        GameObject notice = Screen("Notice", root, false, false);
        logo.m_FixDescription = Txt("Description", notice, "The server is under maintenance.\r\nPlease try again later.");
        // The Quit button is not kept in any field. It is reached only by a click through its
        // listener.
        Btn("Quit", notice, logo.ApplicationQuit);
        logo.m_NoticeObject = notice;
    }

    // Scene 1: the managers and the four screens, TitleScene active.
    public static void BuildGame()
    {
        // Templates sit under this inactive root. They stay out of Find and Show until something
        // copies them out.
        GameObject prefabs = Obj("Prefabs", (Transform)null, false);
        // A single top-level camera is shared by the title script and, through MapLoader, by the
        // game scene.
        GameObject mainCamera = Obj("MainCamera", (Transform)null);
        mainCamera.AddComponent<Camera>();

        GameObject managers = Obj("Managers", (Transform)null);
        SoundClipList clips = Obj("SoundClipList", managers).AddComponent<SoundClipList>();
        clips.m_UISelect = Clip("ui_select");
        clips.m_JoinExit = Clip("join_exit");
        clips.m_CountDown = Clip("count_down");
        clips.m_StayZoneAlert = Clip("stayzone_alert");
        clips.m_Win = Clip("win");
        clips.m_Draw = Clip("draw");
        clips.m_Lose = Clip("lose");
        Obj("PlayerInfo", managers).AddComponent<PlayerInfo>();
        Obj("SocketListener", managers).AddComponent<SocketListener>();
        Obj("CanvasLifeCycle", managers).AddComponent<CanvasLifeCycle>();
        CustomSceneManager sceneManager = Obj("CustomSceneManager", managers).AddComponent<CustomSceneManager>();
        RefreshManager refresh = Obj("RefreshManager", managers).AddComponent<RefreshManager>();
        GameManager game = Obj("GameManager", managers).AddComponent<GameManager>();
        Obj("GoogleManager", managers).AddComponent<GoogleManager>();
        Obj("TestAdmob", managers).AddComponent<TestAdmob>();

        GameObject overlay = Obj("Overlay", (Transform)null);
        NotificationCanvas notification = Screen("NotificationCanvas", overlay, false, false).AddComponent<NotificationCanvas>();
        notification.m_Text = Txt("Text", notification.gameObject);
        // The notification canvas starts inactive in the always-active Overlay, and RefreshManager
        // holds it.
        refresh.m_NotificationCanvas = notification;
        Text measure = Txt("TextMeasure", overlay);
        measure.font = new Font();
        measure.gameObject.AddComponent<GetTextHeight>();

        GameObject title = BuildTitle(refresh, prefabs, mainCamera);
        GameObject lobby = BuildLobby(refresh, prefabs);
        GameObject gameScene = BuildGameScene(refresh, game, prefabs, mainCamera);
        GameObject rematch = Obj("RematchWaitScene", (Transform)null, false);
        RematchWaitSceneAction rematchAction = rematch.AddComponent<RematchWaitSceneAction>();
        // refresh.m_MapLoader and refresh.m_GameModeConfirm are only set inside BuildGameScene and
        // BuildLobby. This line must therefore come after those calls. The rematch scene and the
        // mode confirmer then share the one loader.
        rematchAction.m_MapLoader = refresh.m_GameModeConfirm.m_MapLoader = refresh.m_MapLoader;
        Txt("Text", rematch, "Waiting for the next match...");
        refresh.m_RematchScene = rematchAction;

        sceneManager.m_FirstScene = title;
        // Of these four roots, only TitleScene was created active. The lobby, game and rematch
        // roots start inactive.
        sceneManager.m_Scenes = new[] { title, lobby, gameScene, rematch };
    }

    static GameObject BuildTitle(RefreshManager refresh, GameObject prefabs, GameObject mainCamera)
    {
        GameObject root = Obj("TitleScene", (Transform)null);
        TitleAction title = root.AddComponent<TitleAction>();
        title.m_MainCamera = mainCamera;
        refresh.m_TitleAction = title;

        GameObject canvas = Screen("TitleCanvas", root, true, true);
        title.m_NickNameInputField = Field("NickName", canvas, "Please enter a nickname.");
        // The lambda looks up the PlayerInfo instance when the event fires, not when the scene is
        // built. The "type" command's onEndEdit call lands here.
        title.m_NickNameInputField.onEndEdit.AddListener(s => PlayerInfo.getInstance().SetNickName(s));
        title.m_Btn_QuickMatch = Btn("QuickMatch", canvas);
        title.m_Btn_CreateRoom = Btn("CreateRoom", canvas);
        title.m_Btn_JoinRoom = Btn("JoinRoom", canvas);

        GameObject iconScroll = Obj("IconScroll", canvas);
        // The scroll rect is 200 wide, the same as the page width given to Scroll below.
        Place(iconScroll.transform, 540, 400, 200, 200);
        TitleIconAdder icons = iconScroll.AddComponent<TitleIconAdder>();
        Scroll scroll = iconScroll.AddComponent<Scroll>();
        icons.m_Container = Place(Obj("Icons", iconScroll).transform, 0, 0);
        // The icon template is placed under the inactive Prefabs root.
        icons.m_IconPrefab = Img("ProfileIcon", prefabs);
        scroll.m_Content = icons.m_Container;
        scroll.m_PageWidth = 200;

        Txt("TotalGameCount", canvas).gameObject.AddComponent<TotalGameCountCheck>();
        Txt("WinGameCount", canvas).gameObject.AddComponent<WinCountCheck>();
        Txt("Version", canvas).gameObject.AddComponent<VersionInfo>();
        Btn("Cafe", canvas).gameObject.AddComponent<CafeLinkButton>();
        CheckPing ping = Obj("Ping", canvas).AddComponent<CheckPing>();
        ping.m_USAText = Txt("USA", ping.gameObject, "USA Ping : -");
        ping.m_KORText = Txt("KOR", ping.gameObject, "KOR Ping : -");

        GameObject option = Screen("OptionCanvas", root, false, true);
        // The Option button on the main canvas gets the inactive OptionCanvas to open.
        Btn("Option", canvas).gameObject.AddComponent<Button_Option>().m_OptionCanvas = option;
        OptionController options = option.AddComponent<OptionController>();
        options.m_BGMToggle = Tgl("BGM", option);
        options.m_SFXToggle = Tgl("SFX", option);
        Btn("Close", option).gameObject.AddComponent<Button_Close>();

        GameObject joystick = Screen("JoystickCanvas", root, false, true);
        // The button that opens the joystick canvas sits on the option canvas, so it can be
        // reached only while options are showing.
        Btn("JoystickSetting", option).gameObject.AddComponent<Joystick_Setting>().m_JoystickCanvas = joystick;
        // The move area starts inactive and covers 1280 by 720.
        Image moveRect = Img("MoveRect", joystick, "joystick_area", false);
        Place(moveRect, 0, 0, 1280, 720);
        Slider slider = Obj("SizeSlider", joystick).AddComponent<Slider>();
        Place(slider, 400, 40, 400, 30);
        JoystickPositionController preview = Img("Preview", joystick, "joystick").gameObject.AddComponent<JoystickPositionController>();
        // The preview starts at the SaveDataManager default position and at a square of the
        // default size.
        Place(preview.transform, SaveDataManager.JoystickDefaultX, SaveDataManager.JoystickDefaultY, SaveDataManager.JoystickDefaultSize, SaveDataManager.JoystickDefaultSize);
        preview.m_MoveRect = moveRect;
        // The preview and the slider reference each other: the preview holds the slider, and the
        // slider's script holds the preview.
        preview.m_SizeChangeSlider = slider;
        slider.gameObject.AddComponent<Joystick_SizeChangeSlider>().m_Joystick = preview;
        Btn("Save", joystick).gameObject.AddComponent<Joystick_Save>().m_Joystick = preview;
        Btn("Default", joystick).gameObject.AddComponent<Joystick_Default>().m_Joystick = preview;
        Btn("Close", joystick).gameObject.AddComponent<Joystick_Close>();

        GameObject exitPopup = Screen("ExitPopup", root, false, true);
        // The exit popup belongs to the hardware-key listener on the title root. No button opens
        // it.
        root.AddComponent<Title_HadwareKeyListener>().m_PopupCanvas = exitPopup;
        GameObject exitPanel = Obj("Panel", exitPopup);
        ExitHouseAd houseAd = exitPanel.AddComponent<ExitHouseAd>();
        houseAd.m_AdImage = Img("AdImage", exitPanel);
        houseAd.m_AdText = Txt("AdName", exitPanel);
        houseAd.HouseAD_Text = Txt("Question", exitPanel, "Do you want to quit the game?");
        Button cancel = Btn("Cancel", exitPanel);
        cancel.gameObject.AddComponent<Button_Close>();
        // The house-ad script receives the Image components of the Cancel and Quit buttons rather
        // than the buttons themselves.
        houseAd.HouseAD_Cancel = cancel.GetComponent<Image>();
        Button quit = Btn("Quit", exitPanel);
        // The Quit script and the house-ad script share the same Question Text.
        quit.gameObject.AddComponent<ApplicationQuitButton>().m_text = houseAd.HouseAD_Text;
        houseAd.HouseAD_Exit = quit.GetComponent<Image>();

        GameObject joinPopup = Screen("JoinPopup", root, false, false);
        // The title script gets the popup's Canvas component, not its GameObject.
        title.m_JoinPopupCanvas = joinPopup.GetComponent<Canvas>();
        JoinAction join = Obj("Panel", joinPopup).AddComponent<JoinAction>();
        join.m_RoomIDInputField = Field("RoomID", join.gameObject, "Enter the room code");
        join.m_Btn_Paste = Btn("Paste", join.gameObject);
        join.m_Btn_EnterGame = Btn("Enter", join.gameObject);
        join.m_Btn_Close = Btn("Close", join.gameObject);

        WaitingCanvas waiting = Screen("WaitingCanvas", root, false, false).AddComponent<WaitingCanvas>();
        waiting.m_Text = Txt("Text", waiting.gameObject);
        title.m_WaitingCanvas = waiting;

        GameObject updateCanvas = Screen("UpdateCanvas", root, false, false);
        TitleUpdateCanvas update = updateCanvas.AddComponent<TitleUpdateCanvas>();
        update.m_VersionText = Txt("Version", updateCanvas);
        // The wording matches the logo scene's update prompt. Both build their own Text objects.
        update.m_ContentText = Txt("Content", updateCanvas, "A new version is available.\r\n\r\nGo to the market.");
        update.m_PsText = Txt("Ps", updateCanvas, "(If the update keeps appearing or cannot be found, restart the device)");
        update.m_Yes = Txt("Text", Btn("Yes", updateCanvas, update.Button_Yes).gameObject, "Yes");
        update.m_No = Txt("Text", Btn("No", updateCanvas, update.Button_No).gameObject, "No");
        title.m_UpdateCanvas = updateCanvas;

        GameObject notice = Screen("SystemNotice", root, false, false);
        SystemNoticeCanvas noticeCanvas = notice.AddComponent<SystemNoticeCanvas>();
        noticeCanvas.m_Text = Txt("Text", notice);
        noticeCanvas.m_ExitButton = Btn("Close", notice);
        title.m_SystemNoticeCanvas = notice.GetComponent<Canvas>();
        return root;
    }

    static GameObject BuildLobby(RefreshManager refresh, GameObject prefabs)
    {
        GameObject root = Obj("LobbyScene", (Transform)null, false);
        LobbyAction lobby = root.AddComponent<LobbyAction>();
        // The lobby script's ban time is 15.
        lobby.m_HostBanTime = 15;
        refresh.m_LobbyAction = lobby;

        GameObject canvas = Screen("LobbyCanvas", root, true, true);
        // The user-slot template lives under Prefabs. UserSlot and HostUIChecker share the one
        // object, and the crown starts hidden.
        GameObject slot = Obj("UserSlot", prefabs);
        UserSlot userSlot = slot.AddComponent<UserSlot>();
        HostUIChecker host = slot.AddComponent<HostUIChecker>();
        host.m_NameFrame = Img("Frame", slot, "name_frame_normal");
        host.m_HostCrown = Img("Crown", slot, "crown", false).gameObject;
        userSlot.m_IconImage = Img("Icon", slot);
        userSlot.m_NickNameText = Txt("Name", slot);
        UserSlotAdder slots = Obj("Slots", canvas).AddComponent<UserSlotAdder>();
        slots.m_SlotPrefab = slot;
        // The slot adder is given 4 users, a distance of 250 and a base scale of 1.
        slots.m_UserCount = 4;
        slots.m_Distance = 250;
        slots.m_BaseScale = 1;
        refresh.m_SlotAdder = slots;

        ModeChangeListener banner = Img("ModeBanner", canvas).gameObject.AddComponent<ModeChangeListener>();
        // The banner gets a position but no size, so Show prints no coordinates for it.
        Place(banner.transform, 400, 300);
        banner.m_AnimCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        Image modeFrame = Img("ModeFrame", canvas, "mode_frame");
        GameObject pager = Obj("ModePager", canvas);
        Place(pager.transform, 540, 150, 200, 60);
        Scroll_MapSelect modeScroll = pager.AddComponent<Scroll_MapSelect>();
        GameObject labels = Obj("Labels", pager);
        // The labels' RectTransform is the scroll content. The adder on that same object holds the
        // scroll as well.
        modeScroll.m_Content = (RectTransform)labels.transform;
        modeScroll.m_PageWidth = 200;
        MapModeSelectAdder adder = labels.AddComponent<MapModeSelectAdder>();
        adder.m_Scroll = modeScroll;
        adder.m_ModeTextPrefab = Txt("ModeLabel", prefabs).gameObject;

        GameModeConfirm confirm = root.AddComponent<GameModeConfirm>();
        confirm.m_MapSelector = modeScroll;
        confirm.m_ModeChangeListener = banner;
        // Two objects are handed over as the host's map-select objects: the frame and the pager.
        confirm.m_HostMapSelectObjects = new[] { modeFrame.gameObject, pager };
        confirm.m_Btn_Start = Btn("Start", canvas).GetComponent<Image>();
        GameStartTimer timer = Obj("StartTimer", canvas, false).AddComponent<GameStartTimer>();
        // Index 0 holds count_1 and index 4 holds count_5.
        timer.m_TimeSprites = new[] { Spr("count_1"), Spr("count_2"), Spr("count_3"), Spr("count_4"), Spr("count_5") };
        timer.m_TimeImage = Img("Time", timer.gameObject);
        confirm.m_GameStartTimer = timer;
        refresh.m_GameModeConfirm = confirm;

        // The Invite button starts inactive, so it cannot be found until something enables it.
        lobby.m_Btn_Invite = Btn("Invite", canvas, null, false);
        lobby.m_Btn_Exit = Btn("Exit", canvas);

        Chat_Lobby chat = Obj("Chat", canvas).AddComponent<Chat_Lobby>();
        chat.m_Btn_SendChat = Btn("Send", chat.gameObject);
        Txt("Text", chat.m_Btn_SendChat.gameObject, "Send");
        chat.m_ScrollBar = Obj("ScrollBar", chat.gameObject).AddComponent<Scrollbar>();
        chat.m_TextGameObject = (RectTransform)Obj("Content", chat.gameObject).transform;
        chat.m_Text = Txt("Text", chat.m_TextGameObject.gameObject);
        chat.m_ChatInputField = Field("Input", chat.gameObject, "Enter a message");
        refresh.m_ChatLobby = chat;

        HostWaitCanvas hostWait = Screen("HostWait", root, false, false).AddComponent<HostWaitCanvas>();
        hostWait.m_Text = Txt("Text", hostWait.gameObject);
        hostWait.m_Button = Btn("Leave", hostWait.gameObject);
        // The host-wait object is held by both LobbyAction and RefreshManager.
        lobby.m_HostWaitCanvas = hostWait.gameObject;
        refresh.m_HostWait = hostWait.gameObject;

        LobbyDisconnectCanvas disconnect = Screen("DisconnectCanvas", root, false, false).AddComponent<LobbyDisconnectCanvas>();
        disconnect.Text = Txt("Text", disconnect.gameObject, "Disconnected because there was no input for a long time.");
        disconnect.m_Button = Btn("Close", disconnect.gameObject);
        lobby.m_DisconnectCanvas = disconnect.GetComponent<Canvas>();

        GameObject share = Screen("ShareCanvas", root, false, false);
        IntentShare intent = Obj("SharePanel", share).AddComponent<IntentShare>();
        // The share panel sits on its own inactive canvas and holds that canvas as its parent.
        intent.m_ParentCanvas = share.GetComponent<Canvas>();
        intent.m_Txt_Label = Txt("Label", intent.gameObject, "Room code : ");
        intent.m_Btn_RoomUniqueID = Btn("RoomCode", intent.gameObject);
        intent.m_Txt_RoomUniqueID = Txt("Text", intent.m_Btn_RoomUniqueID.gameObject);
        intent.m_Btn_KakaoTalk = Btn("KakaoTalk", intent.gameObject);
        intent.m_Btn_Line = Btn("Line", intent.gameObject);
        intent.m_Btn_Telegram = Btn("Telegram", intent.gameObject);
        intent.m_Btn_Etc = Btn("Etc", intent.gameObject);
        intent.m_Btn_WhatsApp = Btn("WhatsApp", intent.gameObject);
        intent.m_Btn_WeChat = Btn("WeChat", intent.gameObject);
        intent.m_Btn_Kik = Btn("Kik", intent.gameObject);
        intent.m_Btn_Exit = Btn("Exit", intent.gameObject);
        lobby.m_IntentShareCanvas = share.GetComponent<Canvas>();
        return root;
    }

    /// <summary>
    /// Builds a character template under Prefabs. Around manager T it adds an Animation child
    /// tagged kind + "_Animation", a hidden attack hitbox, and a Body child tagged kind + "_Body".
    /// </summary>
    static GameObject Character<T>(string name, string kind, GameObject prefabs, bool withAttackScript) where T : MonoBehaviour
    {
        GameObject go = Obj(name, prefabs);
        go.AddComponent<CharacterController>();
        T manager = go.AddComponent<T>();
        GameObject anim = Obj("Animation", go);
        anim.tag = kind + "_Animation";
        anim.AddComponent<SpriteRenderer>();
        anim.AddComponent<AudioSource>();
        CharacterAnimation a = anim.AddComponent<CharacterAnimation>();
        a.m_WaitSprites = Sprites("wait", 8);
        a.m_WalkSprites = Sprites("walk", 8);
        // Run has 12 frames and every other set has 8.
        a.m_RunSprites = Sprites("run", 12);
        a.m_AttackSprites = Sprites("attack", 8);
        a.m_ReflectSprites = Sprites("reflect", 8);
        a.m_GuardSprites = Sprites("guard", 8);
        a.m_DieSprites = Sprites("die", 8);
        a.m_AwakenSprites = Sprites("awaken", 8);
        a.m_AwakenRunSprites = Sprites("awakenrun", 8);
        a.m_WaitAnimationTime = 1.0f;
        a.m_WalkAnimationTime = 0.8f;
        a.m_RunAnimationTime = 0.6f;
        a.m_AttackAnimationTime = 0.5f;
        a.m_AttackAnimationAfterTime = 0.1f;
        a.m_ReflectAnimationTime = 0.5f;
        a.m_ReflectAnimationAfterTime = 0.3f;
        a.m_GuardAnimationTime = 0.5f;
        a.m_GuardAnimationAfterTime = 0.3f;
        a.m_DieAnimationTime = 0.8f;
        a.m_AwakenAnimationTime = 0.8f;
        a.m_AwakenAnimationAfterTime = 0.2f;
        a.m_AwakenRunAnimationTime = 0.6f;
        a.m_Sounds = new[] { Clip("footstep"), Clip("punch"), Clip("guard"), Clip("reflect"), Clip("die"), Clip("awaken_run"), Clip("awaken_fly") };
        a.m_DeathSounds = new[] { Clip("scream_0"), Clip("scream_1") };

        GameObject attack = Obj("Attack", go, false);
        attack.transform.localPosition = new Vector3(0, 0.7f, 0);
        // The capsule is centred at 0.7 - 0.17 = 0.53 units above the character.
        CapsuleCollider2D hitbox = attack.AddComponent<CapsuleCollider2D>();
        hitbox.size = new Vector2(1.33f, 1.27f);
        hitbox.offset = new Vector2(0, -0.17f);
        hitbox.direction = CapsuleDirection2D.Horizontal;
        // Only the player template passes true here, so only the player gets AttackCollision.
        if (withAttackScript) attack.AddComponent<AttackCollision>();

        GameObject body = Obj("Body", go);
        body.tag = kind + "_Body";
        body.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        body.AddComponent<StayZoneCheck>();

        // T is constrained only to MonoBehaviour, so these fields are set by name through
        // reflection. Every T used must declare public fields m_Animation, m_AttackCollider and
        // m_Body. Otherwise GetField gives null and SetValue throws.
        typeof(T).GetField("m_Animation").SetValue(manager, a);
        typeof(T).GetField("m_AttackCollider").SetValue(manager, attack);
        typeof(T).GetField("m_Body").SetValue(manager, body);
        return go;
    }

    /// <summary>
    /// Each map's place in this array is its index in MapLoader.m_Maps. Only the first,
    /// map_stayzone, gets a stay zone.
    /// </summary>
    static readonly string[] MapNames = { "map_stayzone", "map_allkill", "map_taggercatch", "map_assasin", "map_awakening" };

    // One map per mode: 3x3 tiles, two houses, and the stay zone in the first.
    static GameObject Map(string name, GameObject parent)
    {
        // Each call makes its own inactive TilePrefab under the parent. The tile sprite is named
        // "tile", which is the name Show leaves out.
        GameObject tile = Obj("Tile", Obj("TilePrefab", parent, false));
        tile.AddComponent<SpriteRenderer>().sprite = Spr("tile");
        GameObject map = Obj(name, parent);
        MapTileMaker maker = map.AddComponent<MapTileMaker>();
        maker.m_Tiles = Obj("Tiles", map).transform;
        maker.m_TilePrefab = tile;
        maker.m_XTileCount = 3;
        maker.m_YTileCount = 3;
        // The tiles are 3 by 3, starting at (-7.2, 7.2).
        maker.m_StartPosX = -7.2f;
        maker.m_StartPosY = 7.2f;
        // Houses stand at (-4,4) and (5,-5). Each one's collision child has matching 3 by 3 2D and
        // 3D boxes and a Rigidbody.
        foreach ((string houseName, float x, float y) in new[] { ("house1", -4f, 4f), ("house2", 5f, -5f) })
        {
            GameObject house = Obj(houseName, map);
            house.transform.localPosition = new Vector3(x, y, 0);
            Obj("img", house).AddComponent<SpriteRenderer>().sprite = Spr("house");
            GameObject collision = Obj("collision", house);
            collision.AddComponent<BoxCollider2D>().size = new Vector2(3, 3);
            collision.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1);
            collision.AddComponent<Rigidbody>();
            collision.AddComponent<HouseCollision>();
        }
        // The test is on the name alone, so the spawn tool also gets a stay zone when it is given
        // "map_stayzone".
        if (name == MapNames[0])
        {
            GameObject zone = Obj("stayzone", map);
            zone.AddComponent<SpriteRenderer>().sprite = Spr("stayzone");
            zone.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
            zone.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
            zone.AddComponent<Rigidbody>();
        }
        return map;
    }

    // The editor's spawn tool: the map with SpawnPositionMaker and its probe prefab; A prints the cells.
    public static void BuildSpawnTool(string mapName)
    {
        // The probe is a 2 by 2 box under its own inactive Prefabs root. The map goes under an
        // active Editor root, so it shows, unlike the game's map templates.
        GameObject probe = Obj("Probe", Obj("Prefabs", (Transform)null, false));
        probe.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
        probe.AddComponent<SpawnColliderTriggerCheck>();
        GameObject map = Map(mapName, Obj("Editor", (Transform)null));
        map.AddComponent<SpawnPositionMaker>().m_ColliderCheckerPrefab = probe;
    }

    static GameObject Effect(string path, GameObject prefabs)
    {
        // Keeps the text after the first slash: "Prefabs/hide" gives "hide" and the sprite
        // "effect_hide". With no slash, IndexOf gives -1 and the whole path is kept.
        GameObject effect = Obj(path.Substring(path.IndexOf('/') + 1), prefabs);
        effect.AddComponent<SpriteRenderer>().sprite = Spr("effect_" + effect.name);
        effect.AddComponent<Animator>();
        effect.AddComponent<autodestroy>();
        // The effect is registered under its full path, so lookups must use "Prefabs/hide" and not
        // "hide".
        Resources.Prefabs[path] = effect;
        return effect;
    }

    static GameObject BuildGameScene(RefreshManager refresh, GameManager game, GameObject prefabs, GameObject mainCamera)
    {
        GameObject root = Obj("GameScene", (Transform)null, false);
        MapLoader loader = root.AddComponent<MapLoader>();
        loader.m_MainCamera = mainCamera;
        refresh.m_MapLoader = loader;

        loader.m_Maps = new MapLoader.MultiDimensionalGameObject[MapNames.Length];
        // Each mode gets a one-element array holding its map, and the maps are built under the
        // inactive Prefabs root.
        for (int i = 0; i < MapNames.Length; i++)
            loader.m_Maps[i] = new MapLoader.MultiDimensionalGameObject { GameObjectArray = new[] { Map(MapNames[i], prefabs) } };

        Effect("Prefabs/hide", prefabs);
        // The chain goes from the Awaken_sound component back to its object, which then gets an
        // AudioSource playing the "awaken" clip.
        Effect("Prefabs/awaken", prefabs).AddComponent<Awaken_sound>().gameObject.AddComponent<AudioSource>().clip = Clip("awaken");
        Effect("Prefabs/awakening", prefabs);
        Effect("Prefabs/awaken_attack", prefabs);

        GameObject cameraObject = Obj("GameCamera", root);
        CustomCharacterController characters = Obj("Characters", root).AddComponent<CustomCharacterController>();
        characters.m_GameScene = root.transform;
        characters.m_GameCamera = cameraObject.AddComponent<Camera>();
        // The character controller is given 8 AIs.
        characters.m_AICount = 8;
        GameObject player = Character<PlayerManager>("Player", "Player", prefabs, true);
        // The root's tag becomes Player_Main, while its children keep Player_Animation and
        // Player_Body from Character.
        player.tag = "Player_Main";
        PlayerManager pm = player.GetComponent<PlayerManager>();
        pm.m_MaxStamina = 10;
        pm.m_StaminaUseCost = 5;
        pm.m_StaminaRecoveryCost = 1;
        pm.m_StaminaRecoveryCoolTime = 0.5f;
        pm.m_HideTime = 5;
        pm.m_AwakeTime = 1;
        pm.m_AwakenDurationTime = 10;
        pm.m_HideMoveIncrease = 1.5f;
        // The stamina image is a child of the player template, so it is copied along with the
        // player.
        pm.m_StaminaImage = Img("Stamina", player, "stamina");
        characters.m_PlayerPrefab = pm;
        EnemyManager em = Character<EnemyManager>("Enemy", "Enemy", prefabs, false).GetComponent<EnemyManager>();
        em.m_HideTime = 5;
        em.m_AwakeTime = 1;
        em.m_AwakenDurationTime = 10;
        em.m_HideMoveIncrease = 1.5f;
        characters.m_EnemyPrefab = em;
        // The AI template's tags use the kind "AI", such as AI_Body, even though the object is
        // named "Bot".
        characters.m_AIPrefab = Character<AIManager>("Bot", "AI", prefabs, false).GetComponent<AIManager>();
        loader.m_CharacterController = characters;

        GameObject hud = Screen("HUD", root, true, false);
        CustomJoystick joystick = Obj("Joystick", hud, false).AddComponent<CustomJoystick>();
        joystick.m_BaseTransform = Place(Img("Base", joystick.gameObject, "joystick_base"), 0, 0);
        joystick.m_Btn_Stick = Btn("Stick", joystick.m_BaseTransform.gameObject);
        joystick.m_Btn_Stick_Transform = (RectTransform)joystick.m_Btn_Stick.transform;
        // The same joystick, and each button below, goes to both CustomCharacterController and
        // GameManager.
        characters.m_JoyStick = game.m_JoyStick = joystick;

        // All four action buttons start inactive inside the active HUD.
        PunchButton punch = Obj("Punch", hud, false).AddComponent<PunchButton>();
        punch.m_ToggleButton = Tgl("Toggle", punch.gameObject);
        punch.m_FillImage = Img("Fill", punch.m_ToggleButton.gameObject, "punch_fill");
        GuardButton guard = Obj("Guard", hud, false).AddComponent<GuardButton>();
        guard.m_ToggleButton = Tgl("Toggle", guard.gameObject);
        guard.m_FillImage = Img("Fill", guard.m_ToggleButton.gameObject, "guard_fill");
        HideButton hide = Obj("Hide", hud, false).AddComponent<HideButton>();
        hide.m_Button = Btn("Button", hide.gameObject);
        hide.m_FillImage = Img("Fill", hide.m_Button.gameObject, "hide_fill");
        AwakneButton awaken = Obj("Awaken", hud, false).AddComponent<AwakneButton>();
        awaken.m_Button = Btn("Button", awaken.gameObject);
        awaken.m_FillImage = Img("Fill", awaken.m_Button.gameObject, "awaken_fill");
        awaken.m_FillGauge = Img("Gauge", awaken.gameObject, "awaken_gauge");
        awaken.m_CoolTime = 1;
        awaken.m_ReduceCoolTime = 0.5f;
        awaken.m_reduceDurationElapsedTime = 15;
        characters.m_PunchButton = game.m_PunchButton = punch;
        characters.m_GuardButton = game.m_GuardButton = guard;
        characters.m_HideButton = game.m_HideButton = hide;
        characters.m_AwakenButton = game.m_AwakenButton = awaken;

        PunchLimit_CoolTime limit = Obj("PunchLimit", hud, false).AddComponent<PunchLimit_CoolTime>();
        limit.m_PunchLimitIconPrefab = Img("PunchIcon", prefabs, "punch_icon").gameObject;
        // The punch limit is given a count of 3 and a cool time of 3. Its icon template sits under
        // Prefabs.
        limit.m_PunchLimitCount = 3;
        limit.m_PunchCoolTime = 3;
        game.m_PunchLimit_CoolTime = limit;
        PunchLimit_HP hp = Obj("PunchHP", hud, false).AddComponent<PunchLimit_HP>();
        hp.m_HPText = Txt("Text", hp.gameObject);
        hp.m_HPFill = Img("Fill", hp.gameObject, "hp_fill");
        hp.m_UseHP = 40;
        hp.m_HPMax = 100;
        hp.m_RecoveryHPPerSecond = 2;
        game.m_PunchLimit_HP = hp;

        ScoreBoard_StayZone_BaseFrame stayRow = Obj("StayZoneRow", prefabs).AddComponent<ScoreBoard_StayZone_BaseFrame>();
        stayRow.m_NameText = Txt("Name", stayRow.gameObject);
        stayRow.m_PercentText = Txt("Percent", stayRow.gameObject, "0%");
        stayRow.m_Gauge = Img("Gauge", stayRow.gameObject, "gauge");
        // With fill 0, Show lists this gauge as "fill 0.00" even before any score exists.
        stayRow.m_Gauge.fillAmount = 0;
        stayRow.m_ReadyToggle = Tgl("Ready", stayRow.gameObject, false);
        ScoreBoard_StayZone stayBoard = Obj("ScoreStayZone", hud, false).AddComponent<ScoreBoard_StayZone>();
        stayBoard.m_BackgroundImageTransform = (RectTransform)Img("Background", stayBoard.gameObject).transform;
        stayBoard.m_SlotPrefab = stayRow;
        stayBoard.m_MaxStayZoneFill = 10;
        stayBoard.m_IncreaseFillPerSecond = 1;
        stayBoard.m_DecreaseFillPerSecond = 0.5f;
        game.m_ScoreBoard_StayZone = stayBoard;

        ScoreBoard_AllKill_BaseFrame killRow = Obj("AllKillRow", prefabs).AddComponent<ScoreBoard_AllKill_BaseFrame>();
        killRow.m_NameText = Txt("Name", killRow.gameObject);
        killRow.m_StateText = Txt("State", killRow.gameObject);
        killRow.m_ReadyToggle = Tgl("Ready", killRow.gameObject, false);
        ScoreBoard_AllKill killBoard = Obj("ScoreAllKill", hud, false).AddComponent<ScoreBoard_AllKill>();
        killBoard.m_BackgroundImageTransform = (RectTransform)Img("Background", killBoard.gameObject).transform;
        killBoard.m_SlotPrefab = killRow;
        game.m_ScoreBoard_AllKill = killBoard;

        ScoreBoard_TaggerCatch_BaseFrame tagRow = Obj("TaggerCatchRow", prefabs).AddComponent<ScoreBoard_TaggerCatch_BaseFrame>();
        // The three state labels are set on the row template, so copies of the row carry them.
        tagRow.STATE = new[] { "Tagger", "Live", "Dead" };
        tagRow.m_NameText = Txt("Name", tagRow.gameObject);
        tagRow.m_StateText = Txt("State", tagRow.gameObject);
        tagRow.m_ReadyToggle = Tgl("Ready", tagRow.gameObject, false);
        ScoreBoard_TaggerCatch tagBoard = Obj("ScoreTaggerCatch", hud, false).AddComponent<ScoreBoard_TaggerCatch>();
        tagBoard.m_BackgroundImageTransform = (RectTransform)Img("Background", tagBoard.gameObject).transform;
        tagBoard.m_SlotPrefab = tagRow;
        Text timeLimit = Txt("TimeLimit", tagBoard.gameObject);
        // The time-limit script holds the Text on its own object.
        timeLimit.gameObject.AddComponent<TaggerCatchTimeLimit>().m_TimeTxt = timeLimit;
        game.m_ScoreBoard_TaggerCatch = tagBoard;

        ResultCanvasSetting result = Screen("Result", hud, false, false).AddComponent<ResultCanvasSetting>();
        // The result sprites are ordered win, lose, draw.
        result.m_ResultSprites = new[] { Spr("result_win"), Spr("result_lose"), Spr("result_draw") };
        result.m_ResultTextImage = Img("ResultText", result.gameObject);
        result.m_Btn_Observer = Btn("Observer", result.gameObject);
        // Rematch starts inactive, while Observer and Exit start active on the inactive result
        // canvas.
        result.m_Btn_Rematch = Btn("Rematch", result.gameObject, null, false);
        result.m_Btn_Exit = Btn("Exit", result.gameObject);
        result.m_BanTime = 20;
        result.m_Txt_BanNotice = Txt("BanNotice", result.gameObject);
        game.m_ResultCanvas = result;
        game.m_Darkness = Img("Darkness", hud, "darkness", false);

        // The in-game chat canvas is the only HUD canvas that starts active.
        GameObject chatCanvas = Screen("ChatCanvas", hud, true, false);
        Chat_Ingame chat = chatCanvas.AddComponent<Chat_Ingame>();
        chat.m_ParentCanvas = chatCanvas.GetComponent<Canvas>();
        chat.m_Btn_ChatStart = Btn("ChatStart", chatCanvas);
        chat.m_Btn_SendChat = Btn("Send", chatCanvas);
        chat.m_ScrollBar = Obj("ScrollBar", chatCanvas).AddComponent<Scrollbar>();
        chat.m_ScrollViewPanel = Img("Panel", chatCanvas);
        chat.m_TextGameObject = (RectTransform)Obj("Content", chat.m_ScrollViewPanel.gameObject).transform;
        chat.m_Text = Txt("Text", chat.m_TextGameObject.gameObject);
        chat.m_ChatInputField = Field("Input", chatCanvas, "Enter a message");
        refresh.m_ChatInagame = chat;

        Loading loading = Screen("Loading", hud, false, false).AddComponent<Loading>();
        loading.m_Text = Txt("Tip", loading.gameObject);
        loading.m_Transform = Img("Animation", loading.gameObject);
        // The loading animation uses 26 sprites, loading_0 to loading_25.
        loading._sprite = Sprites("loading", 26);
        loader.m_Loading = loading;

        GameSceneDisconnectCanvas disconnect = Screen("DisconnectCanvas", hud, false, false).AddComponent<GameSceneDisconnectCanvas>();
        // This text is not stored in any field. Only the Close button is wired.
        Txt("Text", disconnect.gameObject, "Disconnected because there was no input for a long time.");
        disconnect.m_Button = Btn("Close", disconnect.gameObject);
        loader.m_DisconnectCanvas = disconnect.GetComponent<Canvas>();

        GameObject exitCanvas = Screen("ExitCanvas", hud, false, true);
        GameObject exitPanel = Obj("Panel", exitCanvas);
        Btn("Cancel", exitPanel).gameObject.AddComponent<Button_Close>();
        // As on the title exit popup, Cancel gets Button_Close, and the Quit script holds the
        // question Text.
        Btn("Quit", exitPanel).gameObject.AddComponent<ApplicationQuitButton>().m_text = Txt("Question", exitPanel, "Do you want to leave the game?");
        loader.m_ExitCanvas = exitCanvas.GetComponent<Canvas>();
        return root;
    }
}
