// Stand-in for Unity's Animator (Mecanim) and the legacy Animation: no posing. They record the states played,
// the triggers and parameters set and the layer weights; a state's time runs with the frames (EngineHost).
// There is no state graph: Play starts the named state and a trigger starts the state of the trigger's name.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string m_sName;
		internal float m_fTime;
		internal float m_fLength;

		public bool IsName(string name) { return m_sName == name; }
		public float normalizedTime { get { return m_fLength > 0f ? m_fTime / m_fLength : 0f; } }
	}

	public class Animator : Behaviour
	{
		/// <summary>Stand-in data (the controller's part): the layer names in order and the length of every state's clip.</summary>
		public string[] layerNames = { "Base Layer" };
		public float stateLength = 1f;

		readonly Dictionary<int, AnimatorStateInfo> m_aoStates = new Dictionary<int, AnimatorStateInfo>();
		readonly Dictionary<int, float> m_afLayerWeights = new Dictionary<int, float>();
		readonly Dictionary<string, float> m_afFloats = new Dictionary<string, float>();

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

		/// <summary>Starts the state at the given normalized time; without a time, a state already playing goes on.</summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (layer < 0) layer = 0;
			AnimatorStateInfo oCurrent = GetCurrentAnimatorStateInfo(layer);
			if (float.IsNegativeInfinity(normalizedTime) && oCurrent.IsName(stateName)) return;
			float fStart = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			m_aoStates[layer] = new AnimatorStateInfo { m_sName = stateName, m_fTime = fStart * stateLength, m_fLength = stateLength };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo o;
			return m_aoStates.TryGetValue(layerIndex, out o) ? o : new AnimatorStateInfo { m_fLength = stateLength };
		}

		/// <summary>States change at once here: there are no blended transitions.</summary>
		public bool IsInTransition(int layerIndex) { return false; }

		public void SetTrigger(string name)
		{
			m_aoStates[0] = new AnimatorStateInfo { m_sName = name, m_fLength = stateLength };
		}

		public void SetFloat(string name, float value) { m_afFloats[name] = value; }

		public float GetFloat(string name)
		{
			float f;
			return m_afFloats.TryGetValue(name, out f) ? f : 0f;
		}

		public int GetLayerIndex(string layerName) { return System.Array.IndexOf(layerNames, layerName); }

		public void SetLayerWeight(int layerIndex, float weight)
		{
			if (layerIndex >= 0 && layerIndex < layerNames.Length) m_afLayerWeights[layerIndex] = weight;
		}

		/// <summary>The base layer weighs 1 and the others 0 until set, as in Unity.</summary>
		public float GetLayerWeight(int layerIndex)
		{
			float f;
			if (m_afLayerWeights.TryGetValue(layerIndex, out f)) return f;
			return layerIndex == 0 ? 1f : 0f;
		}

		/// <summary>Advances the states' time (called once a frame by EngineHost, after Update).</summary>
		internal void Step(float deltaTime)
		{
			foreach (int i in new List<int>(m_aoStates.Keys))
			{
				AnimatorStateInfo o = m_aoStates[i];
				o.m_fTime += deltaTime;
				m_aoStates[i] = o;
			}
		}
	}

	public sealed class AnimationClip : Object
	{
		/// <summary>Length in seconds (in Unity it comes from the clip's curves; here a host sets it).</summary>
		public float length { get; set; }
	}

	public sealed class AnimationState
	{
		public float speed = 1f;
	}

	public sealed class Animation : Behaviour
	{
		[SerializeField] List<string> m_asClipNames = new List<string>();
		[SerializeField] List<AnimationClip> m_aoClips = new List<AnimationClip>();
		readonly Dictionary<string, AnimationState> m_aoStates = new Dictionary<string, AnimationState>();
		string m_sPlaying;

		public void AddClip(AnimationClip clip, string newName)
		{
			m_asClipNames.Add(newName);
			m_aoClips.Add(clip);
		}

		public AnimationClip GetClip(string name)
		{
			int i = m_asClipNames.IndexOf(name);
			return i >= 0 ? m_aoClips[i] : null;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState o;
				if (!m_aoStates.TryGetValue(name, out o))
				{
					if (GetClip(name) == null) return null;
					o = new AnimationState();
					m_aoStates[name] = o;
				}
				return o;
			}
		}

		public bool IsPlaying(string name) { return m_sPlaying == name; }

		public bool Play(string animation)
		{
			if (GetClip(animation) == null) return false;
			m_sPlaying = animation;
			return true;
		}

		/// <summary>No blending here: the faded-to clip plays at once.</summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
	}
}
