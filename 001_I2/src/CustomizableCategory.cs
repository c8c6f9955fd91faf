/*
 * Holds the customization category assigned to its GameObject in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizableCategory : MonoBehaviour
{
    public CustomizableCategoriesEnum category;
}
