/*
 * Animates a lock icon through appearing, sitting idle, cracking into pieces and shattering. A
 * caller picks the state with SetState, which does that state's entry work, and calls OnUpdate
 * every frame. OnUpdate counts down the shared m_timer and moves on by itself: Appearing goes to
 * Idle, Crack goes to Shattering, and Shattering goes to Hidden. Idle stays until the caller sets
 * Crack. During Appearing the icon widens from zero. Crack hides the icon and sets the pieces in a
 * ring around it. Shattering gives each piece a random speed, spin and lifetime, then fades and
 * moves the pieces until the longest-lived one has run out.
 */
using System;
using UnityEngine;

[Serializable]
public class ShatterLock
{
    public enum State
    {
        Hidden,
        Appearing,
        Idle,
        Crack,
        Shattering
    }

    /// <summary>
    /// One chunk of the broken lock. While active, its alpha falls from 1 to 0 over its lifetime
    /// while it moves along its offset direction and spins about z.
    /// </summary>
    [Serializable]
    public class ShatterPiece
    {
        public SimpleSprite m_sprite;

        private Vector3 m_offsetDir;
        private float m_velocity;
        private float m_rotationSpeed;
        private float m_lifeTimerMax;
        private float m_lifeTimer;
        private bool m_bActive;

        public void SetOffsetDir(Vector3 dir)
        {
            m_offsetDir = dir;
        }

        public void SetVelocity(float velocity)
        {
            m_velocity = velocity;
        }

        public void SetRotationSpeed(float rotSpeed)
        {
            m_rotationSpeed = rotSpeed;
        }

        /// <summary>
        /// Setting both values means the alpha ratio in OnUpdate starts at exactly 1.
        /// </summary>
        public void SetLifetime(float lifeTime)
        {
            m_lifeTimerMax = lifeTime;
            m_lifeTimer = lifeTime;
        }

        /// <summary>
        /// Transform.Translate with one argument moves in the sprite's own local axes, so the spin
        /// applied in OnUpdate bends the path the piece travels.
        /// </summary>
        public void ApplyTranslation(Vector3 translate)
        {
            m_sprite.transform.Translate(translate);
        }

        public void SetActive(bool bActive)
        {
            m_bActive = bActive;
        }

        /// <summary>
        /// Inactive pieces stay frozen. For a lifetime of 0.8, the first 0.2 s of updates leave the
        /// timer at 0.6, so alpha is 0.75. Motion and spin go on after the alpha reaches 0, until
        /// HideAll deactivates the piece.
        /// </summary>
        public void OnUpdate(float dt)
        {
            if (m_bActive)
            {
                // The clamp at zero keeps alpha from going negative on the frames after the
                // lifetime ends.
                m_lifeTimer = Mathf.Max(0f, m_lifeTimer - dt);

                float alpha = m_lifeTimer / m_lifeTimerMax;

                UIUtils.SetAlpha(m_sprite, alpha);

                Vector3 translate = (m_velocity * dt) * m_offsetDir;
                ApplyTranslation(translate);

                // Transform.Rotate takes degrees, so m_rotationSpeed is in degrees per second.
                float rot = dt * m_rotationSpeed;
                m_sprite.transform.Rotate(0f, 0f, rot);
            }
        }
    }

    public SimpleSprite m_lockIcon;

    /// <summary>
    /// Seconds the icon takes to grow from zero width to its captured original width.
    /// </summary>
    public float m_appearTimeMax = 0.2f;

    /// <summary>
    /// Distance each piece is pushed out from the icon's centre when the lock cracks. m_crackTime
    /// is how long the cracked pose holds before shattering starts.
    /// </summary>
    public float m_crackDistance = 0.1f;
    public float m_crackTime = 0.1f;

    public ShatterPiece[] m_shatterPieces;

    // The minimum and maximum lifetimes that individual chunks could have (a random value between min and max
    // will be used for each chunk)
    public float m_chunkLifetimeMin = 0.5f;
    public float m_chunkLifetimeMax = 1f;

    /// <summary>
    /// Each piece gets its speed, in units per second, from this range. It is picked again every
    /// time Shattering is entered.
    /// </summary>
    public float m_shatterMinVelocity = 0.5f;
    public float m_shatterMaxVelocity = 2.5f;

    public float m_rotationMin = -720.0f;
    public float m_rotationMax = 720.0f;

    /// <summary>
    /// The size is captured only once, on the first Appearing. Later Appearing calls would
    /// otherwise read the squashed zero width left by an earlier animation.
    /// </summary>
    private bool m_bHasOrigSize;
    private Vector2 m_origSize;
    private float m_timer;

    private State m_currState;

    public State GetState()
    {
        return m_currState;
    }

    public void SetCamera(Camera cam)
    {
        m_lockIcon.SetCamera(cam);

        foreach (ShatterPiece piece in m_shatterPieces)
        {
            piece.m_sprite.SetCamera(cam);
        }
    }

    /// <summary>
    /// Entering a state always reruns its entry work, even when destState equals the current state.
    /// OnUpdate calls this to move the animation on.
    /// </summary>
    public void SetState(State destState)
    {
        m_currState = destState;

        switch (m_currState)
        {
        case State.Hidden:
            HideAll();
            break;

        case State.Appearing:
            if (!m_bHasOrigSize)
            {
                m_bHasOrigSize = true;
                m_origSize.x = m_lockIcon.width;
                m_origSize.y = m_lockIcon.height;
            }
            m_lockIcon.Hide(false);
            // Height is kept and width is set to zero. OnUpdate then widens the icon back to
            // m_origSize.x.
            UIUtils.SetSize(m_lockIcon, 0.0f, m_origSize.y);

            m_timer = m_appearTimeMax;
            break;

        case State.Idle:
            break;

        case State.Crack:
            m_lockIcon.Hide(true);

            float angle = 0f;
            // Spaces the pieces evenly around a full circle. With 4 pieces the angles are 0, π/2,
            // π and 3π/2 radians, giving directions right, up, left and down.
            float angleIncrement = (2f * Mathf.PI) / m_shatterPieces.Length;

            Transform iconTransform = m_lockIcon.transform;
            Vector3 centerPos = new Vector3(iconTransform.position.x, iconTransform.position.y, iconTransform.position.z);

            foreach (ShatterPiece piece in m_shatterPieces)
            {
                float x = Mathf.Cos(angle);
                float y = Mathf.Sin(angle);
                Vector3 dir = new Vector3(x, y, 0f);

                // The position is reset to the centre before the offset, so repeated cracks don't
                // push pieces further out each time.
                piece.m_sprite.transform.position = centerPos;
                piece.SetOffsetDir(dir);

                Vector3 translate = dir * m_crackDistance;
                piece.ApplyTranslation(translate);

                piece.m_sprite.Hide(false);

                angle += angleIncrement;
            }

            m_timer = m_crackTime;
            break;

        case State.Shattering:

            // Random.Range with floats includes both ends. The state timer takes the largest
            // lifetime drawn: for lifetimes 0.6, 0.9 and 0.7 it waits 0.9 s, so the last piece
            // finishes fading before Hidden.
            float longestLife = 0f;

            foreach (ShatterPiece piece in m_shatterPieces)
            {
                float velocity = UnityEngine.Random.Range(m_shatterMinVelocity, m_shatterMaxVelocity);
                piece.SetVelocity(velocity);

                float rotSpeed = UnityEngine.Random.Range(m_rotationMin, m_rotationMax);
                piece.SetRotationSpeed(rotSpeed);

                piece.SetActive(true);

                float lifeTime = UnityEngine.Random.Range(m_chunkLifetimeMin, m_chunkLifetimeMax);
                longestLife = Mathf.Max(longestLife, lifeTime);
                piece.SetLifetime(lifeTime);
            }

            m_timer = longestLife;
            break;

        default:
            Debug.LogError("Unknown/unsupported state encountered!");
            break;
        }
    }

    /// <summary>
    /// Pieces are ticked only in Shattering. Hidden and Idle do nothing here.
    /// </summary>
    public void OnUpdate(float dt)
    {
        switch (m_currState)
        {
        case State.Hidden:
            break;

        case State.Appearing:
            {
                m_timer = Mathf.Max(0f, m_timer - dt);
                // This is the width fraction, not an alpha. With m_appearTimeMax 0.2, after 0.05 s
                // the timer is 0.15 and the fraction is 0.25, so the width is a quarter of the
                // original.
                float alpha = 1.0f - (m_timer / m_appearTimeMax);
                float setWidth = alpha * m_origSize.x;

                UIUtils.SetSize(m_lockIcon, setWidth, m_origSize.y);

                if (m_timer <= 0f)
                {
                    SetState(State.Idle);
                }
            }
            break;

        case State.Idle:
            break;

        case State.Crack:
            // This timer isn't clamped. A negative value is harmless because Shattering overwrites
            // it on entry.
            m_timer -= dt;
            if (m_timer <= 0f)
            {
                SetState(State.Shattering);
            }
            break;

        case State.Shattering:
            foreach (ShatterPiece piece in m_shatterPieces)
            {
                piece.OnUpdate(dt);
            }

            m_timer -= dt;

            if (m_timer <= 0f)
            {
                // Going to Hidden runs HideAll, which deactivates and hides every piece and so
                // stops their motion.
                SetState(State.Hidden);
            }
            break;

        default:
            Debug.LogError("Unknown/unsupported state encountered!");
            break;
        }
    }

    private void HideAll()
    {
        m_lockIcon.Hide(true);

        foreach (ShatterPiece piece in m_shatterPieces)
        {
            piece.SetActive(false);
            piece.m_sprite.Hide(true);
        }
    }
}
