/*
 * Runs the friend-list screen: creating a username, listing downline members with their points,
 * and buying a larger friend limit. Each action posts to the server and shows the loading overlay
 * while waiting, and a success asks UserData to refresh. The downline list arrives as JSON records
 * joined by "|"; each becomes a copy of the box template, and their sum becomes the header total.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class MyDownline : MonoBehaviour
    {
    public static MyDownline instance;

    public InputField username;
    public Text alert;
    public Text copyAlert;
    public Text downlineName;
    public Text downlinePoint;

    public GameObject targetPanel;
    public GameObject box;

    public Text headerPoint;

    private void Awake()
        {
        instance = this;
        }

    public void OnType()
        {
        // Input is forced to lower case on each edit; the length rule only shows a warning and
        // does not stop CheckUsername from sending.
        username.text = username.text.ToLower();
        if (username.text.Length < 4)
            {
            alert.text = "ต้องมียาวความอย่างน้อย 4-8 ตัวอักษร";
            }
        else
            {
            alert.text = string.Empty;
            }
        }

    public void CheckUsername()
        {
        Hashtable message = new Hashtable();
        message["username"] = username.text;

        print(username.text);

        StartCoroutine(ResultUsername(API.make("action.php?type=create_username", message)));
        }

    IEnumerator ResultUsername(WWW www)
        {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        print(www.text);

        // Success is one fixed word compared exactly; any reply but that and "not_in_case", a
        // failed request included, shows the duplicate-name error.
        if (www.text == "สำเร็จ")
            {
            Alert.instance.ShowAlert("สำเร็จ", "คุณสร้างไอดีสำเร็จแล้ว นำไปเผยแพร่ได้ทันที");

            UserData.instance.UpdateUserDataOnStart();
            }
        else if (www.text == "not_in_case")
            {
            Alert.instance.ShowAlert("ผิดพลาด", "ไอดีคุณไม่ตรงเงื่อนไข");
            }
        else
            {
            Alert.instance.ShowAlert("ผิดพลาด", "ชื่อผู้ใช้งานนี้ซ้ำ กรุณาใช้ชื่ออื่น");
            }
        }

    public void GetDownlineData()
        {
        StartCoroutine(DownlineData(API.make("downline_point.php")));
        }

    IEnumerator DownlineData(WWW www)
        {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        LoopMyDownlineData(www.text);
        }

    public void LoopMyDownlineData(string json_data)
        {
        string mData = json_data;
        float mTotal = 0;

        // For {"name":"a","point":10}|{"name":"b","point":-2.5} the rows read "+ 10.00" and "-
        // 2.50" and the header "+ 7.50".
        string[] mArray = mData.Split(char.Parse("|"));
        DownlineDate myObject = new DownlineDate();

        for (int i = 0; i < mArray.Length; i++)
            {
            myObject = JsonUtility.FromJson<DownlineDate>(mArray[i]);

            mTotal = mTotal + myObject.point;

            string nPoint = EditPoint(myObject.point);

            CreateBox(myObject.name, nPoint);
            }
        headerPoint.text = EditPoint(mTotal);
        }

    public void CreateBox(string name, string point)
        {
        // Texts are set before Instantiate, so any of them inside box are copied with this row's
        // values.
        downlineName.text = name;
        downlinePoint.text = point;

        GameObject mBox = Instantiate(box) as GameObject;
        mBox.transform.SetParent(targetPanel.transform);
        // ClearDummyBox does not match this name; it finds boxes by tag.
        mBox.name = "55";
        // SetParent keeps world scale by default, so the local scale is reset to 1 to fit the
        // panel.
        mBox.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

        // A row with the fixed placeholder name is tinted white; other rows keep the template's
        // color.
        if (name == "ว่าง")
            {
            mBox.GetComponent<Image>().color = Color.white;
            }
        mBox.SetActive(true);
        }

    private static string EditPoint(float point)
        {
        string mSymbol;
        if (point >= 0)
            {
            mSymbol = "+ ";
            }
        else
            {
            mSymbol = "- ";
            }

        // The sign is stripped and replaced with the prefix, so -2.5 becomes "- 2.50".
        string nPoint = mSymbol + point.ToString("F2").Replace("-", string.Empty);
        return nPoint;
        }

    public void IncreaseMaxInvite()
        {
        Hashtable message = new Hashtable();

        StartCoroutine(
            IncreaseMaxInviteCheck(API.make("action.php?type=increase_max_invite", message)));
        }

    IEnumerator IncreaseMaxInviteCheck(WWW www)
        {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        // The request carries no fields; any reply but "pass", a failed request included, shows
        // the not-enough-points alert.
        if (www.text == "pass")
            {
            Alert.instance.ShowAlert("สำเร็จ", "จำนวนเพื่อนสูงสุดของคุณเพิ่มขึ้นแล้ว");
            UserData.instance.UpdateUserDataOnStart();
            }
        else
            {
            Alert.instance.ShowAlert("ผิดพลาด", "แต้มของคุณไม่เพียงพอ");
            }
        }

    public class DownlineDate
        {
        public string name;
        public float point;
        }
    }
