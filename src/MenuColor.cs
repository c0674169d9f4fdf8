/*
 * Colors this object's Image once at Start from the current theme, using the enum name as the
 * color key.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuColor : MonoBehaviour
    {
    public MenuType type;

    private void Start()
        {
        GetComponent<Image>().color = MenuColorControl.instance.SetColor(type.ToString());
        }

    public enum MenuType
        {
        mainColor,
        secondaryColor,
        Test3
        }
    }
