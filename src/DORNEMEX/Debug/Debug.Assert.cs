/*
 * Debug assertions that log a red error tagged with an optional object and then throw a private
 * exception type to halt execution. Every public Test and Panic overload is marked Conditional on
 * DORNEMEX_ENABLE_ASSERT, so without that symbol the calls vanish. When the symbol is defined,
 * every overload funnels into _assert, using either the assertion prefix or the panic prefix.
 */
using System;
using System.Diagnostics;
using UnityEngine;

namespace DORNEMEX.Debug
{
    public static class Assert
    {
        /// <summary>
        /// Because this type is private, outside code can only catch it as a plain Exception.
        /// </summary>
        private class DORNEMEXDebugAssertException : Exception { }

        /// <summary>
        /// This empty array is passed by the message-less Test overload only to fill the parameter;
        /// _assert skips formatting when fmt is null.
        /// </summary>
        private static readonly object[] m_null_obj_array = new object[0];
        
        private delegate void ErrorMessage(string msg, UnityEngine.Object obj);

        private static void error_msg_impl(string prefix, string msg, UnityEngine.Object obj)
        {
            Log.LogErrorFormat(obj,
                "<b><color=red>{0}</color></b> (Pausing execution)\n{1}{2}",
                prefix,
                obj == null ? string.Empty : "<i>(" + obj.name + ")</i>: ",
                msg == null ? string.Empty : msg);
        }
        
        // Logs a general error message.
        private static void assert_msg(string msg, UnityEngine.Object obj)
        {
            error_msg_impl("Assertion failure", msg, obj);
        }
        
        private static void panic_msg(string msg, UnityEngine.Object obj)
        {
            error_msg_impl("Panic!", msg, obj);
        }
        
        private static void _assert(bool condition, ErrorMessage errmsg, UnityEngine.Object obj, string fmt, object[] args)
        {
            if (!condition)
            {
                // The message is formatted only on failure, and a null fmt logs just the prefix
                // and the object name.
                errmsg(fmt != null ? string.Format(fmt, args) : null, obj);
                throw new DORNEMEXDebugAssertException();
            }
        }
        
        /// <summary>
        /// Without DORNEMEX_ENABLE_ASSERT defined, calls and their argument evaluation are removed
        /// entirely.
        /// </summary>
        [Conditional("DORNEMEX_ENABLE_ASSERT")]
        public static void Test(bool condition, UnityEngine.Object obj, string fmt, params object[] args)
        {
            _assert(condition, assert_msg, obj, fmt, args);
        }
        
        [Conditional("DORNEMEX_ENABLE_ASSERT")]
        public static void Test(bool condition, string fmt, params object[] args)
        {
            _assert(condition, assert_msg, null, fmt, args);
        }
        
        [Conditional("DORNEMEX_ENABLE_ASSERT")]
        public static void Test(bool condition)
        {
            _assert(condition, assert_msg, null, null, m_null_obj_array);
        }
        
        [Conditional("DORNEMEX_ENABLE_ASSERT")]
        public static void Panic(UnityEngine.Object obj, string fmt, params object[] args)
        {
            // Passing false means every Panic call that survives compilation logs and then throws.
            _assert(false, panic_msg, obj, fmt, args);
        }
        
        [Conditional("DORNEMEX_ENABLE_ASSERT")]
        public static void Panic(string fmt, params object[] args)
        {
            _assert(false, panic_msg, null, fmt, args);
        }
    }
}
