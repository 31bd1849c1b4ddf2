/*
 * Keeps an ordered set of callbacks that can be added, removed and invoked, in four classes that
 * differ only in how many arguments each callback takes. Each class stores its callbacks in a
 * linked list, which fixes the call order, and in a dictionary from each callback to its list
 * node. The dictionary lets Remove unlink a callback without searching and lets Add reject one
 * that is already stored. Add and Remove always update both collections together, so each stored
 * callback has exactly one node.
 */
using System;
using System.Collections.Generic;

namespace TMPro
{
    public class FastAction
    {

        /// <summary>
        /// Holds the callbacks in the order they were added; Call walks this list from front to
        /// back.
        /// </summary>
        private System.Collections.Generic.LinkedList<System.Action> delegates = new LinkedList<Action>();
        /// <summary>
        /// Maps each stored callback to its node in delegates. Delegate keys compare equal when
        /// they have the same target and method, so adding the same method of the same object again
        /// counts as a duplicate.
        /// </summary>
        private Dictionary<System.Action, LinkedListNode<System.Action>> lookup = new Dictionary<Action, LinkedListNode<Action>>();

        public FastAction() { }

        public void Add(System.Action rhs)
        {
            // A callback that is already present is ignored, so each one runs at most once per
            // Call however often it was added. A null callback makes the dictionary throw.
            if (this.lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action rhs)
        {
            System.Collections.Generic.LinkedListNode<System.Action> node;
            // Removing a callback that was never added, or was already removed, does nothing.
            if (this.lookup.TryGetValue(rhs, out node))
            {
                this.lookup.Remove(rhs);
                this.delegates.Remove(node);
            }
        }

        public void Call()
        {
            var node = this.delegates.First;
            
            // Next is read only after the handler runs. A handler that adds a callback during this
            // pass appends it to the list, and that callback is still reached in the same pass.
            while (node != null)
            {
                node.Value();
                node = node.Next;
            }
        }
    }


    /// <summary>
    /// Same scheme as FastAction, with each handler taking one argument.
    /// </summary>
    public class FastAction<A>
    {

        private System.Collections.Generic.LinkedList<System.Action<A>> delegates = new LinkedList<Action<A>>();
        private Dictionary<System.Action<A>, LinkedListNode<System.Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>>();

        public FastAction() {  }

        public void Add(System.Action<A> rhs)
        {
            if (this.lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = this.delegates.AddLast(rhs);
        }

        public void Remove(System.Action<A> rhs)
        {
            System.Collections.Generic.LinkedListNode<System.Action<A>> node;
            if (this.lookup.TryGetValue(rhs, out node))
            {
                this.lookup.Remove(rhs);
                this.delegates.Remove(node);
            }
        }

        public void Call(A a)
        {
            var node = this.delegates.First;

            while (node != null)
            {
                // The same argument value is handed to every handler in turn.
                node.Value(a);
                node = node.Next;
            }
        }
    }


    /// <summary>
    /// Two-argument version of the same scheme.
    /// </summary>
    public class FastAction<A, B>
    {

        private System.Collections.Generic.LinkedList<System.Action<A, B>> delegates = new LinkedList<Action<A, B>>();
        private Dictionary<System.Action<A, B>, LinkedListNode<System.Action<A, B>>> lookup = new Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>>();

        public FastAction() { }

        public void Add(System.Action<A, B> rhs)
        {
            if (this.lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action<A, B> rhs)
        {
            System.Collections.Generic.LinkedListNode<System.Action<A, B>> node;
            if (this.lookup.TryGetValue(rhs, out node))
            {
                this.lookup.Remove(rhs);
                this.delegates.Remove(node);
            }
        }

        public void Call(A a, B b)
        {
            var node = this.delegates.First;
            
            while (node != null)
            {
                node.Value(a, b);
                node = node.Next;
            }
        }
    }


    /// <summary>
    /// Three-argument version of the same scheme.
    /// </summary>
    public class FastAction<A, B, C>
    {

        private System.Collections.Generic.LinkedList<System.Action<A, B, C>> delegates = new LinkedList<Action<A, B, C>>();
        private Dictionary<System.Action<A, B, C>, LinkedListNode<System.Action<A, B, C>>> lookup = new Dictionary<Action<A, B, C>,LinkedListNode<Action<A, B, C>>>();

        public FastAction() { }

        public void Add(System.Action<A, B, C> rhs)
        {
            if (this.lookup.ContainsKey(rhs))
                return;
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action<A, B, C> rhs)
        {
            System.Collections.Generic.LinkedListNode<System.Action<A, B, C>> node;
            if (this.lookup.TryGetValue(rhs, out node))
            {
                this.lookup.Remove(rhs);
                this.delegates.Remove(node);
            }
        }
        public void Call(A a, B b, C c)
        {
            var node = this.delegates.First;

            while (node != null)
            {
                node.Value(a, b, c);
                node = node.Next;
            }
        }
    }
 }
