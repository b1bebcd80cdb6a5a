/*
 * Counts down a public limit in 0.1-second steps, showing the remaining seconds as text and
 * draining a slider that starts at 30. The bar and text appear only while limit is above zero and
 * the boss is not animating, and they are hidden again with the slider refilled once limit runs
 * out. limit starts at 0, so nothing shows until it is set to a positive value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

	GameObject TimeBar;
	UsuallyFind Usually;
	Text TimerText;
	public Slider TimeBarSlider;
	float timeleft;
	public float limit;


	// Use this for initialization
	void Start () {
		TimeBar = transform.parent.FindChild("TimeBar").gameObject;
		Usually = GameObject.Find ("PlayerParam").GetComponent<UsuallyFind> ();
		TimeBarSlider = TimeBar.GetComponent<Slider> ();
		TimerText = this.GetComponent<Text>();
		TimeBarSlider.maxValue = 30;
		TimeBarSlider.value =30;
		TimerText.enabled = false;
		TimeBar.gameObject.SetActive (false);
		limit=0;
	}
	
	// Update is called once per frame
	void Update () {
		if (limit>0){
			// While the boss animates, the countdown pauses entirely.
			if(Usually.Boss.isAnime){
				return;
			}
			
			
			if (TimerText.enabled == false || TimeBar.activeSelf == false) {
				TimerText.enabled = true;
				TimeBar.gameObject.SetActive (true);
				
			}
			
			// timeleft gathers frame time until it drops to zero or below, then is reset to 0.1.
			timeleft-=Time.deltaTime;
			if (timeleft <= 0){
                timeleft = 0.1f;
				// Both values drop by exactly 0.1 per tick whatever the frame overshoot; e.g.
				// limit 30 reads "29.0sec" after ten ticks.
				limit -= timeleft;
				TimeBarSlider.value-=timeleft;	
				TimerText.text = limit.ToString("f1") + "sec";
			}
		}
		else{
            if (TimerText.enabled == true)
            {
                TimerText.enabled = false;
            }
            if (TimeBar.activeSelf == true)
            {
                TimeBarSlider.value = 30;
                TimeBar.gameObject.SetActive(false);
            }
        }
	}
}
