/*
 * Toggles a detail panel open or shut, and the icon with it only when useIcon is set, so icon may
 * be left unassigned otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpandButton : MonoBehaviour
    {
    public GameObject panel;
    public GameObject icon;

    public bool useIcon;

    public void ShowHideDetail()
        {

        if (useIcon)
            {
            panel.SetActive(!panel.activeSelf);
            icon.SetActive(!icon.activeSelf);
            }
        else
            {
            panel.SetActive(!panel.activeSelf);
            }
        }
    }
