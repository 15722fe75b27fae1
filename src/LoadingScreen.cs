using UnityEngine;

/// <summary>
/// a very simple class to display loading status
/// </summary>
[AddComponentMenu("UI/Special/LoadingScreen")]
public class LoadingScreen : MonoBehaviour
{
    /// <summary>
    /// possible states that the loading screen can be in
    /// </summary>
    public enum State
    {
        Hidden,
        Visible
    }

    /// <summary>
    /// the background of the loading screen, displayed while we are waiting for *something*
    /// </summary>
    public SimpleSprite m_background = null;

    /// <summary>
    /// this image will be displayed over the background
    /// </summary>
    public SimpleSprite m_image = null;

    /// <summary>
    /// this text will be displayed along with the image
    /// </summary>
    public SpriteText m_text = null;

    /// <summary>
    /// the current state of the loading screen
    /// </summary>
    private State m_currState = State.Hidden;

    /// <summary>
    /// lets this class be queried for its current state
    /// </summary>
    /// <returns>State indicating the current state of the loading screen</returns>
    public State GetState()
    {
        return m_currState;
    }

    /// <summary>
    /// hides the loading screen and its parts immediately, so that work is only done when required
    /// </summary>
    private void Start()
    {
        SetState(State.Hidden);
    }

    /// <summary>
    /// sets the state (and thus also active/inactive) for the loading screen and its children
    /// </summary>
    /// <param name="destState">State indicating what state the loading screen should be set to</param>
    public void SetState(State destState)
    {
        m_currState = destState;

        switch (m_currState)
        {
            case State.Hidden:
                m_background.Hide(true);
                m_image.Hide(true);
                if (null != m_text)
                {
                    m_text.Hide(true);
                }
                break;

            case State.Visible:
                m_background.Hide(false);
                m_image.Hide(false);
                if (null != m_text)
                {
                    m_text.Hide(false);
                }
                break;

            default:
                Debug.LogError("Unknown/unsupported state encountered!");
                break;
        }
    }
}
