/*
 * Builds a random look for an Avatar by collecting a full set of control values (assets, colors,
 * sliders, hair and facial hair) and applying them in one SetAvatarData call. Gender picks between
 * the male and female inspector arrays and probabilities. Asset and color choices come from the
 * AssetResources singleton. Controls left without a chosen value are written as empty strings so
 * they are cleared.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class AvatarRandomizer : SceneSingleton<AvatarRandomizer>
{
	// AVATAR to apply the randomization
	[Header("General")]
	public Avatar avatar;
	public string hairControl;
	
	// Male
	public float boldProb = 0.1f;
	/// <summary>
	/// With the defaults, a male avatar gets a beard 0.2 × 0.5 = 10% of the time, a moustache 10%
	/// of the time, and no facial hair 80% of the time.
	/// </summary>
	public float faceHairProb = 0.2f;
	public float beardVsMoustacheProb = 0.5f;
	[Header("Male")]
	public string[] randomizableAssets;
	public ColorControl[] randomizableColors;
	public sFloatControl[] randomizableFloats;
	public string beardControl;
	public string moustacheControl;

	// Female
	public float boldProb_female = 0.01f;
	[Header("Female")] 
	public string[] randomizableAssets_female;
	public ColorControl[] randomizableColors_female;
	public sFloatControl[] randomizableFloats_female;
	
	public GameObject m_assetResources;

	/// <summary>
	/// One color is chosen per entry and written to every control name it lists; an empty colors
	/// array takes the allowed colors of the first control name.
	/// </summary>
	[Serializable]
	public struct ColorControl
	{
		public string[] avatarControlName;
		public Color[] colors;	
	}

	[Serializable]
	public struct sFloatControl
	{
		/// <summary>
		/// limits.x and limits.y are the minimum and maximum passed to Random.Range.
		/// </summary>
		public string avatarControlName;
		public Vector2 limits;
	}

	//generates a random avatar, if it does not include a value for a control it resets this control
	public void RandomizeAvatar(Avatar avatar, bool anim = false, bool randomGender = false)
	{
		if (randomGender) {
			// The integer Range overload excludes its upper bound, so gender becomes 0 or 1.
			avatar.SetFloat("gender", UnityEngine.Random.Range(0,2));
		}

		bool female = avatar.GetFloat("gender") > 0.5f;

		List<Avatar.ControlValue> values = new List<Avatar.ControlValue>();
		// Gender is written back first, because the data set here replaces the avatar's values as
		// a whole.
		values.Add(new Avatar.ControlValue("gender", avatar.GetFloat("gender")));

		var assetsToRandomize = female ? randomizableAssets_female : randomizableAssets;
		
		foreach(string assetControl in assetsToRandomize)
		{
			string selectedAsset = GetRandomAsset(assetControl, false, female);

			values.Add(new Avatar.ControlValue(assetControl, selectedAsset));	
			// Lets AssetResources update the controls that depend on this asset choice before the
			// rest are picked.
			SceneSingleton<AssetResources>.Instance.UpdateChildControls(assetControl, selectedAsset);
		}

		var colorsToRandomize = female ? randomizableColors_female : randomizableColors;

		foreach(ColorControl colorControl in colorsToRandomize)
		{
			Color selectedColor;
			if (colorControl.colors.Length == 0)
			{
				selectedColor = GetRandomColor(colorControl.avatarControlName[0]);
			}
			else
			{
				selectedColor = UnityUtils.getRandom(colorControl.colors);
			}

			foreach(string control in colorControl.avatarControlName)
			{
				values.Add(new Avatar.ControlValue(control, selectedColor));
			}
		}

		var floatsToRandomize = female ? randomizableFloats_female : randomizableFloats;

		foreach(sFloatControl floatControl in floatsToRandomize)
		{
			values.Add(new Avatar.ControlValue(floatControl.avatarControlName, UnityEngine.Random.Range(floatControl.limits.x, floatControl.limits.y)));
		}

		if (UnityEngine.Random.Range(0.0f,1.0f) < (female ? boldProb_female : boldProb))
		{
			values.Add(new Avatar.ControlValue(hairControl, string.Empty));
		}
		else
		{
			values.Add(new Avatar.ControlValue(hairControl, GetRandomAsset(hairControl, true, female)));
		}

		if (female)
		{
			values.Add(new Avatar.ControlValue(beardControl, string.Empty));
			values.Add(new Avatar.ControlValue(moustacheControl, string.Empty));
		}
		else
		{
			if (UnityEngine.Random.Range(0.0f, 1.0f) < faceHairProb) //if has faceHair
			{
				if (UnityEngine.Random.Range(0.0f, 1.0f) < beardVsMoustacheProb) // if has beard
				{
					// Beard and moustache use the default female = false lists, which is the only
					// branch that reaches here.
					values.Add(new Avatar.ControlValue(beardControl, GetRandomAsset(beardControl, true)));
					values.Add(new Avatar.ControlValue(moustacheControl, string.Empty));

				}
				else // MOUSTACHE
				{
					values.Add(new Avatar.ControlValue(moustacheControl, GetRandomAsset(moustacheControl, true)));
					values.Add(new Avatar.ControlValue(beardControl, string.Empty));
				}
			}
			else
			{
				values.Add(new Avatar.ControlValue(beardControl, string.Empty));
				values.Add(new Avatar.ControlValue(moustacheControl, string.Empty));
			}
		}

		AvatarData avatarData = new AvatarData();
		avatarData.values = values.ToArray();
		avatar.SetAvatarData(avatarData, anim);
	}

	/// <summary>
	/// With removeEmpty, null resources (the "none" option) are filtered out before the pick; an
	/// empty pool, or a null pick, yields an empty string.
	/// </summary>
	string GetRandomAsset(string controlName, bool removeEmpty = false, bool female = false)
	{
		UnityEngine.Object[] resources = SceneSingleton<AssetResources>.Instance.GetAssetResource(controlName).GetResourceListGender(female).Where(o => !removeEmpty || o != null).ToArray();
		if (resources.Length == 0)
		{
			return string.Empty;
		}
		UnityEngine.Object t =  UnityUtils.getRandom(resources);
		
		return (t == null ? string.Empty : t.name);
	}

	Color GetRandomColor(string controlName)
	{
		var avatarColors =  SceneSingleton<AssetResources>.Instance.GetAllowedColors(controlName);

		return avatarColors[UnityEngine.Random.Range(0, avatarColors.Length)];
	}
}
