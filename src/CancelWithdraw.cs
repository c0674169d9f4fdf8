/*
 * Calls GUI's ConfirmButton and stores this object's name as Withdraw.cancelID.
 */
using UnityEngine;

public class CancelWithdraw : MonoBehaviour {

	public void CancelWindow () {
		GUI.instance.ConfirmButton ();
		Withdraw.instance.cancelID = this.gameObject.name;
	}
}
