/*
 * Saves and loads the registered parts of the game. Each part is stored under its key in
 * PlayerPrefs as the JSON of its GetData; Load hands SetData the stored text, or string.Empty when
 * nothing is stored under that key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AFramework
{
    public interface ISaveData
    {
        object GetData();
        void SetData(string data);
    }

    public class SaveGameManager
    {
        private Dictionary<string, ISaveData> mMandatoryData = new Dictionary<string, ISaveData>();
        private Dictionary<string, ISaveData> mOptionalData = new Dictionary<string, ISaveData>();

        public void RegisterMandatoryData(string key, ISaveData data)
        {
            mMandatoryData[key] = data;
        }

        public void RegisterOptionalData(string key, ISaveData data)
        {
            mOptionalData[key] = data;
        }

        public void Load(bool mandatory, bool optional)
        {
            foreach (var item in Selected(mandatory, optional))
            {
                item.Value.SetData(PlayerPrefs.GetString(item.Key, string.Empty));
            }
        }

        public void Save(bool mandatory, bool optional)
        {
            foreach (var item in Selected(mandatory, optional))
            {
                PlayerPrefs.SetString(item.Key, JsonUtility.ToJson(item.Value.GetData()));
            }
            PlayerPrefs.Save();
        }

        private List<KeyValuePair<string, ISaveData>> Selected(bool mandatory, bool optional)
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
