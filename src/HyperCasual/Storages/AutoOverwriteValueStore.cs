/*
 * Stores values in a key-value store, keeping an existing value unless an overwrite checker allows
 * the new one. The checker is found per key first and then by value type. Every accepted write
 * saves the store at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Storages {
	/// <summary>
	/// 自動上書きするkey-valueストア
	/// </summary>
	public class AutoOverwriteValueStore {
		private static  AutoOverwriteValueStore          defaultInstance;
		private         KeyValueStore                    keyValueStore;
		
		/// <summary>
		/// Checkers are kept as object because each key may hold a checker for a different T.
		/// </summary>
		private readonly Dictionary<string, object>      overwriteCheckers = new Dictionary<string, object>();
		/// <summary>
		/// Type-keyed fallbacks; the constructor fills them for int, long, float, double and
		/// string.
		/// </summary>
		readonly         Dictionary<Type, object>        defaultChckers    = new Dictionary<Type, object>();

		public AutoOverwriteValueStore(KeyValueStore kvs) {
			this.keyValueStore = kvs;
			
			SetDefaultChecker(OverwriteCheckers.IntGreater);
			SetDefaultChecker(OverwriteCheckers.LongGreater);
			SetDefaultChecker(OverwriteCheckers.FloatGreater);
			SetDefaultChecker(OverwriteCheckers.DoubleGreater);
			SetDefaultChecker(OverwriteCheckers.StringNotSame);
		}

		public static AutoOverwriteValueStore Default {
			get {
				if (defaultInstance == null) {
					// Wraps the repository's cached "DefaultKVS" store, so other users of that
					// store see the same data.
					defaultInstance = new AutoOverwriteValueStore(KeyValueStore.Get("DefaultKVS"));
				}

				return defaultInstance;
			}
		}

		public void SetDefaultChecker<T>(OverwriteChecker<T> checker) {
			defaultChckers[typeof(T)] = checker;
		}


		public void RegisterChecker<T>(string key, OverwriteChecker<T> checker) {
			overwriteCheckers[key] = checker;
		}


		public T Get<T>(string key) {
			return keyValueStore.Get<T>(key);
		}

		public bool Set<T>(string key, T v) {
			// A key's checker wins over the type default; if it was registered for another T, the
			// as-cast yields null and the overload throws.
			OverwriteChecker<T> overwriteChecker = overwriteCheckers.ContainsKey(key)
				? overwriteCheckers[key] as OverwriteChecker<T>
				: GetDefaultChecker<T>();

			return Set(key, v, overwriteChecker);
		}

		/// <summary>
		/// チェッカーを渡して値をセットする
		/// </summary>
		/// <param name="key"></param>
		/// <param name="v"></param>
		/// <param name="checker"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		/// <exception cref="Exception"></exception>
		public bool Set<T>(string key, T v, OverwriteChecker<T> checker) {
			// Null also arrives when T has no default checker, e.g. a bool or custom struct
			// without a registered checker.
			if (checker == null) {
				throw new Exception("OverwriterChcker's type and passed value type aren't match'");
			}

			// A key's first value is always stored; only later writes go through the checker.
			if (keyValueStore.HasKey(key)) {
				var preValue = keyValueStore.Get<T>(key);
				// The previous value is read back as T, so a value stored under another type may
				// parse to default before the comparison.
				if (checker.NeedOverwrite(preValue, v)) {
					if (StorageLogLevel.LogLevel == LogLevel.Vorbose) {
						Debug.LogFormat("Update value for {0} to {1}", key, v);
					}

					keyValueStore.Set(key, v);
					// Save is a no-op if AutoSave already wrote it, since the dirty flag is
					// cleared by then.
					keyValueStore.Save();
					return true;
				}
				else {
					return false;
				}
			}
			else {
				if (StorageLogLevel.LogLevel == LogLevel.Vorbose) {
					Debug.LogFormat("Save value for {0} to {1}", key, v);
				}

				keyValueStore.Set(key, v);
				keyValueStore.Save();
				return true;
			}
		}

		public bool Remove(string key) {
			return keyValueStore.Remove(key);
		}
	
		private OverwriteChecker<T> GetDefaultChecker<T>() {
			return defaultChckers.ContainsKey(typeof(T)) ? (OverwriteChecker<T>) defaultChckers[typeof(T)] : null;
		}

		public void RemoveAll() {
			keyValueStore.RemoveAll();
		}
	}
}
