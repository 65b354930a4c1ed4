// Stand-in of the UniTask plug-in (Cysharp.Threading.Tasks): UniTask<T> and UniTaskVoid as return types
// of async methods, built over System.Threading.Tasks. Awaits capture the current SynchronizationContext,
// so on the player loop (Player.Reset installs one) continuations run on the loop's thread, once a frame.
// An exception that ends an async UniTaskVoid, or a forgotten UniTask<T>, is logged with
// Debug.LogException; a cancellation is not an error and is not logged.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(CompilerServices.AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly Task<T> task;
        internal UniTask(Task<T> task) { this.task = task; }
        internal Task<T> AsTask() => task ?? Task.FromResult(default(T));
        public Awaiter GetAwaiter() => new Awaiter(AsTask());

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly TaskAwaiter<T> inner;
            internal Awaiter(Task<T> t) { inner = t.GetAwaiter(); }
            public bool IsCompleted => inner.IsCompleted;
            public T GetResult() => inner.GetResult();
            public void OnCompleted(Action continuation) => inner.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => inner.UnsafeOnCompleted(continuation);
        }
    }

    /// <summary>Return type of a fire-and-forget async method.</summary>
    [AsyncMethodBuilder(typeof(CompilerServices.AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }

    public static class UniTaskExtensions
    {
        public static void Forget<T>(this UniTask<T> task)
        {
            var t = task.AsTask();
            if (t.IsCompleted) Report(t);
            else t.GetAwaiter().OnCompleted(() => Report(t));
        }

        internal static void Report(Exception e)
        {
            if (e is OperationCanceledException) return;
            Debug.LogException(e);
        }

        static void Report(Task t)
        {
            if (t.IsFaulted) foreach (var e in t.Exception.InnerExceptions) Report(e);
        }
    }

    public static class UnityAsyncExtensions
    {
        /// <summary>Completes with the request when its operation completes (a failed request too: the
        /// caller reads its result); cancelling the token throws OperationCanceledException at the await
        /// and aborts the request.</summary>
        public static UniTask<UnityWebRequest> WithCancellation(this UnityWebRequestAsyncOperation asyncOperation, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
                return new UniTask<UnityWebRequest>(Task.FromCanceled<UnityWebRequest>(cancellationToken));
            var tcs = new TaskCompletionSource<UnityWebRequest>(TaskCreationOptions.RunContinuationsAsynchronously);
            var loop = SynchronizationContext.Current;
            var reg = cancellationToken.Register(() =>
            {
                if (!tcs.TrySetCanceled(cancellationToken)) return;
                // The token may be cancelled from another thread: the abort runs on the loop's thread.
                if (loop != null) loop.Post(_ => asyncOperation.webRequest.Abort(), null);
                else asyncOperation.webRequest.Abort();
            });
            asyncOperation.completed += _ => { reg.Dispose(); tcs.TrySetResult(asyncOperation.webRequest); };
            return new UniTask<UnityWebRequest>(tcs.Task);
        }
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
{
    public struct AsyncUniTaskMethodBuilder<T>
    {
        AsyncTaskMethodBuilder<T> inner;
        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { inner = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(inner.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => inner.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult(T result) => inner.SetResult(result);
        public void SetException(Exception exception) => inner.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => inner.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        AsyncTaskMethodBuilder inner;
        public static AsyncUniTaskVoidMethodBuilder Create() => new AsyncUniTaskVoidMethodBuilder { inner = AsyncTaskMethodBuilder.Create() };
        public UniTaskVoid Task => default;
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => inner.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult() => inner.SetResult();
        // Nothing awaits a UniTaskVoid: its exception goes to the console instead of being lost.
        public void SetException(Exception exception)
        {
            UniTaskExtensions.Report(exception);
            inner.SetResult();
        }
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => inner.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
