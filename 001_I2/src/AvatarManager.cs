/*
 * Loads avatar data from three sources: story and game text assets set in the inspector, and .upc
 * files saved under the persistent data folder for the editor. Each source is indexed by name and
 * kept as three parallel lists of data, name and type. These lists are merged into one combined
 * list that serves random picks and the "all avatars" getters. ReadAvatars does the loading once,
 * and Reload clears the guard so it runs again. SetEditorAvatar and DeleteEditorAvatar keep the
 * editor lists in name order and rebuild the combined list when a name is added or removed.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class AvatarManager : SceneSingleton<AvatarManager>
{
	const string Avatar_EditorFolder = "/editor/";

	[SerializeField]
	TextAsset[] m_gameAvatars;       
	[SerializeField]
	TextAsset[] m_gameAvatarsExclusive;

	[SerializeField]
	TextAsset[] m_storyAvatars;

	[SerializeField]
	SceneCrowdAvatar[] m_crowdAvatars;

	[SerializeField]
	AvatarControls m_avatarControls;

	/// <summary>
	/// Guards ReadAvatars so the assets and the editor folder are read only once until Reload
	/// clears it.
	/// </summary>
	bool m_avatarsRead						= false;
	Dictionary<String, AvatarData>				m_storyAvatarsByName		= new Dictionary<String, AvatarData>();
	Dictionary<String, AvatarData>				m_editorAvatarsByName		= new Dictionary<String, AvatarData>();
	Dictionary<String, AvatarData>				m_gameAvatarsByName			= new Dictionary<String, AvatarData>();
	Dictionary<String, CrowdAvatar[]>			m_crowdAvatarsByScene		= new Dictionary<String, CrowdAvatar[]>();

	/// <summary>
	/// Combined parallel lists built by UpdateAvatarLists; the same index in all three describes
	/// one avatar, in the order editor, unlocked story, game.
	/// </summary>
	List<AvatarData>							m_allAvatars				= new List<AvatarData>();
	List<String>								m_allNames					= new List<string>();
	List<Avatar.eAvatarType>					m_allAvatarTypes			= new List<Avatar.eAvatarType>();

	/// <summary>
	/// Per-source parallel lists; ReadAvatars allocates their inner lists, so each must run before
	/// the source is used.
	/// </summary>
	AvatarLists									m_storyAvatarLists			= new AvatarLists();
	AvatarLists									m_gameAvatarLists			= new AvatarLists();
	AvatarLists									m_editorAvatarLists			= new AvatarLists();

	[Serializable]
	private class AvatarLists 
	{
		public List<AvatarData> m_avatars;
		public List<String> m_names;
		public List<Avatar.eAvatarType> m_avatarTypes;
	}

	[Serializable]
	public struct CrowdAvatar
	{
		public GameObject m_prefab;
		public TextAsset[] m_avatars;
	}

	[Serializable]
	public struct SceneCrowdAvatar
	{
		public String m_scene;
		public CrowdAvatar[] m_crowdAvatars;
	}

	/// <summary>
	/// Story and game assets are keyed by asset name, so a later asset with the same name replaces
	/// the earlier entry in the dictionary, but both stay in the lists.
	/// </summary>
	public void ReadAvatars()
	{
		if (!m_avatarsRead)
		{
			m_avatarsRead = true;

			// read story avatars
			m_storyAvatarLists.m_avatars	= new List<AvatarData>();
			m_storyAvatarLists.m_names		= new List<String>();
			m_storyAvatarLists.m_avatarTypes = new List<Avatar.eAvatarType>();
			foreach (TextAsset avatarTextAsset in m_storyAvatars)
			{
				AvatarData avatarData = new AvatarData();
				avatarData.LoadFromBinary(avatarTextAsset);

				m_storyAvatarsByName[avatarTextAsset.name] = avatarData;

				m_storyAvatarLists.m_avatars.Add(avatarData);
				m_storyAvatarLists.m_names.Add(avatarTextAsset.name);
				m_storyAvatarLists.m_avatarTypes.Add(Avatar.eAvatarType.STORY);
			}

			// read generic avatars
			m_gameAvatarLists.m_avatars		= new List<AvatarData>();
			m_gameAvatarLists.m_names		= new List<String>();
			m_gameAvatarLists.m_avatarTypes = new List<Avatar.eAvatarType>();
			foreach (TextAsset avatarTextAsset in m_gameAvatars)
			{
				AvatarData avatarData = new AvatarData();
				avatarData.LoadFromBinary(avatarTextAsset);

				m_gameAvatarsByName[avatarTextAsset.name] = avatarData;

				m_gameAvatarLists.m_avatars.Add(avatarData);
				m_gameAvatarLists.m_names.Add(avatarTextAsset.name);
				m_gameAvatarLists.m_avatarTypes.Add(Avatar.eAvatarType.GAME);
			}

			// read editor avatars
			m_editorAvatarLists.m_avatars	= new List<AvatarData>();
			m_editorAvatarLists.m_names		= new List<String>();
			m_editorAvatarLists.m_avatarTypes = new List<Avatar.eAvatarType>();
			ReadAllAvatarsInFolder(GetEditorAvatarsPath());

			// read crowd avatars
			foreach (SceneCrowdAvatar sceneCrowdAvatar in m_crowdAvatars)
			{
				// Crowd entries are keyed by scene name for GetCrowdAvatar; a repeated scene name
				// keeps the last entry.
				m_crowdAvatarsByScene[sceneCrowdAvatar.m_scene] = sceneCrowdAvatar.m_crowdAvatars;
			}
		
			// build all avatars references
			UpdateAvatarLists();
		}
	}

	// external functions
	public void Reload()
	{
		m_avatarsRead = false;
		ReadAvatars();
	}

	/// <summary>
	/// Rebuilds the combined lists from scratch so they always match the per-source lists and the
	/// current save progress.
	/// </summary>
	public void UpdateAvatarLists()
	{
		m_allAvatars.Clear();
		m_allNames.Clear();
		m_allAvatarTypes.Clear();
		m_allAvatars.AddRange(m_editorAvatarLists.m_avatars);
		m_allNames.AddRange(m_editorAvatarLists.m_names);
		m_allAvatarTypes.AddRange(m_editorAvatarLists.m_avatarTypes);

		// Each completed level unlocks two consecutive story avatars, so the story list needs at
		// least 2 × m_maxLevelCompleted entries; with 3 levels completed, entries 0 to 5 are
		// added.
		for (int storyLevelIndex = 0; storyLevelIndex < DataManager.Instance.m_saveData.m_maxLevelCompleted; ++storyLevelIndex)
		{
			m_allAvatars.Add(m_storyAvatarLists.m_avatars[storyLevelIndex*2+0]);
			m_allNames.Add(m_storyAvatarLists.m_names[storyLevelIndex*2+0]);
			m_allAvatarTypes.Add(m_storyAvatarLists.m_avatarTypes[storyLevelIndex*2+0]);

			m_allAvatars.Add(m_storyAvatarLists.m_avatars[storyLevelIndex*2+1]);
			m_allNames.Add(m_storyAvatarLists.m_names[storyLevelIndex*2+1]);
			m_allAvatarTypes.Add(m_storyAvatarLists.m_avatarTypes[storyLevelIndex*2+1]);
		}

		m_allAvatars.AddRange(m_gameAvatarLists.m_avatars);
		m_allNames.AddRange(m_gameAvatarLists.m_names);
		m_allAvatarTypes.AddRange(m_gameAvatarLists.m_avatarTypes);
	}

	// editor functions
	public String GetEditorAvatarsPath()
	{
	    if (!System.IO.Directory.Exists(Application.persistentDataPath))
		{
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
		}
		if (!System.IO.Directory.Exists(Application.persistentDataPath + Avatar_EditorFolder))
		{
			System.IO.Directory.CreateDirectory(Application.persistentDataPath + Avatar_EditorFolder);
		}
		return Application.persistentDataPath + Avatar_EditorFolder;
	}

	/// <summary>
	/// Expects the editor lists to be freshly allocated; it appends to them without clearing.
	/// </summary>
	private void ReadAllAvatarsInFolder(String folder)
	{		
		DirectoryInfo dir = new DirectoryInfo(folder);		
		FileInfo[] info = dir.GetFiles();
		// in name order, the order SetEditorAvatar keeps the names in
		Array.Sort(info, (a, b) => Path.GetFileNameWithoutExtension(a.Name).CompareTo(Path.GetFileNameWithoutExtension(b.Name)));
		
		foreach (FileInfo f in info)
		{
			// Files without the .upc ending are skipped; the name is the file name cut at the last
			// ".upc", so "bob.upc" becomes "bob".
			if (f.Name.EndsWith(".upc"))
			{
				AvatarData avatarData = new AvatarData();
				avatarData.LoadFromBinary(f.FullName);
				String name = f.Name.Remove(f.Name.LastIndexOf(".upc"));

				m_editorAvatarsByName[name] = avatarData;

				m_editorAvatarLists.m_avatars.Add(avatarData);
				m_editorAvatarLists.m_names.Add(name);
				m_editorAvatarLists.m_avatarTypes.Add(Avatar.eAvatarType.EDITOR);
			}
		}
	}

	/// <summary>
	/// "P1" and "P2" resolve through the current story slot's chosen avatar name and type, which
	/// may point at any source; any other unknown name falls back to a random avatar from the
	/// combined list.
	/// </summary>
	public AvatarData GetStoryAvatar(String avatarName)
	{		
		if (avatarName == "P1")
		{
			return GetAvatar(SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_avatar1Name, (Avatar.eAvatarType)SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_avatar1Type);
		}
		else if (avatarName == "P2")
		{
			return GetAvatar(SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_avatar2Name, (Avatar.eAvatarType)SceneSingleton<StoryManager>.Instance.GetCurrentSlot().m_avatar2Type);
		}
		else
		{
		    if (m_storyAvatarsByName.ContainsKey(avatarName))
			{
				return m_storyAvatarsByName[avatarName];		
			}
			return GetRandomAvatar(out avatarName);
		}
	}

	/// <summary>
	/// Changes only the in-memory lists; nothing is written to the editor folder here.
	/// </summary>
	public void SetEditorAvatar(String avatarName, AvatarData avatarData)
	{
		if (!m_editorAvatarsByName.ContainsKey(avatarName))
		{
			// Sorting after the add gives the new name's position, and the avatar is inserted at
			// that same index so data and names stay aligned: with names [a, c], adding b sorts to
			// [a, b, c] and inserts the data at 1. Every type is EDITOR, so appending the type
			// keeps alignment too.
			m_editorAvatarLists.m_names.Add(avatarName);
			m_editorAvatarLists.m_names.Sort();
			int index = m_editorAvatarLists.m_names.IndexOf(avatarName);
			m_editorAvatarLists.m_avatars.Insert(index, avatarData);
			m_editorAvatarLists.m_avatarTypes.Add(Avatar.eAvatarType.EDITOR);

			UpdateAvatarLists();
		}
		else 
		{
			// update the list
		    for (int i = 0; i < m_allAvatars.Count; i++)
		    {
		        if (m_allAvatarTypes[i] == Avatar.eAvatarType.EDITOR && m_allNames[i] == avatarName)
		        {
		            m_allAvatars[i] = avatarData;
		            break;
		        }
		    }
		    for (int i = 0; i < m_editorAvatarLists.m_avatars.Count; i++)
		    {
		        if (m_editorAvatarLists.m_names[i] == avatarName)
		        {
		            m_editorAvatarLists.m_avatars[i] = avatarData;
		            break;
		        }
		    }
		}
		m_editorAvatarsByName[avatarName] = avatarData;
	}

	// external functions

	public String GetRandomGameAvatarName()
	{
		// Picks from the inspector asset array, not from the loaded dictionary.
		return UnityUtils.getRandom(m_gameAvatars).name;
	}

	public AvatarData GetGameAvatar(String avatarName)
	{
	    if (m_gameAvatarsByName.ContainsKey(avatarName))
		{
			return m_gameAvatarsByName[avatarName];		
		}	
		Debug.LogWarning("Avatar not found. Returning a random one.");
		return GetRandomAvatar(out avatarName);
	}

	public AvatarData GetEditorAvatar(String avatarName)
	{
	    if (m_editorAvatarsByName.ContainsKey(avatarName))
		{
			return m_editorAvatarsByName[avatarName];		
		}	
		Debug.LogWarning("Avatar not found. Returning a random one.");
		return GetRandomAvatar(out avatarName);
	}

	public AvatarData GetAvatar(String avatarName)
	{
		if (m_gameAvatarsByName.ContainsKey(avatarName))
		{
			return m_gameAvatarsByName[avatarName];		
		}
		if (m_editorAvatarsByName.ContainsKey(avatarName))
		{
			return m_editorAvatarsByName[avatarName];		
		}
		Debug.LogWarning("Avatar not found. Returning a random one.");
		return GetRandomAvatar(out avatarName);
	}

	public AvatarData GetAvatar(String avatarName, Avatar.eAvatarType avatarType)
	{
		if (avatarName == null || avatarName.Length == 0)
		{
			return this.GetRandomAvatar(out avatarName);
		}

		switch(avatarType)
		{
			case Avatar.eAvatarType.EDITOR: return GetEditorAvatar(avatarName);
			case Avatar.eAvatarType.GAME: return GetGameAvatar(avatarName);
			case Avatar.eAvatarType.STORY: return GetStoryAvatar(avatarName);
			default: return this.GetRandomAvatar(out avatarName);
		}
	}

	/// <summary>
	/// The index comes from the combined list, so story avatars only appear once their level is
	/// completed; callers in this class discard the reported name.
	/// </summary>
	public AvatarData GetRandomAvatar(out String avatarName)
	{
		int index = RandomUtils.getInt("avatar", 0, m_allAvatars.Count);
		avatarName = m_allNames[index];

		return m_allAvatars[index];
	}

	public void DeleteEditorAvatar(String name)
	{
		// The file name matches the naming used by ReadAllAvatarsInFolder, so a name read from
		// disk maps back to its file.
		String path = GetEditorAvatarsPath() + name + ".upc";
		if (File.Exists(path))
		{
			File.Delete(path);

			// Removes the same index from all three editor lists to keep them parallel, then
			// rebuilds the combined list.
			int index = m_editorAvatarLists.m_names.IndexOf(name);
			m_editorAvatarLists.m_avatars.RemoveAt(index);
			m_editorAvatarLists.m_names.RemoveAt(index);
			m_editorAvatarLists.m_avatarTypes.RemoveAt(index);
			m_editorAvatarsByName.Remove(name);

			UpdateAvatarLists();
		}
	}

	public bool ExistsEditorAvatar(String name)
	{
		return m_editorAvatarLists.m_names.Contains(name);
	}

	public int GetEditorAvatarsCount()
	{
		return m_editorAvatarLists.m_avatars.Count;
	}

	/// <summary>
	/// Hands out the manager's own list objects, not copies, so the caller sees later changes and
	/// any edits it makes land in the manager's lists.
	/// </summary>
	public void GetEditorAvatars(ref List<AvatarData> allAvatars, ref List<String> allNames)
	{
		allAvatars	= m_editorAvatarLists.m_avatars;
		allNames	= m_editorAvatarLists.m_names;
	}

	public void GetAllAvatars(ref List<AvatarData> allAvatars, ref List<String> allNames)
	{
		allAvatars 	= m_allAvatars;
		allNames   	= m_allNames;
	}

	public void GetAllAvatars(ref List<AvatarData> allAvatars, ref List<String> allNames, ref List<Avatar.eAvatarType> allTypes)
	{
		allAvatars 	= m_allAvatars;
		allNames   	= m_allNames;
		allTypes    = m_allAvatarTypes;
	}

	/// <summary>
	/// The "win" scene borrows the crowd set of "scene_BCN"; a scene with no crowd entry makes the
	/// dictionary lookup throw.
	/// </summary>
	public GameObject GetCrowdAvatar()
	{
		string currentSceneName = SceneManager.GetActiveScene().name;
		if (currentSceneName == "win")
			currentSceneName = "scene_BCN";

		CrowdAvatar randomCrowdAvatar = UnityUtils.getRandom(m_crowdAvatarsByScene[currentSceneName]);
		// Each call clones a new instance of a random prefab and gives it freshly loaded data from
		// one of that prefab's random avatar assets, so the caller owns the returned object.
		GameObject instance = UnityUtils.clone(randomCrowdAvatar.m_prefab, null, true);

		var avatarData = new AvatarData();
		avatarData.LoadFromBinary(UnityUtils.getRandom(randomCrowdAvatar.m_avatars));
		instance.GetComponent<Avatar>().SetAvatarData(avatarData, false);

		return instance;
	}

	public AvatarControls GetAvatarControls()
	{
		return m_avatarControls;
	}

	public void AllowAvatarLoad()
	{

	}
}
