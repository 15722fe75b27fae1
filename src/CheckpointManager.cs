/// <summary>
/// Keeps one current checkpoint, deactivating the previous one whenever another is activated.
/// </summary>
public class CheckpointManager
{
    private SetCheckpoint m_currentCheckpoint;

    public void ActivateCheckpoint(SetCheckpoint checkpoint)
    {
        if (m_currentCheckpoint != null)
        {
            m_currentCheckpoint.Deactivate();
        }
        m_currentCheckpoint = checkpoint;
    }
}
