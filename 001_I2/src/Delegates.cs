/*
 * Declares two delegate types, one taking a MachineState and one a Scene.
 */
using UnityEngine.SceneManagement;

public delegate void MachineStateHandler(MachineState _oState);

public delegate void StartLoadingSceneHandler(Scene _oScene);
