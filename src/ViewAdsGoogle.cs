/*
 * Shows AdMob interstitials for the daily reward and reports each closed ad to the server. An ad
 * becomes viewable once it has loaded while UserData.todayView is true and Cooldown, running once
 * a second, has counted coolDown down to zero or below. Closing the ad disables the button, sends
 * the reward request and starts loading a fresh interstitial. SendResultAds passes the JSON reply
 * to UserData.GoogleAds and restarts the cooldown after a successful reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class ViewAdsGoogle : MonoBehaviour
{
    private InterstitialAd interstitial;
    public Button googleAdsButton;
    public Text googleAdsText;
    public int adsCooldownTime;
    public Slider hide;
    private string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
    public int coolDown;
    public bool canView;

    public static ViewAdsGoogle instance;
    public GameObject hideBox;

    private void Awake()
    {
        instance = this;
        AdsInitailize();
    }

    private void Start()
    {
        InvokeRepeating("Cooldown", 0.0f, 1.0f);
    }

    public void Cooldown()
    {
        // Keeps decreasing below zero; the test below only checks for zero or less.
        coolDown--;
        hide.value = coolDown;
        // Only enables the button; it is disabled when an ad closes or by UserData.
        if(canView && coolDown <= 0)
        {
            googleAdsButton.interactable = true;
            hideBox.SetActive(false);
        }
    }

    public void GetPointGoogleAds()
    {
        StartCoroutine(SendResultAds(API.make("action.php?type=google_ads")));
    }

    IEnumerator SendResultAds(WWW www)
    {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        if (!www.text.StartsWith("{"))
        {
            Alert.instance.ShowAlert("ผิดพลาด", "ไม่ได้รับแต้ม");
            yield break;
        }
        GoogleAdsState data = new GoogleAdsState();
        data = JsonUtility.FromJson<GoogleAdsState>(www.text);

        print(www.text);

        UserData.instance.GoogleAds(data.today_google_ads, data.point);

        if (data.result == "pass")
        {
            Alert.instance.ShowAlert("สำเร็จ", "ได้รับแต้มเพิ่ม");
            // The cooldown restarts only after a successful reward; the next ad may have loaded already.
            coolDown = adsCooldownTime;
            canView = interstitial.IsLoaded() && UserData.instance.todayView;
        }
        else
        {
            Alert.instance.ShowAlert("ผิดพลาด", "ไม่ได้รับแต้ม");
        }
    }

    public void AdsInitailize()
    {
        // Each call destroys the shown interstitial, creates a new one and attaches the handlers to it.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);

        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdClosed += HandleOnAdClosed;

        AdRequest request = new AdRequest.Builder().Build();

        if (!interstitial.IsLoaded())
        {
            interstitial.LoadAd(request);
        }
    }

    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        if(interstitial.IsLoaded() && UserData.instance.todayView)
        {
            // Only sets canView; SendResultAds sets it back to false when no new ad has loaded or
            // today's views are used up.
            canView = true;
        }
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        hideBox.SetActive(true);
        // The button stays disabled until Cooldown enables it again.
        googleAdsButton.interactable = false;
        GetPointGoogleAds();
        // A new interstitial starts loading for the next view.
        AdsInitailize();
    }

    public void ViewAdsGoogleNow()
    {
        // When today's views are used up, the same button runs the daily check-in instead.
        if (UserData.instance.todayView)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }            
        }
        else
        {
            UserData.instance.DailyLoginCheck();
        }
    }
}

/// <summary>
/// Field names match the keys of the google_ads JSON reply, since JsonUtility maps them by name.
/// </summary>
[System.Serializable]
public class GoogleAdsState
{
    public string result;
    public float point;
    public int today_google_ads;
}
