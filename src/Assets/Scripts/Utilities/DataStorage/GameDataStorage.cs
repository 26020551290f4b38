/*
 * Reads and writes named text files as JSON under a per-data-version folder in the app's
 * persistent storage. Raising the data version therefore sends every read and write to a fresh
 * folder. I/O errors are logged as warnings and not passed to callers.
 */
using System.IO;
using UnityEngine;

public class GameDataStorage
{
	public static readonly string SavingDirectory = Application.persistentDataPath + "/GameData/";
	/// <summary>
	/// For example, version 3 gives persistentDataPath/GameData/v3/.
	/// </summary>
	private static readonly string SavingLocation = SavingDirectory + "v" + PlayerData.m_DataVersion + "/";

    public static void SaveSerializedDataToFile(string name, string serializedData)
    {
        string target = SavingLocation + name;

        try
        {
            // The folder is created on the first save, so reads before any save see no file.
            if (!Directory.Exists(SavingLocation))
            {
                Directory.CreateDirectory(SavingLocation);
            }

            File.WriteAllText(target, serializedData);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("File writing error: " + e.Message);
        }
    }

    public static void SaveToFile<T>(string name, T dataToStore)
    {
		string serializedData = JsonUtility.ToJson(dataToStore);
		SaveSerializedDataToFile(name, serializedData);
    }

    /// <summary>
    /// Returns defaultValue when the file is missing or reading it fails.
    /// </summary>
    public static string LoadSerializedDataFromFile(string name, string defaultValue)
    {
        string target = SavingLocation + name;
        string dataAsJson = defaultValue;

        if (File.Exists(target))
        {
			try
			{
				dataAsJson = File.ReadAllText(target);
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("File reading error: " + e.Message);
			}
        }

        return dataAsJson;
    }

    public static T LoadFromFile<T>(string name)
    {
        T data = default(T);
        // A null default makes a missing, unreadable or empty file yield default(T).
        string dataAsJson = LoadSerializedDataFromFile(name, null);

        if (!string.IsNullOrEmpty(dataAsJson))
        {
			data = JsonUtility.FromJson<T>(dataAsJson);
        }

        return data;
    }

    public static void RemoveData(string name)
    {
        string target = SavingLocation + name;
        try
        {
            // File.Delete does not throw for a missing file, so removing absent data is a no-op.
            File.Delete(target);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(target + " deleting error: " + e.Message);
        }
    }
}
