/*
 * Shows one avatar asset on a button and remembers the name of the asset that pressing it should
 * apply. The object shown and the object applied are passed separately. SetAsset stores that name
 * first, then pushes the shown object into every target object, chosen by assetType.
 */
using UnityEngine;

public class AssetButton : MonoBehaviour
{
    public AssetType assetType;

    public GameObject[] target;

    public enum AssetType { Texture, Mesh, Sprite }

    /// <summary>
    /// An empty string marks the "no asset" option, which is what AssetPanel compares against for
    /// null entries.
    /// </summary>
    private string m_assetName;

    public string getAssetName()
    {
        return m_assetName;
    }

    public void SetAssetForAvatar(Object assetForAvatar)
    {
        if (assetForAvatar != null)
            m_assetName = assetForAvatar.name;
        else
            m_assetName = string.Empty;
    }

    public void SetAsset(Object assetToShow, Object assetForAvatar)
    {
        SetAssetForAvatar(assetForAvatar);

        switch(assetType)
        {
            case AssetType.Texture:
                // This is a direct cast, so a non-null object that is not a Texture2D throws. Null
                // clears "_diffuse" on every target.
                Texture2D t = (Texture2D)assetToShow;

                if (t != null)
                {
                    // Using .material gives each target its own material instance before the
                    // texture is set.
                    foreach (GameObject g in target)
                        g.GetComponent<MeshRenderer>().material.SetTexture("_diffuse", t);
                }
                else
                {
                    foreach (GameObject g in target)
                        g.GetComponent<MeshRenderer>().material.SetTexture("_diffuse", null);
                }

                break;
            case AssetType.Sprite:
                Sprite s = (Sprite)assetToShow;

                if (s != null)
                {
                    foreach (GameObject g in target)
                        g.GetComponent<SpriteRenderer>().sprite = s;
                }
                else
                {
                    foreach (GameObject g in target)
                        g.GetComponent<SpriteRenderer>().sprite = s;
                }

                break;
            case AssetType.Mesh:
                // `as` turns a non-mesh into null, so such an object takes the clearing branch
                // below.
                Mesh m = assetToShow as Mesh;

                if (m != null)
                {
                    foreach (GameObject g in target)
                    {
                        // A MeshFilter is used in preference to a SkinnedMeshRenderer. The skinned
                        // renderer is re-enabled here because the empty option disables it.
                        if (g.GetComponent<MeshFilter>() != null)
                            g.GetComponent<MeshFilter>().mesh = m;
                        else if (g.GetComponent<SkinnedMeshRenderer>() != null)
                        {
                            g.GetComponent<SkinnedMeshRenderer>().enabled = true;
                            g.GetComponent<SkinnedMeshRenderer>().sharedMesh = m;
                        }
                    }

                }
                else
                {
                    // For the empty option, skinned renderers are hidden rather than given a null
                    // mesh. A later mesh brings them back through the branch above.
                    foreach (GameObject g in target)
                    {
                        if (g.GetComponent<MeshFilter>() != null)
                            g.GetComponent<MeshFilter>().mesh = null;
                        else if (g.GetComponent<SkinnedMeshRenderer>() != null)
                        {
                            g.GetComponent<SkinnedMeshRenderer>().enabled = false;
                        }
                    }
                }
                break;
        }
    }
}
