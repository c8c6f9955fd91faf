using System;
using Object = UnityEngine.Object;

public class XboxOneManager : SceneSingleton<UnityEngine.MonoBehaviour>
{

}
