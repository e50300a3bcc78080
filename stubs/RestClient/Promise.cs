// Replacement for the RSG promise library that the Proyecto26 REST client returns (not part of the
// game): Then and Catch, with an exception thrown in a Then callback rejecting the next promise.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise<T> Catch(Action<Exception> onRejected);
    }

    public class Promise<T> : IPromise<T>, IPromise
    {
        enum State { Pending, Resolved, Rejected }
        State state;
        T value;
        Exception error;
        readonly List<Action> waiting = new List<Action>();

        public void Resolve(T result) => Settle(State.Resolved, result, null);
        public void Reject(Exception e) => Settle(State.Rejected, default, e);

        void Settle(State s, T result, Exception e)
        {
            // A second Resolve or Reject is ignored in this stub, where RSG throws for a promise
            // that is already settled.
            if (state != State.Pending) return;
            state = s; value = result; error = e;
            foreach (var w in waiting) w();
            waiting.Clear();
        }

        void Whenever(Action a)
        {
            if (state == State.Pending) waiting.Add(a); else a();
        }

        public IPromise Then(Action<T> onResolved)
        {
            var next = new Promise<T>();
            Whenever(() =>
            {
                if (state == State.Rejected) { next.Reject(error); return; }
                try { onResolved(value); next.Resolve(value); }
                catch (Exception e) { next.Reject(e); }
            });
            return next;
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var next = new Promise<T>();
            Whenever(() =>
            {
                if (state == State.Resolved) { next.Resolve(value); return; }
                try { onRejected(error); next.Resolve(default); }
                catch (Exception e) { next.Reject(e); }
            });
            return next;
        }

        IPromise IPromise.Catch(Action<Exception> onRejected) => Catch(onRejected) as IPromise;
    }
}
