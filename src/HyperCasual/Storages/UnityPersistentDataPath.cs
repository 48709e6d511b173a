/*
 * Supplies Unity's persistent data folder as a DataPath through a single shared instance with a
 * private constructor.
 */
using UnityEngine;

namespace HyperCasual.Storages
{
    public class UnityPersistentDataPath: DataPath
    {
        public static readonly  UnityPersistentDataPath Instance = new UnityPersistentDataPath();
        
        private UnityPersistentDataPath()
        {

        }
        
        
        /// <summary>
        /// Static cache, so Application.persistentDataPath is queried only once, on the first read
        /// of Path.
        /// </summary>
        private static string path = null;
        public string Path
        {
            get
            {
                if (path == null)
                {
                    path = Application.persistentDataPath;
                }

                return path;
            }
        }
    }
}
