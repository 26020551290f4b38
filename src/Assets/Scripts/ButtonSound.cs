/*
 * Plays the button-release sound effect through AudioManager whenever the attached Button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSound : MonoBehaviour 
{
		// Use this for initialization
		void Awake()
		{
			GetComponent<Button> ().onClick.AddListener (
				() => {
					AudioManager.instance.playSound(Configs.Effects.ButtonRelease);
				}
			);
		}
}
