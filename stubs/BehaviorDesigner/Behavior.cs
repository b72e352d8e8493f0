// Stand-in for the Behavior Designer runtime's Behavior / BehaviorTree components, ExternalBehavior and
// BehaviorSource. The tree is the JSON text in `tree` (README.md); the component ticks it once a frame in Update.
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorSource
    {
        internal Behavior owner;
        internal bool awoken;

        public Task RootTask { get; set; }
        public List<SharedVariable> Variables { get; } = new List<SharedVariable>();

        public SharedVariable GetVariable(string name) => Variables.Find(v => v.Name == name);

        /// <summary>A variable of the same type keeps its identity (tasks bound to it see the value); else it is replaced.</summary>
        public void SetVariable(string name, SharedVariable item)
        {
            var old = GetVariable(name);
            if (old != null && item != null && old.GetType() == item.GetType())
            {
                old.SetValue(item.GetValue());
                return;
            }
            if (old != null) Variables.Remove(old);
            if (item == null) return;
            item.Name = name;
            item.IsShared = true;
            Variables.Add(item);
        }
    }

    public class ExternalBehavior : ScriptableObject
    {
        public string tree;
        BehaviorSource source;

        public BehaviorSource GetBehaviorSource()
        {
            if (source == null)
            {
                source = new BehaviorSource();
                source.RootTask = TreeJson.Build(tree, null, source);
            }
            return source;
        }
    }

    public abstract class Behavior : MonoBehaviour
    {
        public delegate void BehaviorHandler(Behavior behavior);

        public event BehaviorHandler OnBehaviorStart;
        public event BehaviorHandler OnBehaviorRestart;
        public event BehaviorHandler OnBehaviorEnd;

        public string tree;
        [SerializeField] bool startWhenEnabled = true;
        [SerializeField] bool restartWhenComplete;
        [SerializeField] bool resetValuesOnRestart;
        [SerializeField] ExternalBehavior externalBehavior;

        BehaviorSource source;
        bool running;

        public bool StartWhenEnabled { get => startWhenEnabled; set => startWhenEnabled = value; }
        public bool RestartWhenComplete { get => restartWhenComplete; set => restartWhenComplete = value; }
        public bool ResetValuesOnRestart { get => resetValuesOnRestart; set => resetValuesOnRestart = value; }
        public TaskStatus ExecutionStatus { get; private set; }

        public ExternalBehavior ExternalBehavior
        {
            get => externalBehavior;
            set
            {
                DisableBehavior();
                externalBehavior = value;
                source = null;
            }
        }

        /// <summary>This component's own copy of the tree, built on first use (a clone builds its own).</summary>
        public BehaviorSource GetBehaviorSource()
        {
            if (source == null || source.owner != this)
            {
                source = new BehaviorSource { owner = this };
                source.RootTask = TreeJson.Build(externalBehavior != null ? externalBehavior.tree : tree, this, source);
            }
            return source;
        }

        public SharedVariable GetVariable(string name) => GetBehaviorSource().GetVariable(name);
        public void SetVariable(string name, SharedVariable item) => GetBehaviorSource().SetVariable(name, item);

        public void SetVariableValue(string name, object value)
        {
            var v = GetVariable(name);
            if (v != null) v.SetValue(value);
        }

        protected void Start()
        {
            if (startWhenEnabled) EnableBehavior();
        }

        protected void Update()
        {
            // Each component drives its own tree here, unlike Behavior Designer, where one
            // BehaviorManager ticks all running trees.
            if (running) Tick();
        }

        public void EnableBehavior()
        {
            var src = GetBehaviorSource();
            if (running || src.RootTask == null) return;
            if (!src.awoken)
            {
                src.awoken = true;
                // Lazy walk: a BehaviorReference builds its trees in OnAwake and the walk then wakes them too.
                foreach (var t in TreeRunner.All(src.RootTask)) t.OnAwake();
            }
            running = true;
            ExecutionStatus = TaskStatus.Running;
            OnBehaviorStart?.Invoke(this);
        }

        /// <summary>Paused, the tree stops ticking where it is; else its running tasks end and the behaviour ends.</summary>
        public void DisableBehavior(bool pause = false)
        {
            if (!running) return;
            running = false;
            if (pause) return;
            TreeRunner.Abort(source.RootTask);
            ExecutionStatus = TaskStatus.Inactive;
            Complete();
        }

        void Tick()
        {
            var s = TreeRunner.Tick(source.RootTask);
            if (s == TaskStatus.Running || !running) return;
            running = false;
            ExecutionStatus = s;
            Complete();
            if (!restartWhenComplete) return;
            if (resetValuesOnRestart)
            {
                source.RootTask = TreeJson.Build(externalBehavior != null ? externalBehavior.tree : tree, this, source);
                source.awoken = false;
            }
            EnableBehavior();
            OnBehaviorRestart?.Invoke(this);
        }

        void Complete()
        {
            foreach (var t in new List<Task>(TreeRunner.All(source.RootTask))) t.OnBehaviorComplete();
            OnBehaviorEnd?.Invoke(this);
        }
    }

    public class BehaviorTree : Behavior { }
}
