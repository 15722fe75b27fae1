/*
 * Shows a rating as a row of star buttons. Each star shows its button and exactly one of two
 * icons, or hides all three. SetRating stores the rating and fills or empties each star by its
 * index. Hide(false) brings the row back by reapplying the stored rating.
 */
using System;

[Serializable]
public class StarRatingStrip
{
    [Serializable]
    public class StarButton
    {
        public enum State
        {
            Hidden,
            Empty,
            Filled
        }

        public UIButton m_button;

        public SimpleSprite m_emptyIcon;
        public SimpleSprite m_filledIcon;

        private State m_currState;

        /// <summary>
        /// In Empty and Filled the button is shown with only the matching icon. Hidden hides all
        /// three sprites.
        /// </summary>
        public void SetState(State destState)
        {
            m_currState = destState;

            switch (m_currState)
            {
            case State.Hidden:
                m_button.Hide(true);
                m_emptyIcon.Hide(true);
                m_filledIcon.Hide(true);
                break;

            case State.Empty:
                m_button.Hide(false);
                m_emptyIcon.Hide(false);
                m_filledIcon.Hide(true);
                break;

            case State.Filled:
                m_button.Hide(false);
                m_emptyIcon.Hide(true);
                m_filledIcon.Hide(false);
                break;

            default:
                UnityEngine.Debug.LogError("Unknown/unsupported state encountered!");
                break;
            }
        }
    }

    public StarButton[] m_starButtons;

    private int m_currRating;

    public void SetRating(int rating)
    {
        m_currRating = rating;

        for (int i = 0; i < m_starButtons.Length; i++)
        {
            StarButton button = m_starButtons[i];

            // The comparison includes the rating's own index. Rating 0 fills the first star,
            // rating 2 fills indices 0, 1 and 2, and a negative rating leaves every star empty.
            if (i <= m_currRating)
            {
                button.SetState(StarButton.State.Filled);
            }
            else
            {
                button.SetState(StarButton.State.Empty);
            }
        }
    }

    public void Hide(bool bHidden)
    {
        if (bHidden)
        {
            foreach (StarButton button in m_starButtons)
            {
                button.SetState(StarButton.State.Hidden);
            }
        }
        else
        {
            // Reapplying the stored rating shows every star again, each in its proper filled or
            // empty look.
            SetRating(m_currRating);
        }
    }

    public int GetRating()
    {
        return m_currRating;
    }
}
