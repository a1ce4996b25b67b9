/*
 * Each frame, shows homeliness as a fraction on the slider and as a percentage.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI : MonoBehaviour {
    [SerializeField]
    Slider homelinessMeter;
    [SerializeField]
    private Text homelinessText;

    void Update() {
        homelinessMeter.value = Player.instance.homeliness / Player.instance.homelinessGoal;
        // With homeliness 250 out of 1000, the text shows 25.
        homelinessText.text = Mathf.RoundToInt(homelinessMeter.value*100).ToString();
    }
}
