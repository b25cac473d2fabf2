using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// Saves each registered item as JsonUtility.ToJson(GetData()) in a file named after it under
    /// Application.persistentDataPath.
    /// </summary>
    public class SaveGameManager : Singleton<SaveGameManager>
    {
        Dictionary<string, ISaveData> mMandatoryData = new Dictionary<string, ISaveData>();
        Dictionary<string, ISaveData> mOptionalData = new Dictionary<string, ISaveData>();

        public void RegisterMandatoryData(string name, ISaveData data)
        {
            mMandatoryData[name] = data;
        }

        public void RegisterOptionalData(string name, ISaveData data)
        {
            mOptionalData[name] = data;
        }

        public void Load(bool mandatory, bool optional)
        {
            foreach (var item in Selected(mandatory, optional))
            {
                string path = Path.Combine(Application.persistentDataPath, item.Key);
                item.Value.SetData(File.Exists(path) ? File.ReadAllText(path) : string.Empty);
            }
        }

        public void Save(bool mandatory, bool optional)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            foreach (var item in Selected(mandatory, optional))
            {
                File.WriteAllText(Path.Combine(Application.persistentDataPath, item.Key), JsonUtility.ToJson(item.Value.GetData()));
            }
        }

        List<KeyValuePair<string, ISaveData>> Selected(bool mandatory, bool optional)
        {
            var list = new List<KeyValuePair<string, ISaveData>>();
            if (mandatory)
            {
                list.AddRange(mMandatoryData);
            }
            if (optional)
            {
                list.AddRange(mOptionalData);
            }
            return list;
        }
    }
}
