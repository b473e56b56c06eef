// Stands in for Windows.Foundation (WinRT): geometry structs and the async operation interfaces.
using System;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        /// <summary>
        /// This stub does not check for negative width or height; WinRT's Rect and Size
        /// constructors throw ArgumentException for those.
        /// </summary>
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left => X;
        public double Top => Y;
        public double Right => X + Width;
        public double Bottom => Y + Height;
    }

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public interface IAsyncOperation<TResult>
    {
        TResult GetResults();
    }

    public interface IAsyncAction
    {
        void GetResults();
    }

    // A WinRT operation carried by a Task.
    internal sealed class TaskOperation<T> : IAsyncOperation<T>, IAsyncAction
    {
        internal readonly Task<T> Task;
        internal TaskOperation(Task<T> task) { Task = task; }
        public T GetResults() => Task.GetAwaiter().GetResult();
        void IAsyncAction.GetResults() => Task.GetAwaiter().GetResult();
    }
}
