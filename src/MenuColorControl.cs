/*
 * Singleton holding the theme palettes; SetColor returns a color from theme[app_theme], the index
 * that Config sets from the server.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuColorControl : MonoBehaviour
    {
    public static MenuColorControl instance;

    public ThemeColor[] theme;
    public int app_theme;

    private void Awake()
        {
        instance = this;
        }

    public Color SetColor(string menuType)
        {
        if (menuType == "mainColor")
            {
            return theme[app_theme].mainColor;
            }
        else if (menuType == "secondaryColor")
            {
            return theme[app_theme].secondaryColor;
            }
        else
            {
            return theme[app_theme].mainColor;
            }
        }

    [System.Serializable]
    public class ThemeColor
        {
        public Color mainColor;
        public Color secondaryColor;
        }
    }
