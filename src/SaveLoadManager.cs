/*
 * Stores game data for the save slot chosen in PlayerPrefs under persistentDataPath/Save{n}.
 * Registered ISaveable objects are joined into one JSON file by SaveAll and fed back by tag in
 * LoadAll. Init must run first to set the paths and read the file into _data, and load failures
 * fall back to a bundled default save. Per-scene data is cached in memory by file path and written
 * to disk only on a non-temporary SaveScene. Static helpers query any slot by id.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class SaveLoadManager 
{
    private List<ISaveable> savables;
    public System.Action onSaveAll { get; set; }
    public const string SELECTEDPREVIEWSTRING = "savenumber";
    private const string SAVENAME = "/GameData.json";
    private const string PREVIEWNAME = "/PreviewData.json";
    private string _data;
    private string _path;
    private string _previewPath;
    /// <summary>
    /// Counts fallback attempts; InitAsDefault stops once it is above ten, and LoadAll resets it to
    /// zero when it finishes.
    /// </summary>
    private int reloads;
    
    /// <summary>
    /// Scene data is keyed by full file path, so entries from different slots stay apart.
    /// </summary>
    private Dictionary<string, string> sceneTempSaves;
    

    public SaveLoadManager()
    {
        sceneTempSaves = new Dictionary<string, string>();
        savables = new List<ISaveable>();
    }

    public void Add(ISaveable save)
    {
        savables.Add(save);
    }

    /// <summary>
    /// Overwrites the slot's game data file with the defaultSave text asset and runs LoadAll again;
    /// Init runs first so _path points at the current slot.
    /// </summary>
    private void InitAsDefault()
    {
        if (reloads > 10) { 
            Debug.Log("Something went wrong while loading the game data");
            return;
        }
        
        TextAsset text = Resources.Load<TextAsset>("defaultSave");
        Init();
        File.WriteAllText(_path,text.text);
        reloads++;
        LoadAll();
    }

    public void DeleteSave(int id)
    {
        File.Delete(Application.persistentDataPath + $"/Save{id}" + SAVENAME);
    }
    
    public void Init()
    {
        // GetInt returns 0 when no slot was stored, so slot 0 is the fallback.
        int idNumber = PlayerPrefs.GetInt(SELECTEDPREVIEWSTRING);
        string finalPath = Application.persistentDataPath + $"/Save{idNumber}";
        _path = finalPath + SAVENAME;
        _previewPath = finalPath + PREVIEWNAME;

        if (!Directory.Exists(finalPath))
        {
            Directory.CreateDirectory(finalPath);
        }
        
        if(!File.Exists(_path))
        {
            // An empty file is created on first use; its empty text cannot be read as a data
            // object, so LoadAll goes to its fallback.
            File.Create(_path).Dispose();
        }

        _data = File.ReadAllText(_path);
    }

    public void SaveAll()
    {
        string result = "";
        short i = 0;
        foreach (ISaveable save in savables)
        {
            string s = save.Save();
            // A comma goes after every entry but the last, so two saveables returning A and B give
            // { "data" : [A,B]}.
            if (i != savables.Count-1)
            {
                s += ",";
            }
            result += s;
            i++;
        }

        result = "{ \"data\" : [" + result + "]}";
        // Listeners run before the file is written.
        onSaveAll?.Invoke();
        File.WriteAllText(_path, result);
    }

    public void LoadAll()
    {
        JToken incomingData = null;
        try 
        { 
            incomingData = ((JObject) JsonConvert.DeserializeObject(_data)).GetValue("data");
        }
        catch
        {
            InitAsDefault();
            incomingData = ((JObject)JsonConvert.DeserializeObject(_data)).GetValue("data");
        }

        Dictionary<string, string> data = new Dictionary<string, string>();
        
        // Each array entry is expected to be a JSON object whose properties become tag-to-raw-JSON
        // pairs; a tag that appears twice makes Add throw.
        foreach (JProperty element in incomingData.Values())
        {
            data.Add(element.Name,element.Value.ToString());
        }
        
        foreach (ISaveable save in savables)
        {
            string loadedData = "";
            // Saveables whose tag is absent are skipped and keep their current state.
            if (data.ContainsKey(save.dataTag))
            {
                loadedData = data[save.dataTag];
                try
                {
                    save.Load(loadedData);
                }
                catch
                {
                    // A failing Load triggers the default save and stops this pass; the nested
                    // LoadAll handles the rest.
                    InitAsDefault();
                    break;
                }
                
            }
        }

        reloads = 0;
    }

    public void SaveScene(string sceneName, string data, bool tempSave = false)
    {
        int idNumber = PlayerPrefs.GetInt(SELECTEDPREVIEWSTRING);
        string finalPath = Application.persistentDataPath + $"/Save{idNumber}";
        // Always cached in memory, under the file of the current slot; a temp save never touches
        // disk until a later non-temp SaveScene flushes it.
        sceneTempSaves[finalPath + "/Scene_" + sceneName + ".json"] = data;
        
        if (tempSave == true)
        {
            return;
        }
        
        foreach (KeyValuePair<string,string> sceneData in sceneTempSaves)
        {
            string path = sceneData.Key;
            if (!File.Exists(path))
            {
                File.Create(path).Dispose();
            }
                
            File.WriteAllText(path, sceneData.Value);
        }
        
        
    }

    public string LoadScene(string sceneName)
    {
        int idNumber = PlayerPrefs.GetInt(SELECTEDPREVIEWSTRING);
        string finalPath = Application.persistentDataPath + $"/Save{idNumber}";
        string path = finalPath + "/Scene_" + sceneName + ".json";
        // Returns an empty string when the file is not on disk, even if a temp save for it sits in
        // the cache; otherwise the cached text wins over the file.
        if (!File.Exists(path))
        {
            return "";
        }

        
        
        if (!sceneTempSaves.ContainsKey(path))
        {
            string data = File.ReadAllText(path);
            sceneTempSaves.Add(path,data);
        }
    
        return sceneTempSaves[path];
    }

    public static bool HasData(int id)
    {
        string finalPath = Application.persistentDataPath + $"/Save{id}";
        string path = finalPath + SAVENAME;
        if (!Directory.Exists(finalPath))
        {
            return false;
        }
        return File.Exists(path);
    }

    public static string GetPreviewData(int id)
    {
        string path = Application.persistentDataPath + $"/Save{id}" + PREVIEWNAME;
        string data = "";
        // Any read error yields an empty string.
        try
        {
            data = File.ReadAllText(path);
        }
        catch
        {
            
        }

        return data;
    }
}
