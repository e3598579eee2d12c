/*
 * Shows a signed number in the text and plays the IsFly animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fly : MonoBehaviour {

	public Animator anim;
	public Text text;

	public void Play(int value)
	{
		if(value > 0)
		{
			text.text = " + " + value;
		}
		else
		{
			// Negative values already carry their minus sign, and zero appears as "0".
			text.text = string.Empty + value;
		}
		anim.SetTrigger("IsFly");
	}
	
	public void EndAnimation()
	{
		gameObject.SetActive(false);
	}
}
