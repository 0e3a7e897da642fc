/*
 * Drives web requests written as enumerators of IWWWResult and turns their outcomes into game-side
 * results and errors. RunOpThen steps a request, reports any error through OnFailure, and can hand
 * the first non-null result to a follow-up operation that replaces the running enumerator.
 * WaitForT builds on it so that the follow-up only runs on success, with the payload cast to the
 * expected type. IterateAndConvert chains a web request, a conversion step and a final capture,
 * keeping the converted object for GetResult once iteration has run far enough. Failures end up in
 * the global net error queue as ConvertedWWWError instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using WebAPI;
using WebAPI.InternalResponse;

namespace DORNEMEX.NG
{
    /// <summary>
    /// Adapts a web error to the game's INetError interface. Equality and hash code both use
    /// Message(), so two errors with the same description compare equal.
    /// </summary>
    class ConvertedWWWError : GameState.INetError, IEquatable<GameState.INetError>
    {
        private IWWWError m_e;
        public ConvertedWWWError(IWWWError e) { m_e = e; }

        public GameState.NetErrorType Type()
        {
            // Errors ended by the application itself are classed as Invisible and take precedence
            // over the status code check below.
            if (m_e.Termination() == EErrorTermination.Application) {
                return GameState.NetErrorType.Invisible;
            }

            // Status 499 maps to the player having been removed from the session; every other
            // status is a generic error.
            if (m_e.StatusCode() == 499) {
                return GameState.NetErrorType.UserGotBootedFromGameSession;
            }

            return GameState.NetErrorType.SomeKindOfError;
        }

        public bool UserShouldGetBouncedToMainMenu()
        {
            // Any answer other than Yes, LoginAgain included, sends the user back to the main
            // menu.
            return m_e.IsMultiplayerAllowed() != EIsMultiplayerAllowed.Yes;
        }

        public bool UserShouldTryLoggingInAgain()
        {
            return m_e.IsMultiplayerAllowed() == EIsMultiplayerAllowed.LoginAgain;
        }

        public string Message()
        {
            return m_e.Description();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GameState.INetError);
        }

        public override int GetHashCode()
        {
            return Message().GetHashCode();
        }

        public bool Equals(GameState.INetError e)
        {
            if (e == null) {
                return false;
            }

            return e.Message() == Message();
        }
    }

    static class WWWIterator
    {
        static bool should_report_all_errors()
        {
            return true;
        }

        /// <summary>
        /// Ignores a null error. Logs every non-null error, but only queues it for the game when
        /// its termination is not None, so errors with no termination are logged only.
        /// </summary>
        public static void OnFailure(string debug_name, IWWWError e)
        {
            if (e == null) {
                return;
            }

            if (should_report_all_errors()) {
                DebugTraceLog.LogToClient("Error {0}:{1} - {2}", debug_name, e.Termination(), e.DebugDescription());
            }

            if (e.Termination() != EErrorTermination.None) {
                GameState.NetErrorQueue.Global().Add(new ConvertedWWWError(e));
            }
        }

        /// <summary>
        /// While the follow-up op is pending, the first non-null result is consumed by it rather
        /// than yielded, and the enumerator it returns takes over; next_op is then cleared so the
        /// chain switches at most once. If the follow-up returns null the loop ends. A null Current
        /// is passed through as a null yield, letting the caller wait a frame.
        /// </summary>
        public static IEnumerator<IWWWResult> RunOpThen(
            string op_debug_name,
            IEnumerator<IWWWResult> e,
            www_chain_op next_op
        )
        {
            while (e != null && e.MoveNext()) {
                if (e.Current != null) {
                    if (e.Current.Error() != null) {
                        OnFailure(op_debug_name, e.Current.Error());
                    }
                    if (next_op != null) {
                        e = next_op(e.Current);
                        next_op = null;
                    } else {
                        yield return e.Current;
                    }
                } else {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Runs a request with no follow-up, so every non-null result is yielded after error
        /// reporting.
        /// </summary>
        public static IEnumerator RunOp(
            string op_debug_name,
            IEnumerator<IWWWResult> src
        )
        {
            return RunOpThen(op_debug_name, src, null);
        }


        public delegate IEnumerator<IWWWResult> www_chain_op(IWWWResult r);

        public static IEnumerator<IWWWResult> WaitForT<T>(
            string op_debug_name,
            IEnumerator<IWWWResult> src,
            Func<T, IEnumerator<IWWWResult>> success_op
        )
        where T : class
        {
            // On error the follow-up returns null, which stops RunOpThen, since the error was
            // already reported by it. On success the payload is cast with as, so a payload of the
            // wrong type reaches success_op as null.
            return RunOpThen(op_debug_name, src, (wr) => {
                if (wr.Error() == null) {
                    return success_op(wr.Data() as T);
                } else {
                    // somebody got tagged with an error already and should try to handle it
                    return null;
                }
            });
        }
    }

    /// <summary>
    /// Runs a web request of payload type WebT, converts the payload to a GameT and stores it.
    /// m_game_object stays null until the conversion step completes, and remains null if any step
    /// fails.
    /// </summary>
    class IterateAndConvert<WebT, GameT> : INetBridgeOp<GameT>, IEnumerator
    where WebT : class
    where GameT : class
    {
        /// <summary>
        /// Tag type: passing it picks the constructor that takes a converter returning an
        /// enumerator. Its value is not read.
        /// </summary>
        public enum IsProcess
        {
            YesIsProcess
        }

        private IEnumerator m_e;
        private GameT m_game_object;

        public IterateAndConvert(
            string debug_name,
            IEnumerator<IWWWResult> www_operation,
            Func<WebT, IEnumerator<IWWWResult>> cvt_process_f,
            IsProcess q
        )
        {
            m_game_object = null;
            // Chain: www_operation yields WebT, cvt_process_f turns it into a new request yielding
            // GameT, and receive_postprocessed_result stores that GameT.
            m_e = WWWIterator.WaitForT(debug_name, www_operation, convert_process(debug_name, cvt_process_f));
        }

        public IterateAndConvert(
            string debug_name,
            IEnumerator<IWWWResult> www_operation,
            Func<WebT, GameT> cvt_f
        )
            : this(debug_name, www_operation, cvt_to_process(cvt_f), IsProcess.YesIsProcess)
        {
        }

        /// <summary>
        /// Stores the final object and returns null, which ends the last WaitForT chain so
        /// iteration stops here.
        /// </summary>
        private IEnumerator<IWWWResult> receive_postprocessed_result(GameT t)
        {
            m_game_object = t;
            return null;
        }


        private Func<WebT, IEnumerator<IWWWResult>> convert_process(
            string debug_name,
            Func<WebT, IEnumerator<IWWWResult>> cvt_process_f
        )
        {
            return (wt) => {
                IEnumerator<IWWWResult> res = cvt_process_f(wt);
                return WWWIterator.WaitForT<GameT>(
                    debug_name,
                    res,
                    receive_postprocessed_result
                );
            };
        }

        /// <summary>
        /// Wraps an already computed value as a one-step request that yields a single success
        /// result with status 200.
        /// </summary>
        public static IEnumerator<IWWWResult> MakeSuccess(Object t)
        {
            yield return new SuccessWWWResult(200, t);
        }

        /// <summary>
        /// Lifts a plain converter into the enumerator form, so the simple constructor can reuse
        /// the chained path.
        /// </summary>
        private static Func<WebT, IEnumerator<IWWWResult>> cvt_to_process(Func<WebT, GameT> op)
        {
            return (WebT wo) => {
                return MakeSuccess(op(wo));
            };
        }

        /// <summary>
        /// Only meaningful after MoveNext has returned false; before that, or after a failure, it
        /// returns null.
        /// </summary>
        public GameT GetResult()
        {
            return m_game_object;
        }

        public object Current
        {
            get
            {
                return m_e.Current;
            }
        }

        public bool MoveNext()
        {
            return m_e.MoveNext();
        }

        public void Reset()
        {
            m_e.Reset();
        }
    }
}
