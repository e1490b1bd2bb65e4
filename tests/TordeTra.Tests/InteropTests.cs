/*
 * Checks objects wrapped with MakeInterop through their interop side. A wrapped collection holds
 * two wrapped objects, and its enumerator gives back the same pointers in the order they were
 * added. A failure set by the managed object comes back both in an out error code and as a thrown
 * PlatformException.
 */
using Drasazo;
using Drasazo.Interop;
using Xunit;

namespace TordeTra.Tests;

public class InteropTests
{
    [Fact]
    public void CollectionMadeWithMakeInteropAnswersThroughItsVTable()
    {
        var collection = ((IObjectExtCollection)new ObjectExtCollection()).MakeInterop();
        var first = ((IObjectExt)new BadObjectExt()).MakeInterop();
        var second = ((IObjectExt)new BadObjectExt()).MakeInterop();

        collection.AddObjectExt(first);
        collection.AddObjectExt(second);

        using var enumerator = collection.CreateEnumerator();
        var seen = new List<nint>();
        // The walk is First, then Next until Eof. Comparing InteropPtr values checks that the very
        // pointers added come back, in insertion order.
        for (enumerator.First(); !enumerator.Eof(); enumerator.Next())
            seen.Add(enumerator.Current().InteropPtr);

        Assert.Equal(new[] { first.InteropPtr, second.InteropPtr }, seen);
    }

    [Fact]
    public void FailureSetByTheManagedObjectComesBackThroughErrc()
    {
        var marshal = ((IObjectExt)new BadObjectExt()).MakeInterop();

        // This overload reports the failure in ec instead of throwing. error holds the enum value
        // as an int and sub holds the category.
        marshal.OnLoad(out var ec);
        Assert.Equal((int)PlatformException.Errors.client_bad_object_ext, ec.error);
        Assert.Equal(PlatformException.ERROR_CATEGORY, ec.sub);

        // The overload without ec raises the same failure as an exception.
        var thrown = Assert.Throws<PlatformException>(() => marshal.OnLoad());
        Assert.Equal(PlatformException.Errors.client_bad_object_ext, thrown.GetError());
    }
}
