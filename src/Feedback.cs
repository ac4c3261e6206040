/*
 * Shows a short coloured message. Each Show overload sets the label colour and text, sets the
 * alpha tween's duration (2.5 s or a caller-given length) and replays the tween from its start.
 * Hide sets a 0.3 s duration and plays forward from the tween's current point.
 */
using UnityEngine;

public class Feedback : MonoBehaviour {
    /// <summary>
    /// Only this overload can use okColor; the bool overloads choose between the good and bad
    /// colours.
    /// </summary>
    public enum Goodness {
        Good,
		Ok,
		Bad
	}

    public UILabel label;
    public Color goodColor, badColor,okColor;
    
    public TweenAlpha anim;

    public void Show(string text, bool good) {
        label.color = good ? goodColor : badColor;
        label.text = text;
        anim.duration = 2.5f;
        anim.PlayForward_FromBeginning();
    }
	public void Show(string text, Goodness good){
		if (good == Goodness.Good)
			label.color = goodColor;
		else if (good == Goodness.Ok)
			label.color = okColor;
		else
			label.color = badColor;
		label.text = text;
		anim.duration = 2.5f;
		anim.PlayForward_FromBeginning ();
	}

    public void Show(string text, bool good, float showLength)
    {
        label.color = good ? goodColor : badColor;
        label.text = text;
        anim.duration = showLength;
        anim.PlayForward_FromBeginning();
    }

    public void Hide() {
        anim.duration = 0.3f;
		anim.PlayForward();
    }
}
