/*
 * Shows the user's UID with a "000" prefix, so UID 42 reads "00042", and previews a 5 percent
 * return on the slider amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class Partner : MonoBehaviour
    {
    public Slider sliderExample;
    public Text exampleText;
    public Text partnerTextUID;

    private void Start()
        {
        partnerTextUID.text = "000" + PlayerPrefs.GetInt("UID");
        }

    public void SliderValueChange()
        {
        float EDITvariable = 5;

        // Example 100 Point Show IN
        float mTotal = (sliderExample.value * EDITvariable) / 100 + sliderExample.value;

        exampleText.text =
            "จำนวนที่ลง "
            + sliderExample.value
            + " "
            + "จำนวนที่จะได้รับเมื่อสิ้นเดือน "
            + mTotal;
        }
    }
