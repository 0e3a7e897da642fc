using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace DORNEMEX.Utility.Coroutines {

/**
 * This is a coroutine-invocation tracker class. The idea is to allow nested
 * {@link System.Collection.Generic.IEnumerator} objects to intersperse the
 * {@link UnityEngine.YieldInstruction} return points of one another.
 * 
 * The class is designed on the invariant that any subclass of IEnumerator
 * returning a non {@link UnityEngine.YieldInstruction} and non IEnumerator
 * value... never returns.
 */
public class NestedCoroutineIterator : IEnumerator {
    /// <summary>
    /// Top of the stack is the innermost running enumerator; an empty stack means done.
    /// </summary>
    private Stack<IEnumerator> m_stack;
    private object m_current;

    public NestedCoroutineIterator(IEnumerator e) {
        if (e != null) {
            m_stack = new Stack<IEnumerator>();
            m_stack.Push(e);
        } else {
            m_stack = null;
        }
        m_current = null;
    }

    public bool Update() {
        if (m_stack == null) {
            return false;
        }

        // Set when an enumerator yields a nested one. If the child ends without a yield of its
        // own, one frame still passes instead of the parent resuming at once.
        bool yield_null_after_storing_current = false;

        while (m_stack.Count > 0) {

            IEnumerator next_coroutine = m_stack.Peek();
            if (!next_coroutine.MoveNext()) {
                // if we're done with this nested coroutine, schedule
                // the next from the stack
                m_stack.Pop();
                // Returns true with m_current still holding the child enumerator, which the runner
                // treats as a one-frame wait.
                if (yield_null_after_storing_current) {
                    return true;
                }
                continue;
            }

            m_current = next_coroutine.Current;

            YieldInstruction yield_instruction = m_current as YieldInstruction;
            if(yield_instruction != null) {
                // A YieldInstruction cannot be waited on inside a plain iterator, so a helper
                // Unity coroutine waits on it while this stack polls every frame until that wait
                // ends.
                YieldInstructionWrapper yi_wrapper = new YieldInstructionWrapper(yield_instruction);
                DORNEMEXCoroutine.StartCoroutine(yi_wrapper.WrapYieldInstruction());
                m_stack.Push(yi_wrapper.WaitForYieldInstruction());
                return true;
            }

            IEnumerator next_nested_coroutine = m_current as IEnumerator;
            if(next_nested_coroutine != null) {
                m_stack.Push(next_nested_coroutine);
                yield_null_after_storing_current = true;
            } else {
                // Any other value, null included, ends this step and is passed out as Current.
                return true;
            }
        }
        m_current = null;
        return false;
    }

    /**
     * @brief Delegates to {@link Update}
     * @return true iff the NestedCoroutineIterator adanced.
     */
    public bool MoveNext() {
        return Update();
    }

    /**
     * Returns the object the NestedCoroutineIterator yielded last.
     * @return the object the NestedCoroutineIterator yielded last
     */
    public object Current
    {
        get {
            return m_current;
        }
    }

    /**
     * Restarting coroutines is not supported.
     */
    public void Reset() { 
        // no-op
    }

    class YieldInstructionWrapper {

        YieldInstruction m_y;
        bool m_done;

        public YieldInstructionWrapper(YieldInstruction y) {
            m_done = false;
            m_y = y;
        }

        public IEnumerator WrapYieldInstruction() {
            m_done = false;
            yield return m_y;
            m_done = true;
        }

        public IEnumerator WaitForYieldInstruction() {
            while (!m_done) {
                yield return null;
            }
        }
    }
}

}
