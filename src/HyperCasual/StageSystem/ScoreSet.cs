/*
 * Per-stage record of plays, clears, scores and continues, serialized as JSON into a stage store.
 * The isStartStageCalled flag lets the clear or fail call skip counting a play that StartStage
 * already counted.
 */
using System;

namespace HyperCasual.StageSystem {
	[Serializable]
	public class ScoreSet {
		/// <summary>
		/// プレイ回数
		/// </summary>
		public int playCount;

		/// <summary>
		/// クリア回数
		/// </summary>
		public int clearCount;
		
		/// <summary>
		/// 直近のスコア
		/// </summary>
		public long lastScore;
		public int lastContinueCount;
		
		/// <summary>
		/// クリアした際のスコア合計 
		/// </summary>
		public long totalScore;
		public int totalContinueCount;

		/// <summary>
		/// 自己べスト
		/// </summary>
		public long bestScore;

		/// <summary>
		/// StartStageメソッドが呼ばれたかどう
		/// </summary>
		public bool isStartStageCalled;

		/// <summary>
		/// totalScore only grows together with clearCount, so with no clears this is 0/0 in double,
		/// giving NaN rather than an exception.
		/// </summary>
		public double AverageScore {
			get { return (double) totalScore / clearCount; }
		}
	}
}
