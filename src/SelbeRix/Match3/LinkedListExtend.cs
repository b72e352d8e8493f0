/*
 * Extension methods that add an element to a LinkedList and store the returned node on the
 * element. The two separate handles, Node and NodeEx, let one element sit in two lists and be
 * removed in constant time.
 */
using System.Collections.Generic;
using App.ClassExtensions;

namespace SelbeRix.Match3
{
    public static class LinkedListExtend
    {
        public static T AddNode<T>(this LinkedList<T> inst, T t) where T : ILinkedListNode<T>
        {
            t.Node = inst.AddLast(t);
            return t;
        }


        public static void RemoveNode<T>(this LinkedList<T> inst, T t) where T : ILinkedListNode<T>
        {
            // Removing twice does nothing because the handle is cleared; the handle must belong to
            // this list, as LinkedList.Remove throws for a node from another list.
            if (t.Node != null)
            {
                inst.Remove(t.Node);
                t.Node = null;
            }
        }

        public static T AddNodeEx<T>(this LinkedList<T> inst, T t) where T : ILinkedListNode<T>
        {
            t.NodeEx = inst.AddLast(t);
            return t;
        }


        public static void RemoveNodeEx<T>(this LinkedList<T> inst, T t) where T : ILinkedListNode<T>
        {
            if (t.NodeEx != null)
            {
                inst.Remove(t.NodeEx);
                t.NodeEx = null;
            }
        }
    }
}
