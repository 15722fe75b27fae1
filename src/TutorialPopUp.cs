using UnityEngine;
using System.Collections.Generic;

// Shows a tip once: the first request for a key puts it up in the generic dialog box and remembers
// the key in PlayerPrefs; later requests for that key are dropped unless forced. Tips asked for
// while the dialog box is busy wait their turn.
public class TutorialPopUp : MonoBehaviour
{
	private class Tip
	{
		public string m_title;
		public string m_text;
	}

	private Queue<Tip> m_pendingTips = new Queue<Tip>();

	public void RequestGenericTutorial(string title, string text, string prefKey, bool force)
	{
		if (!force && PlayerPrefs.GetInt(prefKey, 0) == 1)
		{
			return;		// already seen
		}
		PlayerPrefs.SetInt(prefKey, 1);
		PlayerPrefs.Save();

		Tip tip = new Tip();
		tip.m_title = title;
		tip.m_text = text;
		m_pendingTips.Enqueue(tip);

		ShowNextTip();
	}

	void Update()
	{
		ShowNextTip();
	}

	private void ShowNextTip()
	{
		if (m_pendingTips.Count == 0)
		{
			return;
		}

		UIScreenManager screenManager = Game.Instance().GetUIScreenManager();
		GenericDialogBox dialog = screenManager.m_genericDialogScreen;
		if (null == dialog || screenManager.IsScreenOnStack(dialog))
		{
			return;		// wait until the dialog box is free
		}

		Tip tip = m_pendingTips.Dequeue();
		dialog.SetTitleText(tip.m_title);
		dialog.SetBodyText(tip.m_text);
		dialog.SetLayoutType(GenericDialogBox.ButtonLayout.SingleSmall);
		dialog.SetTinting(GenericDialogBox.Tinting.None);
		CaptionButton button = dialog.GetButtonForIndex(0);
		if (null != button.m_caption)
		{
			button.m_caption.Text = Language.Get("OKText");
		}

		screenManager.PushScreen(dialog);
	}
}
