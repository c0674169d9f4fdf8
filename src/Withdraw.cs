/*
 * Cancels a pending reward withdrawal and lists the player's withdrawals as UI boxes.
 * MyWithdrawList splits the reply on "|" into JSON rows. CreateBox writes each row into a shared
 * template (detail text, state label and colour, cancel and code panels) and then clones the
 * template under targetPanel. The clone copies whatever the template holds at that moment, so each
 * row must be fully written before Instantiate, and anything a status branch leaves untouched
 * carries over from the previous row. CancelItemId sends cancelID, and a successful reply reloads
 * user data and returns to the home menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Withdraw : MonoBehaviour
{
    public static Withdraw instance;
    public Text withdrawTextDetail;
    public InputField pinText;
    public InputField serialText;
    public GameObject targetPanel;
    public GameObject box;
    public Text withDrawStateText;
    public GameObject withDrawStateButton;
    public GameObject cancelPanel;
    public GameObject codePanel;
    public GameObject noWithdraw;
    public Color waitingColor;
    public Color cancelColor;
    public Color waitingCodeColor;
    public Color approvedColor;
    public Button cancelButton;
    public string cancelID;

    /// <summary>
    /// Field names match the keys of each JSON row in the withdraw_list reply.
    /// </summary>
    [System.Serializable]
    public class WithdrawList
    {
        public int id;
        public string status;
        public string type;
        public float point;
        public string ref_id;
        public string serial;
        public string pin;
        public string date_time;
        public string last_update;
    }


    private void Awake()
    {
        instance = this;
    }

    public void CancelItemId()
    {
        Hashtable playerInfo = new Hashtable();
        playerInfo["itemID"] = cancelID;
        StartCoroutine(StartCancel(API.make("action.php?type=cancel_item_withdraw", playerInfo)));
    }

    IEnumerator StartCancel(WWW www)
    {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        // Called before the reply is checked, so it runs on success and failure alike.
        GUI.instance.ConfirmButton();
        // The reply "error" and a failed request count as a failure.
        if (www.text != "error" && www.text != string.Empty)
        {
            UserData.instance.UpdateUserDataOnStart();
            GUI.instance.MenuSelect("home");
            Alert.instance.ShowAlert("สำเร็จ", "ยกเลิกรายการขอของคุณแล้ว");
        }
        else
        {
            Alert.instance.ShowAlert("ผิดพลาด", "ไม่สามารถยกเลิกรายการได้");
        }
    }

    public void GetWithdrawList()
    {
        StartCoroutine(MyWithdrawList(API.make("action.php?type=withdraw_list")));
    }

    IEnumerator MyWithdrawList(WWW www)
    {
        // No loading indicator is switched around this request, unlike the cancel request.
        yield return www;
        string mData = www.text;
        print(www.text);

        // An empty reply shows the empty-list panel; a reply with rows hides it again.
        if(www.text == string.Empty)
        {
            noWithdraw.SetActive(true);
        }
        else
        {
            noWithdraw.SetActive(false);
            // "|"[0] is the char '|', which selects the Split(params char[]) overload; a reply
            // without "|" gives a single row.
            string[] mArray = mData.Split("|"[0]);

            WithdrawList data = new WithdrawList();

            for (int i = 0; i < mArray.Length; i++)
            {

                data = JsonUtility.FromJson<WithdrawList>(mArray[i]);
                CreateBox(data.id, data.status, data.type, data.point, data.ref_id,
                    data.serial, data.pin, data.date_time, data.last_update);
            }
        }
    }

    public void CreateBox(int id,string status,string type, float point, string ref_id,
        string serial,string pin,string date,string last)
    {
        withdrawTextDetail.text = "รหัสอ้างอิง: " + id +
            "\nรางวัล: " + type + "\nใช้แต้ม: " + point + "\nวันที่: " + date + "\nอัพเดทล่าสุด: " + last;
        // The template's cancel button is renamed to the row id before cloning, so each clone's
        // button carries its own id.
        cancelButton.name = id.ToString();

        // Any status outside these five leaves the label, colour and panels as the previous row
        // set them.
        if(status == "waiting")
        {
            withDrawStateText.text = "รออนุมัติ";
            withDrawStateButton.GetComponent<Image>().color = waitingColor;
            cancelPanel.SetActive(true);
            codePanel.SetActive(false);
        }
        else if (status == "cancel")
        {
            withDrawStateText.text = "ยกเลิกรายการ";
            withDrawStateButton.GetComponent<Image>().color = cancelColor;
            cancelPanel.SetActive(false);
            codePanel.SetActive(false);
        }
        else if (status == "s_approved")
        {
            withDrawStateText.text = "ตรวจสอบผ่านแล้วรอรหัส";
            withDrawStateButton.GetComponent<Image>().color = waitingCodeColor;
            cancelPanel.SetActive(false);
            codePanel.SetActive(false);
        }
        else if (status == "approved")
        {
            withDrawStateText.text = "อนุมัติแล้ว";
            withDrawStateButton.GetComponent<Image>().color = approvedColor;
            cancelPanel.SetActive(false);
            // Codes are hidden for types starting with "true_wallet", the prefix WithdrawButton
            // builds for that item; other approved rewards show the pin and serial.
            if (type.StartsWith("true_wallet"))
            {
                codePanel.SetActive(false);
            }
            else
            {
                codePanel.SetActive(true);
            }
            // pin and serial are written only for approved rows; other rows keep the previous
            // values in hidden fields.
            pinText.text = pin;
            serialText.text = serial;
        }
        else if (status == "not_approved")
        {
            withDrawStateText.text = "ไม่อนุมัติ";
            withDrawStateButton.GetComponent<Image>().color = cancelColor;
            codePanel.SetActive(false);
            cancelPanel.SetActive(false);
        }
        GameObject created = Instantiate(box) as GameObject;
        created.transform.SetParent(targetPanel.transform);
        created.transform.name = "yeah";
        // SetParent keeps the world scale by default, so the local scale is reset to 1 under the
        // new parent.
        created.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        created.SetActive(true);
    }
}
