/*
 * General functions over Unity types: geometry on the court plane (x, z), ranges and interpolation,
 * hierarchy searches, copies, colours and translations. Most are extension methods too.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using UnityEngine;
using TMPro;

/// <summary>
/// Stateless helpers that callers use directly or as extension methods on Vector2, Vector3,
/// Transform, GameObject, Material, TMP_Text, strings and arrays. Court geometry treats x and z as
/// the ground plane and y as height, and a Vector2 range runs from its x to its y.
/// getComponentInParents is the upward search that the state machine parts use to find their
/// machine and state. No function keeps state between calls, so they can be called in any order.
/// </summary>
public static class UnityUtils
{
	#region Geometry

	public static bool isBetween(float _fValue, float _fMin, float _fMax)
	{
		// Inclusive at both ends; with _fMin above _fMax the result is always false.
		return _fValue >= _fMin && _fValue <= _fMax;
	}

	public static bool isZero(Vector2 _v)
	{
		// The squared length is compared, so the threshold amounts to a length below 1e-4.
		return _v.sqrMagnitude < 1e-8f;
	}

	public static bool approximately(float _fA, float _fB)
	{
		return Mathf.Approximately(_fA, _fB);
	}

	/// <summary>_v turned clockwise by _fDegrees.</summary>
	public static Vector2 rotateClockwise(Vector2 _v, float _fDegrees)
	{
		float fRad = _fDegrees * Mathf.Deg2Rad;
		float fCos = Mathf.Cos(fRad), fSin = Mathf.Sin(fRad);
		// Worked example: (1, 0) turned by 90 degrees gives cos 0 and sin 1, so (0, -1), which is
		// clockwise in a y-up plane.
		return new Vector2(_v.x * fCos + _v.y * fSin, -_v.x * fSin + _v.y * fCos);
	}

	/// <summary>Clockwise angle from _vFrom to _vTo, in [0, 360).</summary>
	public static float angleFrom0to360Clockwise(Vector2 _vFrom, Vector2 _vTo)
	{
		// Atan2 of the cross and dot products gives the signed counter-clockwise angle in (-180,
		// 180]; it is negated for clockwise and negatives are wrapped. From (1, 0) to (0, 1):
		// cross 1, dot 0, so 90 counter-clockwise, -90, then 270.
		float fCounterClockwise = Mathf.Atan2(_vFrom.x * _vTo.y - _vFrom.y * _vTo.x, Vector2.Dot(_vFrom, _vTo)) * Mathf.Rad2Deg;
		float fAngle = -fCounterClockwise;
		return fAngle < 0f ? fAngle + 360f : fAngle;
	}

	/// <summary>Clockwise angle from _vFrom to _vTo, in [0, 360).</summary>
	public static float unsignedAngle(Vector2 _vFrom, Vector2 _vTo)
	{
		return angleFrom0to360Clockwise(_vFrom, _vTo);
	}

	public static Vector3 rotateAroundAxis(Vector3 _v, Vector3 _vAxis, float _fRadians)
	{
		// The angle comes in radians and is converted because Quaternion.AngleAxis takes degrees.
		return Quaternion.AngleAxis(_fRadians * Mathf.Rad2Deg, _vAxis) * _v;
	}

	public static float distance(this Vector3 _vA, Vector3 _vB)
	{
		return (_vA - _vB).magnitude;
	}

	public static float sqrDistance(Vector3 _vA, Vector3 _vB)
	{
		return (_vA - _vB).sqrMagnitude;
	}

	public static float distanceXZ(this Vector3 _vA, Vector3 _vB)
	{
		// Heights are ignored, so two points stacked vertically are at distance 0.
		return Mathf.Sqrt(_vA.sqrDistanceXZ(_vB));
	}

	public static float sqrDistanceXZ(this Vector3 _vA, Vector3 _vB)
	{
		float fX = _vA.x - _vB.x, fZ = _vA.z - _vB.z;
		return fX * fX + fZ * fZ;
	}

	public static float distanceToSegment(Vector3 _vP, Vector3 _vA, Vector3 _vB)
	{
		Vector3 vAB = _vB - _vA;
		float fSqr = vAB.sqrMagnitude;
		// fT is the projection of P onto AB clamped to [0, 1], so the nearest point stays on the
		// segment; a zero-length segment measures to A. Example: A (0,0,0), B (2,0,0), P (3,1,0):
		// dot 6 over 4 gives 1.5, clamped to 1, so the distance to B is √2.
		float fT = fSqr > 0f ? Mathf.Clamp01(Vector3.Dot(_vP - _vA, vAB) / fSqr) : 0f;
		return (_vP - (_vA + vAB * fT)).magnitude;
	}

	/// <summary>Shortest distance from a point to the polyline through the points of _avPath.</summary>
	public static float distanceToPath(Vector2 _vP, Vector2[] _avPath)
	{
		float fMin = float.PositiveInfinity;
		// The Vector2 points widen to Vector3 with z 0; a path of fewer than two points has no
		// segment and returns positive infinity.
		for (int i = 0; i < _avPath.Length - 1; i++)
		{
			fMin = Mathf.Min(fMin, distanceToSegment(_vP, _avPath[i], _avPath[i + 1]));
		}
		return fMin;
	}

	/// <summary>Distance to an axis-aligned rectangle, 0 inside it.</summary>
	public static float distanceFromPointToRectangle(Vector2 _vP, Vector2 _vTopLeft, Vector2 _vBottomRight)
	{
		// Each axis takes the overshoot past the nearer side, and both terms are negative inside,
		// hence 0. Top-left has the larger y. Example: corners (0,2) and (4,0), point (5,3): fX 1,
		// fY 1, so √2.
		float fX = Mathf.Max(_vTopLeft.x - _vP.x, Mathf.Max(0f, _vP.x - _vBottomRight.x));
		float fY = Mathf.Max(_vBottomRight.y - _vP.y, Mathf.Max(0f, _vP.y - _vTopLeft.y));
		return Mathf.Sqrt(fX * fX + fY * fY);
	}

	/// <summary>Index of the biggest value strictly below _fBelow, -1 when there is none.</summary>
	public static int getBiggestInArray(float[] _afValues, float _fBelow)
	{
		int iBest = -1;
		for (int i = 0; i < _afValues.Length; i++)
		{
			// The strict comparison keeps the earlier index on ties.
			if (_afValues[i] < _fBelow && (iBest < 0 || _afValues[i] > _afValues[iBest]))
			{
				iBest = i;
			}
		}
		return iBest;
	}

	public static Vector2 toVector2xz(this Vector3 _v)
	{
		return new Vector2(_v.x, _v.z);
	}

	public static Vector3 toVector3xz(this Vector2 _v)
	{
		return new Vector3(_v.x, 0f, _v.y);
	}

	public static Vector3 toYAt(this Vector3 _v, float _fY)
	{
		return new Vector3(_v.x, _fY, _v.z);
	}

	#endregion

	#region Ranges

	/// <summary>A random value between x and y.</summary>
	public static float range(Vector2 _vRange)
	{
		// The float overload of Random.Range can return either end.
		return Random.Range(_vRange.x, _vRange.y);
	}

	/// <summary>The value at _fT between x and y.</summary>
	public static float range(Vector2 _vRange, float _fT)
	{
		// _fT is not clamped, so values outside 0..1 extrapolate past the ends.
		return interpolate(_vRange.x, _vRange.y, _fT);
	}

	public static float interpolate(float _fA, float _fB, float _fT)
	{
		return _fA + (_fB - _fA) * _fT;
	}

	public static Color interpolateColors(float _fT, Color _oA, Color _oB)
	{
		return Color.Lerp(_oA, _oB, _fT);
	}

	public static float applyPercentageProgressionToRange(float _fPercentage, float _fMin, float _fMax)
	{
		return _fMin + (_fMax - _fMin) * _fPercentage;
	}

	/// <summary>Maps _fValue from the range [_fFromA, _fFromB] onto [_fToA, _fToB].</summary>
	public static float applyPercentageProgressionToRange(float _fFromA, float _fFromB, float _fValue, float _fToA, float _fToB)
	{
		// Example: 5 in [0, 10] maps to 0.5, then onto [100, 200] gives 150. Equal source bounds
		// divide by zero.
		return applyPercentageProgressionToRange((_fValue - _fFromA) / (_fFromB - _fFromA), _fToA, _fToB);
	}

	public static float getPercentageProgressionClamp01(float _fMin, float _fMax, float _fValue)
	{
		return Mathf.Clamp01((_fValue - _fMin) / (_fMax - _fMin));
	}

	public static T getRandom<T>(T[] _aoItems)
	{
		// The int overload excludes its maximum, so every index is valid; an empty array throws.
		return _aoItems[Random.Range(0, _aoItems.Length)];
	}

	public static bool isNullOrEmpty(this string _s)
	{
		return string.IsNullOrEmpty(_s);
	}

	public static bool isNullOrEmpty<T>(this T[] _a)
	{
		return _a == null || _a.Length == 0;
	}

	public static List<T> toList<T>(this T[] _a)
	{
		// The list holds its own copy of the elements, so adding or removing does not touch the
		// array.
		return new List<T>(_a);
	}

	#endregion

	#region Hierarchy and objects

	public static T getComponentInParents<T>(Transform _oT, bool _bIncludeSelf = false)
	{
		// Walks from the object (or its parent) up to the root and returns the nearest match,
		// default(T) when no ancestor has one.
		for (Transform oT = _bIncludeSelf ? _oT : _oT.parent; oT != null; oT = oT.parent)
		{
			T oC = oT.GetComponent<T>();
			if (oC != null)
			{
				return oC;
			}
		}
		return default(T);
	}

	/// <summary>The direct child of that name (or path).</summary>
	public static Transform getChild(Transform _oT, string _sName)
	{
		// Transform.Find also accepts a slash-separated path.
		return _oT.Find(_sName);
	}

	/// <summary>The first descendant of that name, searched depth first down to _iDepth levels.</summary>
	public static Transform findChild(this Transform _oT, string _sName, int _iDepth = int.MaxValue)
	{
		// A depth of 1 checks only direct children.
		if (_iDepth <= 0)
		{
			return null;
		}
		for (int i = 0; i < _oT.childCount; i++)
		{
			Transform oChild = _oT.GetChild(i);
			if (oChild.name == _sName)
			{
				return oChild;
			}
			// Depth first: a child's whole subtree is searched before its next sibling.
			Transform oFound = findChild(oChild, _sName, _iDepth - 1);
			if (oFound != null)
			{
				return oFound;
			}
		}
		return null;
	}

	/// <summary>Places _oT where _oFrom is: position, rotation and local scale.</summary>
	public static void SetValues(this Transform _oT, Transform _oFrom)
	{
		_oT.position = _oFrom.position;
		_oT.rotation = _oFrom.rotation;
		// World position and rotation but local scale, so under parents of different scale the
		// world size can differ.
		_oT.localScale = _oFrom.localScale;
	}

	public static void setParent(this RectTransform _oT, Transform _oParent, bool _bResetPosition, bool _bResetRotation, bool _bResetScale)
	{
		// With worldPositionStays false the local values are kept relative to the new parent, so
		// only the flagged ones are reset.
		_oT.SetParent(_oParent, false);
		if (_bResetPosition)
		{
			_oT.localPosition = Vector3.zero;
		}
		if (_bResetRotation)
		{
			_oT.localRotation = Quaternion.identity;
		}
		if (_bResetScale)
		{
			_oT.localScale = Vector3.one;
		}
	}

	public static void setX(this Transform _oT, float _f)
	{
		// Transform.position returns a copy, so the change is written back.
		Vector3 v = _oT.position;
		v.x = _f;
		_oT.position = v;
	}

	public static void setY(this Transform _oT, float _f)
	{
		Vector3 v = _oT.position;
		v.y = _f;
		_oT.position = v;
	}

	public static void setZ(this Transform _oT, float _f)
	{
		Vector3 v = _oT.position;
		v.z = _f;
		_oT.position = v;
	}

	public static void scaleX(this Transform _oT, float _f)
	{
		Vector3 v = _oT.localScale;
		v.x = _f;
		_oT.localScale = v;
	}

	public static void moveToKeepingY(Transform _oT, Vector3 _vPosition)
	{
		// The object keeps its own height and takes only x and z.
		_oT.position = _vPosition.toYAt(_oT.position.y);
	}

	/// <summary>A copy beside the original, under the same parent.</summary>
	public static GameObject clone(this GameObject _oObject)
	{
		// Passing false keeps the original's local offsets under the same parent, so the copy
		// lands on top of the original.
		return clone(_oObject, _oObject.transform.parent, false);
	}

	public static GameObject clone(GameObject _oObject, Transform _oParent, bool _bWorldPositionStays)
	{
		return Object.Instantiate(_oObject, _oParent, _bWorldPositionStays);
	}

	public static void destroy(GameObject _oObject, float _fDelay, bool _bImmediate)
	{
		if (_bImmediate)
		{
			// DestroyImmediate ignores _fDelay.
			Object.DestroyImmediate(_oObject);
		}
		else
		{
			Object.Destroy(_oObject, _fDelay);
		}
	}

	#endregion

	#region Colours

	public static void setColor(Material _oMaterial, Color _oColor)
	{
		_oMaterial.color = _oColor;
	}

	public static void setColorCustomizable(Material _oMaterial, Color _oColor)
	{
		// The material's shader must have this property for the colour to show.
		_oMaterial.SetColor("_colorCustomizable", _oColor);
	}

	public static void setAlpha(this Material _oMaterial, float _fAlpha)
	{
		Color oColor = _oMaterial.color;
		oColor.a = _fAlpha;
		_oMaterial.color = oColor;
	}

	public static void setAlpha(this TMP_Text _oText, float _fAlpha)
	{
		Color oColor = _oText.color;
		oColor.a = _fAlpha;
		_oText.color = oColor;
	}

	#endregion

	#region Serialization and translation

	public static MemoryStream getMemoryStreamOf(object _oObject)
	{
		MemoryStream oStream = new MemoryStream();
		// The stream is left positioned at its end, so a reader must seek to 0 or take ToArray.
		new BinaryFormatter().Serialize(oStream, _oObject);
		return oStream;
	}

	public static T loadObjectFromBuffer<T>(byte[] _aBuffer) where T : class
	{
		using (MemoryStream oStream = new MemoryStream(_aBuffer))
		{
			BinaryFormatter oFormatter = new BinaryFormatter();
			oFormatter.Binder = new VersionDeserializationBinder();
			// The as cast yields null rather than throwing when the stored object is not a T.
			return oFormatter.Deserialize(oStream) as T;
		}
	}

	/// <summary>The term's text in the current language (the term itself when it has none).</summary>
	public static string getTranslation(string _sTerm)
	{
		return I2.Loc.LocalizationManager.GetTranslation(_sTerm);
	}

	/// <summary>The term's text with every {[PARAM]} replaced by the game's parameter of that name.</summary>
	public static string getTranslationWithParams(string _sTerm)
	{
		LocalizationGlobalParameters oParams = SceneSingleton<LocalizationGlobalParameters>.Instance;
		// Matches {[NAME]} with a word-character name captured in group 1; "Hi {[PLAYER1]}" asks
		// for the parameter PLAYER1.
		return Regex.Replace(getTranslation(_sTerm), @"\{\[(\w+)\]\}", m =>
		{
			string sValue = oParams != null ? oParams.GetParameterValue(m.Groups[1].Value) : null;
			// With no parameters object or a null value, the placeholder stays in the text
			// unchanged.
			return sValue ?? m.Value;
		});
	}

	#endregion
}
