// Stands in for System.WindowsRuntimeSystemExtensions (the .NET for WinRT bridge between Task and IAsyncOperation/IAsyncAction).
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Foundation;

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static IAsyncOperation<T> AsAsyncOperation<T>(this Task<T> task) => new TaskOperation<T>(task);

        public static IAsyncAction AsAsyncAction(this Task task) => new TaskOperation<bool>(Wrap(task));

        /// <summary>
        /// Unlike .NET, which awaits completion, a foreign operation only gets GetResults called on
        /// the thread pool.
        /// </summary>
        public static Task<T> AsTask<T>(this IAsyncOperation<T> operation) =>
            (operation as TaskOperation<T>)?.Task ?? Task.Run(operation.GetResults);

        public static Task AsTask(this IAsyncAction action) =>
            (action as TaskOperation<bool>)?.Task ?? Task.Run(action.GetResults);

        public static TaskAwaiter<T> GetAwaiter<T>(this IAsyncOperation<T> operation) => operation.AsTask().GetAwaiter();

        public static TaskAwaiter GetAwaiter(this IAsyncAction action) => action.AsTask().GetAwaiter();

        private static async Task<bool> Wrap(Task task) { await task; return true; }
    }
}
