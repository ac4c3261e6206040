/*
 * Shares a success or failure caption and text through SPShareUtility.ShareMedia, choosing by
 * GameStateData.success, which EndGame sets for two or more stars.
 */
using UnityEngine;

public class ShareController : MonoBehaviour
{
	public void ShareButton_OnClick()
	{
		if (GameStateData.success)
		{
			this.ShareSuccess();
		}
		else
		{
			this.ShareFail();
		}
	}

	private void ShareSuccess()
	{
		// successShareText is a format string whose {0} receives the total score, so "Scored {0}"
		// with 120 gives "Scored 120"; a placeholder index above {0} makes string.Format throw.
		string s = string.Format(this.successShareText, GameStateData.totalScore);
		Debug.Log(s);
		SPShareUtility.ShareMedia(this.successShareCaption, s);
	}

	private void ShareFail()
	{
		SPShareUtility.ShareMedia(this.failShareCaption, this.failShareText);
		Debug.Log("Share fail");
	}

	public Texture2D successShareImage;

	public Texture2D failShareImage;

	public string successShareCaption;

	public string successShareText;

	public string failShareCaption;

	public string failShareText;
}
