/*
 * Base class for serializable data that saves to the shared default ObjectStorage and reloads by
 * overwriting its own fields in place.
 */
using System;

using UnityEngine;

namespace HyperCasual.Storages
{
    [Serializable]
    public abstract class  StorageableObject
    {
        protected StorageableObject()
        {
        }

        public void Save()
        {
            ObjectStorage.Default.Save(this);
        }

        public void Load()
        {
            ObjectStorage.Default.Overwrite(this);
        }
    }

}
