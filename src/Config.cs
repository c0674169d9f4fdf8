/*
 * Asks the server for config.json when the scene starts, then either stops the app or opens the
 * start screen. A reply that is not JSON, or a server_state other than "ok", ends on the fix
 * alert. An app_version unlike Application.version sends the user to the store page and quits.
 * Otherwise the reply sets the theme index in MenuColorControl, the announcer, the partner and
 * trade icons, and the trade values in Settings.
 */
using System.Collections;

using UnityEngine;

public class Config : MonoBehaviour
    {
    void Start()
        {

        StartCoroutine(ConfigResult(API.make("config.json")));

        }

    IEnumerator ConfigResult(WWW www)
        {
        yield return www;

        print(www.text);

        // A failed request or a reply that is not JSON leaves nothing to read: the fix panel says so.
        if (!www.text.StartsWith("{"))
            {
            GUI.instance.configPanel.SetActive(false);
            GUI.instance.FixShow("เชื่อมต่อเซิร์ฟเวอร์ไม่ได้");
            yield break;
            }

        // Setting
        ConfigData myObject = new ConfigData();
        myObject = JsonUtility.FromJson<ConfigData>(www.text);

        // The version must match exactly as a string, so "1.2" on the server against "1.2.0" in
        // the build still forces the update.
        if (myObject.app_version != Application.version)
            {
            // Forece new version;
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
            Application.Quit();
            }
        else
            {
            // The two-second wait runs only on the normal path, so the config panel stays up at
            // least that long before the start panel replaces it.
            yield return new WaitForSeconds(2f);

            if (myObject.server_state == "ok")
                {
                GUI.instance.configPanel.SetActive(false);
                GUI.instance.startPanel.SetActive(true);

                // Theme
                MenuColorControl.instance.app_theme = myObject.app_theme;

                // Pukkard
                if (myObject.alert_show == "yes")
                    {
                    GUI.instance.Pukkard(myObject.alert_message);
                    }

                // เปิดรับคนลงบนาดเล็ก
                if (myObject.partner_state == "open")
                    {
                    GUI.instance.partnerIcon.SetActive(true);
                    }
                else
                    {
                    GUI.instance.partnerIcon.SetActive(false);
                    }

                if (myObject.trade_time == "yes")
                    {
                    GUI.instance.tradeAlertTimeIcon.SetActive(true);
                    Settings.instance.isTradeTime = true;
                    }

                Settings.instance.trade_charge = myObject.trade_charge;
                }
            else
                {
                GUI.instance.configPanel.SetActive(false);

                GUI.instance.FixShow(myObject.fix_message);
                }
            }
        }
    }
