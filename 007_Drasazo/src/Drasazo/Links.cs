/*
 * Makes a native link collection enumerable with foreach and LINQ. ILinks supplies GetEnumerator
 * through default interface members that call CreateEnumerator, and ILinksEnumerator adapts the
 * native First, Next, Eof and Current cursor to MoveNext, Current and Reset. LinksMarshal and
 * LinksEnumeratorMarshal bind those calls to native method tables, and the two marshalers convert
 * pointers to and from these wrappers. The adapter members discard every error code, while the
 * wrappers' own methods offer both out-Errc and Errc.ThrowError forms.
 */
namespace Drasazo
{
    using Drasazo.Interop;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [Guid("6B72DF9D-ADC0-3A04-973D-58F34E211C87")]
    public interface ILinks : IBase, IEnumerable<LinkMarshal>
    {
        public static new Guid Iid()
        {
            GuidAttribute guidAttribute = Attribute.GetCustomAttribute(typeof(ILinks), typeof(GuidAttribute)) as GuidAttribute;
            return guidAttribute is not null ? Guid.Parse(guidAttribute.Value) : Guid.Empty;
        }

        /// <summary>
        /// Both GetEnumerator members discard the error code from CreateEnumerator, so foreach
        /// never sees a creation failure as an Errc.
        /// </summary>
        IEnumerator<LinkMarshal> IEnumerable<LinkMarshal>.GetEnumerator()
        {
            return CreateEnumerator(out Errc _);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Calls the generic GetEnumerator, which hides the non-generic one through
            // IEnumerable<T>.
            return this.GetEnumerator();
        }

        LinksEnumeratorMarshal CreateEnumerator(out Errc ec);
    }

    public class LinksMarshal : BaseMarshal, ILinks
    {
        LinksMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;

        public LinksMarshal(nint interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            var vTable = Marshal.PtrToStructure<LinksVTable>(_interop.VTable);

            _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<LinksMethodsTable.CreateEnumeratorDelegate>(vTable.CreateEnumerator);
        }

        public LinksEnumeratorMarshal CreateEnumerator(out Errc ec)
        {
            return _createEnumeratorDelegate(_interop.instance, out ec);
        }

        public LinksEnumeratorMarshal CreateEnumerator()
        {
            LinksEnumeratorMarshal result = _createEnumeratorDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
            return result;
        }
    }

    [Guid("D61EDD26-7E74-302B-807C-507F37CCBA61")]
    public interface ILinksEnumerator : IBase, IEnumerator<LinkMarshal>
    {
        public static new Guid Iid()
        {
            GuidAttribute guidAttribute = Attribute.GetCustomAttribute(typeof(ILinksEnumerator), typeof(GuidAttribute)) as GuidAttribute;
            return guidAttribute is not null ? Guid.Parse(guidAttribute.Value) : Guid.Empty;
        }

        /// <summary>
        /// Both Current properties discard the error code; in LinksEnumeratorMarshal the call also
        /// sets _currentCalled.
        /// </summary>
        LinkMarshal IEnumerator<LinkMarshal>.Current {
            get {
                return Current(out Errc ec);
            }
        }

        object IEnumerator.Current {
            get {
                return Current(out Errc _);
            }
        }

        /// <summary>
        /// Reset rewinds through First, which in LinksEnumeratorMarshal clears _currentCalled so
        /// the next MoveNext does not advance.
        /// </summary>
        void IEnumerator.Reset()
        {
            First(out Errc _);
        }

        bool IEnumerator.MoveNext()
        {
            // Advances on every call after the first since the last First. Example: First, then
            // MoveNext runs only the Eof check. Each later MoveNext calls Next before checking
            // Eof.
            if (_currentCalled)
            {
                // Error codes from Next and Eof are discarded, so Eof is still checked after a
                // failed Next.
                Next(out Errc _);
            }

            // Set here and not only in Current, so a loop that never reads Current still advances
            // on the next MoveNext.
            _currentCalled = true;

            // A fresh enumerator from CreateEnumerator starts with the flag false, so its first
            // MoveNext checks Eof at the native starting position without any First call.
            return !Eof(out Errc _);
        }

        /// <summary>
        /// Implemented as a public property by LinksEnumeratorMarshal, where First clears it and
        /// Current sets it; reading Current before the first MoveNext therefore makes that MoveNext
        /// advance past the element already read.
        /// </summary>
        bool _currentCalled { get; set; }

        void First(out Errc ec);

        void Next(out Errc ec);

        bool Eof(out Errc ec);

        LinkMarshal Current(out Errc ec);
    }

    /// <summary>
    /// Binds the four cursor calls to the native table and gets MoveNext, Reset and the Current
    /// properties from the interface defaults.
    /// </summary>
    public class LinksEnumeratorMarshal : BaseMarshal, ILinksEnumerator
    {
        LinksEnumeratorMethodsTable.FirstDelegate _firstDelegate;
        LinksEnumeratorMethodsTable.NextDelegate _nextDelegate;
        LinksEnumeratorMethodsTable.EofDelegate _eofDelegate;
        LinksEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

        public LinksEnumeratorMarshal(nint interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            var vTable = Marshal.PtrToStructure<LinksEnumeratorVTable>(_interop.VTable);

            _firstDelegate = Marshal.GetDelegateForFunctionPointer<LinksEnumeratorMethodsTable.FirstDelegate>(vTable.First);
            _nextDelegate = Marshal.GetDelegateForFunctionPointer<LinksEnumeratorMethodsTable.NextDelegate>(vTable.Next);
            _eofDelegate = Marshal.GetDelegateForFunctionPointer<LinksEnumeratorMethodsTable.EofDelegate>(vTable.Eof);
            _currentDelegate = Marshal.GetDelegateForFunctionPointer<LinksEnumeratorMethodsTable.CurrentDelegate>(vTable.Current);
        }

        public bool _currentCalled { get; set; }

        public void First(out Errc ec)
        {
            // Cleared before the native call, so even a failing First resets the MoveNext state.
            _currentCalled = false;
            _firstDelegate(_interop.instance, out ec);
        }

        public void First()
        {
            _currentCalled = false;
            _firstDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
        }

        public void Next(out Errc ec)
        {
            _nextDelegate(_interop.instance, out ec);
        }

        public void Next()
        {
            _nextDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
        }

        public bool Eof(out Errc ec)
        {
            return _eofDelegate(_interop.instance, out ec);
        }

        public bool Eof()
        {
            bool result = _eofDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
            return result;
        }

        public LinkMarshal Current(out Errc ec)
        {
            _currentCalled = true;
            return _currentDelegate(_interop.instance, out ec);
        }

        public LinkMarshal Current()
        {
            _currentCalled = true;
            LinkMarshal result = _currentDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
            return result;
        }
    }

    /// <summary>
    /// Marshalers for LinksMarshal and, below, LinksEnumeratorMarshal; GetInstance ignores the
    /// cookie and returns one shared static instance.
    /// </summary>
    public class LinksMarshaler : ICustomMarshaler
    {
        static ICustomMarshaler marshaler = new LinksMarshaler();

        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj)
        { }

        public void CleanUpNativeData(nint pNativeData)
        { }

        public int GetNativeDataSize()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Accepts an Arg wrapper or a LinksMarshal; other types throw InvalidCastException at the
        /// cast.
        /// </summary>
        public nint MarshalManagedToNative(object ManagedObj)
        {
            if (ManagedObj is Arg<LinksMarshal> arg)
            {
                return arg.marshalObject.InteropPtr;
            }

            return ((LinksMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new LinksMarshal(pNativeData);
        }
    }

    public class LinksEnumeratorMarshaler : ICustomMarshaler
    {
        static ICustomMarshaler marshaler = new LinksEnumeratorMarshaler();

        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj)
        { }

        public void CleanUpNativeData(nint pNativeData)
        { }

        public int GetNativeDataSize()
        {
            throw new NotImplementedException();
        }

        public nint MarshalManagedToNative(object ManagedObj)
        {
            if (ManagedObj is Arg<LinksEnumeratorMarshal> arg)
            {
                return arg.marshalObject.InteropPtr;
            }

            return ((LinksEnumeratorMarshal)ManagedObj).InteropPtr;
        }

        /// <summary>
        /// Every native pointer becomes a new LinksEnumeratorMarshal with addRef false, whose
        /// _currentCalled starts false.
        /// </summary>
        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new LinksEnumeratorMarshal(pNativeData);
        }
    }
}
