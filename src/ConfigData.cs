/*
 * Plain data record of public fields with no methods of its own.
 */
using UnityEngine;

public class ConfigData {

	public string server_state;
	public string fix_message;
	public string alert_show;
	public string alert_message;
	public string partner_state;
	public string trade_time;
	public float trade_charge;
	public string app_version;
	public int app_theme;

}
