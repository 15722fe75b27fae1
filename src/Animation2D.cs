/*
 * Plays a sprite-sheet animation by moving the material's texture offset across a grid of cells.
 * It registers with Animation2DManager when it becomes visible and leaves when hidden. The manager
 * calls ManagedUpdate each frame, so hidden sprites do no work.
 */
using UnityEngine;

public class Animation2D : MonoBehaviour {
    /// <summary>
    /// Starting row and column of the animation's block within the sheet.
    /// </summary>
    public int rowNumber;
    public int colNumber;
    public int colCount = 4;
    public int rowCount = 4;
    public int totalCells = 4;
    public int fps = 10;
    public Vector2 offset;

    /// <summary>
    /// Both start at -1, so the first update always pushes offset and scale to the material.
    /// </summary>
    Vector2 sizePrev=  new Vector2(-1, -1);
    Vector2 offsetPrev=  new Vector2(-1, -1);

	public void ManagedUpdate()
    {
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
    }
	
    void OnBecameVisible()
    {
        Animation2DManager.instance.AddToUpdateList(this);
    }

    void OnBecameInvisible()
    {
        Animation2DManager.instance.RemoveFromUpdateList(this);
    }

    void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {
            // calc index
            int index = Mathf.FloorToInt(Time.time * fps);
            // repeat when exhausting all cells
            index = index % totalCells;

            // Size of every cell
            Vector2 size = new Vector2(1.0f / colCount, 1.0f / rowCount);

            // split into horizontal and vertical index
            int uIndex = index % colCount;
            // Example: fps 10 at 1.25 s gives index 12; with totalCells 16 and colCount 4, that is
            // column 0, row 3.
            int vIndex = index / colCount;

            // build offset
            // v coordinate is the bottom of the image in opengl so we need to invert.

            offset = new Vector2((uIndex + colNumber) * size.x, 1.0f - size.y - (vIndex + rowNumber) * size.y);
            // Material calls are skipped while the frame is unchanged, since the offset only moves
            // fps times a second.
            if (offset != offsetPrev)
            {
                renderer.material.SetTextureOffset("_MainTex", offset);
                offsetPrev = offset;
            }
            if (size != sizePrev)
            {
                renderer.material.SetTextureScale("_MainTex", size);
                sizePrev = size;
            }
    }

}
