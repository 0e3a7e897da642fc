/*
 * Stores callbacks under string names and later looks them up and invokes them. It handles
 * immediate actions, coroutine actions that return an IEnumerator, and value requests, each with
 * or without one argument. Every kind sits as object in a single dictionary, and lookups cast back
 * to the delegate type the caller asks for.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX.UI.MachUI
{
    /// <summary>
    /// Thin wrapper around a dictionary that gives us a slightly more informative "with C# callback"
    /// way of interpreting requests
    /// </summary>
    public class MessageHandlerRegistry
    {
        /// <summary>
        /// Coroutine-style callbacks; the returned IEnumerator is passed back to the caller of
        /// DoAction to run.
        /// </summary>
        public delegate IEnumerator CrtAction();
        public delegate IEnumerator CrtAction<T>(T t);

        /// <summary>
        /// We use "object" here since we're ultimately unsure of the handler type (returned things might
        /// be easier to control)
        /// </summary>
        Dictionary<string, object> m_dict;

        public MessageHandlerRegistry()
        {
            m_dict = new Dictionary<string, object>();
        }

        /// <summary>
        /// The indexer overwrites an existing entry of any kind registered under the same name.
        /// </summary>
        void register_x(string name, object o)
        {
            m_dict[name] = o;
        }

        /// <summary>
        /// T does not take part in the check: it answers true for any entry under the name,
        /// whatever delegate type was stored.
        /// </summary>
        bool has_t<T>(string name) where T : class
        {
            return m_dict.ContainsKey(name);
        }

        /// <summary>
        /// A missing name throws KeyNotFoundException; an entry of another delegate type gives null
        /// from the cast, so the caller's Invoke then throws NullReferenceException.
        /// </summary>
        T find_t<T>(string name) where T : class
        {
            object o = m_dict[name];
            T t = o as T;

            return t;
        }

        public void RegisterImmediateAction(string name, Action a)
        {
            register_x(name, a);
        }

        public void RegisterImmediateAction<T>(string name, Action<T> a)
        {
            register_x(name, a);
        }

        public void RegisterAction(string name, CrtAction a)
        {
            register_x(name, a);
        }

        public void RegisterAction<T>(string name, CrtAction<T> a)
        {
            register_x(name, a);
        }

        public void RegisterRequest<TResult>(string name, Func<TResult> f)
        {
            register_x(name, f);
        }

        public void RegisterRequest<T, TResult>(string name, Func<T, TResult> f)
        {
            register_x(name, f);
        }

        public bool HasImmediateAction(string name)
        {
            return has_t<Action>(name);
        }

        /// <summary>
        /// The argument is never read; it only lets the compiler infer T.
        /// </summary>
        public bool HasImmediateAction<T>(string name, T t)
        {
            return has_t<Action<T>>(name);
        }

        public bool HasAction(string name)
        {
            return has_t<CrtAction>(name);
        }

        public bool HasAction<T>(string name, T t)
        {
            return has_t<CrtAction<T>>(name);
        }

        public void DoImmediateAction(string name)
        {
            find_t<Action>(name).Invoke();
        }

        public void DoImmediateAction<T>(string name, T t)
        {
            find_t<Action<T>>(name).Invoke(t);
        }

        public IEnumerator DoAction(string name)
        {
            return find_t<CrtAction>(name).Invoke();
        }

        public IEnumerator DoAction<T>(string name, T t)
        {
            return find_t<CrtAction<T>>(name).Invoke(t);
        }

        /// <summary>
        /// The request runs on every call; no result is cached.
        /// </summary>
        public TResult GetValue<TResult>(string name)
        {
            return find_t<Func<TResult>>(name).Invoke();
        }

        public TResult GetValue<T, TResult>(string name, T t)
        {
            return find_t<Func<T, TResult>>(name).Invoke(t);
        }
    }
}
