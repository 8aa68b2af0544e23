/*
 * Locates the game's primary and restore data files and reads or writes their raw bytes.
 * FileStorage, a ScriptableObject asset, hands out a GameDataFile per name: restore data under
 * Resources, primary data under Application.persistentDataPath. Resources data is read through
 * Resources.Load as a TextAsset but written straight to the Assets/Resources/GameData folder as a
 * .bytes file, while persistent data is read and written with FileStream.
 */
using System.IO;
using UnityEngine; 

public class FileStorage : ScriptableObject
{
	[Tooltip("This where the game data is stored as the Player is playing the game.")]
	[SerializeField] string primaryDataFilename = "gameData";
	[Tooltip("The primary game data file is overwritten with this file when the game is reset.")]
	[SerializeField] string restoreDataFilename = "restoreData";

	public GameDataFile GetRestoreDataFile()
	{
		return new GameDataFile(restoreDataFilename, GameDataFile.Destination.Resources);
	}

	public GameDataFile GetPrimaryDataFile()
	{
		return new GameDataFile(primaryDataFilename, GameDataFile.Destination.PersistentStorage);
	}
}

public class GameDataFile
{
	public enum Destination
	{
		Resources,
		PersistentStorage
	}

	string name;
	Destination destination;
	
	static readonly string ResourceSubPath = "GameData";
	static readonly string bytesExtension = "bytes";

	public GameDataFile(string name, Destination destination)
	{
		this.name = name;
		this.destination = destination;
	}

	/// <summary>
	/// Resources.Load takes a path under a Resources folder with no extension, so the name
	/// "restoreData" reads from "GameData/restoreData" but writes to
	/// "Assets/Resources/GameData/restoreData.bytes".
	/// </summary>
	string GetPath(bool forRead)
	{
		if (destination == Destination.PersistentStorage)
		{
			return string.Format("{0}/{1}", Application.persistentDataPath, name);
		}
		else if (forRead)
		{
			return string.Format("{0}/{1}", ResourceSubPath, name);
		}
		else
		{
			return string.Format("Assets/Resources/{0}/{1}.{2}", ResourceSubPath, name, bytesExtension);
		}
	}

	System.IO.FileStream OpenFile(string path)
	{
		return System.IO.File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
	}

	public byte[] Read()
	{
		byte[] bytes;
		var path = GetPath(true);

		if (destination == Destination.Resources)
		{	
			TextAsset textAsset = Resources.Load<TextAsset>(path);
			bytes = textAsset.bytes;
		}
		else
		{
			//	open a filestream
			FileStream fileStream = OpenFile(path);
			//	copy contents to byte array
			bytes = new byte[fileStream.Length];
			fileStream.Read(bytes, 0, bytes.Length);
			fileStream.Close();
		}

		Debug.LogFormat("Read from '{0}'", path);

		return bytes;
	}

	public void Write(byte[] bytes)
	{
		var path = GetPath(false);

		var fileStream = OpenFile(path);

		// An existing file is cut to zero length and reopened, so shorter new data leaves none of
		// the old bytes behind.
		if (fileStream.Length > 0)
		{
			fileStream.SetLength(0);
			fileStream.Close();

			fileStream = OpenFile(path);
		}

		//	Write byte array to filestream
		foreach(var byteVal in bytes)
		{
			fileStream.WriteByte(byteVal);
		}

		fileStream.Close();

		Debug.LogFormat("Wrote to '{0}'", path);
	}
}
