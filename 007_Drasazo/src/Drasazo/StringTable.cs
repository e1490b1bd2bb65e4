/*
 * Exposes a native string table and its row enumerator to .NET as an IEnumerable of
 * StringCollectionMarshal rows. Each marshal class copies its native vtable once in the
 * constructor and turns each slot it uses into a delegate, later invoked with the native instance
 * pointer and an out error code. A foreach over an IStringTable calls CreateEnumerator. The
 * enumerator maps MoveNext, Current and Reset onto the native First, Next, Eof and Current calls,
 * and the _currentCalled flag decides whether MoveNext must advance. Each native call has a form
 * that returns the error code and a form that passes it to Errc.ThrowError.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Drasazo.Interop;

namespace Drasazo;

[Guid("683183C6-EF7D-3A7C-AADA-C622B32D07B2")]
public interface IStringTable : IBase, IDisposable, IEnumerable<StringCollectionMarshal>
{
    public StringTableEnumeratorMarshal CreateEnumerator(out Errc ec);

    static public Guid Iid() {
        // Reads the Guid attribute on the interface and parses it; Guid.Empty comes back only when
        // the attribute is absent.
        GuidAttribute? ga = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IStringTable), typeof(GuidAttribute));
        if (ga != null)
        {
            return Guid.Parse(ga.Value);
        }
        return Guid.Empty;
    }

    IEnumerator<StringCollectionMarshal> IEnumerable<StringCollectionMarshal>.GetEnumerator()
    {
        // The error code from the native call is discarded, so foreach sees only the returned
        // enumerator and no error is reported to it.
        return CreateEnumerator(out var ec);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}

[Guid("C316519C-853E-320C-A5B2-8194B77915BD")]
public interface IStringTableEnumerator : IBase, IDisposable, IEnumerator<StringCollectionMarshal>
{
    public void First(out Errc ec);
    public void Next(out Errc ec);
    public bool Eof(out Errc ec);
    public StringCollectionMarshal Current(out Errc ec);

    /// <summary>
    /// False after creation and after First, set to true by MoveNext and by Current, and read by
    /// MoveNext to decide whether to call Next.
    /// </summary>
    bool _currentCalled { get; set; }

    static public Guid Iid() {
        GuidAttribute? ga = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IStringTableEnumerator), typeof(GuidAttribute));
        if (ga != null)
        {
            return Guid.Parse(ga.Value);
        }
        return Guid.Empty;
    }

    StringCollectionMarshal IEnumerator<StringCollectionMarshal>.Current
    {
        get
        {
            return Current(out var _);
        }
    }

    object System.Collections.IEnumerator.Current
    {
        get
        {
            return Current(out var _);
        }
    }

    void System.Collections.IEnumerator.Reset()
    {
        // First also clears _currentCalled, so the next MoveNext stays on the first row instead of
        // skipping it.
        First(out var _);
    }

    bool System.Collections.IEnumerator.MoveNext()
    {
        // Next runs on every MoveNext except the first one after First or creation, which stays
        // on the row that First or creation left.
        if(_currentCalled)
        {
            Next(out var _);
        }
        _currentCalled = true;
        // Example with rows A and B, starting on A: the first MoveNext skips Next, Eof is false,
        // and it returns true on A; the second calls Next to reach B and returns true; the third
        // calls Next past B, Eof is true, and it returns false. Error codes from Next and Eof are
        // dropped.
        return !Eof(out var _);
    }
}

public class StringTableMarshal : BaseMarshal, IStringTable
{
    private StringTableMethodsTable.CreateEnumeratorDelegate? _createEnumeratorDelegate;


    public StringTableMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // Copies the native vtable struct once; only the CreateEnumerator slot is bound to a
        // delegate.
        StringTableVTable vt = Marshal.PtrToStructure<StringTableVTable>(_interop.VTable);

        _createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<StringTableMethodsTable.CreateEnumeratorDelegate>(
            vt.CreateEnumerator);
    }

    public StringTableEnumeratorMarshal CreateEnumerator(out Errc ec)
    {
        return _createEnumeratorDelegate.Invoke(_interop.instance, out ec);
    }


    // Check Error Wrapper Version
    public StringTableEnumeratorMarshal CreateEnumerator()
    {
        Errc ec;
        StringTableEnumeratorMarshal gen_ret = this.CreateEnumerator(out ec);
        Errc.ThrowError(ec);
        return gen_ret;
    }
}

public class StringTableEnumeratorMarshal : BaseMarshal, IStringTableEnumerator
{
    private StringTableEnumeratorMethodsTable.FirstDelegate? _firstDelegate;
    private StringTableEnumeratorMethodsTable.NextDelegate? _nextDelegate;
    private StringTableEnumeratorMethodsTable.EofDelegate? _eofDelegate;
    private StringTableEnumeratorMethodsTable.CurrentDelegate? _currentDelegate;


    public StringTableEnumeratorMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // Reads the vtable once and binds the First, Next, Eof and Current slots, so all four
        // delegates are set before any method can use them.
        StringTableEnumeratorVTable vt = Marshal.PtrToStructure<StringTableEnumeratorVTable>(_interop.VTable);

        _firstDelegate = Marshal.GetDelegateForFunctionPointer<StringTableEnumeratorMethodsTable.FirstDelegate>(
            vt.First);

        _nextDelegate = Marshal.GetDelegateForFunctionPointer<StringTableEnumeratorMethodsTable.NextDelegate>(
            vt.Next);

        _eofDelegate = Marshal.GetDelegateForFunctionPointer<StringTableEnumeratorMethodsTable.EofDelegate>(
            vt.Eof);

        _currentDelegate = Marshal.GetDelegateForFunctionPointer<StringTableEnumeratorMethodsTable.CurrentDelegate>(
            vt.Current);
    }


    // create extra variable used to implement C#'s IEnumerator interface in a safe manner
    public bool _currentCalled { get; set; }
    public void First(out Errc ec)
    {
        // Reset IEnumerator helper variable
        ((IStringTableEnumerator)this)._currentCalled = false;

        _firstDelegate.Invoke(_interop.instance, out ec);
    }

    // Check Error Wrapper Version
    public void First()
    {
        Errc ec;
        this.First(out ec);
        Errc.ThrowError(ec);
    }
    public void Next(out Errc ec)
    {
        _nextDelegate.Invoke(_interop.instance, out ec);
    }

    // Check Error Wrapper Version
    public void Next()
    {
        Errc ec;
        this.Next(out ec);
        Errc.ThrowError(ec);
    }
    public bool Eof(out Errc ec)
    {
        // MoveNext negates this value, so true here ends a foreach loop.
        return _eofDelegate.Invoke(_interop.instance, out ec);
    }

    // Check Error Wrapper Version
    public bool Eof()
    {
        Errc ec;
        bool gen_ret = this.Eof(out ec);
        Errc.ThrowError(ec);
        return gen_ret;
    }
    /// <summary>
    /// Because the flag is raised here, a MoveNext made after any Current read calls Next before
    /// checking Eof.
    /// </summary>
    public StringCollectionMarshal Current(out Errc ec)
    {
        // Set IEnumerator helper variable
        ((IStringTableEnumerator)this)._currentCalled = true;

        return _currentDelegate.Invoke(_interop.instance, out ec);
    }

    // Check Error Wrapper Version
    public StringCollectionMarshal Current()
    {
        Errc ec;
        StringCollectionMarshal gen_ret = this.Current(out ec);
        Errc.ThrowError(ec);
        return gen_ret;
    }
}
