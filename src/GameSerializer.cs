using System.Collections.Generic;
using UnityEngine;
using MessagePack;
using MessagePack.Resolvers;

public class GameSerializer : MonoBehaviour
{
	[Tooltip("The module that contains the game's data files")]
	[SerializeField] FileStorage fileStorage;

	bool hasInitializedMessagePack;

	//---------------------------------
	//	MONOBEHAVIOUR
	//---------------------------------
	void Awake()
	{
		// Register the resolvers before any serialize call. Later calls are guarded, so repeating
		// this is harmless.
		InitializeMessagePackSerializer();
	}

	//---------------------------------
	//	PRIVATE
	//---------------------------------
	GameData CompileGameData()
	{
		GameData gameData = new GameData(Application.version);

		Dictionary<int, BaseData> instanceIDToBaseData = new Dictionary<int, BaseData>();

		List<Base> allBases = new List<Base>();

		//	First off, find all Bases in Locked Sections
		LockedSection[] lockedSections = FindObjectsOfType<LockedSection>();
		foreach(LockedSection lockedSection in lockedSections)
		{
			List<Base> bases = new List<Base>();
			foreach(var item in lockedSection.GetLockedItems())
			{
				if(item == null)
				{
					continue;
				}
				Base itemBase = item.GetComponent<Base>();
				if(itemBase != null)
				{
					bases.Add(itemBase);
				}
			}

			allBases.AddRange(bases);
		}

		//	Then find non-locked ones
		allBases.AddRange(FindObjectsOfType<Base>());

        // Bases found both in a locked section and in the scene are stored once, keyed by instance
        // ID.
        foreach (Base _base in allBases)
		{
			if(!instanceIDToBaseData.ContainsKey(_base.GetInstanceID()))
			{
				BaseData baseData = CompileBaseData(_base);
				instanceIDToBaseData.Add(_base.GetInstanceID(), baseData);
				gameData.Add(baseData);
			}
		}

		//	Compile SnapPoints for any non Prefab Behaviour holders
		List<SnapPoint> snapPoints = new List<SnapPoint>(
			FindObjectsOfType<SnapPoint>()
		);

		foreach (LockedSection lockedSection in lockedSections)
		{
			snapPoints.AddRange(lockedSection.GetSnapPoints());
		}

		foreach(SnapPoint snapPoint in snapPoints)
		{
			if(snapPoint.HasSnappables)
			{
				Base parentBase = snapPoint.GetComponent<Base>();
				//	See if this SnapPoint lives on a Static or non-prefab object
				if(!parentBase)
				{
					//	Go find who the parent Base actually is and add it to the prefab's serialized data
					parentBase = snapPoint.GetParentBase();

					//	Check in our dictionary for the actual instance of that Base
					if(parentBase && instanceIDToBaseData.ContainsKey(parentBase.GetInstanceID()))
					{
						BaseData baseData = instanceIDToBaseData[parentBase.GetInstanceID()];
						//	Ensure snap point data is not null
						if(baseData.snapPointData == null)
						{
							baseData.snapPointData = new SnapPointData();
						}

						if(baseData.snapPointData.snapPointMap == null)
						{
							baseData.snapPointData.snapPointMap = new Dictionary<string, SnapPointData>();
						}
						if(!baseData.snapPointData.snapPointMap.ContainsKey(snapPoint.name))
						{
							//	Serialize the point data
							baseData.snapPointData.snapPointMap.Add(snapPoint.name, snapPoint.SerializeData(GetSnappableRefID));
						}
						else
						{
							Debug.LogErrorFormat("Prefab '{0}' contains SnapPoints of same name: '{1}'. Could not serialize.", parentBase.GetName(), snapPoint.name);
						}
					}
					else
					{
						Debug.LogErrorFormat("Found a SnapPoint that has a non-Prefab parent Base: {0}", snapPoint.name);
					}
				}
			}
		}

		//	Compile the LockedSections if we are in Editor (and in the Game scene)
		if(Application.isEditor && isGameScene())
		{
			lockedSections = FindObjectsOfType<LockedSection>();
			foreach(var lockedSection in lockedSections)
			{
				var key = lockedSection.GetSectionName();
				var data = lockedSection.Serialize();
				gameData.lockedSections.Add(key, data);
			}
		}
		//	Copy the Restore file for all other times, since we'll want unaltered LockedSections
		else
		{
			GameData restoreData = BytesToGameData(fileStorage.GetRestoreDataFile().Read());
			// An empty restore file gives null (BytesToGameData), and the sections stay empty.
			if(restoreData != null)
			{
				gameData.lockedSections = restoreData.lockedSections;
			}
		}

		return gameData;
	}

	bool isGameScene()
	{
		return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game";
	}

	/// <summary>
	/// Every Snappable that is saved must have a Ref component, or GetComponent returns null and
	/// this throws.
	/// </summary>
	string GetSnappableRefID(Snappable snappable)
	{
			//	Look for a Ref behaviour on the Static / Child object
			Ref refObject = snappable.GetComponent<Ref>();

			//	If it exists, serialize the reference ID and continue
			return refObject.GetID();
	}

	BaseData CompileBaseData(Base _base)
	{
		BaseData baseData = _base.SerializeData();

		//	Look for additional things such as Generator and SnapPoint Data
		Generator gen = _base.GetComponent<Generator>();
		if(gen)
		{
			baseData.generatorData = gen.SerializeData();
		}

		//	If there is a directly present SnapPoint to serialize, do so
		SnapPoint directSnap = _base.GetComponent<SnapPoint>();
		if(directSnap && directSnap.HasSnappables)
		{
			baseData.snapPointData = directSnap.SerializeData(GetSnappableRefID);
		}

        return baseData;
	}

	byte[] GameDataToBytes(GameData data)
	{
		InitializeMessagePackSerializer();

		return MessagePackSerializer.Serialize<GameData>(data);
	}

	GameData BytesToGameData(byte[] bytes)
	{
		// An empty file, such as a newly created primary file, gives null instead of a deserialize
		// error.
		if(bytes.Length == 0)
		{
			return null;
		}

		InitializeMessagePackSerializer();

		return MessagePackSerializer.Deserialize<GameData>(bytes);
	}

	void SerializeSceneToFile(GameDataFile file)
	{
		GameData gameData = CompileGameData();
		byte[] bytes = GameDataToBytes(gameData);

		Debug.LogFormat("Serialized {0} objects", gameData.objects.Count);

		file.Write(bytes);
	}

	GameData DeserializeFileToGameData(GameDataFile file)
	{
		return BytesToGameData(file.Read());
	}

	//---------------------------------
	//	PUBLIC
	//---------------------------------

	//	Resets the Primary Data File by overwriting it with the Restore File
	public void ResetData()
	{
		GameDataFile restoreFile = fileStorage.GetRestoreDataFile();
		GameDataFile primaryFile = fileStorage.GetPrimaryDataFile();

		primaryFile.Write(restoreFile.Read());
	}

	public void SaveSceneAsGameData()
	{
		SerializeSceneToFile(fileStorage.GetPrimaryDataFile());
	}

	public GameData DeserializeGameData()
	{
		GameDataFile file = fileStorage.GetPrimaryDataFile();
		return DeserializeFileToGameData(file);
	}

	public void SaveSceneAsRestoreData()
	{
		SerializeSceneToFile(fileStorage.GetRestoreDataFile());
	}

	public GameData DeserializeRestoreData()
	{
		GameDataFile file = fileStorage.GetRestoreDataFile();
		return DeserializeFileToGameData(file);
	}

	//	Deletes all objects with a Base in the hierarchy (Editor only)
	public void ErasePrefabs()
	{
		if(Application.isEditor)
		{
			Base[] bases = FindObjectsOfType<Base>();

			foreach(var b in bases)
			{
				DestroyImmediate(b.gameObject);
			}
		}
	}

	public void InitializeMessagePackSerializer()
	{
		// Once CompositeResolver is frozen, registering again would fail, so that case is skipped.
		bool isFrozen = CompositeResolver.isFrozen();

		if(!hasInitializedMessagePack && !isFrozen)
		{
			hasInitializedMessagePack = true;
			CompositeResolver.RegisterAndSetAsDefault
			(
				GeneratedResolver.Instance, 
				BuiltinResolver.Instance
			);
		}
	}
}
