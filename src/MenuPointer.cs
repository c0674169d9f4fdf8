/*
 * Button handler that opens the menu screen named by menu through GUI.MenuSelect.
 */
using UnityEngine;

public class MenuPointer : MonoBehaviour
    {
    public string menu;

    public void Select()
        {
        GUI.instance.MenuSelect(menu);
        }
    }
