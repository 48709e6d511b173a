/*
 * Singleton base for stage generation, placed under the Manager node in Awake. Its hooks do
 * nothing here; subclasses fill them in and set NextFloorPos.
 */
using UnityEngine;

namespace Dralavel
{
    public class StageManager : SingletonMonoBehaviour<StageManager>
    {
        /// <summary>
        /// Only this class and its subclasses can set it; here it stays at the default zero vector.
        /// </summary>
        public Vector3 NextFloorPos
        {
            get;
            protected set;
        }

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Manager);
        }

        /// <summary>
        /// 有限設計の場合、捨てるchunkの情報を入れるのに使用する
        /// </summary>
        public virtual void CreateStage()
        {

        }

        /// <summary>
        /// 無限設計の場合、１回目のchunkを生成するのに使用する
        /// </summary>
        public virtual void CreateInfiniteStage()
        {

        }

        public virtual void CreateNextFloor()
        {

        }

        public virtual void UpdateCurrentProgress(int floorId)
        {

        }

    }
}
