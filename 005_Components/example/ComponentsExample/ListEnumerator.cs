/*
 * Provides the cursor shared by the example enumerators. First resets the position to 0, and Next
 * advances without any bound. Eof is true once the position reaches Count, which is at once for an
 * empty list. Current returns invalid_iterator and a default value rather than indexing past the
 * end.
 */
using Drasazo;

namespace ComponentsExample;

/// <summary>
/// First/Next/Eof/Current over a list, shared by the enumerators below.
/// </summary>
public abstract class ListEnumerator<T>(IReadOnlyList<T> items) : BaseInterfaceImpl
{
    int _position;

    public bool _currentCalled { get; set; }
    public void First(out Errc ec) { _position = 0; ec = default; }
    public void Next(out Errc ec) { _position++; ec = default; }
    public bool Eof(out Errc ec) { ec = default; return _position >= items.Count; }

    public T Current(out Errc ec)
    {
        ec = Eof(out _) ? ComponentsException.MakeError(ComponentsException.Errors.invalid_iterator) : default;
        return ec.error == 0 ? items[_position] : default;
    }
}
