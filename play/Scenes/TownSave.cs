using System.Collections.Generic;
using UnityEngine;

// The town remembers the game: GameLogic saves it (GameSerializer, MessagePack) to <data folder>/gameData on exit,
// pause and quit, and at start GameFabricator rebuilds it from that file, or from the restore file
// (Assets/Resources/GameData/restoreData.bytes) when the save is missing, empty or older than version 1.0.
// Every saved object (a Base) is an instance of the prefab of its name: the prefab is a copy of the object the parts
// above placed, registered at "Items/<name>" and in the RecipeBook's prefab locations. A scene object that holds snap
// points but has no Base gets one, so what it holds is saved too. The town as shipped had ErasePrefabs run on it: its
// layout lives in the restore file, so while that file has content the placed objects leave the scene and only their
// prefabs stay. To remake the restore file after the layout changed, empty it (the town then keeps its layout), start
// the town on a fresh data folder and run `wait 3`, `editor SaveSceneAsRestoreData`, `quit`.
public static partial class Scenes
{
    public const string RestoreDataPath = "GameData/restoreData";

    static partial void TownSave(Town town)
    {
        town.Logic.rememberGameState = true;
        town.Logic.Set("dataResetThresholdVersion", "1.0");
        Session.RegisterEditorAction("SaveSceneAsRestoreData", () => Object.FindObjectOfType<GameSerializer>().SaveSceneAsRestoreData());
        Session.RegisterEditorAction("ErasePrefabs", () => Object.FindObjectOfType<GameSerializer>().ErasePrefabs());

        foreach (var point in Object.FindObjectsOfType<SnapPoint>())
        {
            var holder = point.transform.root.gameObject;
            if (point.GetComponentInParent<Base>() != null) continue;
            holder.AddComponent<Ref>().Set("id", "");
            holder.AddComponent<Base>().baseName = holder.name;
        }

        var restore = Resources.Load<TextAsset>(RestoreDataPath);
        bool shipped = restore != null && restore.bytes.Length > 0;
        var locations = new List<KeyValuePairData>(town.Recipes.prefabLocationData.serializedKVArray);
        var made = new HashSet<string>();
        foreach (var placed in Object.FindObjectsOfType<Base>())
        {
            if (!placed) continue;
            string kind = placed.GetName();
            if (made.Add(kind))
            {
                var prefab = Object.Instantiate(placed.gameObject, Host.Prefab(kind).transform);
                prefab.name = placed.name;
                // A prefab's snap points hold nothing: what they hold is saved with the game.
                foreach (var point in prefab.GetComponentsInChildren<SnapPoint>()) point.Set("currentSnappables", new List<Snappable>());
                Host.RegisterAsset("Items/" + kind, prefab);
                if (!locations.Exists(kv => kv.Key == kind)) locations.Add(new KeyValuePairData { Key = kind, Value = "Items/" + kind });
            }
            if (shipped) Object.DestroyImmediate(placed.gameObject);
        }
        town.Recipes.prefabLocationData.serializedKVArray = locations.ToArray();
    }
}
