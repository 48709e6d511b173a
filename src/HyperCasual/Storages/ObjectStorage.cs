/*
 * Persists objects as JSON files, one file per key, inside a folder under a base data path. Save
 * serializes with JsonUtility, passes the text through Enc when EncryptData is on, and writes it
 * to GetPath(key). Load and Overwrite reverse that order, decrypting before parsing, so
 * EncryptData must match the setting used when the file was written. The folder is created lazily
 * the first time a path is built, through Dir and InitDir. The generic overloads use the type's
 * full name as the key, and Default gives the shared instance that StorageableObject uses.
 */
using System;
using System.IO;

using UnityEngine;

namespace HyperCasual.Storages
{
    public class ObjectStorage
    {
        /// <summary>
        /// Shared by every instance; together with the directory name it builds the Enc used for
        /// all encrypted reads and writes.
        /// </summary>
        private const string key = "YOUR_ENCRYPTION_KEY";

        /// <summary>
        /// A null dataPath falls back to Unity's persistent data folder, and encryption starts
        /// switched on.
        /// </summary>
        public ObjectStorage(string dir, DataPath dataPath = null)
        {
            this.dir = dir;
            this.dataPath  = dataPath;
    
            if (this.dataPath == null)
            {
                this.dataPath = UnityPersistentDataPath.Instance;
            }
      
            EncryptData = true;
            enc = new Enc(key, dir);
        }

        private Enc enc;

        private static ObjectStorage defaultInstance = null;
        
        private const string DefaultDirName = "ObjectStorage";
        
        /// <summary>
        /// Created on first access and reused afterwards; it stores files in the ObjectStorage
        /// folder under the persistent data path.
        /// </summary>
        public static ObjectStorage Default
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new ObjectStorage(DefaultDirName, UnityPersistentDataPath.Instance);
                }
                return defaultInstance;
            }
        }
        
        private string dir;
        
        private DataPath dataPath;

        public bool EncryptData { get; set; }

        
        private bool isInitDir = false;

        /// <summary>
        /// Reading Dir guarantees the folder exists, so every path built through GetPath can be
        /// written immediately.
        /// </summary>
        private string Dir
        {
            get
            {
                if (!isInitDir)
                {
                    InitDir();
                }

                return dir;
            }
        }

        public string DataPath
        {
            get
            {

                return dataPath.Path;
            }
        }

        /// <summary>
        /// Safe to call repeatedly, because isInitDir skips the existence check after the first
        /// call. It creates DataPath/dir, including missing parent folders.
        /// </summary>
        public void InitDir()
        {
            if (!isInitDir)
            {
                var dirPath = Path.Combine(DataPath, dir);
                
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                isInitDir = true;
            }
        }

        /// <summary>
        /// The key is used as the file name without changes. For example, DataPath "/data", Dir
        /// "ObjectStorage" and key "A.B" give "/data/ObjectStorage/A.B".
        /// </summary>
        private string GetPath(string key)
        {
            return Path.Combine(Path.Combine(DataPath, Dir), key);
        }

        /// <summary>
        /// T is the compile-time type at the call site, not the runtime type of obj, and its full
        /// name becomes the key.
        /// </summary>
        public void Save<T>(T obj)
        {
            Save(typeof(T).FullName, obj);
        }

        /// <summary>
        /// Any existing file for the key is replaced entirely.
        /// </summary>
        public void Save(string key, object obj)
        {
            var json = JsonUtility.ToJson(obj);

            if (EncryptData)
            {
                json = enc.EncryptString(json);
            }
            
            File.WriteAllText(GetPath(key), json);
        }

        /// <summary>
        /// Returns default(T) in two cases: when the file is missing (logged only at Info level),
        /// and when reading, decrypting or parsing throws (always logged as a warning).
        /// </summary>
        public T Load<T>(string key)
        {
            var path = GetPath(key);

            if (File.Exists(path))
            {
                try
                {
                    var json = File.ReadAllText(path);

                    if (EncryptData)
                    {
                        json = enc.DecryptString(json);
                    }

                    return JsonUtility.FromJson<T>(json);
                }
                catch (Exception e)
                {
                    Debug.LogWarningFormat("Fail to parse json for key:{0}", key);
                    Debug.LogWarning(e);
                    return default(T);
                }
            }
            else
            {
                if (StorageLogLevel.LogLevel == LogLevel.Info)
                {
                    Debug.LogFormat("Key:{0} not found", key);
                }
                return default(T);
            }
        }

        public T Load<T>()
        {
            return Load<T>(typeof(T).FullName);
        }

        /// <summary>
        /// Fills the fields of an existing object instead of creating a new one. Returns true only
        /// when the file existed and parsed; otherwise obj is left as it was.
        /// </summary>
        public bool Overwrite(string key, object obj)
        {
            var path = GetPath(key);
            if (File.Exists(path))
            {
                try
                {
                    var json = File.ReadAllText(path);

                    if (EncryptData)
                    {
                        json = enc.DecryptString(json);
                    }
                    
                    JsonUtility.FromJsonOverwrite(json, obj);

                    return true;
                }
                catch (Exception e)
                {
                    Debug.LogWarningFormat("Fail to parse json for key:{0}", key);
                    Debug.LogWarning(e);
                    return false;
                }
            }
            else
            {
                if (StorageLogLevel.LogLevel == LogLevel.Info)
                {
                    Debug.LogFormat("Key:{0} not found", key);
                }
                return false;
            }
        }

        public bool Overwrite<T>(T obj)
        {
            return Overwrite(typeof(T).FullName, obj);
        }

        /// <summary>
        /// Returns false when there is no file for the key.
        /// </summary>
        public bool Remove(string key)
        {
            var path = GetPath(key);
            if (File.Exists(path))
            {
                File.Delete(path);
                return true;
            }
            return false;
        }

        public bool Remove<T>()
        {
            return Remove(typeof(T).FullName);
        }

        /// <summary>
        /// Deletes the folder with all its files, then recreates it empty, so isInitDir stays valid
        /// for later saves.
        /// </summary>
        public bool RemoveAll()
        {
            var dirPath = Path.Combine(DataPath, Dir);

            if (Directory.Exists(dirPath))
            {
                Debug.Log("Remove all object in " + dirPath);
                Directory.Delete(dirPath,true);
                Directory.CreateDirectory(dirPath);
                return true;
            }
            return false;
        }
        
    }
}
