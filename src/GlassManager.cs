/*
 * Tracks glass broken since the last checkpoint. A checkpoint clears the record, and a death
 * restores every recorded piece before clearing it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlassManager {

    private List<Glass> m_glassBrokenSinceLastCheckpoint = new List<Glass>();

	public void BreakGlass(Glass glassBroken) {
		this.m_glassBrokenSinceLastCheckpoint.Add(glassBroken);
	}

	public bool CheckpointReached() {
        // The result says whether anything broke in this segment, and the list is emptied either
        // way.
        bool glassBroken = this.m_glassBrokenSinceLastCheckpoint.Count > 0;
        this.m_glassBrokenSinceLastCheckpoint.Clear();
        return glassBroken;
    }

	public void PlayerDied() {
		foreach(Glass glassBroken in this.m_glassBrokenSinceLastCheckpoint) {
			glassBroken.ReinstateGlass();
		}
		this.m_glassBrokenSinceLastCheckpoint.Clear();
	}
}
