/*
 * Two base classes for level listeners, one carrying a config data object. Each registers itself
 * with LevelController.Inst in its constructor, so they may only be built once the controller
 * exists. Every hook is an empty virtual, and neither class ever calls Remove.
 */
using UnityEngine;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public abstract class LevelListenerBindPBData<TPBData> : PBDataHandler<TPBData>, ILevelListener
    {
        public LevelListenerBindPBData(TPBData data)
            : base(data)
        {
            LevelController.Inst.Add(this);
        }

        public virtual void Setup()
        {

        }

        public virtual void Pause()
        {

        }

        public virtual void Resume()
        {

        }

        public virtual void Start()
        {

        }

        public virtual void Stop()
        {

        }
    }

    public abstract class LevelListener : ILevelListener
    {
        public LevelListener()
        {
            LevelController.Inst.Add(this);
        }

        public virtual void Setup()
        {

        }

        public virtual void Pause()
        {

        }

        public virtual void Resume()
        {

        }

        public virtual void Start()
        {

        }

        public virtual void Stop()
        {

        }
    }
}
