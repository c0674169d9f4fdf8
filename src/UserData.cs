/*
 * Loads the player's profile from the server and spreads it over the UI: points, rank, the
 * experience and invite sliders, the daily ad counter, the server status and the wallet fields
 * owned by Settings. UpdateUserDataOnStart is the reload entry point. Start calls it, and
 * Settings, ViewAds, Withdraw and WithdrawItem call it after actions that change the profile.
 * ReceiveDataFromServer parses the JSON reply into UserDataDetail and hands it to
 * UpdateUserDetail, while MyData and GoogleAds apply the smaller replies from the reward requests.
 * The todayView flag set here decides whether ViewAdsGoogle shows an interstitial or runs the
 * daily check-in instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserData : MonoBehaviour
{
    public static UserData instance;
    public Text userPointText;
    public Text userLevelText;
    public Text userExpText;
    public Text userFriednsText;
    public Slider viewSlider;
    public Slider friendsSlider;
    public Slider dailySlider;
    public Text dailyAdsUnit;
    public Text dailyAdsTitle;
    /// <summary>
    /// Today's interstitial view count as last shown, held at 100 once the daily limit is reached.
    /// </summary>
    public int totalTodayGoogleAdsView;
    /// <summary>
    /// True while fewer than 100 interstitials were counted today; ViewAdsGoogle shows ads only
    /// while it is true and otherwise runs DailyLoginCheck.
    /// </summary>
    public bool todayView;
    public Text serverStatus;

    [Header("User Data")]
    public string username;
    public string userState;
    public int rank;
    public int currentTrade;
    /// <summary>
    /// Indexed by rank minus one, so rank 1 uses element 0.
    /// </summary>
    public Color[] userRankColor;

    /// <summary>
    /// Field names match the keys of the start.php JSON reply, since JsonUtility maps keys to
    /// fields by name.
    /// </summary>
    [System.Serializable]
    public class UserDataDetail
    {
        public string username;
        public float point;
        public int total_view_ads;
        public int total_invite;
        public int max_invite;
        public int rank;
        public int current_exp;
        public int next_exp;
        public int today_google_ads;
        public int next_ads;
        public string user_state;
        public string wallet;
        public string can_login;
        public int trade_free;
        public int server_load;
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        UpdateUserDataOnStart();
    }

    public void UpdateUserDataOnStart()
    {
        StartCoroutine(ReceiveDataFromServer(API.make("start.php")));      
    }

    private IEnumerator ReceiveDataFromServer(WWW www)
    {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        print(www.text);
        // Any reply that is not a JSON object, such as an error page or the empty text of a failed
        // request, stops here with an alert and leaves the UI unchanged.
        if (!www.text.StartsWith("{"))
        {
            Alert.instance.ShowAlert("ผิดพลาด", "โหลดข้อมูลไม่สำเร็จ");
            yield break;
        }
        UserDataDetail mData = new UserDataDetail();
        mData = JsonUtility.FromJson<UserDataDetail>(www.text);

        // mData.username is passed as the invite_id argument.
        UpdateUserDetail(mData.rank,mData.username,mData.total_view_ads,mData.total_invite,mData.max_invite,
            mData.point,mData.next_ads,mData.next_exp,mData.current_exp,mData.today_google_ads,mData.can_login);
        currentTrade = mData.trade_free;
        // The server state "actived" is stored as "normal_user"; every other state is stored
        // unchanged.
        if(mData.user_state == "actived")
        {
            userState = "normal_user";
        }
        else
        {
            userState = mData.user_state;
        }

        // This branch only turns the chat button on; nothing here turns it off.
        if(mData.user_state != "chat_ban")
        {
            GUI.instance.chatMenuButton.SetActive(true);
        }

        // A registered wallet is shown read-only, and the entry field and its confirm button are
        // hidden.
        if(mData.wallet != string.Empty)
        {
            Settings.instance.walletShow.gameObject.SetActive(true);
            Settings.instance.walletShow.text = mData.wallet;
            Settings.instance.confirmWalletButton.gameObject.SetActive(false);
            Settings.instance.walletNumber.gameObject.SetActive(false);
        }
        else
        {
            Settings.instance.walletShow.gameObject.SetActive(false);
        }

        // Only loads 3 and 2 get their own label; any other value, including 0, shows the normal
        // status.
        if (mData.server_load == 3)
        {
            serverStatus.text = "สถานะระบบ <color=\"#FB9E4CFF\">ช้ามาก</color>";
        }
        else if (mData.server_load == 2)
        {
            serverStatus.text = "สถานะระบบ <color=\"#FFD76CFF\">ช้า</color>";
        }
        else
        {
            serverStatus.text = "สถานะระบบ <color=\"#94DA84FF\">ปกติ</color>";
        }

    }

    public void MyData(string jsonData)
    {
        UserDataDetail mData = new UserDataDetail();
        mData = JsonUtility.FromJson<UserDataDetail>(jsonData);

        // "F2" always gives two decimals, so 12.5 shows as "12.50".
        userPointText.text = mData.point.ToString("F2");
        userLevelText.text = mData.rank.ToString();
        rank = mData.rank;

        // From rank 7 up, the next-level target is shown as "???", while the slider still uses
        // next_exp.
        if(rank >= 7)
        {
            userExpText.text = mData.total_view_ads + "/???";
        }
        else
        {
            userExpText.text = mData.total_view_ads + "/" + mData.next_exp;
        }

        viewSlider.maxValue = mData.next_exp;
        viewSlider.minValue = mData.current_exp;
        viewSlider.value = mData.total_view_ads;
        // Sets the reward countdown, which ViewAds ticks down once a second.
        ViewAds.instance.countDownTime = mData.next_ads;
        print(jsonData);

        // Only the element at rank minus one is applied; a rank of 0 or one above the array length
        // leaves the background colour as it was.
        for (int i = 0; i < userRankColor.Length; i++)
        {
            if (i == rank - 1)
            {
                GUI.instance.rankBG.color = userRankColor[i];
            }
        }
    }

    /// <summary>
    /// Applies the reply of a rewarded interstitial. 100 views a day is the limit, and the slider
    /// shows the views left, so 37 views sets it to 63.
    /// </summary>
    public void GoogleAds(int totalView, float point)
    {
        userPointText.text = point.ToString("F2");
        totalTodayGoogleAdsView = totalView;
        if(totalView < 100)
        {
            dailyAdsTitle.text = "รับแต้ม";
            totalTodayGoogleAdsView = totalView;
            dailyAdsUnit.text = totalView + "/100";
            dailySlider.value = 100 - totalView;
            todayView = true;
        }
        else
        {
            totalTodayGoogleAdsView = 100;
            dailyAdsTitle.text = "เช็คชื่อ";
            dailyAdsUnit.text = string.Empty;
            dailySlider.value = 100 - totalView;
            todayView = false;
        }
    }

    /// <summary>
    /// Unlike MyData, this also updates the invite slider, the daily counter and the username.
    /// </summary>
    public void UpdateUserDetail(int user_rank,string invite_id, int total_view,int total_invite,int max_invite,
        float point,int next_ads,int next_exp,int current_exp,int today_view,string can_login)
    {
        userPointText.text = point.ToString("F2");
        userLevelText.text = user_rank.ToString();

        if (user_rank >= 7)
        {
            userExpText.text = (total_view) + "/???";
        }
        else
        {
            userExpText.text = (total_view) + "/" + next_exp;
        }


        userFriednsText.text = (total_invite) + "/" + max_invite;
        friendsSlider.maxValue = max_invite;
        friendsSlider.value = total_invite;
        viewSlider.maxValue = next_exp;
        viewSlider.minValue = current_exp;
        viewSlider.value = total_view;
        rank = user_rank;

        for (int i = 0; i < userRankColor.Length; i++)
        {
            if(i == rank - 1)
            {
                GUI.instance.rankBG.color = userRankColor[i];
            }
        }

        // Below 100 views the daily panel counts views. From 100 on, can_login picks between
        // offering the check-in ("yes") and showing it as done ("no"). Any other can_login value
        // leaves the daily panel and todayView as they were.
        if (today_view < 100)
        {
            dailyAdsTitle.text = "รับแต้ม";
            totalTodayGoogleAdsView = today_view;
            dailyAdsUnit.text = today_view + "/100";
            dailySlider.value = 100 - today_view;
            todayView = true;
        }
        else if(can_login == "yes")
        {
            totalTodayGoogleAdsView = 100;
            dailyAdsTitle.text = "เช็คชื่อ";
            dailyAdsUnit.text = string.Empty;
            dailySlider.value = 100 - today_view;
            todayView = false;
            ViewAdsGoogle.instance.googleAdsButton.interactable = true;
        }
        else if (can_login == "no")
        {
            totalTodayGoogleAdsView = 100;
            dailyAdsTitle.text = "เช็คชื่อแล้ว";
            dailyAdsUnit.text = string.Empty;
            dailySlider.value = 100 - today_view;
            todayView = false;
            ViewAdsGoogle.instance.googleAdsButton.interactable = false;
        }

        ViewAds.instance.countDownTime = next_ads;
        GUI.instance.ShowUsername(invite_id,total_invite,max_invite);

        // Compared against one fixed reply text; on a match, the username falls back to "uid"
        // followed by the integer stored under the PlayerPrefs key "UID".
        if(invite_id == "ยังไม่ได้สร้าง")
        {
            username = "uid" + PlayerPrefs.GetInt("UID");
        }
        else
        {
            username = invite_id;

        }
    }

    public void DailyLoginCheck()
    {
        // Runs only once today's views are used up; while todayView is true, the button shows ads
        // instead.
        if (!todayView)
        {
            StartCoroutine(DailyCheck(API.make("action.php?type=daily_login")));
        }
    }

    private IEnumerator DailyCheck(WWW www)
    {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        // Only "pass" gives feedback; any other reply leaves the UI as it was. On success, the
        // reload refreshes the daily panel from the server.
        if (www.text == "pass")
        {         
            Alert.instance.ShowAlert("สำเร็จ","เช็คชื่อเรียบร้อยแล้ว");
            dailyAdsTitle.text = "เช็คชื่อแล้ว";
            ViewAdsGoogle.instance.googleAdsButton.interactable = false;
            UpdateUserDataOnStart();
        }
    }
}
