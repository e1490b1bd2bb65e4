/*
 * Copies a struct into an unmanaged HGlobal block and exposes its address. The generic StructPtr
 * does this for any struct, while SpecPtr and WidgetPtr do the same for Spec and QWidget. Each
 * block lives until Dispose frees it. Implicit conversions allocate on the way in and copy back
 * out on the way out.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo
{
    public class StructPtr<T> : IDisposable where T : struct
    {
        public IntPtr Ptr { get; private set; }

        public StructPtr(T str)
        {
            // The block is sized by the struct's marshaled size, which is not necessarily its
            // managed size.
            Ptr = Marshal.AllocHGlobal(Marshal.SizeOf(str));
            Marshal.StructureToPtr(str, Ptr, false);
        }

        public T ToStruct() => Marshal.PtrToStructure<T>(Ptr);

        public void Dispose()
        {
            // After the first call Ptr is zero, so further calls return without freeing again.
            if(Ptr == IntPtr.Zero) return;

            Marshal.FreeHGlobal(Ptr);
            
            Ptr = IntPtr.Zero;
        }

        /// <summary>
        /// Every implicit conversion allocates a new unmanaged block, and that block stays
        /// allocated until Dispose is called on the result.
        /// </summary>
        public static implicit operator StructPtr<T>(T sp) => new(sp);
        /// <summary>
        /// Reads the current unmanaged contents back into a new managed struct.
        /// </summary>
        public static implicit operator T(StructPtr<T> spPtr) => spPtr.ToStruct();
    }

    /// <summary>
    /// SpecPtr is a value type, so each copy carries its own Ptr, and Dispose zeroes only the copy
    /// it runs on.
    /// </summary>
    public struct SpecPtr
    {
        public IntPtr Ptr { get; private set; }

        public SpecPtr(Spec str)
        {
            Ptr = Marshal.AllocHGlobal(Marshal.SizeOf(str));
            Marshal.StructureToPtr(str, Ptr, true);
        }

        public Spec ToStruct() => Marshal.PtrToStructure<Spec>(Ptr);

        public void Dispose()
        {
            if(Ptr == IntPtr.Zero) return;

            Marshal.FreeHGlobal(Ptr);

            Ptr = IntPtr.Zero;
        }

        public static implicit operator SpecPtr(Spec sp) => new(sp);
        public static implicit operator Spec(SpecPtr spPtr) => spPtr.ToStruct();

    }

    public struct WidgetPtr
    {
        public IntPtr Ptr { get; private set; }

        public WidgetPtr(QWidget str)
        {
            Ptr = Marshal.AllocHGlobal(Marshal.SizeOf(str));
            Marshal.StructureToPtr(str, Ptr, true);
        }

        public QWidget ToStruct() => Marshal.PtrToStructure<QWidget>(Ptr);

        public void Dispose()
        {
            if(Ptr == IntPtr.Zero) return;

            Marshal.FreeHGlobal(Ptr);

            Ptr = IntPtr.Zero;
        }

        public static implicit operator WidgetPtr(QWidget sp) => new(sp);
        public static implicit operator QWidget(WidgetPtr spPtr) => spPtr.ToStruct();

    }
}
