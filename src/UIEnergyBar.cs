/*
 * Three-pip energy display with an optional countdown label. SetupEnergyBar shows the active
 * sprite for the first n pips and the passive sprite for the rest; SetupTimer and HideTimer toggle
 * the timer group.
 */
using UnityEngine;

public class UIEnergyBar : MonoBehaviour 
{
	
	public UISprite energy1Active;
	public UISprite energy2Active;
	public UISprite energy3Active;
	
	public UISprite energy1Passive;
	public UISprite energy2Passive;
	public UISprite energy3Passive;
	
	public GameObject timerGroup;
	public UILabel timerLabel;

	public void SetupEnergyBar(int numOfActive)
	{
		// Only 0 through 3 are handled; any other count changes nothing and leaves the previous
		// pips. For 2, pips one and two show active and pip three passive.
		switch(numOfActive)
		{
			case 0:
				energy1Active.gameObject.SetActive(false);
				energy1Passive.gameObject.SetActive(true);
				energy2Active.gameObject.SetActive(false);
				energy2Passive.gameObject.SetActive(true);
				energy3Active.gameObject.SetActive(false);
				energy3Passive.gameObject.SetActive(true);			
			break;
			
			case 1:
				energy1Active.gameObject.SetActive(true);
				energy1Passive.gameObject.SetActive(false);
				energy2Active.gameObject.SetActive(false);
				energy2Passive.gameObject.SetActive(true);
				energy3Active.gameObject.SetActive(false);
				energy3Passive.gameObject.SetActive(true);
			break;
			
			case 2:
				energy1Active.gameObject.SetActive(true);
				energy1Passive.gameObject.SetActive(false);
				energy2Active.gameObject.SetActive(true);
				energy2Passive.gameObject.SetActive(false);
				energy3Active.gameObject.SetActive(false);
				energy3Passive.gameObject.SetActive(true);
			break;
			
			case 3:
				energy1Active.gameObject.SetActive(true);
				energy1Passive.gameObject.SetActive(false);
				energy2Active.gameObject.SetActive(true);
				energy2Passive.gameObject.SetActive(false);
				energy3Active.gameObject.SetActive(true);
				energy3Passive.gameObject.SetActive(false);	
			break;
		}
	}
	
	public void SetupTimer(string timesec)
	{
		// A null or empty string hides the whole timer group rather than showing an empty label;
		// other text is shown as given, with no formatting.
		if (!string.IsNullOrEmpty(timesec)) 
		{
			timerGroup.SetActive(true);
			timerLabel.text = timesec;	
		} else {
			timerGroup.SetActive(false);
		}
	}
	
	public void HideTimer()
	{
		timerGroup.SetActive(false);
	}
}
