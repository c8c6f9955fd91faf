/// <summary>
/// Empty MonoBehaviour with no members or behavior of its own.
/// </summary>
public class SwitchManager : UnityEngine.MonoBehaviour
{
}
