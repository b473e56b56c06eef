/*
 * Mirrors the Win32 SYSTEM_INFO structure field for field, so it can be marshalled to and from
 * native code.
 */
using System;
using System.Runtime.InteropServices;
using Windows.Storage;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    /// <summary>
    /// Sequential layout keeps the declared field order that native code expects, and the IntPtr
    /// and UIntPtr fields follow the process bitness.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    struct _SYSTEM_INFO
    {
        public ushort wProcessorArchitecture;
        public ushort wReserved;
        public uint dwPageSize;
        public IntPtr lpMinimumApplicationAddress;
        public IntPtr lpMaximumApplicationAddress;
        public UIntPtr dwActiveProcessorMask;
        public uint dwNumberOfProcessors;
        public uint dwProcessorType;
        public uint dwAllocationGranularity;
        public ushort wProcessorLevel;
        public ushort wProcessorRevision;
    }
}
