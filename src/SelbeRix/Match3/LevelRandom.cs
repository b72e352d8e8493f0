/*
 * Chooses the seed for one level and wraps a generator built from it, so draws made through
 * NextInt follow that seed. Setup must run after LevelController.ReplayData is assigned.
 */
using System;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 关卡随机数种子管理器
    /// </summary>
    public class LevelRandom : PBDataHandler<PBSeedInfo>
    {
        public LevelRandom(PBSeedInfo data)
            : base(data)
        {
        }

        public uint Seed { get { return this._seed; } }
        private MtRandom _random;
        private uint _seed;

        public void Setup()
        {
            this._seed = 10034;
            //回放中的固定种子
            if (LevelController.Inst.ReplayData != null)//回放数据管理器
            {
                //种子是回放里的，
                this._seed = LevelController.Inst.ReplayData.seed;
            }
            else//本局游戏的种子
            {
                //读取配置的随机种子策略
                if (this.Data.fixed_seed > 0)//固定种子
                {
                    this._seed = this.Data.fixed_seed;
                }
                else if (this.Data.alternative_seed != null && this.Data.alternative_seed.Count > 0)
                {
                    // Picks one configured seed uniformly; Unity's integer Range excludes the
                    // upper bound, so every index is valid.
                    int idx = UnityEngine.Random.Range(0, this.Data.alternative_seed.Count);
                    this._seed = this.Data.alternative_seed[idx].seed;
                }
                else//整个整数范围随机种子
                {
                    // Range excludes Int32.MaxValue, so the seed lies in 0 to Int32.MaxValue - 1
                    // and the cast to uint never wraps.
                    this._seed = (uint)UnityEngine.Random.Range(0, Int32.MaxValue);
                }

                // Only seeds picked in this branch are checked; a zero seed becomes the current
                // millisecond, 0 to 999, while a replay seed is used as recorded.
                if (this._seed == 0)
                {
                    DateTime dateTime = DateTime.Now;
                    this._seed = (uint)dateTime.Millisecond;

                }

            }
            this._random = new MtRandom(this._seed);

            DebugWrapper.GetInstance().LogWarning("--------------------current level seed = " + this._seed);
        }

        /// <summary>
        /// 取得指定范围内的随机数
        /// 与UnityEngine.Random.Range接口类似，不同之处是本随机数是特定根据特定的种子算法得到，可保证随机数的一致性
        /// </summary>
        /// <param name="val">范围上限</param>
        /// <returns></returns>
        public uint NextInt(uint val)
        {
            // Uses the generator built in Setup, so Setup must run first.
            return _random.nextInt(val);
        }
    }
}
