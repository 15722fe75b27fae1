/*
 * Picks a coarse performance tier from the device's processor count when the singleton wakes.
 * Instance or Init creates a dedicated GameObject carrying the component on first use. Other code
 * can read the tier, or overwrite it, through PerformanceLevel.
 */
using UnityEngine;


public class PerformanceManager : MonoBehaviour 
{
    public enum ePerformanceLevel
    {
        kLow, 
        kMedium,
        kHigh, 
    }
    
    private static PerformanceManager m_sInstance = null;
    
    public ePerformanceLevel PerformanceLevel
    {
        get { return m_performanceLevel;}
        set {m_performanceLevel = value;}
    } 
    
    private ePerformanceLevel m_performanceLevel;

    
    /// <summary>
    /// Same lazy creation as the Instance getter; calling it early lets Awake run before the tier
    /// is first read.
    /// </summary>
    public static void Init()
    {
        if(m_sInstance == null)
        {
            GameObject kGameObject = new GameObject("PerformanceManager"); 
            m_sInstance = kGameObject.AddComponent(typeof(PerformanceManager))as PerformanceManager;
        }
    }
    
    public static PerformanceManager Instance
    {
        get 
        {
            if(m_sInstance == null)
            {
                // AddComponent runs Awake at once, so the tier is already set when the getter
                // returns.
                GameObject kGameObject = new GameObject("PerformanceManager"); 
                m_sInstance = kGameObject.AddComponent(typeof(PerformanceManager))as PerformanceManager;
            }
            
            return m_sInstance;
        }
        
    }
    
    
    void Awake() 
    {
        PerformanceLevel = ePerformanceLevel.kLow;
        PerformanceLevel = ePerformanceLevel.kLow;
        int iProcessorCt = SystemInfo.processorCount;
        
        // Four or more cores gives High, two or three gives Medium, and one gives Low. A dual-core
        // device therefore gets Medium.
        if (SystemInfo.processorCount>= 4 )
        {
            PerformanceLevel = ePerformanceLevel.kHigh;
            Debug.Log("Performance Manager: ANDROID with "+iProcessorCt + " processors - Setting Performance to --High-- " );
        }
        else if (SystemInfo.processorCount>= 2  )
        {
            PerformanceLevel = ePerformanceLevel.kMedium;
            Debug.Log("Performance Manager: ANDROID with "+iProcessorCt + " processors - Setting Performance to --MEDIUM-- " );
        }
        else 
        {
            PerformanceLevel = ePerformanceLevel.kLow;
            Debug.Log("Performance Manager: ANDROID with "+iProcessorCt + " processors - Setting Performance to --LOW-- " );
        }
    }

    void OnApplicationQuit()
    {
        // Clearing the static means a later access builds a fresh object rather than returning a
        // destroyed one.
        m_sInstance = null;
    }
    
    void Update() {
    
    }
}
