/*
 * Lists eleven categories, Body through Moustache, as named enum values.
 */
using UnityEngine;

public enum CustomizableCategoriesEnum
{
    Body,
    Head,
    Ears,
    Hair,
    Eyes,
    Eyebrows,
    Nose,
    Mouth,
    Clothes,
    Beard,
    Moustache
}
