// Stand-in for the Behavior Designer runtime's task classes: Task, Action, Conditional, ParentTask, Composite,
// Interrupt, BehaviorReference and the task attributes. TreeRunner runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public enum AbortType { None, Self, LowerPriority, Both }

    public abstract class Task
    {
        public Behavior Owner { get; set; }

        internal bool running;
        internal TaskStatus lastStatus;

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnEnd() { }
        public virtual void OnBehaviorComplete() { }
        public virtual void OnReset() { }

        public Coroutine StartCoroutine(IEnumerator routine) => Owner.StartCoroutine(routine);
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    /// <summary>A task with children. Left as they are, the hooks run each child once, in order.</summary>
    public abstract class ParentTask : Task
    {
        protected List<Task> children = new List<Task>();
        public List<Task> Children { get => children; set => children = value; }

        internal int nextChild;
        internal readonly List<int> active = new List<int>();
        internal bool childrenDone;
        internal TaskStatus last, result;

        public virtual int MaxChildren() => int.MaxValue;
        public virtual bool CanRunParallelChildren() => false;
        public virtual int CurrentChildIndex() => nextChild;
        public virtual bool CanExecute() => nextChild < children.Count;
        public virtual void OnChildStarted() { }
        public virtual void OnChildStarted(int childIndex) { }
        public virtual void OnChildExecuted(TaskStatus childStatus) { nextChild++; }
        public virtual void OnChildExecuted(int childIndex, TaskStatus childStatus) { }
        public virtual TaskStatus OverrideStatus(TaskStatus status) => status;
        public virtual void OnConditionalAbort(int childIndex) { nextChild = childIndex; }
    }

    public abstract class Composite : ParentTask
    {
        public AbortType abortType;
    }

    /// <summary>Runs its one child until DoInterrupt ends the branch with the given status.</summary>
    public class Interrupt : ParentTask
    {
        internal TaskStatus interruptStatus;

        public override int MaxChildren() => 1;

        public void DoInterrupt(TaskStatus status) => interruptStatus = status;
    }

    /// <summary>Runs the trees of other ExternalBehaviors, one after another, as a part of this tree.</summary>
    public class BehaviorReference : Action
    {
        public ExternalBehavior[] externalBehaviors;

        internal List<Task> roots;
        int index;

        public override void OnAwake()
        {
            roots = new List<Task>();
            var vars = Owner != null ? Owner.GetBehaviorSource() : new BehaviorSource();
            foreach (var e in externalBehaviors ?? new ExternalBehavior[0])
            {
                var root = e != null ? TreeJson.Build(e.tree, Owner, vars) : null;
                if (root != null) roots.Add(root);
            }
        }

        public override void OnStart() => index = 0;

        public override TaskStatus OnUpdate()
        {
            for (; roots != null && index < roots.Count; index++)
            {
                var s = TreeRunner.Tick(roots[index]);
                if (s != TaskStatus.Success) return s;
            }
            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            if (roots != null && index < roots.Count) TreeRunner.Abort(roots[index]);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute
    {
        public readonly string Category;
        public TaskCategoryAttribute(string category) => Category = category;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute
    {
        public readonly string Description;
        public TaskDescriptionAttribute(string description) => Description = description;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskIconAttribute : Attribute
    {
        public readonly string IconPath;
        public TaskIconAttribute(string iconPath) => IconPath = iconPath;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class HelpURLAttribute : Attribute
    {
        public readonly string URL;
        public HelpURLAttribute(string url) => URL = url;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string Tooltip;
        public TooltipAttribute(string tooltip) => Tooltip = tooltip;
    }
}
