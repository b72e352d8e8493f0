/*
 * Two settable LinkedListNode slots, letting one item hold a place in two lists.
 */
using System.Collections.Generic;

namespace SelbeRix.Match3
{
    public interface ILinkedListNode<T>
    {
        LinkedListNode<T> Node { get; set; }
        LinkedListNode<T> NodeEx { get; set; }
    }
}
