using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rebuilds the board from GameData over several frames, then wires up snap points, locked sections
/// and draggables once every object exists.
/// </summary>
public class GameFabricator : MonoBehaviour
{
	//	Holds a reference to resources we've already loaded into memory
	//	Allows us to instantiate objects faster by not accessing the disk
	//		every time we need to create a prefab
	Dictionary<string, GameObject> resourceCache;
	Dictionary<string, string> prefabLocationMap;

	RefDictionary refDictionary;

	Dictionary<SnapPoint, SnapPointData> snapPointDataCache;

	HashSet<Draggable> draggables;

	/// <summary>
	/// The budget is checked only after each whole object, so one slow object can run past it.
	/// </summary>
	[Tooltip("The minimum amount of time (in seconds) that the Fabricator spends working every frame")]
	[SerializeField] float workTimeThreshold = 0.01f;

	GameObject FabricateObject(BaseData baseData)
	{
		GameObject newObject = null;
		string itemName = baseData.name;
		Vector2 position = new Vector2(baseData.x, baseData.y);

		// Objects whose name has no prefab mapping are logged and skipped, and null is returned.
		if(prefabLocationMap.ContainsKey(itemName))
		{
			//	Check to see if we've loaded this asset before
			GameObject prefab;
			if(resourceCache.ContainsKey(itemName))
			{
				prefab = resourceCache[itemName];
			}
			//	If it's a new asset, load it into memory and store in cache for future use
			else
			{				
				prefab = Resources.Load(prefabLocationMap[itemName]) as GameObject;
				resourceCache.Add(itemName, prefab);
			}

			//	Instantiate the prefab at the desired position
			newObject = Instantiate(prefab, position, Quaternion.identity);

			Base newBase = newObject.GetComponent<Base>();
			newBase.Deserialize(baseData, refDictionary);

			//	Restore any GeneratorData
			Generator gen = newObject.GetComponent<Generator>();
			if(gen)
			{
				if(baseData.generatorData != null)
				{
					gen.DeserializeData(baseData.generatorData);
				}
				else
				{
					Debug.LogErrorFormat("Found Generator Component in '{0}' prefab, but no data serialized for it!", baseData.name);
				}
			}

			//	May be a SnapPoint directly on the object
			SnapPoint directSnap = newObject.GetComponent<SnapPoint>();
			if(directSnap && baseData.snapPointData != null)
			{
				// Adding the same SnapPoint twice throws, so each fabricated object must own
				// distinct SnapPoints.
				snapPointDataCache.Add(directSnap, baseData.snapPointData);
			}

			//	Cache any child or static SnapPoints
			if(baseData.snapPointData != null && baseData.snapPointData.snapPointMap != null)
			{
				var snapPointMap = baseData.snapPointData.snapPointMap;

				var allSnapPoints = newObject.GetComponentsInChildren<SnapPoint>();

				// Only the first match by name is returned. Duplicate child names cannot be told
				// apart, and the serializer refuses to save them.
				System.Func<string, SnapPoint> FindSnapPointByName = (_name) =>
				{
					foreach(var snapPoint in allSnapPoints)
					{
						if(snapPoint.name == _name)
						{
							return snapPoint;
						}
					}
					return null;
				};

				foreach(var name in snapPointMap.Keys)
				{
					SnapPoint snapPoint = FindSnapPointByName(name);
					if(snapPoint)
					{
						snapPointDataCache.Add(snapPoint, snapPointMap[name]);
					}
				}
			}
			//	Keep track of any Draggables so they can be notified once everything is fabricated
			Draggable draggable = newObject.GetComponent<Draggable>();
			if(draggable)
			{
				draggables.Add(draggable);
			}
		}
		else
		{
			Debug.LogErrorFormat("Could not find prefab for: '{0}'", itemName);
		}
		return newObject;
	}

	Snappable GetSnappable(string refID)
	{
		var snappable = refDictionary.GetComponent<Snappable>(refID);

		if(snappable == null)
		{
			Debug.LogErrorFormat("Could not find Snappable Ref {0} in Dictionary", refID);
		}

		return snappable;
	}

	GameObject GetGameObject(string refID)
	{
		var gameObject = refDictionary.GetGameObject(refID);

		if(gameObject == null)
		{
			Debug.LogErrorFormat("Could not find GameObject Ref {0} in Dictionary", refID);
		}

		return gameObject;
	}

	public IEnumerator Fabricate(GameData gameData, Dictionary<string, string> prefabLocationMap)
	{
		// Yields once before starting, so no work happens in the frame that starts the coroutine.
		yield return null;

		resourceCache = new Dictionary<string, GameObject>();
		refDictionary = new RefDictionary();
		snapPointDataCache = new Dictionary<SnapPoint, SnapPointData>();

		this.prefabLocationMap = prefabLocationMap;

		//	Draggables are collected while fabricating and notified after all objects have been fabricated
		draggables = new HashSet<Draggable>();

		//	Iterate through the game data to recreate all objects
		float lastCheckedTime = Time.realtimeSinceStartup;
		float timeSpentWorkingThisFrame = 0f;
		foreach(var baseData in gameData.objects)
		{
			FabricateObject(baseData);

			float now = Time.realtimeSinceStartup;
			// Time is added up per object. For example, three objects taking 4 ms each reach 12
			// ms, which is over the default 10 ms budget, so the coroutine yields after the third.
			timeSpentWorkingThisFrame += (now - lastCheckedTime);
			lastCheckedTime = now;

			if(timeSpentWorkingThisFrame >= workTimeThreshold)
			{
				yield return null;
				lastCheckedTime = Time.realtimeSinceStartup;
				timeSpentWorkingThisFrame = 0f;
			}
		}

		Debug.LogWarningFormat("Registered {0} Refs in dictionary", refDictionary.Count);

		//	Now that all objects have been fabricated and can be found in the dictionary,
		//		restore all SnapPoints
		foreach(var kp in snapPointDataCache)
		{
			SnapPoint snapPoint = kp.Key;
			SnapPointData snapPointData = kp.Value;

			snapPoint.DeserializeRefs(snapPointData, GetSnappable);
		}

		LockedSection[] lockedSections = FindObjectsOfType<LockedSection>();
		foreach(LockedSection lockedSection in lockedSections)
		{
            // Sections with no saved entry keep their scene state. This still throws if
            // lockedSections was never deserialized and is null.
            if (gameData.lockedSections.ContainsKey(lockedSection.GetSectionName()))
            {
                LockedSectionData lckSectionData = gameData.lockedSections[lockedSection.GetSectionName()];
                lockedSection.DeserializeRefs(lckSectionData, GetGameObject);
            }
		}


		//	Call Spawned() on all Draggables to start counting towards the tutorial
		foreach(var draggable in draggables)
		{
			draggable.Spawned();
		}
	}
}
