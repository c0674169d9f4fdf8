/*
 * Button handler: a true answer plays the ad now, while false makes ViewAds create a question.
 */
using UnityEngine;

public class Answer : MonoBehaviour {

	public bool answer;

	public void AnswerAds () {
		if (answer) {
			ViewAds.instance.ViewAdsNow ();
		} else {
			ViewAds.instance.CreateQuestion ();
		}
	}

}
