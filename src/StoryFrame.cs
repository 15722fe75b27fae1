/*
 * Plays one story panel: a backdrop, an optional list of text lines, and a shared fade sprite
 * whose alpha brackets the panel. The caller runs SetStats, then SetState(Start), then OnUpdate
 * every frame. The fade sprite's alpha falls from 1 to 0, then each text fades in, holds and fades
 * out in turn. If there is no text, the image idles for a set time instead. Finally the fade
 * sprite's alpha rises back to 1, and Finished hides the backdrop and texts. InvisibleButtonHit
 * lets a tap skip the current phase.
 */
using System;
using UnityEngine;

[Serializable]
public class StoryFrame
{
    public enum State
    {
        Hidden,
        Start,
        ImageFadingUp,
        TextFadingUp,
        TextIdle,
        TextFadingDown,
        ImageIdle,
        ImageFadingDown,
        Finished
    }

    public SimpleSprite m_backdrop;

    public SpriteText[] m_textList;

    private float m_fadeUpTime;

    private float m_idleTime;

    private float m_fadeDownTime;

    private float m_textFadeUpTime;

    private float m_textIdleTime;

    private float m_textFadeDownTime;

    private float m_timer;

    /// <summary>
    /// Supplied through SetStats. HideAll leaves it alone, so at Finished it keeps whatever alpha
    /// it reached, normally 1.
    /// </summary>
    private SimpleSprite m_fadeSprite;

    /// <summary>
    /// Index of the text being shown. It is valid only while below m_textList.Length, and
    /// AdvanceText moves it past the end to finish.
    /// </summary>
    private int m_currText;

    private State m_currState;

    private void HideAll()
    {
        m_backdrop.Hide(true);

        foreach (SpriteText text in m_textList)
        {
            text.Hide(true);
        }
    }

    public State GetState()
    {
        return m_currState;
    }

    public void SetState(State destState)
    {
        m_currState = destState;

        switch (m_currState)
        {
        case State.Hidden:
            HideAll();
            break;

        // Start chains straight into ImageFadingUp, so it is never the state seen once SetState
        // returns.
        case State.Start:
            m_currText = 0;
            SetState(State.ImageFadingUp);
            break;

        case State.ImageFadingUp:
            m_fadeSprite.Hide(false);
            UIUtils.SetAlpha(m_fadeSprite, 1.0f);

            m_backdrop.Hide(false);

            m_timer = m_fadeUpTime;
            break;

        case State.TextFadingUp:
            // Only the current text is shown, and every other text is hidden.
            for (int i = 0; i < m_textList.Length; i++)
            {
                if (i == m_currText)
                {
                    m_textList[i].Hide(false);
                }
                else
                {
                    m_textList[i].Hide(true);
                }
            }

            // Alpha starts at 0 so the fade in OnUpdate rises from nothing.
            UIUtils.SetAlpha(m_textList[m_currText], 0.0f);

            m_timer = m_textFadeUpTime;
            break;

        case State.TextIdle:
            m_timer = m_textIdleTime;
            break;

        case State.TextFadingDown:
            m_timer = m_textFadeDownTime;
            break;

        case State.ImageIdle:
            m_timer = m_idleTime;
            break;

        case State.ImageFadingDown:
            m_timer = m_fadeDownTime;
            break;

        case State.Finished:
            HideAll();
            break;

        default:
            Debug.LogError("Invalid/unsupported state encountered!");
            break;
        }
    }

    public void OnUpdate(float dt)
    {
        switch (m_currState)
        {
        case State.Hidden:
            break;

        case State.Start:
            break;

        case State.ImageFadingUp:
            {
                m_timer = Mathf.Max(m_timer - dt, 0.0f);

                // The alpha falls from 1 to 0. With m_fadeUpTime 0.5, after 0.2 s the timer is 0.3
                // and the alpha is 0.6.
                float val = m_timer / m_fadeUpTime;

                UIUtils.SetAlpha(m_fadeSprite, val);

                if (m_timer <= 0.0f)
                {
                    AdvanceFromImage();
                }
            }
            break;

        case State.TextFadingUp:
            {
                m_timer = Mathf.Max(m_timer - dt, 0.0f);

                float val = 1.0f - (m_timer / m_textFadeUpTime);

                UIUtils.SetAlpha(m_textList[m_currText], val);

                if (m_timer <= 0.0f)
                {
                    SetState(State.TextIdle);
                }

            }
            break;

        case State.TextIdle:
            // The hold timer isn't clamped. A negative value is harmless because the next state
            // overwrites it.
            m_timer -= dt;

            if (m_timer <= 0.0f)
            {
                SetState(State.TextFadingDown);
            }

            break;

        case State.TextFadingDown:
            {
                m_timer = Mathf.Max(m_timer - dt, 0.0f);

                float val = m_timer / m_textFadeDownTime;

                UIUtils.SetAlpha(m_textList[m_currText], val);

                if (m_timer <= 0.0f)
                {
                    AdvanceText();
                }
            }
            break;

        case State.ImageIdle:
            m_timer -= dt;

            if (m_timer <= 0.0f)
            {
                SetState(State.ImageFadingDown);
            }
            break;

        case State.ImageFadingDown:
            {
                m_timer = Mathf.Max(m_timer - dt, 0.0f);

                // The reverse of the opening fade: the fade sprite's alpha climbs from 0 to 1
                // before Finished.
                float val = 1.0f - (m_timer / m_fadeDownTime);

                UIUtils.SetAlpha(m_fadeSprite, val);

                if (m_timer <= 0.0f)
                {
                    SetState(State.Finished);
                }
            }
            break;

        case State.Finished:
            break;

        default:
            Debug.LogError("Invalid/unsupported state encountered!");
            break;
        }
    }

    /// <summary>
    /// Must come before Start, because ImageFadingUp uses m_fadeSprite and every fade divides by
    /// these times.
    /// </summary>
    public void SetStats(float imageFadeUpTime, float imageMaxIdleTime, float imageFadeDownTime, float textFadeUpTime, float textIdleTime, float textFadeDownTime, SimpleSprite fadeSprite)
    {
        m_fadeUpTime = imageFadeUpTime;
        m_idleTime = imageMaxIdleTime;
        m_fadeDownTime = imageFadeDownTime;

        m_textFadeUpTime = textFadeUpTime;
        m_textIdleTime = textIdleTime;
        m_textFadeDownTime = textFadeDownTime;

        m_fadeSprite = fadeSprite;
    }

    // When in the ImageFadingUp state OR THE ImageIdle state, this function will cause
    // use to start up text or start fading the backdrop out (if there is no text)
    private void AdvanceFromImage()
    {
        // Just idle on this image if the thing has no text
        if (m_textList.Length == 0)
        {
            SetState(State.ImageIdle);
        }
        else // Start revealing text if the thing has text
        {
            SetState(State.TextFadingUp);
        }
    }

    /// <summary>
    /// Hides the current text and moves to the next one. With 3 texts, the step from index 2 to 3
    /// goes to ImageFadingDown. After text, the panel never passes through ImageIdle.
    /// </summary>
    private void AdvanceText()
    {
        m_textList[m_currText].Hide(true);

        m_currText++;

        if (m_currText >= m_textList.Length)
        {
            SetState(State.ImageFadingDown);
        }
        else
        {
            SetState(State.TextFadingUp);
        }
    }

    /// <summary>
    /// Taps do nothing in Hidden, Start, ImageFadingDown and Finished. During ImageFadingUp the
    /// fade jumps to done. In any text phase the current line is dropped and the next one begins.
    /// </summary>
    public void InvisibleButtonHit()
    {
        switch (m_currState)
        {
        case State.Hidden:
            break;

        case State.Start:
            break;

        case State.ImageFadingUp:
            // force the image into the non-transition state
            UIUtils.SetAlpha(m_fadeSprite, 0.0f);
            AdvanceFromImage();
            break;

        case State.TextFadingUp:
            AdvanceText();
            break;

        case State.TextIdle:
            AdvanceText();
            break;

        case State.TextFadingDown:
            AdvanceText();
            break;

        case State.ImageIdle:
            // Eh, start the image fading down early...
            SetState(State.ImageFadingDown);
            break;

        case State.ImageFadingDown:
            break;

        case State.Finished:
            break;

        default:
            Debug.LogError("Invalid/unsupported state encountered!");
            break;
        }
    }
}
