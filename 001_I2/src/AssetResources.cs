/*
 * Holds the avatar catalogue, set in the inspector as arrays of structs. InitResources runs once
 * and builds name-to-index maps. It adds a leading null "empty" entry where allowed, merges male
 * and female lists, and registers each dependent control with its parent. Because the entries are
 * structs, every change is read into a copy and written back into the array. UpdateChildControls
 * stores a parent's chosen asset name in each child entry, and GetResourceList then uses that name
 * as a key to pick the child's list.
 */
using UnityEngine;
using System.Collections.Generic;

public struct SkinnedMeshRendererStruct
{
    public Component[] m_childMeshes;
    public Component[] m_childSpriteRenderers;
    public Component[] m_childTextRenderers;
}

public class AssetResources : SceneSingleton<AssetResources>
{
    [System.Serializable]
    public struct sAssetResource
    {
        public string avatarControlName;
        public bool allowEmptyOption;
        public string m_parentControl;
        public bool dependsOnGender;
        public Object[] m_resources;
        public Object[] m_resourcesMale;
        public Object[] m_resourcesFemale;
        public Object[] m_resourcesEditor;
        public Object[] m_resourcesExclusive;
        public DependantResource[] m_dependantResources;


        // These values are generated on runtime
        private List<string> m_childControls;
        /// <summary>
        /// Maps a parent asset name to the list offered when that parent asset is chosen.
        /// </summary>
        public Dictionary<string, Object[]> m_dependantResourcesByParentValue;
        /// <summary>
        /// Null until a parent value is set. While it is null, the first dependent list is used.
        /// </summary>
        private string m_parentValue;


        public List<string> GetChildControls()
        {
            return m_childControls;
        }

        /// <summary>
        /// Dependent controls always report the first dependent list's length, whatever parent
        /// value is set.
        /// </summary>
        public int GetResourceListCount()
        {
            if (m_parentControl.Length > 0)
                return m_dependantResources[0].m_resources.Length;
            else
                return m_resources.Length;
        }

        /// <summary>
        /// Passing true returns the first dependent list even when a parent value is set.
        /// AssetPanel uses that list for display and the keyed list for the asset it applies.
        /// </summary>
        public Object[] GetResourceList(bool dontUseParentKey = false)
        {
            if (m_parentControl.Length > 0)
            {
                if (!dontUseParentKey && m_parentValue != null && m_dependantResourcesByParentValue.ContainsKey(m_parentValue))
                    return m_dependantResourcesByParentValue[m_parentValue];
                else
                    return m_dependantResources[0].m_resources;
            }

            return m_resources;
        }

        public Object[] GetResourceListGender(bool female)
        {
            if (dependsOnGender)
            {
                // Gendered lists come from the raw inspector arrays, which have no merge and no
                // null entry.
                return female ? m_resourcesFemale : m_resourcesMale;
            }
            else if (m_parentControl.Length > 0)
            {
                if (m_parentValue != null && m_dependantResourcesByParentValue.ContainsKey(m_parentValue))
                    return m_dependantResourcesByParentValue[m_parentValue];
                else
                    return m_dependantResources[0].m_resources;
            }
            return m_resources;
        }


        public void InitChildControls()
        {
            // The null check keeps repeat calls from resetting the lists. This only holds after
            // the copy is written back to the array.
            if (m_childControls == null)
            {
                m_childControls = new List<string>();
                m_dependantResourcesByParentValue = new Dictionary<string, Object[]>();
                foreach (DependantResource dRes in m_dependantResources)
                    m_dependantResourcesByParentValue[dRes.m_keyValue] = dRes.m_resources;
            }
        }

        public void AddChildControl(string controlName)
        {
            m_childControls.Add(controlName);
        }

        public void SetParentAsset(string parentAsset)
        {
            m_parentValue = parentAsset;
        }
    }

    [System.Serializable]
    public struct DependantResource
    {
        public string m_keyValue;
        public Object[] m_resources;
    }

    [System.Serializable]
    public struct sAssetColors
    {
        public string avatarControlName;
        public string getFromControl;
        public Color[] allowedColors;
    }

    public sAssetResource[] m_aAssetResources = null;
    public sAssetColors[] m_aAssetColors = null;

    private bool initDone = false;

    private Dictionary<string, int> m_assetsIndexByControlName = new Dictionary<string, int>();
    private Dictionary<string, int> m_colorsIndexByControlName = new Dictionary<string, int>();

    public bool m_showEditorAssets = true;

    public override void Awake()
    {
        base.Awake();
        InitResources();
    }

    public void InitResources()
    {
        // GetAssetResource may run before Awake, so both paths rely on this guard.
        if (initDone)
            return;
        initDone = true;

        for (int i = 0; i < m_aAssetResources.Length; i++)
        { 
            // MUST USE TEMP VAR, structs are value type
            sAssetResource ar = m_aAssetResources[i];

            // If two entries share a control name, the later one wins.
            m_assetsIndexByControlName[ar.avatarControlName] = i;

            ar.InitChildControls();

            if (ar.m_parentControl.Length > 0)
            {
                for (int j = 0; j < ar.m_dependantResources.Length; j++)
                {
                    DependantResource d = ar.m_dependantResources[j];

                    // The null is prepended to every dependent list. Each list is then stored
                    // again under its key, replacing the original list that InitChildControls
                    // stored.
                    if (ar.allowEmptyOption)
                    {
                        // Add 'empty' resource
                        List<Object> resources = d.m_resources.toList();
                        resources.Insert(0, null);
                        d.m_resources = resources.ToArray();
                    }

                    ar.m_dependantResourcesByParentValue[d.m_keyValue] = d.m_resources;
                    ar.m_dependantResources[j] = d;
                }
                
                // The parent's index must already be in the map, so a parent entry has to come
                // before its children in the array or this lookup throws.
                sAssetResource parentResources = m_aAssetResources[m_assetsIndexByControlName[ar.m_parentControl]];
                parentResources.AddChildControl(ar.avatarControlName);
                m_aAssetResources[m_assetsIndexByControlName[ar.m_parentControl]] = parentResources;

            }

            // Male entries come first, then female entries not already present. For example, male
            // [A, B] and female [B, C] give [A, B, C].
            if (ar.dependsOnGender)
            {
                // Merge Male and Female into Resources
                List<Object> buffer = new List<Object>();

                buffer.AddRange(ar.m_resourcesMale);
                for (int j = 0; j < ar.m_resourcesFemale.Length; j++)
                {
                    if (!buffer.Contains(ar.m_resourcesFemale[j]))
                        buffer.Add(ar.m_resourcesFemale[j]);
                }
                ar.m_resources = buffer.ToArray();
            }

            // This runs after the gender merge, so a merged list also gets the null entry at index
            // 0.
            if (ar.allowEmptyOption && ar.m_parentControl.Length == 0)
            {
                // Add 'empty' resource
                List<Object> resources = ar.m_resources.toList();
                resources.Insert(0, null);
                ar.m_resources = resources.ToArray();
            }
            
            // Write values back to array
            m_aAssetResources[i] = ar;
        }

        for (int i = 0; i < m_aAssetColors.Length; i++)
        { 
            // If two colour entries share a control name, the later one wins.
            m_colorsIndexByControlName[m_aAssetColors[i].avatarControlName] = i;
        }
    }


    public void UpdateParentAsset(string controlName, string parentAsset)
    {
        // Calling the method on the array element changes the stored struct itself, not a copy.
        m_aAssetResources[m_assetsIndexByControlName[controlName]].SetParentAsset(parentAsset);
    }

    public void UpdateChildControls(string controlName, string parentAsset)
    {
        sAssetResource a = m_aAssetResources[m_assetsIndexByControlName[controlName]];
        // The copy still shares the child list, so the children added during init are seen here.
        foreach (string c in a.GetChildControls())
            UpdateParentAsset(c, parentAsset);
    }

    public sAssetResource GetAssetResource(string controlName)
    {
        if (!initDone)
            InitResources();
        return m_aAssetResources[m_assetsIndexByControlName[controlName]];
    }

    public Color[] GetAllowedColors(string controlName)
    {
        // The redirect is followed one level only. A control with getFromControl set to Y returns
        // Y's colours, even if Y redirects further.
        if (m_aAssetColors[m_colorsIndexByControlName[controlName]].getFromControl != null && m_aAssetColors[m_colorsIndexByControlName[controlName]].getFromControl.Length > 0)
        {
            return m_aAssetColors[m_colorsIndexByControlName[m_aAssetColors[m_colorsIndexByControlName[controlName]].getFromControl]].allowedColors;
        }

        return m_aAssetColors[m_colorsIndexByControlName[controlName]].allowedColors;
    }

    public Object GetResource(string controlName, string assetName)
    {
        // Only the text after the last '/' is compared. For example, "Hair/Long" becomes "Long".
        int delim = assetName.LastIndexOf("/") + 1;
        assetName = assetName.Substring(delim, assetName.Length - delim);

        sAssetResource ar = GetAssetResource(controlName);
        // Dependent controls search only the list for the current parent value. Other controls
        // search the main list, then the editor list. Null entries are skipped, and null is
        // returned when nothing matches.
        if (ar.m_parentControl.Length > 0)
        {
            foreach (Object o in ar.GetResourceList())
            {
                if (o)
                    if (o.name == assetName)
                        return o;
            }
        }
        else
        {
            foreach (Object o in ar.m_resources)
            {
                if (o)
                    if (o.name == assetName)
                        return o;
            }

            foreach (Object o in ar.m_resourcesEditor)
            {
                if (o)
                    if (o.name == assetName)
                        return o;
            }
        }

        return null;
    }

    public Texture GetTexture(string controlName, string assetName)
    {
        // This is a direct cast, so a found object that is not a Texture throws. GetSprite behaves
        // the same way, while GetMesh returns null instead.
        return (Texture) GetResource(controlName, assetName);
    }

    public Mesh GetMesh(string controlName, string assetName)
    {
        return GetResource(controlName, assetName) as Mesh;
    }

    public Sprite GetSprite(string controlName, string assetName)
    {
        return (Sprite) GetResource(controlName, assetName);
    }
}
