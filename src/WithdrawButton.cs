/*
 * One button per reward. It shows the cost including the trade charge and, on confirm, stores the
 * chosen item's server name and display name in Settings before opening the confirmation through
 * GUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class WithdrawButton : MonoBehaviour
{
    public int point;
    public itemList item;
    public Text pointUse;
    public float trade_charge;
    public float trade_point;
    public int value;

    public enum itemList
    {
        true_money_,
        true_wallet_,
        onetwocall_
    }

    private void Start()
    {
        trade_charge = Settings.instance.trade_charge;
        // The cost is point plus the charge fraction of it: a charge of 0.1 and 50 points give
        // 55.00. trade_charge is read once, in Start.
        trade_point = (trade_charge * point) + point;
        pointUse.text = trade_point.ToString("F2");
    }

    public void ConfirmWithdraw()
    {
        Settings.instance.withdrawItemNameShow = ConvText(item.ToString()) + value.ToString();
        // Enum member name plus value: true_money_ with value 50 gives "true_money_50".
        Settings.instance.withdrawItemName = item + value.ToString();
        GUI.instance.ConfirmWithdraw();
    }

    static string ConvText(string text)
    {
        string output;
        if(text == "true_money_")
        {
            output = "True Money ";
        }
        else if (text == "true_wallet_")
        {
            output = "True Wallet ";
        }
        else if (text == "onetwocall_")
        {
            output = "12Call ";
        }
        else
        {
            // Reached only for a name outside the three enum members.
            output = string.Empty;
        }
        return output;
    }


}
