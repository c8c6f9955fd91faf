using UnityEngine;
EngineHost.RunFrame();
