/*
 * Keeps an ordered list of callbacks with no duplicates, for zero to three arguments. A dictionary
 * maps each delegate to its linked-list node, so Add and Remove do not scan the list. Call invokes
 * the callbacks in the order they were added.
 */
using System;
using System.Collections.Generic;

//OPTIMISED DELEGATE CALLS

namespace TMPro
{
    public class FastAction
    {
        /// <summary>
        /// The list holds invocation order and lookup holds each delegate's node; the two are
        /// always changed together.
        /// </summary>
        LinkedList<Action> delegates = new LinkedList<Action>();
        Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();

        public void Add(Action rhs)
        {
            // Equal delegates (same target and method) count as duplicates and are ignored; a null
            // delegate throws from the dictionary.
            if (lookup.ContainsKey(rhs))
                return;

            // AddLast returns the new node, which is stored so Remove can unlink it without a
            // search.
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(Action rhs)
        {
            LinkedListNode<Action> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call()
        {
            // Next is read after the callback runs, so a callback that removes its own entry ends
            // the pass early, because a removed node's Next is null.
            for (var node = delegates.First; node != null; node = node.Next)
                node.Value();
        }
    }

    /// <summary>
    /// Same scheme as FastAction, passing one argument to every callback.
    /// </summary>
    public class FastAction<A>
    {
        LinkedList<Action<A>> delegates = new LinkedList<Action<A>>();
        Dictionary<Action<A>, LinkedListNode<Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>>();

        public void Add(Action<A> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;

            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(Action<A> rhs)
        {
            LinkedListNode<Action<A>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a)
        {
            for (var node = delegates.First; node != null; node = node.Next)
                node.Value(a);
        }
    }

    /// <summary>
    /// Same scheme, passing two arguments.
    /// </summary>
    public class FastAction<A, B>
    {
        LinkedList<Action<A, B>> delegates = new LinkedList<Action<A, B>>();
        Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>> lookup = new Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>>();

        public void Add(Action<A, B> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;

            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(Action<A, B> rhs)
        {
            LinkedListNode<Action<A, B>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b)
        {
            for (var node = delegates.First; node != null; node = node.Next)
                node.Value(a, b);
        }
    }

    /// <summary>
    /// Same scheme, passing three arguments.
    /// </summary>
    public class FastAction<A, B, C>
    {
        LinkedList<Action<A, B, C>> delegates = new LinkedList<Action<A, B, C>>();
        Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>> lookup = new Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>>();

        public void Add(Action<A, B, C> rhs)
        {
            if (lookup.ContainsKey(rhs))
                return;

            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(Action<A, B, C> rhs)
        {
            LinkedListNode<Action<A, B, C>> node;
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call(A a, B b, C c)
        {
            for (var node = delegates.First; node != null; node = node.Next)
                node.Value(a, b, c);
        }
    }
}
