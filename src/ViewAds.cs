/*
 * Runs a once-a-second countdown to the next rewarded Unity Ads video and switches the panel
 * between waiting, loading and a small arithmetic question. When the countdown reaches zero and
 * the "rewardedVideo" placement is ready, AdsState plays the alert once and builds a question
 * whose buttons carry the Answer flag. ViewAdsNow shows the video, and HandleShowResult reports
 * finished, skipped or failed through GetPoint, whose JSON reply goes to UserData.MyData.
 * countDownTime is also set from outside: UserData sets it from next_ads, and NewAdsTime sets it
 * after the app resumes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using UnityEngine.UI;

public class ViewAds : MonoBehaviour
{
    public static ViewAds instance;
    [SerializeField]
    string gameID = "YOUR_UNITY_ADS_GAME_ID";
    public bool countDown;
    public string countDownText;
    public int countDownTime;
    public string adState;
    public AudioClip alert;
    public AudioSource audioi;
    public Text loadingTextAlert;
    public bool canAlert;
    public Button[] answer;
    public Text titleText;
    public Slider timerSlider;
    public Text timerText;
    public Text chatText;
    public GameObject timePanel;
    public GameObject answerPanel;
    public bool isCreateQuestion;

    private void Awake()
    {
        instance = this;
        // The second argument turns on Unity Ads test mode.
        Advertisement.Initialize(gameID, true);
        audioi = GetComponent<AudioSource>();
    }

    private void Start()
    {
        // UpdateAds runs every second from the start, so countDownTime counts seconds.
        InvokeRepeating("UpdateAds", 0.0f, 1.0f);
        // Countdowns longer than 300 keep the slider full until they fall below it.
        timerSlider.maxValue = 300;
    }

    public void UpdateAds()
    {
        // The text is built before the decrement, so the value shown is the one from the start of
        // the tick: 125 gives "02:05". Integer division already drops the remainder, so Floor
        // changes nothing.
        string minuteString = Mathf.Floor(countDownTime / 60).ToString("00");
        string secondString = (countDownTime % 60).ToString("00");
        countDownText = minuteString + ":" + secondString;




        // At zero, chatText shows the adState that AdsState set during the previous tick, because
        // AdsState runs after this block.
        if (countDownTime <= 0)
        {
            countDownTime = 0;
            chatText.text = adState;
        }
        else
        {
            countDownTime--;
            timerSlider.value = countDownTime;
            timerText.text = countDownText;
        }

        AdsState();
    }

    public void AdsState()
    {
        //ยังไม่แสดงป๊อปอัพ เนื่องจาก preb ให้ โฆษณา ยังโหลดไม่ครบ
        if (countDownTime == 0 && !Advertisement.IsReady("rewardedVideo"))
        {
            adState = "กำลังโหลด";
            titleText.text = "กำลังโหลด";
            loadingTextAlert.text = "โหลดนานดูวิธีแก้ในคำถามที่พบบ่อย";
            timePanel.SetActive(true);
            answerPanel.SetActive(false);
        }
        //เมื่อ preb โหลดแล้ว แต่เวลาในการดูโฆษณา หมดแล้ว
        else if (countDownTime == 0 && Advertisement.IsReady("rewardedVideo"))
        {
            // PlayAlert is called on every tick in this state but sounds only once, because it
            // clears canAlert until the countdown branch sets it again.
            PlayAlert();
            adState = "พร้อม";
            // isCreateQuestion keeps the same question across ticks instead of drawing a new one
            // each second; nothing in this class resets it.
            if (!isCreateQuestion)
            {
                CreateQuestion();
            }

            timePanel.SetActive(false);
            answerPanel.SetActive(true);

        }
        else if (countDownTime > 0)
        {
            chatText.text = countDownText;
            // Re-arms PlayAlert for the next time the countdown ends.
            canAlert = true;
            titleText.text = "เวลาในการดูครั้งถัดไป";
            loadingTextAlert.text = "ไม่จำเป็นต้องเปิดหน้าจอตลอดเพื่อรอเวลา";
            timePanel.SetActive(true);
            answerPanel.SetActive(false);
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
        {
            pauseStatus = false;
        }
        else
        {
            pauseStatus = true;
            // Runs on resume, when pauseStatus arrives false, so the server corrects the countdown
            // after time spent in the background.
            RefreshAdsTime();
        }
    }

    void RefreshAdsTime()
    {
        StartCoroutine(NewAdsTime(API.make("action.php?type=refresh_ads_time")));
    }

    IEnumerator NewAdsTime(WWW www)
    {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();
        // int.Parse needs a plain integer reply; any other text throws inside the coroutine, and
        // countDownTime keeps its value.
        countDownTime = int.Parse(www.text);
    }

    public void ViewAdsNow()
    {
        // Uses the same readiness test as AdsState, so a button press outside the ready state does
        // nothing.
        if (countDownTime == 0 && Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        // Every outcome is reported, skipped and failed included, and the server reply decides
        // whether points are given.
        switch (result)
        {
            case ShowResult.Finished:
                GetPoint("finished");
                break;
            case ShowResult.Skipped:            
                GetPoint("skipped");
                break;
            case ShowResult.Failed:
                GetPoint("failed");
                break;
        }
    }

    public void GetPoint(string result)
    {
        Hashtable playerInfo = new Hashtable();
        playerInfo["result"] = result;
        StartCoroutine(SendResultPoint(API.make("get_point.php", playerInfo)));
    }

    private IEnumerator SendResultPoint(WWW www)
    {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        // A JSON reply is the user's data; "fail", a failed request or an error page gives no points.
        if (www.text.StartsWith("{"))
        {
            UserData.instance.MyData(www.text);
            Alert.instance.ShowAlert("สำเร็จ","ได้รับแต้มเพิ่ม");
        }
        else
        {
            Alert.instance.ShowAlert("ผิดพลาด", "ไม่ได้รับแต้ม");
        }
    }

    public void CreateQuestion()
    {
        isCreateQuestion = true;
        // Random.Range with ints excludes its upper bound: the correct slot is 0 to 3, numberA is
        // 10 to 19, numberB is 1 to 9, and plusOrMinus is 0 or 1.
        int successAnswer = UnityEngine.Random.Range(0, 4);
        int numberA = UnityEngine.Random.Range(10, 20);
        int numberB = UnityEngine.Random.Range(1, 10);
        int successAnswerResult = 0;
        int failedAnswerResult = 0;
        string unknownText = string.Empty;
        int plusOrMinus = UnityEngine.Random.Range(0, 2);

        //บวก
        if(plusOrMinus == 1)
        {
            successAnswerResult = numberA + numberB;
            unknownText = numberA + " + " + numberB;
        }
        //ลบ
        else
        {
            // numberA is always larger than numberB, so a difference is 1 to 18 and never
            // negative.
            successAnswerResult = numberA - numberB;
            unknownText = numberA + " - " + numberB;
        }

        for (int i = 0; i < answer.Length; i++)
        {
            if(i == successAnswer)
            {
                answer[i].interactable = true;
                answer[i].GetComponent<Answer>().answer = true;
                answer[i].GetComponentInChildren<Text>().text = successAnswerResult.ToString();
            }
            else
            {
                // Offsets run from -5 to 4, and an offset of 0 becomes +1, so a wrong answer never
                // equals the correct one: for 14 - 6 = 8, an offset of 0 shows 9. Two wrong
                // buttons may still show the same number.
                failedAnswerResult = successAnswerResult + UnityEngine.Random.Range(-5, 5);
                if(failedAnswerResult == successAnswerResult)
                {
                    failedAnswerResult++;
                }
                answer[i].interactable = true;
                answer[i].GetComponent<Answer>().answer = false;
                answer[i].GetComponentInChildren<Text>().text = failedAnswerResult.ToString();
            }
        }

        titleText.text = unknownText;
        loadingTextAlert.text = "ตอบคำถามให้ถูกต้องเพื่อดูโฆษณา";
    }

    public void PlayAlert()
    {
        // The toggles are read from Settings when the alert plays, so changes apply without a
        // restart.
        if(canAlert)
        {
            if(Settings.instance.playSound.isOn)
            {
                audioi.PlayOneShot(alert);
            }
            if(Settings.instance.vibrate.isOn)
            {
                Handheld.Vibrate();
            }

            canAlert = false;
        }
    }
}
