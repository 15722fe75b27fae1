using UnityEngine;

/// <summary>
/// This class is used to scale meshes in and out over time
/// The expected use case is level initializations based on where the Hermes is
///  There are variables that controll how long each stage of the scale animation lasts
///  
/// </summary>
public class ScaleInAndOutMeshes : MonoBehaviour
{
    private MeshRenderer[] m_meshRenderers;
    //We keep track of the max scale of each of the meshes because we want them to be their
    //normal scale when scaling has finished
    private Vector3[] m_maxScales;

    private float m_timeScaledInSoFar = 0f;
    private float m_timeAtMaxScaleSoFar = 0f;
    private float m_timeScaledOutSoFar = 0f;

    //Amount of time to scale in, sit at max scale, and scale out respectively
    //These times are expertimental and can be experimented with to get teh effect you want
    public float m_timeForScaleIn = 1f;
    public float m_timeSittingAtMaxScale = 1f;
    public float m_timeForScaleOut = 1f;

    //One time initialization stuff
	void Start ()
    {
        //Initialize all the mesh renderers
        m_meshRenderers = GetComponentsInChildren<MeshRenderer>();

        //Save all mesh renderer's original scale
        m_maxScales = new Vector3[m_meshRenderers.Length];
        int i = 0;
        foreach (var m in m_meshRenderers)
        {
            m_maxScales[i] = m.gameObject.transform.localScale;


            i++;
        }
	}
	
	void Update ()
    {
        //Scale up
        if(m_timeScaledInSoFar < m_timeForScaleIn)
        {
            m_timeScaledInSoFar += Time.deltaTime;
            float pct = m_timeScaledInSoFar / m_timeForScaleIn;
    
            int i = 0;
            foreach (var m in m_meshRenderers)
            {
                m.gameObject.transform.localScale = Vector3.Lerp(
                    new Vector3(0f,0f,0f), m_maxScales[i], pct);

                i++;
            }
        }
        //Sit at max scale
        else if(m_timeAtMaxScaleSoFar < m_timeSittingAtMaxScale)
        {
            m_timeAtMaxScaleSoFar += Time.deltaTime;
        }
        //Scale down to zero
        else if(m_timeScaledOutSoFar < m_timeForScaleOut)
        {
            m_timeScaledOutSoFar += Time.deltaTime;
            float pct = m_timeScaledOutSoFar / m_timeForScaleOut;
            
            int i = 0;
            foreach (var m in m_meshRenderers)
            {
                m.gameObject.transform.localScale = Vector3.Lerp(
                    m_maxScales[i],  new Vector3(0f,0f,0f), pct);
                i++;
            }
        }
	}
}
