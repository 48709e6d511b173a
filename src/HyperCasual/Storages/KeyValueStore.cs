/*
 * Keeps string values by string key in memory and writes the whole set through an ObjectStorage
 * under its own key. Primitives and strings are stored with ToString; other types are stored as
 * engine JSON and parsed back on read. The dictionary is copied into two parallel lists before
 * serialization and rebuilt from them after loading. With AutoSave on, each Set or Remove saves at
 * once; SetMultiKeysScope delays this to one save. Instances are meant to come from the shared
 * repository, which loads each key once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Storages {
	[Serializable]
	public class KeyValueStore : ISerializationCallbackReceiver {
		/// <summary>
		/// One repository per process, created on first use of Repo.
		/// </summary>
		private static KeyValueStoreRepository repository;

		/// <summary>
		/// Parallel lists exist because the engine serializer does not write dictionaries; keys[i]
		/// pairs with values[i].
		/// </summary>
		[SerializeField] private List<string> keys;
		[SerializeField] private List<string> values;

		/// <summary>
		/// Set and Remove mark the store changed; Save writes only then.
		/// </summary>
		private bool isDirty = false;

		//キーと値を別々にstringで持たせておく
		private Dictionary<string, string> keyValues = new Dictionary<string, string>();
		private string                      key;
		private ObjectStorage               storage;

		private KeyValueStore() {
		}


		/// <summary>
		/// AutoSave starts on, so a plain Set writes to storage immediately.
		/// </summary>
		protected internal KeyValueStore(string key, ObjectStorage storage) {
			this.key         = key;
			this.storage     = storage;
			this.AutoSave    = true;
		}

		/// <summary>
		/// key-valueストアのリポジトリ. このレポジトリから取得するとキャッシュされたインスタンスを返す. 
		/// </summary>
		public static IKeyValueStoreRepository Repo {
			get {
				if (repository == null) {
					repository = new KeyValueStoreRepository(ObjectStorage.Default);
				}

				return repository;
			}
		}

		public bool AutoSave { get; set; }
		
		public IEnumerator<string> Keys => this.keyValues.Keys.GetEnumerator();

		public static KeyValueStore Get(string key = "DefaultKVS") {
			return Repo.Get(key);
		}

		/// <summary>
		/// Unityがストレージからロードするときに特別に実行する処理
		/// </summary>
		public void OnAfterDeserialize() {
			keyValues.Clear();
			// Relies on both lists having equal length; a duplicate key makes Add throw.
			for (var i = 0; i < keys.Count; i++) {
				keyValues.Add(keys[i], values[i]);
			}
		}

		/// <summary>
		/// Unityがストレージにセーブするときに特別に実行する処理
		/// </summary>
		public void OnBeforeSerialize() {
			// Fresh lists each time so no entries from an earlier snapshot remain.
			keys   = new List<string>();
			values = new List<string>();

			foreach (var keyValue in keyValues) {
				keys.Add(keyValue.Key);
				values.Add(keyValue.Value);
			}
		}

		public void Set<T>(string key, T value) {
			// E.g. 42 becomes "42", while a ScoreSet becomes JSON text.
			if (typeof(T).IsPrimitive || typeof(T) == typeof(string)) {
				keyValues[key] = value?.ToString();
			}
			else {
				keyValues[key] = JsonUtility.ToJson(value);
			}

			isDirty = true;

			if (AutoSave) {
				Save();
			}
		}

		public int GetInt(string key, int defaultValue = 0) {
			string value = null;
			if (keyValues.TryGetValue(key, out value)) {
				int val;
				// Missing and unparsable values both give defaultValue, e.g. "abc" gives 0.
				if (int.TryParse(value, out val)) {
					return val;
				}

				return defaultValue;
			}

			return defaultValue;
		}

		public string GetString(string key, string defaultValue = null) {
			string value = null;
			if (keyValues.TryGetValue(key, out value)) {
				return value;
			}

			return defaultValue;
		}

		public float GetFloat(string key, float defaultValue = 0.0f) {
			string value = null;
			if (keyValues.TryGetValue(key, out value)) {
				float val;
				if (float.TryParse(value, out val)) {
					return val;
				}

				return defaultValue;
			}

			return defaultValue;
		}

		public bool GetBool(string key, bool defaultValue = false) {
			string value = null;
			if (keyValues.TryGetValue(key, out value)) {
				bool val;
				if (bool.TryParse(value, out val)) {
					return val;
				}

				return defaultValue;
			}

			return defaultValue;
		}

		/// <summary>
		/// 値を取得
		/// </summary>
		/// <param name="key"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public T Get<T>(string key) {
			if (keyValues.ContainsKey(key)) {
				var t = typeof(T);
				// Only int, long, float, double and bool are parsed; other primitives such as
				// short log an error and give default.
				if (t.IsPrimitive) {
					try {
						if (t == typeof(int)) {
							return (T) (object) int.Parse(keyValues[key]);
						}
						else if (t == typeof(long)) {
							return (T) (object) long.Parse(keyValues[key]);
						}
						else if (t == typeof(float)) {
							return (T) (object) float.Parse(keyValues[key]);
						}
						else if (t == typeof(double)) {
							return (T) (object) double.Parse(keyValues[key]);
						}
						else if (t == typeof(bool)) {
							return (T) (object) bool.Parse(keyValues[key]);
						}
						else {
							Debug.LogError("Unsupported primitive type:" + t);
							return default;
						}
					}
					catch (Exception e) {
						// Parse failures are logged and turned into default rather than thrown.
						Debug.LogError(e);
						return default;
					}
				}
				else if (t == typeof(string)) {
					return (T) (object) keyValues[key];
				}
				else {
					try {
						return JsonUtility.FromJson<T>(keyValues[key]);
					}
					catch (Exception e) {
						Debug.LogError(e);
						return default;
					}
				}
			}

			// A missing key gives default(T): 0, false or null.
			return default;
		}

		/// <summary>
		/// 複数のキーを操作するスコープ
		/// AutoSaveをOFFにしてSaveは一回だけにして処理を高速化
		/// </summary>
		/// <param name="scope"></param>
		public void SetMultiKeysScope(Action scope) {
			// AutoSave is turned back on only if it was on before, and the one Save covers all
			// writes made in the scope.
			if (AutoSave) {
				AutoSave = false;
				scope();
				Save();
				AutoSave = true;
			}
			else {
				scope.Invoke();
				Save();
			}
		}

		public bool HasKey(string key) {
			return keyValues.ContainsKey(key);
		}

		public bool Remove(string key) {
			if (keyValues.ContainsKey(key)) {
				keyValues.Remove(key);
				isDirty = true;

				if (AutoSave) {
					Save();
				}

				return true;
			}

			return false;
		}

		public void Save() {
			if (isDirty) {
				// Writes the whole store under its key, not just the changed entries.
				storage.Save(key, this);
				isDirty = false;
			}
		}

		public void Load() {
			if (isDirty) {
				Debug.LogFormat("KVS:{0} is marked dirty", key);
			}

			// The dirty flag is cleared after loading, so edits made before Load are no longer
			// pending.
			storage.Overwrite(key, this);
			isDirty = false;
		}

		public void RemoveAll() {
			Debug.Log("Remove all keys of KVS:" + key);
			keyValues.Clear();
			// Drops the saved copy too, so a later Save writes only what is set after this.
			storage.Remove(key);
			this.isDirty = false; // 削除したので保存不要
		}
	}
}
