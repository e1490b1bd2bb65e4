/*
 * Gives a four-byte RGBA colour two views: separate channel bytes and one 32-bit value sharing the
 * same offset, plus a read-only flag.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using MessagePack;
using MessagePack.Resolvers;

namespace Components
{
        [StructLayout(LayoutKind.Explicit)]
    public struct VisualParams
    {
        [FieldOffset(0x0)]
        public byte _r;
        [FieldOffset(0x1)]
        public byte _g;
        [FieldOffset(0x2)]
        public byte _b;
        [FieldOffset(0x3)]
        public byte _a;
        /// <summary>
        /// _color covers the same four bytes as _r, _g, _b and _a, so which channel lands in which
        /// byte of it follows the platform's byte order.
        /// </summary>
        [FieldOffset(0x0)]
        public UInt32 _color;
        [FieldOffset(0x4), MarshalAs(UnmanagedType.I1)]
        bool _read_only;

        public VisualParams(byte r, byte g, byte b, byte a, bool read_only)
        {
            // _color is written before the channels so that the byte writes after it win; moving
            // it later would reset all four channels to zero.
            _color = 0;
            _r = r;
            _g = g;
            _b = b;
            _a = a;
            // _read_only sits at offset 4 and is marshaled as one byte.
            _read_only = read_only;
        }

        public bool read_only() => _read_only;
        public byte r() => _r;
        public byte g() => _g;
        public byte b() => _b;
        public byte a() => _a;
        public (byte r, byte g, byte b, byte a) rgba() => (_r, _g, _b, _a);

    }
}
