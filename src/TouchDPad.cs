/*
 * Sets up four on-screen buttons once in Awake, giving each optional ButtonHitBox its pixel
 * rectangle, then each Update turns the press flags in m_buttonState into a horizontal direction
 * and jump and inertia flags. Awake clears every flag to false.
 */
using UnityEngine;
using System;

public class TouchDPad : MonoBehaviour {

	public class Boundary
	{
		public Vector2 min = Vector2.zero;
		public Vector2 max = Vector2.zero;
	}
	/// <summary>
	/// D pad button.
	/// </summary>
	[System.Serializable]
	public class DPadButton
	{
		
		/// <summary>
		/// The type of D pad button.
		/// </summary>
		public eDirection buttonType;
		
		/// <summary>
		/// Guis the texture.
		/// </summary>
		public GameObject gameObject;
		
		internal ButtonHitBox hitBox;
		internal GUITexture guiTexture;

		internal Rect defaultRect;

	}
	
	public enum eDirection {
		
		Left,
		Right,
		Jump,
		Inertia
	};
	
	public Vector2 m_direction;
	public bool m_jumpButton;
	public bool m_inertiaButton;

	public DPadButton[] m_buttons			= new DPadButton[kMaxButtons];
	public bool[] m_buttonState         	= new bool[kMaxButtons];

	static int kMaxButtons					= 4;

	void Awake () {
		
		m_buttonState                           = new bool[kMaxButtons];
		// Each of the four entries needs a gameObject with a GUITexture, because these are read
		// without a null check; the ButtonHitBox is optional.
		for (int i = 0; i < kMaxButtons; i++) {
			m_buttons[i].guiTexture  			= m_buttons[i].gameObject.GetComponent<GUITexture>();
			m_buttons[i].defaultRect 			= m_buttons[i].guiTexture.pixelInset;
			m_buttons[i].hitBox      			= m_buttons[i].gameObject.GetComponent<ButtonHitBox>();
			if(m_buttons[i].hitBox != null)	    {
				// The transform position is a screen fraction, so scaling it by the screen size
				// and adding the inset gives the pixel origin. For example, 0.1 × 1000 + (-32) =
				// 68.
				m_buttons[i].hitBox.GenerateHitRect(new Vector2(Screen.width * m_buttons[i].gameObject.transform.position.x + m_buttons[i].defaultRect.x, 
				                                                Screen.height * m_buttons[i].gameObject.transform.position.y + m_buttons[i].defaultRect.y), 
				                                                m_buttons[i].defaultRect.width, m_buttons[i].defaultRect.height);
			}
			m_buttonState[i]					= false;
		}
	}
	
	void Update () {
		
		float horBut = 0.0f;
		// Index 0 counts as left and index 1 as right, so pressing both gives 0.
		if(m_buttonState[0]) {
			horBut += -1.0f;
		}
		if(m_buttonState[1]) {
			horBut += 1.0f;
		}

		m_direction.x = horBut;
		m_jumpButton  = m_buttonState[2];
		m_inertiaButton = m_buttonState[3];
	}
}
