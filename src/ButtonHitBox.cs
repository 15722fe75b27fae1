/*
 * Keeps a screen-pixel rectangle that is built from a given origin and size plus inspector
 * offsets, and tests the mouse position or a supplied touch point against it; it stays empty until
 * GenerateHitRect runs.
 */
using UnityEngine;

public class ButtonHitBox : MonoBehaviour {

	public float m_xOffset;
	public float m_yOffset;
	
	public float m_widthAdjustment;
	public float m_heightAdjustment;
	
	public bool m_drawHitBox;
	
	public Texture m_hitBoxTexture;
	
	Rect m_hitRect;
	
	public Texture m_gizmoDraw;

	public void GenerateHitRect(Vector2 startPos, float width, float height)
	{	
		// For example, start (100,50), size 64x64, offsets (2,-3) and adjustments (10,0) give a
		// rect at (102,47) that is 74x64.
		m_hitRect = new Rect(startPos.x + m_xOffset, startPos.y + m_yOffset, width + m_widthAdjustment, height + m_heightAdjustment);
	}

	public bool IsMouseOverButton() {
		
		Vector2 position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

		return m_hitRect.Contains( position );
	}

	public bool IsTouchOverButton(Vector2 touchPosition) {
				
		return m_hitRect.Contains( touchPosition );
	}

}
