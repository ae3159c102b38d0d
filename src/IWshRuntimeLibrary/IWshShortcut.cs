using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    [ComImport]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("FullName")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface IWshShortcut
    {
        [DispId(0)]
        string FullName
        {
            #if !CS4UP
            [MethodImpl(MethodImplOptions.InternalCall)]
            #endif
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0)]
            get;
        }

        [DispId(1003)]
        string IconLocation
        {
            #if !CS4UP
            [MethodImpl(MethodImplOptions.InternalCall)]
            #endif
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1003)]
            get;
            #if !CS4UP
            [MethodImpl(MethodImplOptions.InternalCall)]
            #endif
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(1003)]
            set;
        }

        [DispId(1005)]
        string TargetPath
        {
            #if !CS4UP
            [MethodImpl(MethodImplOptions.InternalCall)]
            #endif
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1005)]
            get;
            #if !CS4UP
            [MethodImpl(MethodImplOptions.InternalCall)]
            #endif
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(1005)]
            set;
        }

        [DispId(1007)]
        string WorkingDirectory
        {
            #if !CS4UP
            [MethodImpl(MethodImplOptions.InternalCall)]
            #endif
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1007)]
            get;
            #if !CS4UP
            [MethodImpl(MethodImplOptions.InternalCall)]
            #endif
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(1007)]
            set;
        }

        #if !CS4UP
        [MethodImpl(MethodImplOptions.InternalCall)]
        #endif
        [DispId(2001)]
        void Save();
    }
}
