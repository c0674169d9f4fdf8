/*
 * End-to-end tests that run the app on the stubbed platform, through the Stage base class. Each
 * test changes server.replies where it needs a different server answer, then starts the app.
 * App(false) opens on the start panel and App() goes straight to the main panel. Do runs steps
 * such as "Class.field = value", "Class.Method", "path/Class.Method", "wait n", "pause", "resume"
 * or "keyboard n" and returns the screen text. In that text "+ " and "- " lines mark panels shown
 * and hidden, and "* " lines are device actions from Engine.log. Asked counts the requests to a
 * key, Sent gives the form fields of the last post, and Until polls for socket events.
 */
using System.Collections.Concurrent;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class AppTests : Stage
{
    /// <summary>
    /// Path prefix of the home screen's children, matched against the "+ "/"- " lines in the
    /// returned screen text.
    /// </summary>
    const string home = "mainPanel/menuListPanel/home/";

    [Fact]
    public void StartUpCheckOpensStartPanelWithServerSettings()
    {
        // A cold start reads config.json first; the welcome announcement, the trade icons and
        // trade_charge 0.05 all come from that reply.
        string screen = App(false);
        Assert.NotEqual(0, Asked("config.json"));
        Assert.Contains("+ startPanel", screen);
        Assert.False(GUI.instance.configPanel.activeSelf);
        Assert.Contains("announcerPanel/announcerText text: ยินดีต้อนรับสู่เวอร์ชันใหม่", screen);
        Assert.True(GUI.instance.partnerIcon.activeSelf && GUI.instance.tradeAlertTimeIcon.activeSelf && Settings.instance.isTradeTime);
        Assert.Equal(0.05f, Settings.instance.trade_charge);
    }

    [Fact]
    public void StartUpStopsOnOutdatedVersionOrServerFix()
    {
        string config = server.replies["config.json"];
        // The config version "3.1" no longer matches Application.version "3.0", so the app opens
        // the store page and quits instead of showing the start panel; removing "\r" lets the "\n"
        // join match on either line ending.
        server.replies["config.json"] = config.Replace("\"3.0\"", "\"3.1\"");
        string screen = App(false);
        Assert.Contains("* open https://play.google.com/store/apps/details?id=com.example.app\n* quit", screen.Replace("\r", ""));
        Assert.False(GUI.instance.startPanel.activeSelf);

        // A changed status value in the config gives the maintenance alert and hides both the
        // config and start panels; an empty reply, which is what WWW gives on any failure, gives
        // the cannot-connect alert.
        server.replies["config.json"] = config.Replace("\"ok\"", "\"fix\"");
        screen = App(false);
        Assert.Contains("fixAlert/fixText text: ปิดปรับปรุงชั่วคราว", screen);
        Assert.False(GUI.instance.configPanel.activeSelf || GUI.instance.startPanel.activeSelf);

        server.replies["config.json"] = string.Empty;
        Assert.Contains("fixAlert/fixText text: เชื่อมต่อเซิร์ฟเวอร์ไม่ได้", App(false));
    }

    [Fact]
    public void LoginStoresAccountAndOpensMain()
    {
        App(false);
        // The login post carries the typed password and the device id; afterwards UID 7 is stored
        // and the token "a1b2c3d4" is what start.php receives, and the main panel replaces the
        // start panel.
        string screen = Do("Login.emailInput = user@example.com", "Login.passwordInput = secret1", "Login.LoginButton");
        Assert.Equal("secret1", Sent("login.php")["password"]);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Sent("login.php")["unique"]);
        Assert.Equal(7, PlayerPrefs.GetInt("UID"));
        Assert.Equal("a1b2c3d4", Sent("start.php")["TOKEN"]);
        Assert.Contains("+ mainPanel", screen);
        Assert.Contains("- startPanel", screen);
    }

    [Theory]
    [InlineData("email_not_find", "อีเมล์หรือรหัสผ่านไม่ถูกต้อง")]
    [InlineData("wrong_password", "อีเมล์หรือรหัสผ่านไม่ถูกต้อง")]
    [InlineData("", "เข้าสู่ระบบไม่สำเร็จ")]
    public void WrongLoginKeepsTheFormWithAnAlert(string reply, string message)
    {
        // Each refused or empty login reply keeps the form, shows its alert and stores no token;
        // after ClearAlert the alert line ends right after "text: ", hence the "\n" match.
        server.replies["login.php"] = reply;
        App(false);
        Assert.Contains("loginPanel/alertText text: " + message, Do("Login.LoginButton"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString("TOKEN"));
        Assert.Contains("loginPanel/alertText text: \n", Do("Login.ClearAlert").Replace("\r", ""));
    }

    [Fact]
    public void DeviceOfAnotherAccountLocksTheForm()
    {
        // A start_chk reply of "used" means the device belongs to another account: its email is
        // filled in, and the email field and register button are disabled.
        server.replies["start_chk"] = "{\"status\":\"used\",\"email\":\"old@example.com\"}";
        string screen = App(false);
        Assert.Contains("loginPanel/email input: old@example.com", screen);
        Assert.Contains("loginPanel/email enabled: False", screen);
        Assert.Contains("loginPanel/registerButton enabled: False", screen);
    }

    [Fact]
    public void StoredTokenIsCheckedAndClearedWhenRefused()
    {
        // With a stored token the device check start_chk is never asked; when check_user_save_data
        // answers "fail" the token is cleared and the app falls back to the device check and stays
        // off the main panel.
        Assert.Contains("+ mainPanel", App());
        Assert.Equal(0, Asked("start_chk"));
        server.replies["check_user_save_data"] = "fail";
        App();
        Assert.Equal(string.Empty, PlayerPrefs.GetString("TOKEN"));
        Assert.NotEqual(0, Asked("start_chk"));
        Assert.False(GUI.instance.mainPanel.activeSelf);
    }

    [Fact]
    public void ForgotPasswordSendsTheEmailAndClearsTheField()
    {
        App(false);
        // Requesting with an empty email only opens the panel and sends nothing, so
        // forgot_password.php is never asked; after a success the email field is emptied.
        Assert.Contains("+ startPanel/repassPanel", Do("Login.GoToRePassword", "ForgotPassword.RequestNewPassword"));
        Assert.Equal(0, Asked("forgot_password.php"));
        string screen = Do("ForgotPassword.email = user@example.com", "ForgotPassword.RequestNewPassword");
        Assert.Equal("user@example.com", Sent("forgot_password.php")["email"]);
        Assert.Contains("alertPanel/detail text: รหัสใหม่ส่งไปทางอีเมล์ของคุณเรียบร้อย", screen);
        Assert.Contains("repassPanel/email input: \n", screen.Replace("\r", ""));
        server.replies["forgot_password.php"] = "email_not_found";
        Assert.Contains("alertPanel/detail text: ไม่พบอีเมล์ของคุณในระบบ", Do("ForgotPassword.email = x@example.com", "ForgotPassword.RequestNewPassword"));
        Assert.Contains("+ startPanel/loginPanel", Do("ForgotPassword.BackToLogin"));
    }

    [Fact]
    public void InviterCheckEnablesContinueAndCarriesTheInviter()
    {
        App(false);
        // The typed "Friend" reaches the server lowercased, as the request path ending
        // "username=friend" shows; the accepted name then appears in the register alert and is
        // kept as Register.instance.upline.
        string screen = Do("Login.GotoIvitePanel", "CheckUpline.inviteUsername = Friend", "CheckUpline.ClearInviteTextButton", "CheckUpline.CheckInviteUsername");
        Assert.EndsWith("username=friend", server.requests.Last().path);
        Assert.Contains("chkUplinePanel/nextButton enabled: True", screen);
        Assert.Contains("registerPanel/alertText text: ไอดีผู้ชวนคุณคือ friend", Do("CheckUpline.GoToRegisPanel"));
        Assert.Equal("friend", Register.instance.upline);
        Assert.Contains("+ startPanel/chkUplinePanel", Do("Register.BackToInvite"));
        // Taking the skip route after an accepted check resets the upline to empty, so a later
        // registration carries no inviter.
        Do("CheckUpline.GoToRegisPanelSkip");
        Assert.Equal(string.Empty, Register.instance.upline);
        Assert.Contains("+ startPanel/loginPanel", Do("Register.BackToInvite", "CheckUpline.BackToLogin"));
    }

    [Theory]
    [InlineData("notfind", "ไม่พบ username ที่ค้นหา")]
    [InlineData("itsfull", "ไอดีนี้ชวนเพื่อนเกินขีดจำกัดแล้ว")]
    public void RefusedInviterKeepsContinueDisabled(string reply, string message)
    {
        App(false);
        // The first check uses the default chk_invite reply and succeeds; the refusal that follows
        // must disable nextButton again and clear the upline it had set.
        Do("Login.GotoIvitePanel", "CheckUpline.inviteUsername = someone", "CheckUpline.CheckInviteUsername");
        server.replies["chk_invite"] = reply;
        string screen = Do("CheckUpline.CheckInviteUsername");
        Assert.Contains("checkButton/label text: " + message, screen);
        Assert.Contains("nextButton enabled: False", screen);
        Assert.Equal(string.Empty, Register.instance.upline);
    }

    [Fact]
    public void RegisterValidatesThenStoresTheNewAccount()
    {
        App(false);
        Do("Login.GotoIvitePanel", "CheckUpline.GoToRegisPanelSkip", "Register.emailInput = new@example.com", "Register.EmailValidate",
            "Register.passInput = secret1", "Register.pass2Input = secret1", "Register.CheckPassword");
        // The "@" of the email is escaped as "%40" in the query; CheckAllPassRegis enables submit
        // once the email and both passwords have passed.
        Assert.EndsWith("type=email_validate&email=new%40example.com", server.requests.Last().path);
        Assert.Contains("submitButton enabled: True", Do("Register.CheckAllPassRegis"));
        // The default register reply is kept so it can be restored after a "duplicate" reply
        // proves that a refused registration shows the failure alert.
        string account = server.replies["register.php"];
        server.replies["register.php"] = "duplicate";
        Assert.Contains("alertPanel/detail text: สมัครสมาชิกไม่สำเร็จ", Do("Register.RegisterNow"));
        server.replies["register.php"] = account;
        string screen = Do("Register.RegisterNow");
        // The three fields are joined with spaces, so one assertion checks the email, the password
        // and the device id in that order; upline is empty because the skip route was taken.
        Assert.Equal("new@example.com secret1 " + SystemInfo.deviceUniqueIdentifier, string.Join(" ", new[] { "email", "password", "unique" }.Select(k => Sent("register.php")[k])));
        Assert.Equal(string.Empty, Sent("register.php")["upline"]);
        Assert.Equal(8, PlayerPrefs.GetInt("UID"));
        Assert.Contains("+ mainPanel", screen);
    }

    [Theory]
    [InlineData("duplicate", "secret1", "secret1", "อีเมล์ถูกใช้งานแล้ว")]
    [InlineData("wrong_format", "secret1", "secret1", "รูปแบบอีเมล์ไม่ถูกต้อง")]
    [InlineData("pass", "secret1", "secret2", "ใส่ข้อมูลให้ถูกต้อง")]
    [InlineData("pass", "short", "short", "ใส่ข้อมูลให้ถูกต้อง")]
    public void RegisterRefusesABadEmailOrPassword(string reply, string pass, string pass2, string message)
    {
        // The first two cases fail on the email reply; the last two get "pass" for the email but
        // fail on the password, which differs ("secret1" against "secret2") or is too short
        // ("short" has 5 letters).
        server.replies["email_validate"] = reply;
        App(false);
        string screen = Do("Login.GotoIvitePanel", "CheckUpline.GoToRegisPanelSkip", "Register.emailInput = a@b", "Register.EmailValidate",
            "Register.passInput = " + pass, "Register.pass2Input = " + pass2, "Register.CheckPassword", "Register.CheckAllPassRegis");
        Assert.Contains("submitButton/label text: " + message, screen);
        Assert.False(Register.instance.submitButton.interactable);
    }

    [Fact]
    public void HomeShowsTheUserData()
    {
        string screen = App();
        // Values from the default start.php reply: 12 of 50 experience, 2 of 5 friends and 37 of
        // 100 daily ads, where dailySlider shows the 63 left (100 − 37).
        foreach (string shown in new[] { "header/point text: 125.50", "rankBG/level text: 2", "header/exp text: 12/50", "viewSlider value: 12", "home/friends text: 2/5",
            "friendsSlider value: 2", "dailyAds/title text: รับแต้ม", "dailyAds/unit text: 37/100", "dailySlider value: 63", "<color=\"#94DA84FF\">ปกติ</color>" })
        {
            Assert.Contains(shown, screen);
        }
        // Rank level 2 takes userRankColor[1], so the colour index is the level minus one.
        Assert.Equal(UserData.instance.userRankColor[1], GUI.instance.rankBG.color);
        Assert.Equal(new object[] { "uid7", "normal_user", 5, 1 }, new object[] { UserData.instance.username, UserData.instance.userState, ViewAds.instance.countDownTime, UserData.instance.currentTrade });
        Assert.True(GUI.instance.chatMenuButton.activeSelf);
        // The default reply has an empty wallet, so the wallet display stays hidden.
        Assert.False(Settings.instance.walletShow.gameObject.activeSelf);

        server.replies["start.php"] = string.Empty;
        // An empty start.php reply shows the load-failure alert instead of the home data.
        Assert.Contains("alertPanel/detail text: โหลดข้อมูลไม่สำเร็จ", App());
    }

    [Fact]
    public void HomeShowsTopRankWalletSlowServerAndDoneCheckIn()
    {
        // This reply puts the user at rank 7 with a wallet, server_load 3, 100 ads today with
        // next_ads 0, and user_state chat_ban.
        server.replies["start.php"] = "{\"username\":\"myname\",\"point\":1,\"total_view_ads\":900,\"total_invite\":5,\"max_invite\":5,\"rank\":7,\"current_exp\":800,\"next_exp\":1000,"
            + "\"today_google_ads\":100,\"next_ads\":0,\"user_state\":\"chat_ban\",\"wallet\":\"081-234-5678\",\"can_login\":\"no\",\"trade_free\":0,\"server_load\":3}";
        string screen = App();
        // At this rank the experience line shows total_view_ads (900) over "???" rather than
        // current_exp over next_exp.
        Assert.Contains("header/exp text: 900/???", screen);
        Assert.Contains("<color=\"#FB9E4CFF\">ช้ามาก</color>", screen);
        Assert.Contains("dailyAds/title text: เช็คชื่อแล้ว", screen);
        Assert.Contains("googleAdsButton enabled: False", screen);
        Assert.Equal("myname", UserData.instance.username);
        // chat_ban hides the chat menu button, and a known wallet hides the number input while
        // walletShow carries the number.
        Assert.False(GUI.instance.chatMenuButton.activeSelf || Settings.instance.walletNumber.gameObject.activeSelf);
        Assert.Equal("081-234-5678", Settings.instance.walletShow.text);
        Assert.Contains("downline/myUsername/username input: myname", Do("GUI.MenuSelect downline"));
    }

    static Button Answer(bool right)
    {
        // Picks the one answer button whose Answer component is marked right (true) or wrong
        // (false).
        return ViewAds.instance.answer.First(b => b.GetComponent<Answer>().answer == right);
    }

    [Fact]
    public void RewardedVideoAfterCountdownAndRightAnswerGivesPoints()
    {
        App();
        // The countdown from the start reply is still running after 2 seconds; after 4 more
        // seconds the question panel opens with the alert sound and a vibration.
        Assert.Contains("video/timePanel/time text: 00:04", Do("wait 2"));
        string screen = Do("wait 4");
        Assert.Contains("+ " + home + "video/answerPanel", screen);
        Assert.Contains("* sound alert\n* vibrate", screen.Replace("\r", ""));
        // The labels are overwritten with "?" so the next assertions can prove that a wrong answer
        // redraws every choice.
        foreach (Button answer in ViewAds.instance.answer)
        {
            answer.GetComponentInChildren<Text>().text = "?";
        }
        // A wrong answer asks get_point.php nothing and only redraws the choices.
        Do(Answer(false).name + "/Answer.AnswerAds");
        Assert.Equal(0, Asked("get_point.php"));
        string[] sum = ViewAds.instance.titleText.text.Split(' ');
        // The title is read as "a + b" or "a - b"; for example "7 - 3" gives 7 + (−1 × 3) = 4,
        // which must be the label of the right button.
        int result = int.Parse(sum[0]) + (sum[1] == "+" ? 1 : -1) * int.Parse(sum[2]);
        Assert.Equal(result.ToString(), Answer(true).GetComponentInChildren<Text>().text);
        Assert.All(ViewAds.instance.answer, b => Assert.NotEqual("?", b.GetComponentInChildren<Text>().text));
        // The right answer posts result "finished"; the reply raises the points from 125.50 to
        // 126.50 and resets the countdown to 300.
        screen = Do(Answer(true).name + "/Answer.AnswerAds");
        Assert.Equal("finished", Sent("get_point.php")["result"]);
        Assert.Contains("header/point text: 126.50", screen);
        Assert.Contains("alertPanel/detail text: ได้รับแต้มเพิ่ม", screen);
        Assert.Equal(300, ViewAds.instance.countDownTime);
    }

    [Theory]
    [InlineData(ShowResult.Skipped, "skipped")]
    [InlineData(ShowResult.Failed, "failed")]
    public void UnfinishedVideoIsReportedAndARefusalShowsAnError(ShowResult result, string sent)
    {
        // With a skipped or failed video, the lower-case result name is posted and the "fail"
        // reply gives the no-points alert.
        server.replies["get_point.php"] = "fail";
        Advertisement.result = result;
        App();
        Do("wait 6");
        Assert.Contains("alertPanel/detail text: ไม่ได้รับแต้ม", Do(Answer(true).name + "/Answer.AnswerAds"));
        Assert.Equal(sent, Sent("get_point.php")["result"]);
    }

    [Fact]
    public void ResumeRefreshesTheCountdownFromTheServer()
    {
        App();
        // Pausing alone sends no refresh_ads_time request; one second after resuming, the timer
        // reads 02:00.
        Do("pause");
        Assert.Equal(0, Asked("refresh_ads_time"));
        Assert.Contains("video/timePanel/time text: 02:00", Do("resume", "wait 1"));
    }

    [Fact]
    public void InterstitialGivesPointsThenCoolsDown()
    {
        // The default reward reply is kept for the late-reply case at the end of the test.
        string reward = server.replies["google_ads"];
        App();
        string screen = Do("ViewAdsGoogle.ViewAdsGoogleNow");
        Assert.NotEqual(0, Asked("google_ads"));
        // The reward raises the points from 125.50 to 126.00 and the daily count from 37 to 38,
        // shows hideBox and disables the button until a cooldown of under 31 seconds has passed.
        Assert.Contains("header/point text: 126.00", screen);
        Assert.Contains("dailyAds/unit text: 38/100", screen);
        Assert.Contains("+ " + home + "dailyAds/hideBox", screen);
        Assert.Contains("googleAdsButton enabled: False", screen);
        Assert.Contains("googleAdsButton enabled: True", Do("wait 31"));

        // A "fail" reply gives the no-points alert and re-enables the button within 2 seconds,
        // without the long cooldown.
        server.replies["google_ads"] = "{\"result\":\"fail\",\"point\":126.0,\"today_google_ads\":38}";
        Assert.Contains("alertPanel/detail text: ไม่ได้รับแต้ม", Do("ViewAdsGoogle.ViewAdsGoogleNow"));
        Assert.Contains("googleAdsButton enabled: True", Do("wait 2"));

        // An empty reply shows the alert panel again after the earlier one has been closed.
        server.replies["google_ads"] = string.Empty;
        Assert.Contains("+ Alert/alertPanel", Do("Alert.CloseAlert", "ViewAdsGoogle.ViewAdsGoogleNow"));
        // A reward reply that comes after the next ad has loaded.
        server.replies["google_ads"] = reward;
        Do("ViewAdsGoogle.ViewAdsGoogleNow", "ViewAdsGoogle.GetPointGoogleAds");
        Assert.Contains("googleAdsButton enabled: True", Do("wait 31"));
    }

    [Fact]
    public void CheckInAtTheDailyCap()
    {
        string start = server.replies["start.php"];
        server.replies["start.php"] = start.Replace("\"today_google_ads\":37", "\"today_google_ads\":100");
        // At the daily cap of 100 the title line holds the bare check-in text and ends there.
        Assert.Contains("dailyAds/title text: เช็คชื่อ\n", App().Replace("\r", ""));
        // Every "yes" in the start reply becomes "no" for the reload that follows; at the cap,
        // pressing the button asks daily_login and never google_ads, then shows the checked-in
        // title and disables the button.
        server.replies["start.php"] = start.Replace("\"today_google_ads\":37", "\"today_google_ads\":100").Replace("\"yes\"", "\"no\"");
        string screen = Do("ViewAdsGoogle.ViewAdsGoogleNow");
        Assert.NotEqual(0, Asked("daily_login"));
        Assert.Equal(0, Asked("google_ads"));
        Assert.Contains("alertPanel/detail text: เช็คชื่อเรียบร้อยแล้ว", screen);
        Assert.Contains("dailyAds/title text: เช็คชื่อแล้ว", screen);
        Assert.False(ViewAdsGoogle.instance.googleAdsButton.interactable);
    }

    [Fact]
    public void MenuShowsOneScreenAndClearsTheOldListBoxes()
    {
        App();
        // Ranking fills 10 rows tagged dummyBox; point history then leaves only its own 3, so the
        // rows of the old screen are removed rather than kept.
        Do("menu_ranking/MenuPointer.Select");
        Assert.Equal(10, GameObject.FindGameObjectsWithTag("dummyBox").Length);
        Do("menu_point_history/MenuPointer.Select");
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("dummyBox").Length);
        Transform screens = GUI.instance.menuListPanel.transform;
        // Only the point_history child of the menu list stays active after switching screens.
        Assert.Equal("point_history", string.Join(" ", Enumerable.Range(0, screens.childCount).Select(screens.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name)));
        // A name that matches no screen leaves every screen of the menu list inactive.
        Do("GUI.MenuSelect nothing");
        Assert.DoesNotContain(Enumerable.Range(0, screens.childCount), i => screens.GetChild(i).gameObject.activeSelf);
    }

    [Fact]
    public void RankingListsTopPointsAndViewsWithRankColours()
    {
        App();
        string screen = Do("GUI.MenuSelect ranking");
        // The user's own positions, 5 by points and 3 by views, and the top rows of both lists
        // come from the ranking reply.
        Assert.Contains("ranking/myRankPoint text: คุณอยู่อันดับที่ 5", screen);
        Assert.Contains("ranking/myRankView text: คุณอยู่อันดับที่ 3", screen);
        Assert.Contains("mostPoint/dummyBox/point text: 950.50", screen);
        Assert.Contains("mostView/dummyBox/point text: 420", screen);
        Transform views = Ranking.instance.targetPanelMostView.transform;
        // In the first row of the most-view list, the first Text found is the rank "1" and the
        // third child holds the name "bob".
        Assert.Equal(new[] { "1", "bob" }, new[] { views.GetChild(0).GetComponentInChildren<Text>().text, views.GetChild(0).GetChild(2).GetComponent<Text>().text });
        // The fifth row's image carries RankColor[3] for that row's user in the ranking reply.
        Assert.Equal(Ranking.instance.RankColor[3], views.GetChild(4).GetComponentInChildren<Image>().color);
    }

    [Fact]
    public void FriendsListWithTotalAndSignedPoints()
    {
        App();
        string screen = Do("GUI.MenuSelect downline");
        // The header shows total_invite over max_invite, (2/5); points are printed with a sign and
        // a space, so +10 becomes "+ 10.00" and −2.5 becomes "- 2.50".
        Assert.Contains("downline/headerName text: เพื่อน (2/5)", screen);
        Assert.Contains("+ mainPanel/menuListPanel/downline", screen);
        Assert.True(GUI.instance.createUsername.activeSelf);
        Assert.Contains("downline/headerPoint text: + 10.00", screen);
        Assert.Contains("friends/55/point text: - 2.50", screen);
        Transform friends = MyDownline.instance.targetPanel.transform;
        // The first row keeps the colour of the template box and the third row is white.
        Assert.Equal(new[] { RowColor(friends, 0), Color.white }, new[] { MyDownline.instance.box.GetComponent<Image>().color, RowColor(friends, 2) });
    }

    static Color RowColor(Transform list, int row)
    {
        // Colour of the Image on the given row of a list.
        return list.GetChild(row).GetComponent<Image>().color;
    }

    [Theory]
    [InlineData("สำเร็จ", "คุณสร้างไอดีสำเร็จแล้ว นำไปเผยแพร่ได้ทันที", 2)]
    [InlineData("not_in_case", "ไอดีคุณไม่ตรงเงื่อนไข", 1)]
    [InlineData("taken", "ชื่อผู้ใช้งานนี้ซ้ำ กรุณาใช้ชื่ออื่น", 1)]
    public void CreateUsernameReplies(string reply, string message, int homeRequests)
    {
        server.replies["create_username"] = reply;
        App();
        Do("GUI.MenuSelect downline");
        // "Ab" has 2 letters, under the minimum of 4, so the length hint shows and nothing is
        // sent.
        Assert.Contains("createUsername/alert text: ต้องมียาวความอย่างน้อย 4-8 ตัวอักษร", Do("MyDownline.username = Ab", "MyDownline.OnType"));
        string screen = Do("MyDownline.username = NewName", "MyDownline.OnType", "MyDownline.CheckUsername");
        // The typed "NewName" is sent lowercased; only a success reloads home, so start.php is
        // asked twice on success and once on a refusal.
        Assert.Equal("newname", Sent("create_username")["username"]);
        Assert.Contains("alertPanel/detail text: " + message, screen);
        Assert.Equal(homeRequests, Asked("start.php"));
    }

    [Theory]
    [InlineData("pass", "จำนวนเพื่อนสูงสุดของคุณเพิ่มขึ้นแล้ว", 2)]
    [InlineData("fail", "แต้มของคุณไม่เพียงพอ", 1)]
    public void RaiseMaxInviteReplies(string reply, string message, int homeRequests)
    {
        server.replies["increase_max_invite"] = reply;
        App();
        // As with usernames, only a "pass" reply reloads home, which makes start.php asked twice
        // instead of once.
        Assert.Contains("alertPanel/detail text: " + message, Do("GUI.MenuSelect downline", "MyDownline.IncreaseMaxInvite"));
        Assert.Equal(homeRequests, Asked("start.php"));
    }

    [Fact]
    public void PointHistoryListsSignedChanges()
    {
        App();
        string screen = Do("GUI.MenuSelect point_history");
        // Each history row shows its detail, date and signed points: a gain of 1 as "+ 1.00" and a
        // loss of 52.5 as "- 52.50".
        Assert.Contains("history/dummyBox/detail text: ดูวิดีโอ", screen);
        Assert.Contains("history/dummyBox/date text: 2026-12-01 10:15", screen);
        Assert.Contains("history/dummyBox/point text: + 1.00", screen);
        Assert.Contains("history/dummyBox/point text: - 52.50", screen);
    }

    [Fact]
    public void RedeemShowsCostConfirmsAndRequests()
    {
        App();
        // The cost of each item is shown with two decimals; choosing an item puts its display name
        // into the confirm question.
        Assert.Contains("withdraw/true_money_50/cost text: 525.00", Do("GUI.MenuSelect withdraw"));
        Assert.Contains("withdrawConfirmPanel/question text: คุณกำลังทำรายการแลก\nTrue Wallet 100", Do("true_wallet_100/WithdrawButton.ConfirmWithdraw"));
        string screen = Do("WithdrawItem.WithdrawItemNow");
        // The item id chosen is posted; a success closes the confirm panel, shows the success
        // title and reloads home, so start.php is asked twice.
        Assert.Equal("true_wallet_100", Sent("request_withdraw.php")["item"]);
        Assert.Contains("- mainPanel/withdrawConfirmPanel", screen);
        Assert.Contains("alertPanel/title text: ผ่าน", screen);
        Assert.Equal(2, Asked("start.php"));
    }

    [Theory]
    [InlineData("not_in_time", "ไม่อยู่ในช่วงเวลาการแลกเปลี่ยน")]
    [InlineData("cant_trade", "ไม่สามารถเทรดได้เนื่องจาก\nคุณเทรดมากกว่าจำนวนเทรดที่เหลือในรอบนี้")]
    [InlineData("traded", "สามารถทำรายการแลกได้รอบละ 1 ครั้งเท่านั้น")]
    [InlineData("no_point", "แต้มของคุณไม่เพียงพอ")]
    public void RedeemRefusals(string reply, string message)
    {
        // Each refusal keyword gives its own alert text.
        server.replies["request_withdraw.php"] = reply;
        App();
        Do("GUI.MenuSelect withdraw", "onetwocall_50/WithdrawButton.ConfirmWithdraw");
        Assert.Contains("alertPanel/detail text: " + message, Do("WithdrawItem.WithdrawItemNow"));
    }

    [Fact]
    public void MyRequestsShowStatusesCodesAndCancel()
    {
        App();
        string screen = Do("GUI.MenuSelect my_withdraw");
        // Row statuses, the code of an approved request and a cancel button for request 43 all
        // come from the withdraw_list reply; with rows present the empty panel stays hidden.
        Assert.Contains("yeah/state/status text: อนุมัติแล้ว", screen);
        Assert.Contains("yeah/codePanel/pin input: 9876543210", screen);
        Assert.Contains("yeah/state/status text: ยกเลิกรายการ", screen);
        Assert.Contains("yeah/cancelPanel/43/label text: ยกเลิก", screen);
        Assert.False(Withdraw.instance.noWithdraw.activeSelf);
        Assert.Contains("+ mainPanel/confirmPanel", Do("43/CancelWithdraw.CancelWindow"));
        // Cancelling posts itemID 43, closes the confirm panel, returns to home and shows the
        // cancelled alert.
        screen = Do("Withdraw.CancelItemId");
        Assert.Equal("43", Sent("cancel_item_withdraw")["itemID"]);
        Assert.Contains("- mainPanel/confirmPanel", screen);
        Assert.Contains("+ mainPanel/menuListPanel/home", screen);
        Assert.Contains("alertPanel/detail text: ยกเลิกรายการขอของคุณแล้ว", screen);
    }

    [Theory]
    [InlineData("error")]
    [InlineData("")]
    public void RefusedCancelStaysOnTheList(string reply)
    {
        // An "error" or an empty reply shows the cannot-cancel alert, closes the confirm panel and
        // leaves the request list open.
        server.replies["cancel_item_withdraw"] = reply;
        App();
        string screen = Do("GUI.MenuSelect my_withdraw", "43/CancelWithdraw.CancelWindow", "Withdraw.CancelItemId");
        Assert.Contains("alertPanel/detail text: ไม่สามารถยกเลิกรายการได้", screen);
        Assert.False(GUI.instance.confirmPanel.activeSelf);
        Assert.True(Withdraw.instance.gameObject.activeSelf);
    }

    [Fact]
    public void EmptyRequestListShowsItsPanelUntilRowsCome()
    {
        // An empty withdraw_list reply shows the empty panel; once rows come back the panel is
        // hidden again.
        string list = server.replies["withdraw_list"];
        server.replies["withdraw_list"] = string.Empty;
        App();
        Assert.Contains("my_withdraw/noWithdraw/empty text: ยังไม่มีรายการแลก", Do("GUI.MenuSelect my_withdraw"));
        server.replies["withdraw_list"] = list;
        Assert.Contains("- mainPanel/menuListPanel/my_withdraw/noWithdraw", Do("GUI.MenuSelect my_withdraw"));
    }

    [Fact]
    public void SoundSettingSurvivesARestartAndSilencesTheAlert()
    {
        App();
        // The toggles are saved to PlayerPrefs, so the second App() start reads sound off and
        // vibration on.
        Do("GUI.MenuSelect settings", "Settings.playSound = false", "Settings.SaveSettingsPlaySound", "Settings.SaveSettingsVibrate");
        App();
        Assert.False(Settings.instance.playSound.isOn);
        Assert.True(Settings.instance.vibrate.isOn);
        // Six seconds reach the video question, as in the countdown test; with sound off that
        // alert only vibrates.
        string screen = Do("wait 6");
        Assert.Contains("* vibrate", screen);
        Assert.DoesNotContain("* sound", screen);
    }

    [Fact]
    public void WalletNumberIsCheckedThenUsed()
    {
        App();
        Do("GUI.MenuSelect settings");
        // "08123" is too short and is refused before any check_wallet request.
        Assert.Contains("confirmWallet/label text: ใส่เบอร์ให้ถูกต้อง!", Do("Settings.walletNumber = 08123", "Settings.CheckWalletNumber"));
        Assert.Equal(0, Asked("check_wallet"));
        server.replies["check_wallet"] = "used";
        Assert.Contains("confirmWallet/label text: มีผู้ใช้งานเบอร์นี้แล้ว!", Do("Settings.walletNumber = 0812345678", "Settings.CheckWalletNumber"));
        server.replies["check_wallet"] = "pass";
        Assert.Contains("confirmWallet enabled: True", Do("Settings.CheckWalletNumber"));
        // The 10 digits "0812345678" are sent grouped 3-3-4 as "081-234-5678".
        Assert.Equal("081-234-5678", Sent("check_wallet")["wallet"]);
        // The start reply is given the wallet so that the home reload after UseThisWalletNumber
        // shows it and hides the number input.
        server.replies["start.php"] = server.replies["start.php"].Replace("\"wallet\":\"\"", "\"wallet\":\"081-234-5678\"");
        string screen = Do("Settings.UseThisWalletNumber");
        Assert.Equal("081-234-5678", Sent("use_wallet")["wallet"]);
        Assert.Contains("wallet/walletShow input: 081-234-5678", screen);
        Assert.Contains("- mainPanel/menuListPanel/settings/wallet/walletNumber", screen);
    }

    [Fact]
    public void NewPasswordNeedsTwoEqualLongEntries()
    {
        App();
        Do("GUI.MenuSelect settings");
        // Different entries give the mismatch message; equal entries of 3 letters fail the
        // 6-letter minimum; equal 6-letter entries enable confirm.
        Assert.Contains("confirm/label text: รหัสผ่านใหม่ไม่ตรงกัน", Do("NewPassword.pass1 = abcdef", "NewPassword.pass2 = abcdeg", "NewPassword.ChkPassword"));
        Assert.Contains("confirm/label text: ต้องมีความยาวอย่างน้อย 6 ตัวอักษร", Do("NewPassword.pass1 = abc", "NewPassword.pass2 = abc", "NewPassword.ChkPassword"));
        Assert.Contains("confirm enabled: True", Do("NewPassword.pass1 = abcdef", "NewPassword.pass2 = abcdef", "NewPassword.ChkPassword"));
        // An empty reply gives the failure alert; a "pass" reply posts the new password, shows the
        // success alert and disables confirm again.
        server.replies["new_password"] = string.Empty;
        Assert.Contains("alertPanel/detail text: เปลี่ยนรหัสผ่านไม่สำเร็จ", Do("NewPassword.CreateNewPassword"));
        server.replies["new_password"] = "pass";
        string screen = Do("NewPassword.CreateNewPassword");
        Assert.Equal("abcdef", Sent("new_password")["newPassword"]);
        Assert.Contains("alertPanel/detail text: เปลี่ยนรหัสผ่านใหม่เรียบร้อยจ้า", screen);
        Assert.Contains("confirm enabled: False", screen);
    }

    [Fact]
    public void DeleteAccountQuitsUnlessThePasswordIsWrong()
    {
        // A wrong password and an empty reply both leave the account in place with UID 7 stored.
        server.replies["delete_account"] = "wrong_password";
        App();
        Assert.Contains("alertPanel/detail text: คุณใส่รหัสผ่านผิด", Do("GUI.MenuSelect settings", "DeleteAccount.password = nope", "DeleteAccount.Delete"));
        server.replies["delete_account"] = string.Empty;
        Assert.Contains("alertPanel/detail text: ลบบัญชีไม่สำเร็จ", Do("DeleteAccount.Delete"));
        Assert.Equal(7, PlayerPrefs.GetInt("UID"));
        server.replies["delete_account"] = "pass";
        // On "pass" the app quits; the password is posted under the key "newPassword", and GetInt
        // then gives 0 because UID is no longer stored.
        Assert.Contains("* quit", Do("DeleteAccount.password = secret1", "DeleteAccount.Delete"));
        Assert.Equal("secret1", Sent("delete_account")["newPassword"]);
        Assert.Equal(0, PlayerPrefs.GetInt("UID"));
    }

    [Fact]
    public void PartnerShowsThePaddedUidAndAnExample()
    {
        App();
        // UID 7 is padded to four digits, "0007"; an example input of 1000 gives 1050.
        Assert.Contains("partner/uid text: 0007", Do("GUI.MenuSelect partner"));
        Assert.Contains("example text: จำนวนที่ลง 1000 จำนวนที่จะได้รับเมื่อสิ้นเดือน 1050", Do("Partner.sliderExample = 1000", "Partner.SliderValueChange"));
    }

    [Fact]
    public void ChatSendsAndReceivesThroughTheServer()
    {
        // Peer joins a second socket.io client that puts what it hears into the queue; Until waits
        // for events that come on the socket's own thread.
        ConcurrentQueue<string> heard = new ConcurrentQueue<string>();
        SocketIOClient.SocketIO peer = Peer(heard);
        App();
        Do("GUI.MenuSelect chat", "ChatRoom.mes = hello", "ChatRoom.SendMes");
        Until(() => heard.Any());
        // The sent message carries the user's uid, rank, title, name, text and channel "all".
        Assert.Contains("{\"uid\":\"7\",\"rank\":\"2\",\"title\":\"normal_user\",\"name\":\"uid7\",\"message\":\"hello\",\"channel\":\"all\"}", heard.Single());
        // A "!mute:7" from bob, an ordinary user of rank 3, adds no line and leaves Mute empty, so
        // bob's next message is line2.
        Emit(peer, "Chat", "uid", "9", "rank", "3", "title", "normal_user", "name", "bob", "message", "!mute:7", "channel", "all");
        Emit(peer, "Chat", "uid", "9", "rank", "3", "title", "normal_user", "name", "bob", "message", "hi @uid7 กู มึง", "channel", "all");
        Until(() => GameObject.Find("line2") != null);
        Transform line = GameObject.Find("line2").transform;
        Assert.Equal("bob", line.GetChild(1).GetComponent<Text>().text);
        // Rank "3" takes userRankColor[2], the rank minus one; the mention of the user's own name
        // is coloured and each of the two filtered words becomes "***".
        Assert.Equal(ChatRoom.instance.userRankColor[2], line.GetChild(1).GetComponent<Text>().color);
        Assert.Equal("hi <color=#7289daFF>@uid7</color> *** ***", line.GetChild(3).GetComponent<Text>().text);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("Mute"));
        // "emoji:samwoo!2" shows the texture "emo/samwoo/02", with the number padded to two
        // digits, at a height of 175; a partner's line has its first child shown.
        Emit(peer, "Chat", "uid", "9", "rank", "1", "title", "partner", "name", "bob", "message", "emoji:samwoo!2", "channel", "all");
        Until(() => GameObject.Find("line3") != null);
        GameObject emoji = GameObject.Find("line3").transform.GetChild(4).GetChild(0).gameObject;
        Assert.Equal("emo/samwoo/02", emoji.GetComponent<RawImage>().texture.name);
        Assert.Equal(175, emoji.GetComponent<LayoutElement>().preferredHeight);
        Assert.True(GameObject.Find("line3").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void MutedUserStillSeesOwnLinesButSendsNothing()
    {
        ConcurrentQueue<string> heard = new ConcurrentQueue<string>();
        SocketIOClient.SocketIO peer = Peer(heard);
        App();
        Do("GUI.MenuSelect chat", "ChatRoom.mes = hello", "ChatRoom.SendMes");
        Until(() => heard.Any());
        // An admin's "!mute:7" sets Mute to "yes" and adds no line of its own.
        Emit(peer, "Chat", "uid", "1", "rank", "0", "title", "admin", "name", "admin", "message", "!mute:7", "channel", "all");
        Until(() => PlayerPrefs.GetString("Mute") == "yes");
        Assert.Null(GameObject.Find("line2"));
        // While muted, the user's own messages still become lines ("there" is line3) but the peer
        // hears nothing more.
        Do("ChatRoom.mes = anyone", "ChatRoom.SendMes", "ChatRoom.mes = there", "ChatRoom.SendMes");
        Assert.Equal("there", GameObject.Find("line3").transform.GetChild(3).GetComponent<Text>().text);
        Emit(peer, "Chat", "uid", "9", "rank", "1", "title", "admin", "name", "bob", "message", "ping", "channel", "all");
        // Waiting for bob's line4 shows the socket still delivers while muted, so the single
        // message heard proves nothing more was sent.
        Until(() => GameObject.Find("line4") != null);
        Assert.Single(heard);
    }

    [Fact]
    public void ChatKeepsItsLastLinesEmojiPanelAndKeyboardLift()
    {
        App();
        Do("GUI.MenuSelect chat");
        // With totalChatLine at 2, the third message removes line1 and keeps line3.
        ChatRoom.instance.totalChatLine = 2;
        Do("ChatRoom.mes = one", "ChatRoom.SendMes", "ChatRoom.mes = two", "ChatRoom.SendMes", "ChatRoom.mes = three", "ChatRoom.SendMes");
        Assert.Null(GameObject.Find("line1"));
        Assert.NotNull(GameObject.Find("line3"));
        string screen = Do("ChatRoom.EmojiPanel", "ChatRoom.ShowEmojiPanelWanWan");
        Assert.Contains("emojiPanel/tabs/wan_wan color: " + ChatRoom.instance.emojiTabColorSelect, screen);
        // The wan_wan tab opens the fifth of six pages and leaves the other five hidden.
        Assert.Equal("wan_wan", GameObject.Find("pages").transform.GetChild(4).name);
        Assert.Equal(new[] { false, false, false, false, true, false }, Enumerable.Range(0, 6).Select(i => GameObject.Find("pages").transform.GetChild(i).gameObject.activeSelf));
        // Sending takes the first emoji of the open page, "01", as line4, and closes the emoji
        // panel.
        screen = Do("Emoji.SendEmoji");
        Assert.Contains("lines/line4/emoPanel/emoji texture: emo/wan_wan/01", screen);
        Assert.Contains("- mainPanel/menuListPanel/chat/chatPanel/emojiPanel", screen);
        // An on-screen keyboard of 600 lifts the chat panel; 0 brings it back to (0, 0).
        Assert.Contains("chatPanel offset: (0.00, 440.67)", Do("keyboard 600"));
        Assert.Contains("chatPanel offset: (0.00, 0.00)", Do("keyboard 0"));
    }

    [Fact]
    public void ThemeFromTheServerColoursTheMenus()
    {
        // Theme 2 from the config colours the start header with its mainColor and, after login,
        // the menu bar with its secondaryColor.
        server.replies["config.json"] = server.replies["config.json"].Replace("\"app_theme\":1", "\"app_theme\":2");
        Assert.Contains("startPanel/startHeader color: " + MenuColorControl.instance.theme[2].mainColor, App(false));
        Assert.Contains("mainPanel/menuBar color: " + MenuColorControl.instance.theme[2].secondaryColor, Do("Login.LoginButton"));
    }

    [Fact]
    public void ExpandButtonTogglesPanelAndIcon()
    {
        App();
        // Each press toggles between the help detail and the help icon.
        string screen = Do("helpButton/ExpandButton.ShowHideDetail");
        Assert.Contains("+ " + home + "help/helpDetail", screen);
        Assert.Contains("- " + home + "help/helpIcon", screen);
        Assert.Contains("- " + home + "help/helpDetail", Do("helpButton/ExpandButton.ShowHideDetail"));
    }

    [Fact]
    public void LoadingOverlayWhileWaitingAndAlertCloses()
    {
        App();
        Do("GUI.MenuSelect downline");
        // IncreaseMaxInvite is called directly, outside Do, so the loading panel can be checked
        // while the request is still pending; Host.Idle returns the screen once the panel has gone
        // and the alert is up.
        MyDownline.instance.IncreaseMaxInvite();
        Assert.True(Alert.instance.loadingPanel.activeSelf);
        string screen = Host.Idle();
        Assert.False(Alert.instance.loadingPanel.activeSelf);
        Assert.Contains("+ Alert/alertPanel", screen);
        Assert.Contains("- Alert/alertPanel", Do("Alert.CloseAlert"));
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        App();
        // Each link button opens its page in the order pressed.
        string screen = Do("GUI.Facebook", "GUI.Line", "GUI.Adpom").Replace("\r", "");
        Assert.Contains("* open https://www.facebook.com/ExampleApp/\n* open http://line.me/ti/p/%40example\n* open https://play.google.com/store/apps/details?id=com.example.app", screen);
    }
}
