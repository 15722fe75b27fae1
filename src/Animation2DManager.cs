/*
 * Lazily created singleton that calls ManagedUpdate, once per frame, on every Animation2D
 * currently registered as visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class Animation2DManager : MonoBehaviour
{
	public static Animation2DManager instance
	{
		get
		{
			// The first access creates a new GameObject holding the manager, so none has to be
			// placed in the scene.
			if (m_sInstance == null)
			{
				GameObject go = new GameObject("Animation2DManager");
				m_sInstance = go.AddComponent(typeof(Animation2DManager)) as Animation2DManager;
			}
			return m_sInstance;
		}
	}
	 
	private static Animation2DManager m_sInstance = null;
	
    private void LevelExit()
    {
        instance.Reset();
    }
	
    public void Reset()
    {
        m_visibleAnimations.Clear();
    }

    /// <summary>
    /// Clearing the static at quit means any later access creates a fresh manager instead of
    /// returning this one.
    /// </summary>
    void OnApplicationQuit()
    {
        m_sInstance = null;
    }

    void Update()
    {
        foreach (Animation2D anim in m_visibleAnimations)
        {
            anim.ManagedUpdate();
        }
    }

    public void AddToUpdateList(Animation2D animToUpdate)
    {
        m_visibleAnimations.Add(animToUpdate);
    }

    public void RemoveFromUpdateList(Animation2D animToRemove)
    {
        // Unity's object bool test skips null or destroyed animations.
        if (animToRemove)
        {
            m_visibleAnimations.Remove(animToRemove);
        }
    }

    private List<Animation2D> m_visibleAnimations = new List<Animation2D>();
}
