/*
 * Records per-stage score sets and last, latest-cleared and highest-cleared stage IDs for one
 * named mode. Stage records go into key-value stores grouped by hundreds of stage IDs, loaded
 * lazily and cached per manager. The stage IDs live in a separate store named after the mode.
 * StartStage, Fail and Success each read the stage's ScoreSet, update it, write it back and then
 * update the stage IDs. Each write sits in a scope so the store saves once.
 */
using System;
using System.Collections.Generic;
using HyperCasual.Storages;
using HyperCasual.User;

namespace HyperCasual.StageSystem {
	public class StageScoreManager {
		/// <summary>
		/// Name used by the shared Default instance, so its stores are keyed "Normal.…".
		/// </summary>
		public const       string DefaultKey               = "Normal";
		private static     StageScoreManager instance;
		
		private            KeyValueStore                metaDataStore;
		/// <summary>
		/// Called as isBetterScore(currentBest, newScore); true replaces the best.
		/// </summary>
		private readonly   Func<long, long, bool>       isBetterScore;
		
		private readonly   IKeyValueStoreRepository     kvsRepository;
		private readonly   string                       name;
		
		private const      string                       LastPlayStageIDKey   = "LastPlayStageID";
		private const      string                       LastClearStageIDKey  = "LastClearStageID";
		private const      string                       MaxClearStageIDKey   = "MaxClearStageID";
		private const      string                       DataSuffix           = ".Data";


		/// <summary>
		/// Default comparer keeps the higher score as best, e.g. best 100 and new 150 gives true.
		/// </summary>
		public StageScoreManager(string name) : this(name, (pre, next) => pre < next, KeyValueStore.Repo) {
			
		}

		/// <summary>
		/// Cache from group key to store, so each group is fetched from the repository once per
		/// manager.
		/// </summary>
		private Dictionary<string, KeyValueStore> scoreStores = new Dictionary<string, KeyValueStore>();

		public StageScoreManager(string name, Func<long, long, bool> isBetterScore,
			IKeyValueStoreRepository keyValueStoreRepository) {
			this.name               = name;
			this.isBetterScore      = isBetterScore;
			this.kvsRepository      = keyValueStoreRepository;
			this.CoorperateWithUserDataManager = true;
			this.CoorperateWithAnalyticsManager = true;

			// Holds only the three stage-ID entries, separate from the score stores.
			metaDataStore = kvsRepository.Get(name + ".MetaData");
		}

		/// <summary>
		/// Lazily created on first access; not locked, so first use is expected from one thread.
		/// </summary>
		public static StageScoreManager Default {
			get {
				if (instance == null) {
					instance = new StageScoreManager(DefaultKey);
				}

				return instance;
			}
		}

		public string Name => name;

		/// <summary>
		/// UserDataManagerと協調動作するかどうか
		/// プレイ回数をUserDataManagerと共有する。
		/// </summary>
		public bool CoorperateWithUserDataManager { get; set; }

		public bool CoorperateWithAnalyticsManager { get; set; }

		/// <summary>
		/// 最後にスタートまたはつまづいたステージ番号
		/// </summary>
		public int LastPlayStageID {
			get { return this.metaDataStore.GetInt(LastPlayStageIDKey, 0); }
			set { this.metaDataStore.Set(LastPlayStageIDKey, value); }
		}


		/// <summary>
		/// 最後にクリアした番号
		/// </summary>
		public int LastClearStageID {
			get { return this.metaDataStore.GetInt(LastClearStageIDKey, 0); }
			set { this.metaDataStore.Set(LastClearStageIDKey, value); }
		}


		/// <summary>
		/// 最大クリアステージ番号
		/// </summary>
		public int MaxClearStageID {
			get { return this.metaDataStore.GetInt(MaxClearStageIDKey, 0); }
			set { this.metaDataStore.Set(MaxClearStageIDKey, value); }
		}

		/// <summary>
		/// Groups 100 IDs per store: stageId 250 gives 250/100*100 = 200, so "Normal.Til200"; 0–99
		/// share "Normal.Til0".
		/// </summary>
		protected virtual string ToKVSKey(int stageId) {
			// 100ステージことにストレージを分ける.
			return this.name + ".Til" + (stageId / 100) * 100;
		}

		private KeyValueStore GetStore(int stageId) {
			string key = ToKVSKey(stageId);
			if (this.scoreStores.ContainsKey(key)) {
				return this.scoreStores[key];
			}

			// The repository key prefixes the name again, e.g. "Normal.Normal.Til200", while the
			// cache uses the unprefixed key.
			KeyValueStore store = this.kvsRepository.Get(this.name + "." + key);
			this.scoreStores[key] = store;
			return store;
		}

		private string GetStageName(int stageId) {
			return string.Format("{0}:{1:000000}", this.name, stageId);
		}


		/// <summary>
		/// ステージをはじめる
		/// </summary>
		/// <param name="stageId"></param>
		public void StartStage(int stageId) {
			// Inside a group store each ScoreSet sits under the bare stage ID, e.g. "250".
			var store = GetStore(stageId);
			var key   = stageId.ToString();
			
			ScoreSet scoreSet = null;
			if (store.HasKey(key)) {
				scoreSet = store.Get<ScoreSet>(key);
				// Counts the play here and sets the flag so the following Fail or Success does not
				// count it again.
				scoreSet.playCount++;
				scoreSet.isStartStageCalled = true;
			}
			else {
				scoreSet                    = new ScoreSet();
				scoreSet.playCount          = 1;
				scoreSet.isStartStageCalled = true;
			}

			// The stage store and the stage-ID store are saved separately, not as one unit.
			store.SetMultiKeysScope(() => { store.Set(key, scoreSet); });
			metaDataStore.SetMultiKeysScope(() => { LastPlayStageID = stageId; });
		}

		/// <summary>
		/// ステージにつまづいた
		/// </summary>
		/// <param name="stageId"></param>
		public void Fail(int stageId) {
			var store = GetStore(stageId);
			var key   = stageId.ToString();
			
			ScoreSet scoreSet = null;
			if (store.HasKey(key)) {
				scoreSet = store.Get<ScoreSet>(key);
				// A fail without a prior StartStage still counts as one play; e.g. StartStage then
				// Fail leaves playCount 1, two bare Fails give 2.
				if (!scoreSet.isStartStageCalled) {
					scoreSet.playCount++;
				}
				// Clearing the flag makes the next StartStage-less result count as a new play.
				scoreSet.isStartStageCalled = false;
			}
			else {
				scoreSet                    = new ScoreSet();
				scoreSet.clearCount         = 0;
				scoreSet.playCount          = 1;
				scoreSet.isStartStageCalled = false;
			}

			store.SetMultiKeysScope(() => { store.Set(key, scoreSet); });
			metaDataStore.SetMultiKeysScope(() => { LastPlayStageID = stageId; });

			if (CoorperateWithUserDataManager) {
				UserDataManager.Instance.IncrementGamePlayCount();
			}
		}

		/// <summary>
		/// ステージクリアした際に呼びます。
		/// </summary>
		/// <param name="stageId">クリアしたステージID</param>
		/// <param name="score">スコア</param>
		/// <param name="continueCount">コンティニュー回数</param>
		/// <returns>このスコアは自己ベストかどうか</returns>
		public bool Success(int stageId, long score, int continueCount) {
			var store = GetStore(stageId);
			var key   = stageId.ToString();
			
			ScoreSet scoreSet   = null;
			bool     isBestScore = false;
			if (store.HasKey(key)) {
				scoreSet = store.Get<ScoreSet>(key);
				// Every clear adds to the totals, so AverageScore is totalScore over clearCount.
				scoreSet.clearCount++;
				scoreSet.lastScore         =  score;
				scoreSet.totalScore        += score;
				scoreSet.totalContinueCount += continueCount;
				scoreSet.lastContinueCount =  continueCount;
				if (!scoreSet.isStartStageCalled) {
					scoreSet.playCount++;
				}
				scoreSet.isStartStageCalled = false;

				// Only an existing record goes through the comparer; a new record takes score as
				// best directly.
				if (isBetterScore(scoreSet.bestScore, score)) {
					scoreSet.bestScore = score;
					isBestScore        = true;
				}
			}
			else {
				scoreSet                    = new ScoreSet();
				scoreSet.clearCount         = 1;
				scoreSet.playCount          = 1;
				scoreSet.lastScore          = score;
				scoreSet.totalScore         = score;
				scoreSet.bestScore          = score;
				scoreSet.lastContinueCount  = continueCount;
				scoreSet.totalContinueCount = continueCount;
				// A clear that creates the record is the first best score.
				scoreSet.isStartStageCalled = false;
				isBestScore                 = true;
			}

			store.SetMultiKeysScope(() => { store.Set(key, scoreSet); });
			metaDataStore.SetMultiKeysScope(() => {
				LastPlayStageID = stageId;
				LastClearStageID = stageId;
				// MaxClearStageID only grows, while LastClearStageID follows the latest clear even
				// if lower.
				if (MaxClearStageID < stageId) {
					MaxClearStageID = stageId;
				}
			});

			if (this.CoorperateWithUserDataManager) {
				UserDataManager.Instance.IncrementGamePlayCount();
				// The shared user counters are bumped only when the manager cooperates with
				// UserDataManager.
				UserDataManager.Instance.IncrementContinueCount(continueCount);
			}

			return isBestScore;
		}

		/// <summary>
		/// ステージのスコアセットを持っているかどうか
		/// </summary>
		/// <param name="stageId"></param>
		/// <returns>持っていたらtrue</returns>
		public bool HasScoreSet(int stageId) {
			var store = GetStore(stageId);
			var key   = stageId.ToString();

			return store.HasKey(key);
		}

		/// <summary>
		/// ステージのスコアセットを取得する
		/// </summary>
		/// <param name="stageId"></param>
		/// <returns></returns>
		public ScoreSet GetScoreSet(int stageId) {
			var store = GetStore(stageId);

			// Returns null when the stage was never started, failed or cleared.
			return store.HasKey(stageId.ToString()) ?
				store.Get<ScoreSet>(stageId.ToString())
				: null;
		}

		/// <summary>
		/// ステージのベストスコアを取得する
		/// </summary>
		/// <param name="stageId">ステージID</param>
		/// <paramref name="defaultValue">もしスコアが登録されていなかったらデフォルト値を返す</paramref>
		/// <returns></returns>
		public long GetBestScore(int stageId, long defaultValue = 0L) {
			var set = GetScoreSet(stageId);
			// Falls back to defaultValue only when no record exists, not when bestScore is zero.
			return set?.bestScore ?? defaultValue;
		}

		public void SaveStageData(int stageId, object data) {
			KeyValueStore store = GetStore(stageId);
			// Extra data shares the group store but uses "250.Data" next to the "250" score key;
			// with AutoSave on it is saved immediately.
			store.Set(stageId + DataSuffix, data);
		}

		public T LoadStageData<T>(int stageId) {
			KeyValueStore store = GetStore(stageId);
			// Returns default(T) when nothing was saved for the stage or the JSON fails to parse.
			return store.Get<T>(stageId + DataSuffix);
		}

		public void DeleteStageData(int stageId) {
			KeyValueStore store = GetStore(stageId);
			store.Remove(stageId + DataSuffix);
		}
	}
}
