// Stand-in for the Behavior Designer runtime's task execution: ticks a tree of tasks through their lifecycle,
// asking each parent (CanExecute, CurrentChildIndex, OnChildStarted/Executed, OverrideStatus) what runs next.
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
    internal static class TreeRunner
    {
        internal static IEnumerable<Task> All(Task t)
        {
            if (t == null) yield break;
            yield return t;
            if (t is ParentTask p)
                foreach (var c in p.Children)
                    foreach (var x in All(c)) yield return x;
            if (t is BehaviorReference r && r.roots != null)
                foreach (var root in r.roots)
                    foreach (var x in All(root)) yield return x;
        }

        internal static TaskStatus Tick(Task t)
        {
            if (!t.running)
            {
                t.running = true;
                if (t is ParentTask p0)
                {
                    p0.nextChild = 0;
                    p0.active.Clear();
                    p0.childrenDone = false;
                    p0.last = TaskStatus.Success;
                }
                if (t is Interrupt i0) i0.interruptStatus = TaskStatus.Inactive;
                t.OnStart();
            }
            var s = t is ParentTask p ? TickParent(p) : t.OnUpdate();
            if (s != TaskStatus.Running && t.running)
            {
                t.running = false;
                t.lastStatus = s;
                t.OnEnd();
            }
            return s;
        }

        /// <summary>Ends a running task and its running children, as an interruption does.</summary>
        internal static void Abort(Task t)
        {
            if (t == null || !t.running) return;
            if (t is ParentTask p)
            {
                foreach (int i in p.active) Abort(p.Children[i]);
                p.active.Clear();
            }
            t.running = false;
            t.OnEnd();
        }

        /// <summary>
        /// When its children are done a parent's own OnUpdate may still hold it Running. A parent running its children one at
        /// a time hears OnChildStarted() / OnChildExecuted(status); one running them in parallel the forms with the child's index.
        /// </summary>
        static TaskStatus TickParent(ParentTask p)
        {
            if (p is Interrupt it && it.interruptStatus != TaskStatus.Inactive)
            {
                foreach (int i in p.active) Abort(p.Children[i]);
                p.active.Clear();
                return it.interruptStatus;
            }
            if (!p.childrenDone)
            {
                var s = p.CanRunParallelChildren() ? TickParallel(p) : TickSequence(p);
                if (s == TaskStatus.Running) return s;
                p.childrenDone = true;
                p.result = s;
            }
            return p.OnUpdate() == TaskStatus.Running ? TaskStatus.Running : p.result;
        }

        static TaskStatus TickSequence(ParentTask p)
        {
            while (true)
            {
                if (p.active.Count == 0)
                {
                    int i = p.CanExecute() ? p.CurrentChildIndex() : -1;
                    if (i < 0 || i >= p.Children.Count) return p.OverrideStatus(p.last);
                    p.active.Add(i);
                    p.OnChildStarted();
                }
                else if (ConditionalAbort(p)) continue;
                int c = p.active[0];
                var s = Tick(p.Children[c]);
                if (s == TaskStatus.Running) return s;
                p.active.Clear();
                p.last = s;
                p.OnChildExecuted(s);
            }
        }

        static TaskStatus TickParallel(ParentTask p)
        {
            while (p.CanExecute())
            {
                int i = p.CurrentChildIndex();
                if (i < 0 || i >= p.Children.Count || p.active.Contains(i)) break;
                p.active.Add(i);
                p.OnChildStarted(i);
            }
            foreach (int i in p.active.ToArray())
            {
                var s = Tick(p.Children[i]);
                if (s == TaskStatus.Running) continue;
                p.active.Remove(i);
                p.last = s;
                p.OnChildExecuted(i, s);
            }
            if (p.active.Count == 0 && !p.CanExecute()) return p.OverrideStatus(p.last);
            var r = p.OverrideStatus(TaskStatus.Running);
            if (r != TaskStatus.Running)
            {
                foreach (int i in p.active) Abort(p.Children[i]);
                p.active.Clear();
            }
            return r;
        }

        /// <summary>
        /// Before the running child ticks again, the conditionals already passed are run afresh: those of this
        /// composite (abort Self / Both) and of an earlier sibling composite (LowerPriority / Both). When one
        /// changes its answer, the running child ends and the parent goes back to that child index.
        /// </summary>
        static bool ConditionalAbort(ParentTask p)
        {
            int c = p.active[0];
            var own = (p as Composite)?.abortType ?? AbortType.None;
            for (int j = 0; j < c; j++)
            {
                var ch = p.Children[j];
                bool changed = false;
                if (ch is Conditional && (own == AbortType.Self || own == AbortType.Both))
                    changed = Changed(ch);
                else if (ch is Composite cc && (cc.abortType == AbortType.LowerPriority || cc.abortType == AbortType.Both))
                    foreach (var g in cc.Children)
                        if (g is Conditional && Changed(g)) changed = true;
                if (!changed) continue;
                Abort(p.Children[c]);
                p.active.Clear();
                p.OnConditionalAbort(j);
                return true;
            }
            return false;
        }

        static bool Changed(Task cond)
        {
            var before = cond.lastStatus;
            cond.OnStart();
            var s = cond.OnUpdate();
            cond.OnEnd();
            cond.lastStatus = s;
            return s != before;
        }
    }
}
