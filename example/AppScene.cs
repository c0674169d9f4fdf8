/*
 * Builds the app's whole scene in code and wires every script field to the object it needs. Every
 * object is made through Obj, which names it, parents it and sets its active flag. Text, Button,
 * Input, Label and Template build on Obj, and Button always adds a child "label" Text that Label
 * later fetches. Build first makes the root scripts and the socket, then the start panel with its
 * login, inviter, register and forgot-password parts. It then makes the main panel, whose
 * menuListPanel holds one child per screen, each filled by a private helper. The colour fields are
 * shared static values that several screens reuse.
 */
using System.Linq;
using SocketIO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The app's scene as the scripts imply it, built in code: every object a script's field refers to,
/// in the state the scene starts in, with the inspector values.
/// </summary>
public static class AppScene
{
    /// <summary>
    /// One palette of six colours, reused by themes, rank colours, list boxes, withdraw states and
    /// chat.
    /// </summary>
    static readonly Color yellow = new Color(1f, 0.84f, 0.3f);
    static readonly Color red = new Color(0.9f, 0.3f, 0.3f);
    static readonly Color orange = new Color(0.98f, 0.62f, 0.3f);
    static readonly Color green = new Color(0.58f, 0.85f, 0.52f);
    static readonly Color blue = new Color(0.45f, 0.54f, 0.85f);
    static readonly Color grey = new Color(0.6f, 0.6f, 0.6f);
    /// <summary>
    /// Seven entries, in order: grey, green, blue, a fourth colour built inline, orange, red,
    /// yellow. The same array instance goes to both UserData and ChatRoom, so a change to an
    /// element shows in both.
    /// </summary>
    static readonly Color[] rankColors = { grey, green, blue, new Color(0.6f, 0.4f, 0.8f), orange, red, yellow };

    /// <summary>
    /// Each helper below assigns into components created here, so the scripts must be added before
    /// their screens are filled.
    /// </summary>
    public static void Build()
    {
        GUI gui = Obj("GUI").AddComponent<GUI>();
        Alert alert = Obj("Alert").AddComponent<Alert>();
        Obj("Config").AddComponent<Config>();
        MenuColorControl themes = Obj("MenuColorControl").AddComponent<MenuColorControl>();
        // Three themes, each a pair of main and secondary colour. Objects made by Colored with
        // mainColor or secondaryColor are the ones tagged to take these.
        themes.theme = new[] { Theme(blue, grey), Theme(green, yellow), Theme(orange, red) };
        Settings settings = Obj("Settings").AddComponent<Settings>();
        SocketIOComponent socket = Obj("SocketIO").AddComponent<SocketIOComponent>();
        // GameScene reads the same Host.socketUrl, so both scenes reach one address.
        socket.url = Host.socketUrl;

        // The alert and loading panels start inactive, as children of the Alert object.
        alert.alertPanel = Obj("alertPanel", alert.gameObject, false);
        alert.alertTitle = Text("title", alert.alertPanel);
        alert.alertDetail = Text("detail", alert.alertPanel);
        alert.loadingPanel = Obj("loadingPanel", alert.gameObject, false);
        // configPanel is left active. startPanel, mainPanel, fixAlert and announcerPanel all start
        // inactive, so configPanel is what shows first.
        gui.configPanel = Obj("configPanel");
        Text("checking", gui.configPanel, "กำลังตรวจสอบ");
        // A null parent makes fixAlert and announcerPanel roots of their own.
        gui.fixAlert = Obj("fixAlert", null, false);
        gui.fixText = Text("fixText", gui.fixAlert);
        gui.announcerPanel = Obj("announcerPanel", null, false);
        gui.announcerText = Text("announcerText", gui.announcerPanel);
        // The close button's panel is announcerPanel itself. With no icon, Expand sets useIcon
        // false.
        Expand("closeAnnouncer", gui.announcerPanel, gui.announcerPanel, null);

        // Start: login, inviter check, register, forgot password
        GameObject start = gui.startPanel = Obj("startPanel", null, false);
        // Register sits on startPanel itself, while its fields point into registerPanel further
        // down.
        Register register = start.AddComponent<Register>();
        Colored("startHeader", start, MenuColor.MenuType.mainColor);
        gui.loginPanel = Obj("loginPanel", start);
        Login login = gui.loginPanel.AddComponent<Login>();
        login.emailInput = Input("email", gui.loginPanel);
        login.passwordInput = Input("password", gui.loginPanel);
        login.loginButton = Button("loginButton", gui.loginPanel, "เข้าสู่ระบบ");
        login.registerButton = Button("registerButton", gui.loginPanel, "สมัครสมาชิก");
        login.alertText = Text("alertText", gui.loginPanel);
        // The field named checkButton holds the object named "nextButton", which starts
        // non-interactable. The object named "checkButton" gives only its label, to
        // checkInviteTextButtonAlert.
        gui.chkUplinePanel = Obj("chkUplinePanel", start, false);
        CheckUpline upline = gui.chkUplinePanel.AddComponent<CheckUpline>();
        upline.inviteUsername = Input("inviteUsername", gui.chkUplinePanel);
        upline.checkInviteTextButtonAlert = Label(Button("checkButton", gui.chkUplinePanel, "ตรวจสอบ"));
        upline.checkButton = Button("nextButton", gui.chkUplinePanel, "ถัดไป", false);
        gui.registerPanel = Obj("registerPanel", start, false);
        register.alertText = Text("alertText", gui.registerPanel);
        register.emailInput = Input("email", gui.registerPanel);
        register.passInput = Input("password", gui.registerPanel);
        register.pass2Input = Input("password2", gui.registerPanel);
        // The submit button starts disabled. submitText is that button's own child label.
        register.submitButton = Button("submitButton", gui.registerPanel, "ใส่ข้อมูลให้ถูกต้อง", false);
        register.submitText = Label(register.submitButton);
        gui.repassPanel = Obj("repassPanel", start, false);
        gui.repassPanel.AddComponent<ForgotPassword>().email = Input("email", gui.repassPanel);

        // Main: header, menu, dialogs and the menu's screens
        GameObject main = gui.mainPanel = Obj("mainPanel", null, false);
        ((RectTransform)main.transform).rect = new Rect { height = 1280 };
        // UserData, AudioSource, ViewAds and ViewAdsGoogle all live on mainPanel itself, not on a
        // screen.
        UserData user = main.AddComponent<UserData>();
        main.AddComponent<AudioSource>();
        ViewAds ads = main.AddComponent<ViewAds>();
        ViewAdsGoogle google = main.AddComponent<ViewAdsGoogle>();
        user.userRankColor = rankColors;
        // The header and the menu bar are Colored, so their colour comes from the theme's main and
        // secondary colour.
        GameObject header = Colored("header", main, MenuColor.MenuType.mainColor);
        gui.rankBG = Obj("rankBG", header).AddComponent<Image>();
        user.userLevelText = Text("level", gui.rankBG.gameObject);
        user.userPointText = Text("point", header);
        user.userExpText = Text("exp", header);
        user.viewSlider = Obj("viewSlider", header).AddComponent<Slider>();
        user.serverStatus = Text("serverStatus", header);
        gui.tradeAlertTimeIcon = Obj("tradeTimeIcon", header, false);
        // Pointer makes a button whose label and MenuPointer.menu are both "partner".
        gui.partnerIcon = Pointer("partnerIcon", header, "partner");
        GameObject menu = Colored("menuBar", main, MenuColor.MenuType.secondaryColor);
        // Each string here is also the name of a screen object created under menuListPanel below.
        foreach (string name in new[] { "home", "ranking", "downline", "my_withdraw", "point_history", "withdraw", "settings" })
        {
            Pointer("menu_" + name, menu, name);
        }
        // The chat entry is made like the others but then hidden.
        gui.chatMenuButton = Pointer("menu_chat", menu, "chat");
        gui.chatMenuButton.SetActive(false);
        // The ads state text sits in the menu bar, though ViewAds is on mainPanel.
        ads.chatText = Text("adsState", menu);
        // Both confirm panels start inactive. Only the withdraw one keeps its question text in a
        // field.
        gui.confirmPanel = Obj("confirmPanel", main, false);
        Text("question", gui.confirmPanel, "ยืนยันการยกเลิกรายการ");
        gui.withdrawConfirmPanel = Obj("withdrawConfirmPanel", main, false);
        gui.withDrawConfirmText = Text("question", gui.withdrawConfirmPanel);

        // Of the screens under menuListPanel, only "home" starts active. Ranking, downline,
        // my_withdraw, point_history, withdraw, settings, partner and chat start inactive.
        GameObject list = gui.menuListPanel = Obj("menuListPanel", main);
        GameObject home = Obj("home", list);
        Home(home, user, ads, google);
        // Each screen helper gets the component attached to a freshly made, inactive child of the
        // list.
        Ranking(Obj("ranking", list, false).AddComponent<Ranking>());
        Downline(gui, Obj("downline", list, false).AddComponent<MyDownline>());
        MyWithdraw(Obj("my_withdraw", list, false).AddComponent<Withdraw>());
        History(Obj("point_history", list, false).AddComponent<PointHistory>());
        Redeem(Obj("withdraw", list, false).AddComponent<WithdrawItem>());
        SettingsScreen(settings, Obj("settings", list, false));
        gui.partnerPanel = Obj("partner", list, false);
        Partner partner = gui.partnerPanel.AddComponent<Partner>();
        // The partner slider has maxValue 10000. Its minValue and value are left as the Slider
        // gives them.
        partner.sliderExample = Obj("amount", gui.partnerPanel).AddComponent<Slider>();
        partner.sliderExample.maxValue = 10000;
        partner.exampleText = Text("example", gui.partnerPanel);
        partner.partnerTextUID = Text("uid", gui.partnerPanel);
        // Chat also needs main and menu, because it keeps their RectTransforms.
        Chat(Obj("chat", list, false).AddComponent<ChatRoom>(), socket, main, menu);
    }

    /// <summary>
    /// Fills the home screen, which is split into three groups: the video quiz, daily ads and help.
    /// </summary>
    static void Home(GameObject home, UserData user, ViewAds ads, ViewAdsGoogle google)
    {
        user.userFriednsText = Text("friends", home);
        user.friendsSlider = Obj("friendsSlider", home).AddComponent<Slider>();
        GameObject video = Obj("video", home);
        ads.titleText = Text("title", video);
        ads.loadingTextAlert = Text("hint", video);
        ads.timePanel = Obj("timePanel", video);
        ads.timerSlider = Obj("timer", ads.timePanel).AddComponent<Slider>();
        ads.timerText = Text("time", ads.timePanel);
        ads.answerPanel = Obj("answerPanel", video, false);
        // Makes four buttons, answer0 to answer3, with empty labels, under the inactive
        // answerPanel. The array keeps that order.
        ads.answer = Enumerable.Range(0, 4).Select(i => Button("answer" + i, ads.answerPanel, string.Empty)).ToArray();
        foreach (Button answer in ads.answer)
        {
            answer.gameObject.AddComponent<Answer>();
        }
        // The alert clip is only a named AudioClip, with no sound data set here.
        ads.alert = new AudioClip { name = "alert" };
        GameObject daily = Obj("dailyAds", home);
        user.dailyAdsTitle = Text("title", daily);
        user.dailyAdsUnit = Text("unit", daily);
        user.dailySlider = Obj("dailySlider", daily).AddComponent<Slider>();
        // The daily slider's maxValue is 100.
        user.dailySlider.maxValue = 100;
        google.googleAdsButton = Button("googleAdsButton", daily, "ดูโฆษณา");
        google.googleAdsText = Label(google.googleAdsButton);
        google.hideBox = Obj("hideBox", daily, false);
        google.hide = Obj("cooldown", google.hideBox).AddComponent<Slider>();
        // Chained assignment: adsCooldownTime becomes 30, and the cooldown slider's maxValue takes
        // that same 30.
        google.hide.maxValue = google.adsCooldownTime = 30;
        GameObject help = Obj("help", home);
        // The help button expands the inactive helpDetail and uses helpIcon, so useIcon is true.
        Expand("helpButton", help, Obj("helpDetail", help, false), Obj("helpIcon", help));
    }

    /// <summary>
    /// The fields point into the rankBox template's children, so the ranking script reads them from
    /// the template.
    /// </summary>
    static void Ranking(Ranking ranking)
    {
        GameObject screen = ranking.gameObject;
        ranking.myRankPoint = Text("myRankPoint", screen);
        ranking.myRankView = Text("myRankView", screen);
        ranking.targetPanelMostPoint = Obj("mostPoint", screen);
        ranking.targetPanelMostView = Obj("mostView", screen);
        // The template is inactive and tagged dummyBox, and rankBG, rankIcon, user and point are
        // its children.
        ranking.box = Template("rankBox", screen);
        ranking.rankBG = Obj("rankBG", ranking.box).AddComponent<Image>();
        ranking.rankText = Text("rank", ranking.rankBG.gameObject);
        ranking.rank = Obj("rankIcon", ranking.box).AddComponent<RawImage>();
        ranking.userText = Text("user", ranking.box);
        ranking.pointText = Text("point", ranking.box);
        // RankColor holds four colours in this order: yellow, grey, orange, blue.
        ranking.RankColor = new[] { yellow, grey, orange, blue };
    }

    /// <summary>
    /// The downline screen doubles as gui.downlinePanel. The GUI and MyDownline fields both point
    /// into it.
    /// </summary>
    static void Downline(GUI gui, MyDownline downline)
    {
        GameObject screen = gui.downlinePanel = downline.gameObject;
        gui.headerName = Text("headerName", screen);
        // createUsername and myUsername both start inactive, each with its own "username" input.
        gui.createUsername = Obj("createUsername", screen, false);
        downline.username = Input("username", gui.createUsername);
        downline.alert = Text("alert", gui.createUsername);
        gui.myUsername = Obj("myUsername", screen, false);
        gui.myUsernameInput = Input("username", gui.myUsername);
        downline.copyAlert = Text("copyAlert", gui.myUsername);
        downline.headerPoint = Text("headerPoint", screen);
        downline.targetPanel = Obj("friends", screen);
        downline.box = Template("friendBox", screen);
        // The friend box template gets a green Image.
        downline.box.AddComponent<Image>().color = green;
        downline.downlineName = Text("name", downline.box);
        downline.downlinePoint = Text("point", downline.box);
    }

    /// <summary>
    /// The noWithdraw message starts hidden. Each request row is built from the requestBox
    /// template.
    /// </summary>
    static void MyWithdraw(Withdraw withdraw)
    {
        GameObject screen = withdraw.gameObject;
        withdraw.noWithdraw = Obj("noWithdraw", screen, false);
        Text("empty", withdraw.noWithdraw, "ยังไม่มีรายการแลก");
        withdraw.targetPanel = Obj("requests", screen);
        withdraw.box = Template("requestBox", screen);
        withdraw.withdrawTextDetail = Text("detail", withdraw.box);
        // The "state" object carries an Image and a status Text child.
        withdraw.withDrawStateButton = Obj("state", withdraw.box);
        withdraw.withDrawStateButton.AddComponent<Image>();
        withdraw.withDrawStateText = Text("status", withdraw.withDrawStateButton);
        // The cancel and code panels inside the template start inactive. The cancel button also
        // carries CancelWithdraw.
        withdraw.cancelPanel = Obj("cancelPanel", withdraw.box, false);
        withdraw.cancelButton = Button("cancel", withdraw.cancelPanel, "ยกเลิก");
        withdraw.cancelButton.gameObject.AddComponent<CancelWithdraw>();
        withdraw.codePanel = Obj("codePanel", withdraw.box, false);
        withdraw.pinText = Input("pin", withdraw.codePanel);
        withdraw.serialText = Input("serial", withdraw.codePanel);
        // Four state colours: waiting yellow, cancel red, waiting-code orange, approved green.
        withdraw.waitingColor = yellow;
        withdraw.cancelColor = red;
        withdraw.waitingCodeColor = orange;
        withdraw.approvedColor = green;
    }

    /// <summary>
    /// The rows go under "history", built from the dummyBox template "historyBox" with detail, date
    /// and point texts.
    /// </summary>
    static void History(PointHistory history)
    {
        history.targetPanel = Obj("history", history.gameObject);
        history.box = Template("historyBox", history.gameObject);
        history.detail = Text("detail", history.box);
        history.date = Text("date", history.box);
        history.point = Text("point", history.box);
    }

    /// <summary>
    /// tradeTime and noTradeTime both start hidden. The tradeText stays visible.
    /// </summary>
    static void Redeem(WithdrawItem redeem)
    {
        GameObject screen = redeem.gameObject;
        redeem.tradeTime = Obj("tradeTime", screen, false);
        redeem.noTradeTime = Obj("noTradeTime", screen, false);
        redeem.tradeText = Text("tradeText", screen);
        // The point cost is ten times the value for all three items: 50 costs 500, and 100 costs
        // 1000.
        Item(screen, WithdrawButton.itemList.true_money_, 50, 500);
        Item(screen, WithdrawButton.itemList.true_wallet_, 100, 1000);
        Item(screen, WithdrawButton.itemList.onetwocall_, 50, 500);
    }

    /// <summary>
    /// The object name joins the enum member's name and the value: true_money_ with 50 gives
    /// "true_money_50".
    /// </summary>
    static void Item(GameObject screen, WithdrawButton.itemList item, int value, int point)
    {
        WithdrawButton button = Obj(item.ToString() + value, screen).AddComponent<WithdrawButton>();
        button.item = item;
        button.value = value;
        button.point = point;
        button.pointUse = Text("cost", button.gameObject);
    }

    /// <summary>
    /// Fills the settings screen with two toggles, a wallet group, a new-password group and a
    /// delete-account group.
    /// </summary>
    static void SettingsScreen(Settings settings, GameObject screen)
    {
        settings.vibrate = Obj("vibrate", screen).AddComponent<Toggle>();
        settings.playSound = Obj("playSound", screen).AddComponent<Toggle>();
        // Chained assignment: both toggles start on.
        settings.vibrate.isOn = settings.playSound.isOn = true;
        GameObject wallet = Obj("wallet", screen);
        settings.walletNumber = Input("walletNumber", wallet);
        settings.walletShow = Input("walletShow", wallet);
        // walletShow is display only, and the wallet confirm button starts disabled.
        settings.walletShow.interactable = false;
        settings.confirmWalletButton = Button("confirmWallet", wallet, "ตกลง", false);
        settings.confirmWalletText = Label(settings.confirmWalletButton);
        NewPassword password = Obj("newPassword", screen).AddComponent<NewPassword>();
        password.pass1 = Input("password", password.gameObject);
        password.pass2 = Input("password2", password.gameObject);
        // The new-password confirm button also starts disabled. buttonText is its label.
        password.confirm = Button("confirm", password.gameObject, "สร้างรหัสผ่านใหม่", false);
        password.buttonText = Label(password.confirm);
        DeleteAccount delete = Obj("deleteAccount", screen).AddComponent<DeleteAccount>();
        delete.password = Input("password", delete.gameObject);
    }

    /// <summary>
    /// Fills the chat screen. totalChatLine is set to 30.
    /// </summary>
    static void Chat(ChatRoom chat, SocketIOComponent socket, GameObject main, GameObject menu)
    {
        chat.totalChatLine = 30;
        chat.socketIO = socket;
        chat.allPanel = (RectTransform)main.transform;
        chat.menuPanel = (RectTransform)menu.transform;
        GameObject panel = chat.chatPanel = Obj("chatPanel", chat.gameObject);
        chat.target = Obj("lines", panel);
        chat.mes = Input("message", panel);
        // lineBox is an inactive row template made with Obj, so unlike Template rows it carries no
        // dummyBox tag.
        chat.box = Obj("lineBox", panel, false);
        chat.starPanel = Obj("starPanel", chat.box, false);
        Obj("star", chat.starPanel).AddComponent<RawImage>();
        chat.usernameText = Text("name", chat.box);
        chat.quoteName = Button("quoteName", chat.box, "@");
        chat.userText = Text("text", chat.box);
        chat.emoPanel = Obj("emoPanel", chat.box, false);
        chat.emoImg = Obj("emoji", chat.emoPanel).AddComponent<RawImage>();
        chat.emoImg.gameObject.AddComponent<LayoutElement>();
        chat.emojiUseButton = Button("emojiUseButton", panel, "อีโมจิ").gameObject;
        chat.emojiUseButton.SetActive(false);
        chat.emojiPanel = Obj("emojiPanel", panel, false);
        // emojiList and emojiTotal are parallel arrays of six: the set at index i pairs with the
        // count at index i. For example, "onion_pic" pairs with 3.
        chat.emojiList = new[] { "riceballs", "onion", "onion_pic", "samwoo", "wan_wan", "yoyo" };
        chat.emojiTotal = new[] { 4, 4, 3, 4, 3, 4 };
        GameObject tabs = Obj("tabs", chat.emojiPanel);
        // One tab Image is made per emoji set, in emojiList order, so tab i matches set i.
        chat.emojiTab = chat.emojiList.Select(name => Obj(name, tabs).AddComponent<Image>().gameObject).ToArray();
        chat.emojiTabColorSelect = yellow;
        chat.emojiTabColorUnselect = grey;
        // emojiListPanelTarget and emojiTarget both refer to the same "pages" object.
        chat.emojiListPanelTarget = chat.emojiTarget = Obj("pages", chat.emojiPanel);
        chat.emojiListPanel = Obj("page", chat.emojiPanel, false);
        Obj("grid", chat.emojiListPanel);
        // The emoji button is a hidden template with a RawImage and an Emoji component.
        chat.emojiButton = Button("emoji", chat.emojiPanel, string.Empty);
        chat.emojiButton.gameObject.AddComponent<RawImage>();
        chat.emojiButton.gameObject.AddComponent<Emoji>();
        chat.emojiButton.gameObject.SetActive(false);
        chat.userRankColor = rankColors;
        chat.adminColor = red;
        chat.systemColor = blue;
        chat.announcerColor = orange;
    }

    /// <summary>
    /// Pairs a main and a secondary colour into one ThemeColor.
    /// </summary>
    static MenuColorControl.ThemeColor Theme(Color main, Color secondary)
    {
        return new MenuColorControl.ThemeColor { mainColor = main, secondaryColor = secondary };
    }

    /// <summary>
    /// Gives the object an Image and a MenuColor set to the given type.
    /// </summary>
    static GameObject Colored(string name, GameObject parent, MenuColor.MenuType type)
    {
        GameObject obj = Obj(name, parent);
        obj.AddComponent<Image>();
        obj.AddComponent<MenuColor>().type = type;
        return obj;
    }

    /// <summary>
    /// The button's label and MenuPointer.menu are the same string. The button's GameObject is
    /// returned, not the Button.
    /// </summary>
    static GameObject Pointer(string name, GameObject parent, string menu)
    {
        Button button = Button(name, parent, menu);
        button.gameObject.AddComponent<MenuPointer>().menu = menu;
        return button.gameObject;
    }

    /// <summary>
    /// useIcon is true only when an icon object is passed.
    /// </summary>
    static void Expand(string name, GameObject parent, GameObject panel, GameObject icon)
    {
        ExpandButton expand = Button(name, parent, string.Empty).gameObject.AddComponent<ExpandButton>();
        expand.panel = panel;
        expand.icon = icon;
        expand.useIcon = icon != null;
    }

    /// <summary>A list box template: inactive, tagged dummyBox, its texts as children.</summary>
    static GameObject Template(string name, GameObject parent)
    {
        GameObject box = Obj(name, parent, false);
        box.tag = "dummyBox";
        return box;
    }

    /// <summary>
    /// The active flag is set after parenting. It defaults to true, so children stay active unless
    /// told otherwise.
    /// </summary>
    internal static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent == null ? null : parent.transform);
        obj.SetActive(active);
        return obj;
    }

    /// <summary>
    /// The text defaults to empty, which Host treats as a default value and does not print.
    /// </summary>
    static Text Text(string name, GameObject parent, string text = "")
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Every button gets an Image and a child Text named "label" with the given caption.
    /// </summary>
    static Button Button(string name, GameObject parent, string label, bool interactable = true)
    {
        Button button = Obj(name, parent).AddComponent<Button>();
        button.gameObject.AddComponent<Image>();
        button.interactable = interactable;
        Text("label", button.gameObject, label);
        return button;
    }

    /// <summary>
    /// For buttons made by Button, this finds the "label" child, since the button object has no
    /// Text of its own.
    /// </summary>
    static Text Label(Button button)
    {
        return button.GetComponentInChildren<Text>();
    }

    static InputField Input(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<InputField>();
    }
}
