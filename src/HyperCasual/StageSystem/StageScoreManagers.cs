/*
 * Factory methods that build score managers for other modes, comparison rules or without the
 * shared user counters.
 */
namespace HyperCasual.StageSystem {
	public class StageScoreManagers {
		/// <summary>
		/// 小さい方がいいタイプの場合に使う
		/// </summary>
		/// <returns></returns>
		public static StageScoreManager CreateLowerIsBetter(string name = StageScoreManager.DefaultKey) {
			// Reversed comparer: the new score becomes best when smaller, e.g. best 30 and new 25
			// gives true.
			return new StageScoreManager(name, (pre, next) => pre > next, Storages.KeyValueStore.Repo);
		}

		public static StageScoreManager CreateForHardMode() {
			return new StageScoreManager("Hard");
		}

		public static StageScoreManager CreateForEasyMode() {
			return new StageScoreManager("Easy");
		}

		public static StageScoreManager CreateForNoCoorperation(string name = StageScoreManager.DefaultKey) {
			// Such a manager records scores but never touches UserDataManager counters.
			return new StageScoreManager(name) {CoorperateWithUserDataManager = false, CoorperateWithAnalyticsManager = false};
		}
	}
}
