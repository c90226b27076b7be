/// <summary>
/// Resets the life count through LifeManager every time this component is enabled.
/// </summary>
public class ResetLifeCount : UnityEngine.MonoBehaviour
{
    private void OnEnable()
    {
        LifeManager.ResetLifeCount();
    }
}
