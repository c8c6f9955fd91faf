using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class Avatar : MonoBehaviour
{
    public enum eAvatarType
    {
        GAME,
        EDITOR,
        CROWD,
        RANDOM,
        STORY
    }

    [System.Serializable]
    public struct ControlValue
    {
        public ControlValue(string name, string value)
        {
            this.name = name;
            controlValueType = ControlValueType.String;
            fValue = 0;
            strValue = value;
            color = new float[0];
        }
        public ControlValue(string name, float value)
        {
            this.name = name;
            controlValueType = ControlValueType.Float;
            fValue = value;
            strValue = string.Empty;
            color = new float[0];
        }
        public ControlValue(string name, Color value)
        {
            this.name = name;
            controlValueType = ControlValueType.Color;
            fValue = 0;
            strValue = string.Empty;
            color = new float[4] { value.r, value.g, value.b, value.a };
        }
        [SerializeField]
        public string name;
        [SerializeField]
        public ControlValueType controlValueType;
        [SerializeField]
        public string strValue;
        [SerializeField]
        public float fValue;
        [SerializeField]
        public float[] color;
    }

    public enum ControlType
    {
        Scale,
        Blendshape,
        AnimationLayer,
        Move,
        MeshChange,
        TextureChange,
        Rotate,
        Color,
        RotateAxis,
        MoveRelative,
        AnimatorParameterFloat,
        SpriteChange,
        VertexColor
    }

    public enum ControlValueType
    {
        String,
        Float,
        Color
    }

    [System.Serializable]
    public struct CustomizationControl
    {
        [SerializeField]
        public string name;
        [SerializeField]
        public ControlType controlType;
        [SerializeField]
        public Transform[] controlObjects;
        [SerializeField]
        public string controlIndexString;
        [SerializeField]
        public int[] controlIndexInts;
        [SerializeField]
        public Vector2 range;
        [SerializeField]
        public Vector3 min;
        [SerializeField]
        public List<string> linkedControls;
        [SerializeField]
        public Transform[] counterScaleObjects;

        public float scaleMin;
        public float scaleMax;
        public Vector3 scaleVector;
    }

    [SerializeField]
    public List<CustomizationControl> controlList;

    private Dictionary<string, CustomizationControl> m_controlsDict = new Dictionary<string, CustomizationControl>();
    private Dictionary<string, Vector3> m_movementReset = new Dictionary<string, Vector3>();
    private Dictionary<string, ControlValue> m_controlValuesDict = new Dictionary<string, ControlValue>();

    public bool m_readAvatarControls = false;
    public AvatarControls m_avatarControls;

    private List<string> m_undoList = new List<string>();

    private bool m_loadingControlValues = false;

    private bool isMorphing = false;
    public float morphingDuration = 0.2f;
    private float morphingTime = 0.0f;

    public delegate void LoadAvatar();

    public event LoadAvatar OnAvatarLoaded;

    private bool avatarInitialized = false;

    private Dictionary<string, ControlValue> animatedValues = new Dictionary<string, ControlValue>();

    private AvatarData m_avatarData;
    private bool m_setAvatarData = false;

    public eAvatarType avatarType;
    public string avatarToLoad = string.Empty;

    void Awake()
    {
        InitAvatar();
        CheckAvatarToLoad();
    }

    public void InitAvatar()
    {
        if (!avatarInitialized)
        {
            avatarInitialized = true;
            for (int i = 0; i < controlList.Count; i++)
            {
                CustomizationControl control = controlList[i];
                CustomizationControl? sharedControl = SceneSingleton<AvatarManager>.Instance.GetAvatarControls().GetControl(control.name);
                if (sharedControl.HasValue)
                {
                    CustomizationControl sharedValues = sharedControl.Value;
                    control.range = sharedValues.range;
                    control.min = sharedValues.min;
                    control.scaleMin = sharedValues.scaleMin;
                    control.scaleMax = sharedValues.scaleMax;
                    control.scaleVector = sharedValues.scaleVector;
                    controlList[i] = control;
                }
            }
            for (int i = 0; i < controlList.Count; i++)
            {
                CustomizationControl control = controlList[i];
                if (m_controlsDict.ContainsKey(control.name))
                {
                    string originalName = control.name;
                    control.name = control.name + "_LINK_" + m_controlsDict[control.name].linkedControls.Count;
                    m_controlsDict[originalName].linkedControls.Add(control.name);
                    m_controlsDict[control.name] = control;
                }
                else
                {
                    m_controlsDict[control.name] = control;
                }

                if (control.controlType == ControlType.RotateAxis || control.controlType == ControlType.MoveRelative)
                    m_undoList.Add(control.name);
            }
        }
    }

    public void LoadStoryAvatar(string avatarName)
    {
        if (avatarName == "P1" || avatarName == "P2")
        {
            SetAvatarData(SceneSingleton<StoryManager>.Instance.GetAvatarData(avatarName), false);
        }
        else
        {
            avatarToLoad = avatarName;
            CheckAvatarToLoad(true);
        }
    }

    public void CheckAvatarToLoad(bool storyAvatar = false)
    {
        if((storyAvatar || avatarType == eAvatarType.STORY) && StateMachineSingleton<TutorialManager>.Instance == null)
        {
            SetAvatarData(SceneSingleton<AvatarManager>.Instance.GetStoryAvatar(avatarToLoad), false);
            return;
        }
        if (avatarType == eAvatarType.GAME)
        {
            if (SceneSingleton<RewiredManager>.Instance.GetPlayerCount() == 0 || SceneManager.GetActiveScene().name == "basicTutorial")//Random wont go in the beginning game
            {
                AvatarData data;
                if (avatarToLoad.Length == 0)
                {
                    data = SceneSingleton<AvatarManager>.Instance.GetRandomAvatar(out avatarToLoad);
                }
                else
                {
                    data = SceneSingleton<AvatarManager>.Instance.GetAvatar(avatarToLoad);
                }
                SetAvatarData(data, false);
            }
        }      
    }

    public string GetName()
    {
        return avatarToLoad;
    }

    public void SetFloat(string name, float value)
    {
        if (!m_controlsDict.ContainsKey(name))
        {
            Debug.LogWarning("Control not found: " + name);
            return;
        }
        CustomizationControl control = m_controlsDict[name];
        value = Mathf.Clamp01(value);
        switch (control.controlType)
        {
            case ControlType.MoveRelative:
                foreach (Transform obj in control.controlObjects)
                {
                    // each object goes back to its own first position
                    string resetKey = name + "/" + obj.GetInstanceID();
                    if (!m_movementReset.ContainsKey(resetKey))
                    {
                        m_movementReset[resetKey] = obj.localPosition;
                    }
                    obj.localPosition = m_movementReset[resetKey];
                    obj.Translate(control.min * Mathf.Lerp(control.range.x, control.range.y, value), Space.Self);

                }
                break;
            case ControlType.Scale:
                {
                    Vector3 counterScale = Vector3.one;
                    foreach (Transform obj in control.controlObjects)
                    {
                        if(control.scaleVector.x > 0)
                            obj.localScale = new Vector3(Mathf.Lerp(control.scaleMin, control.scaleMax, value), obj.localScale.y, obj.localScale.z);
                        if (control.scaleVector.y > 0)
                            obj.localScale = new Vector3(obj.localScale.x, Mathf.Lerp(control.scaleMin, control.scaleMax, value), obj.localScale.z);
                        if (control.scaleVector.z > 0)
                            obj.localScale = new Vector3(obj.localScale.x, obj.localScale.y, Mathf.Lerp(control.scaleMin, control.scaleMax, value));

                        counterScale = new Vector3(1f / obj.localScale.x, 1f / obj.localScale.y, 1f / obj.localScale.z);
                    }

                    foreach (Transform obj in control.counterScaleObjects)
                    {
                        obj.localScale = counterScale;
                    }

                    break;
                }
            case ControlType.RotateAxis:
                {
                    float oldValue = this.GetFloat(control.name);
                    foreach (Transform obj in control.controlObjects)
                    {
                        obj.Rotate(control.min, Mathf.Lerp(control.range.x, control.range.y, value) - Mathf.Lerp(control.range.x, control.range.y, oldValue), Space.Self);
                    }
                }
                break;
            case ControlType.Blendshape:
                for (int i = 0; i < control.controlObjects.Length; i++)
                {
                    var obj = control.controlObjects[i];
                    SkinnedMeshRenderer smr = obj.GetComponent<SkinnedMeshRenderer>();
                    if (smr.sharedMesh != null && control.controlIndexInts[i] < smr.sharedMesh.blendShapeCount)
                        smr.SetBlendShapeWeight(control.controlIndexInts[i], Mathf.Lerp(control.range.x, control.range.y, value));
                }
                break;
            case ControlType.AnimationLayer:
                foreach (Transform obj in control.controlObjects)
                {
                    Animator anim = obj.GetComponent<Animator>();
                    anim.SetLayerWeight(anim.GetLayerIndex(control.controlIndexString), Mathf.Lerp(control.range.x, control.range.y, value));
                }
                break;
            case ControlType.AnimatorParameterFloat:
                foreach (Transform obj in control.controlObjects)
                {
                    Animator anim = obj.GetComponent<Animator>();
                    anim.SetFloat(control.controlIndexString, Mathf.Lerp(control.range.x, control.range.y, value));
                }
                break;
            default:
                Debug.LogError("SHOULD NOT REACH THIS POINT. control " + name + ", value " + value);
                break;
        }

        if (!m_loadingControlValues)
        {
            this.AddControlValue(new ControlValue(name, value));
        }

        foreach (string cName in control.linkedControls)
        {
            this.SetFloat(cName, value);
        }
    }
    public void SetAsset(string name, string asset)
    {
        if (!m_controlsDict.ContainsKey(name))
        {
            Debug.LogWarning("Control not found: " + name);
            return;
        }
        CustomizationControl control = m_controlsDict[name];

        SceneSingleton<AssetResources>.Instance.UpdateChildControls(name, asset);
        switch (control.controlType)
        {
            case ControlType.MeshChange:
                foreach (Transform obj in control.controlObjects)
                {
                    if (obj.GetComponent<MeshFilter>() != null)
                    {
                        obj.GetComponent<MeshRenderer>().enabled = asset.Length > 0;
                        if (asset.Length > 0)
                        {
                            MeshFilter mesh = obj.GetComponent<MeshFilter>();
                            mesh.mesh = SceneSingleton<AssetResources>.Instance.GetMesh(name, asset);
                        }
                    }
                    else if (obj.GetComponent<SkinnedMeshRenderer>() != null)
                    {
                        obj.GetComponent<SkinnedMeshRenderer>().enabled = asset.Length > 0;
                        if (asset.Length > 0)
                        {
                            Mesh mesh = SceneSingleton<AssetResources>.Instance.GetMesh(name, asset);
                            obj.GetComponent<SkinnedMeshRenderer>().sharedMesh = mesh;
                        }
                    }
                }
                if (avatarType == eAvatarType.CROWD)
                {
                    RestoreColors();
                }
                break;
            case ControlType.TextureChange:
                foreach (Transform obj in control.controlObjects)
                {
                    MeshRenderer mesh = obj.GetComponent<MeshRenderer>();
                    if (mesh != null)
                    {
                        mesh.material.SetTexture("_diffuse", SceneSingleton<AssetResources>.Instance.GetTexture(name, asset));
                    }
                    else
                    {
                        SkinnedMeshRenderer skinnedMesh = obj.GetComponent<SkinnedMeshRenderer>();
                        if (skinnedMesh != null)
                        {
                            skinnedMesh.material.SetTexture("_diffuse", SceneSingleton<AssetResources>.Instance.GetTexture(name, asset));
                        }
                    }
                }
                break;
            case ControlType.SpriteChange:
                foreach (Transform obj in control.controlObjects)
                {
                    SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
                    renderer.sprite = SceneSingleton<AssetResources>.Instance.GetSprite(name, asset);
                }
                break;
            default:
                Debug.LogError("SHOULD NOT REACH THIS POINT. control " + name + ", asset " + asset);
                break;
        }

        if (!m_loadingControlValues)
        {
            this.AddControlValue(new ControlValue(name, asset));
        }
    }
    public void RestoreColors()
    {
        AvatarData data = GetAvatarData();
        foreach (ControlValue controlValue in data.values)
        {
            if (controlValue.controlValueType == ControlValueType.Color)
            {
                float[] color = controlValue.color;
                SetColor(controlValue.name, new Color(color[0], color[1], color[2], color[3]));
            }
        }
    }

    public void SetColor(string name, Color color)
    {
        if (!m_controlsDict.ContainsKey(name))
        {
            Debug.LogWarning("Control not found: " + name);
            return;
        }
        CustomizationControl control = m_controlsDict[name];
        switch (control.controlType)
        {
            case ControlType.Color:
                foreach (Transform obj in control.controlObjects)
                {
                    if (obj.GetComponent<MeshRenderer>() != null)
                    {
                        foreach (Material mat in obj.GetComponent<MeshRenderer>().materials)
                        {
                            if (control.controlIndexString == string.Empty) { mat.color = color; }
                            else { mat.SetColor(control.controlIndexString, color); }
                        }
                    }
                    else if (obj.GetComponent<SkinnedMeshRenderer>() != null)
                    {
                        foreach (Material mat in obj.GetComponent<SkinnedMeshRenderer>().materials)
                        {
                            if (control.controlIndexString == string.Empty) { mat.color = color; }
                            else { mat.SetColor(control.controlIndexString, color); }
                        }
                    }
                }
                break;
            case ControlType.VertexColor:
                foreach (Transform obj in control.controlObjects)
                {
                    Mesh mesh = null;
                    if (obj.GetComponent<MeshFilter>() != null)
                    {
                        mesh = obj.GetComponent<MeshFilter>().mesh;
                    }
                    else if (obj.GetComponent<SkinnedMeshRenderer>() != null)
                    {
                        mesh = obj.GetComponent<SkinnedMeshRenderer>().sharedMesh;
                    }

                    if (mesh != null)
                    {
                        Color32[] colors = new Color32[mesh.vertexCount];
                        for(int i = 0; i < colors.Length; i++)
                        {
                            colors[i] = color;
                        }
                        mesh.colors32 = colors;
                    }
                }
                break;
            default:
                Debug.LogError("SHOULD NOT REACH THIS POINT. control " + name + ", color " + color);
                break;
        }

        if (!m_loadingControlValues)
        {
            this.AddControlValue(new ControlValue(name, color));
        }
    }

    public float GetFloat(string name)
    {
        if (!m_controlsDict.ContainsKey(name))
        {
            return 0f;
        }
        CustomizationControl control = m_controlsDict[name];
        Transform obj = control.controlObjects[0];

        switch (control.controlType)
        {
            case ControlType.MoveRelative:
            {
                if (m_controlValuesDict.ContainsKey(name))
                {
                    return m_controlValuesDict[name].fValue;
                }
                return Mathf.InverseLerp(control.range.x, control.range.y, 0f);
            }
            case ControlType.Scale:
            {
                float axis = 0f, sum = 0f;
                if(control.scaleVector.x != 0)
                {
                    axis++;
                    sum += obj.localScale.x;
                }
                if (control.scaleVector.y != 0)
                {
                    axis++;
                    sum += obj.localScale.y;
                }
                if (control.scaleVector.z != 0)
                {
                    axis++;
                    sum += obj.localScale.z;
                }
                sum /= axis;

                return Mathf.InverseLerp(control.scaleMin, control.scaleMax, sum);
            }
            case ControlType.RotateAxis:
            {
                if (m_controlValuesDict.ContainsKey(name))
                {
                    return m_controlValuesDict[name].fValue;
                }
                return Mathf.InverseLerp(control.range.x, control.range.y, 0f);
            }
            case ControlType.Blendshape:
            {
                SkinnedMeshRenderer smr = obj.GetComponent<SkinnedMeshRenderer>();
                return Mathf.InverseLerp(control.range.x, control.range.y, smr.GetBlendShapeWeight(control.controlIndexInts[0]));
            }
            case ControlType.AnimationLayer:
            {
                Animator anim = obj.GetComponent<Animator>();
                return Mathf.InverseLerp(control.range.x, control.range.y, anim.GetLayerWeight(anim.GetLayerIndex(control.controlIndexString)));
            }
            case ControlType.AnimatorParameterFloat:
            {
                Animator anim = obj.GetComponent<Animator>();
                return Mathf.InverseLerp(control.range.x, control.range.y, anim.GetFloat(control.controlIndexString));
            }
            default:
                if (m_controlValuesDict.ContainsKey(name))
                {
                    return m_controlValuesDict[name].fValue;
                }
                return 0f;
        }
    }
    public Color GetColor(string name)
    {
        if (!m_controlsDict.ContainsKey(name))
        {
            return Vector4.zero;
        }
        CustomizationControl control = m_controlsDict[name];

        switch (control.controlType)
        {
            case ControlType.Color:
                {
                    Transform obj = control.controlObjects[0];
                    if (obj.GetComponent<MeshRenderer>() != null)
                    {
                        return (control.controlIndexString == string.Empty) ? obj.GetComponent<MeshRenderer>().material.color : obj.GetComponent<MeshRenderer>().material.GetColor(control.controlIndexString);
                    }
                    else if (obj.GetComponent<SkinnedMeshRenderer>() != null)
                    {
                        return (control.controlIndexString == string.Empty) ? obj.GetComponent<SkinnedMeshRenderer>().material.color : obj.GetComponent<SkinnedMeshRenderer>().material.GetColor(control.controlIndexString);
                    }
                    break;
                }
            case ControlType.VertexColor:
                {
                    Transform obj = control.controlObjects[0];
                    if (obj.GetComponent<MeshFilter>() != null)
                    {
                        if (obj.GetComponent<MeshFilter>().mesh.colors.Length > 0) return obj.GetComponent<MeshFilter>().mesh.colors32[0];
                    }
                    else if (obj.GetComponent<SkinnedMeshRenderer>() != null)
                    {
                        if (obj.GetComponent<SkinnedMeshRenderer>().sharedMesh.colors.Length > 0) return obj.GetComponent<SkinnedMeshRenderer>().sharedMesh.colors[0];
                    }
                    break;
                }
        }
        return Vector4.zero;
    }

    public string GetAsset(string name)
    {
        if (m_controlValuesDict.ContainsKey(name))
        {
            return m_controlValuesDict[name].strValue;
        }
        return string.Empty;
    }

    private void AddControlValue(ControlValue controlValue)
    {
        m_controlValuesDict[controlValue.name] = controlValue;
    }

    public void SaveAvatarData(string fileName)
    {
        AvatarData data = GetAvatarData();
        data.SaveToBinary(fileName);
    }

    public void SetLoadingControlValues(bool value)
    {
        m_loadingControlValues = value;
    }

    public void OnEnable()
    {
        if (m_setAvatarData)
        {
            m_setAvatarData = false;
            SetAvatarData(m_avatarData, false);
        }
    }

    Transform currentParent;
    Vector3 scale;
    bool scaledX = false;
    private void ScaleToOne()
    {
        currentParent = transform.parent;
        scale = transform.localScale;
        transform.parent = null;
        transform.localScale = Vector3.one;

        if(GetComponent<PlayerEntity>() != null && GetComponent<PlayerEntity>().m_oVisualToScale != null)
        {
            if(GetComponent<PlayerEntity>().m_oVisualToScale.localScale.x < 0)
            {
                scaledX = true;
                GetComponent<PlayerEntity>().m_oVisualToScale.localScale = Vector3.one;
            }
        }
    }

    private void RevertScale()
    {
        transform.parent = currentParent;
        transform.localScale = scale;

        if (scaledX)
        {
            scaledX = false;
            GetComponent<PlayerEntity>().m_oVisualToScale.localScale = new Vector3(-1, 1, 1);
        }
    }

    public void SetAvatarData(AvatarData avatarData, bool animated = true)
    {
        if (!isActiveAndEnabled)
        {
            m_avatarData = avatarData;
            m_setAvatarData = true;
            return;
        }
        ScaleToOne();

        animatedValues.Clear();

        List<string> missingControls = new List<string>(m_undoList);
        foreach (ControlValue controlValue in avatarData.values)
        {
            if (missingControls.Contains(controlValue.name))
            {
                missingControls.Remove(controlValue.name);
            }
        }
        foreach (string control in missingControls)
        {
            this.SetFloat(control, 0.5f);
        }

        foreach (ControlValue controlValue in avatarData.values)
        {
            if (m_controlsDict.ContainsKey(controlValue.name))
            {
                switch (controlValue.controlValueType)
                {
                    case ControlValueType.Float:
                        if (!animated || m_controlsDict[controlValue.name].controlType == ControlType.RotateAxis || m_controlsDict[controlValue.name].controlType == ControlType.MoveRelative) this.SetFloat(controlValue.name, controlValue.fValue); else { var currentValue = new ControlValue(controlValue.name, GetFloat(controlValue.name)); animatedValues[controlValue.name] = currentValue; }
                        break;
                    case ControlValueType.String:
                        this.SetAsset(controlValue.name, controlValue.strValue);
                        break;
                    case ControlValueType.Color:
                        if (animated)
                        {
                            var currentValue = new ControlValue(controlValue.name, GetColor(controlValue.name));
                            animatedValues[controlValue.name] = currentValue;
                        }
                        else this.SetColor(controlValue.name, new Color(controlValue.color[0], controlValue.color[1], controlValue.color[2], controlValue.color[3]));
                        break;
                }
            }
        }
        m_controlValuesDict.Clear();
        foreach (ControlValue controlValue in avatarData.values)
        {
            if (m_controlsDict.ContainsKey(controlValue.name))
            {
                m_controlValuesDict[controlValue.name] = controlValue;
            }
        }



        isMorphing = animated;
        morphingTime = 0.0f;

        if(!animated)
        {
            if(OnAvatarLoaded != null) OnAvatarLoaded();
        }

        RevertScale();
    }
    public AvatarData GetAvatarData()
    {
        AvatarData retValue = new AvatarData();
        retValue.values = new ControlValue[m_controlValuesDict.Count];
        m_controlValuesDict.Values.CopyTo(retValue.values, 0);
        return retValue;
    }

    public void Update()
    {
        if (isMorphing)
        {
            ScaleToOne();

            m_loadingControlValues = true;
            morphingTime += Time.deltaTime;
            float absValue = Mathf.Min(1.0f, morphingTime / morphingDuration);
            foreach (ControlValue startValues in animatedValues.Values)
            {
                if (m_controlValuesDict.ContainsKey(startValues.name))
                {
                    ControlValue controlValue = m_controlValuesDict[startValues.name];
                    switch (controlValue.controlValueType)
                    {
                        case ControlValueType.Float:
                            {
                                SetFloat(controlValue.name, Mathf.Lerp(startValues.fValue, controlValue.fValue, absValue));
                                break;
                            }
                        case ControlValueType.Color:
                            {
                                SetColor(controlValue.name, new Color(
                                    Mathf.Lerp(startValues.color[0], controlValue.color[0], absValue),
                                    Mathf.Lerp(startValues.color[1], controlValue.color[1], absValue),
                                    Mathf.Lerp(startValues.color[2], controlValue.color[2], absValue),
                                    Mathf.Lerp(startValues.color[3], controlValue.color[3], absValue)));
                                break;
                            }
                    }
                }
            }
            m_loadingControlValues = false;

            if (absValue >= 1.0f)
            {
                isMorphing = false;
                if (OnAvatarLoaded != null) OnAvatarLoaded();
            }

            RevertScale();
        }
    }

    public bool IsMale()
    {
        return m_controlValuesDict["gender"].fValue == 0;
    }
}
