/*
 * Component that only carries a float value on its game object.
 */
using UnityEngine;

public class AddedFloat : MonoBehaviour {
    public float value;
}
