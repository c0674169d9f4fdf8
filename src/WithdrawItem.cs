/*
 * Sends the item chosen through WithdrawButton, read from Settings.withdrawItemName, as a
 * withdrawal request, and turns the server's reply code into an alert. GUI.ConfirmWithdraw is
 * called first; it is the same call WithdrawButton uses to open the confirmation. Only "success"
 * reloads the user data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WithdrawItem : MonoBehaviour
{
    public GameObject tradeTime;
    public GameObject noTradeTime;
    public Text tradeText;


    public void WithdrawItemNow()
    {
        GUI.instance.ConfirmWithdraw();
        Hashtable playerInfo = new Hashtable();
        // The item name is whatever WithdrawButton last stored; with no earlier confirmation, it
        // is the value set in the Settings inspector.
        playerInfo["item"] = Settings.instance.withdrawItemName;
        StartCoroutine(StartRequest(API.make("request_withdraw.php", playerInfo)));
    }

    IEnumerator StartRequest(WWW www)
    {

        // No loading indicator is switched around this request, unlike most other requests.
        yield return www;

        print(www.text);

        // The server answers with fixed codes. A failed request is shown as such, and every reply
        // that is not listed as insufficient points.
        if (www.text == "success")
        {
            // Reloads the profile so that the deducted points appear.
            UserData.instance.UpdateUserDataOnStart();
            Alert.instance.ShowAlert("ผ่าน","รอการตรวจสอบ");
        }
        //ไม่อยุ๋ในช่วงเวลา
        else if (www.text == "not_in_time")
        {
            Alert.instance.ShowAlert("ผิดพลาด", "ไม่อยู่ในช่วงเวลาการแลกเปลี่ยน");
        }
        //ถอนเกิน
        else if (www.text == "cant_trade")
        {
            Alert.instance.ShowAlert("ผิดพลาด", "ไม่สามารถเทรดได้เนื่องจาก\nคุณเทรดมากกว่าจำนวนเทรดที่เหลือในรอบนี้");
        }
        //ทำการถอนไปแล้ว
        else if(www.text == "traded")
        {
            Alert.instance.ShowAlert("ผิดพลาด", "สามารถทำรายการแลกได้รอบละ 1 ครั้งเท่านั้น");
        }
        else if (www.text == string.Empty)
        {
            Alert.instance.ShowAlert("ผิดพลาด", "ทำรายการไม่สำเร็จ");
        }
        else
        {
            Alert.instance.ShowAlert("ผิดพลาด", "แต้มของคุณไม่เพียงพอ");
        }
    }
}
