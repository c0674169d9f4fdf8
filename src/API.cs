using System.Collections;
using UnityEngine;

public class API
{
    private const string server = "http://api.example/adpom/api_v3/";

    public static WWW make(string path)
    {
        return make(path, new Hashtable());
    }

    /// <summary>
    /// POSTs the message as a form, with the stored UID, EMAIL and TOKEN that the server reads the
    /// session from.
    /// </summary>
    public static WWW make(string path, Hashtable message)
    {
        WWWForm form = new WWWForm();
        foreach (DictionaryEntry entry in message)
        {
            form.AddField(entry.Key.ToString(), System.Convert.ToString(entry.Value));
        }
        form.AddField("UID", PlayerPrefs.GetInt("UID").ToString());
        form.AddField("EMAIL", PlayerPrefs.GetString("EMAIL"));
        form.AddField("TOKEN", PlayerPrefs.GetString("TOKEN"));
        return new WWW(server + path, form);
    }
}
