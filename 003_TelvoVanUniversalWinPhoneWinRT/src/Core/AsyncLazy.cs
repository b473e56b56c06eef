/*
 * Defers the factory until the first await, then runs it once on the thread pool. Every later
 * await gets the same cached task, including its result or its exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal sealed class AsyncLazy<T>
    {
        private readonly Lazy<Task<T>> instance;

        public AsyncLazy(Func<T> factory)
        {
            this.instance = new Lazy<Task<T>>(() => Task.Run(factory));
        }

        public AsyncLazy(Func<Task<T>> factory)
        {
            this.instance = new Lazy<Task<T>>(() => Task.Run(factory));
        }

        public TaskAwaiter<T> GetAwaiter()
        {
            return this.instance.Value.GetAwaiter();
        }
    }
}
