// Stands in for System.Runtime.InteropServices.WindowsRuntime (the .NET for WinRT interop attributes).
using System;

namespace System.Runtime.InteropServices.WindowsRuntime
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ReadOnlyArrayAttribute : Attribute { }
}
