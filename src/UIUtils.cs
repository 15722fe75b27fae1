using UnityEngine;

// Small helpers for the EZ GUI controls: change one thing (alpha, colour, size, text), keep the rest.
// A null control is skipped.
public class UIUtils
{
	public static void SetAlpha(SimpleSprite s, float alpha)
	{
		if (null == s) return;
		Color c = s.color;
		s.SetColor(new Color(c.r, c.g, c.b, alpha));
	}

	public static void SetAlpha(SpriteText s, float alpha)
	{
		if (null == s) return;
		Color c = s.color;
		s.SetColor(new Color(c.r, c.g, c.b, alpha));
	}

	// fades the button's text
	public static void SetAlpha(UIButton s, float alpha)
	{
		if (null == s) return;
		SetAlpha(s.spriteText, alpha);
	}

	public static void SetColor(SimpleSprite s, Color c)
	{
		if (null == s) return;
		s.SetColor(c);
	}

	public static void SetColor(SpriteText s, Color c)
	{
		if (null == s) return;
		s.SetColor(c);
	}

	// tints the caption
	public static void SetColor(CaptionButton b, Color c)
	{
		if (null == b) return;
		SetColor(b.m_caption, c);
	}

	public static void SetSize(SimpleSprite s, float width, float height)
	{
		if (null == s) return;
		s.SetSize(width, height);
	}

	public static void SetSize(UIButton s, float width, float height)
	{
		if (null == s) return;
		s.SetSize(width, height);
	}

	public static void SetSize(UIStateToggleBtn s, float width, float height)
	{
		if (null == s) return;
		s.width = width;
		s.height = height;
	}

	// only touches the text when it changes
	public static void SetText(SpriteText s, string text)
	{
		if (null == s) return;
		if (s.Text != text)
		{
			s.Text = text;
		}
	}
}
