/*
 * Caches one loaded KeyValueStore per key so all callers asking for a key share one instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Storages {
	public class KeyValueStoreRepository : IKeyValueStoreRepository {
		private ObjectStorage                    objectStorage;
		private Dictionary<string, KeyValueStore> keyValueStores;

		public KeyValueStoreRepository(ObjectStorage objectStorage) {
			this.objectStorage = objectStorage;
		}

		public KeyValueStore Get(string key) {
			// The cache is created on first Get rather than in the constructor.
			if (this.keyValueStores == null) {
				this.keyValueStores = new Dictionary<string, KeyValueStore>();
			}

			if (keyValueStores.ContainsKey(key)) {
				return keyValueStores[key];
			}

			var store = new KeyValueStore(key, objectStorage);
			// Loaded once when first requested; later calls return the cached instance without
			// reloading.
			store.Load();

			this.keyValueStores[key] = store;
			return store;
		}
	}
}
