/*
 * Lets code holding an Arg<UiComponentsFactoryMarshal> call the factory's operations directly.
 * Each method reads arg.marshalObject and forwards its arguments and result unchanged. Every
 * operation comes in two overloads, one with an out Errc and one without, and each forwards to the
 * marshal's overload of the same shape. Error handling is therefore whatever
 * UiComponentsFactoryMarshal does, and these methods keep no state of their own.
 */
namespace Drasazo;
public static class UiComponentsFactoryMarshalArgExtensions
{
    public static void BeginLayout(this Arg<UiComponentsFactoryMarshal> arg)
    {
        // Without ec, any error is left for the marshal's own overload to report.
        arg.marshalObject.BeginLayout();
    }

    public static void BeginLayout(this Arg<UiComponentsFactoryMarshal> arg, out Errc ec)
    {
        // With ec, the code from the marshal is passed straight out to the caller.
        arg.marshalObject.BeginLayout(out ec);
    }

    public static void EndLayout(this Arg<UiComponentsFactoryMarshal> arg)
    {
        arg.marshalObject.EndLayout();
    }

    public static void EndLayout(this Arg<UiComponentsFactoryMarshal> arg, out Errc ec)
    {
        arg.marshalObject.EndLayout(out ec);
    }

    public static void Create(this Arg<UiComponentsFactoryMarshal> arg, string id, int type, string meta)
    {
        // id, type and meta reach the marshal in the same order, and none of them is validated
        // here.
        arg.marshalObject.Create(id, type, meta);
    }

    public static void Create(this Arg<UiComponentsFactoryMarshal> arg, string id, int type, string meta, out Errc ec)
    {
        arg.marshalObject.Create(id, type, meta, out ec);
    }

    public static void Append(this Arg<UiComponentsFactoryMarshal> arg, string appendJson)
    {
        arg.marshalObject.Append(appendJson);
    }

    public static void Append(this Arg<UiComponentsFactoryMarshal> arg, string appendJson, out Errc ec)
    {
        arg.marshalObject.Append(appendJson, out ec);
    }

    public static void Update(this Arg<UiComponentsFactoryMarshal> arg, string updJson)
    {
        arg.marshalObject.Update(updJson);
    }

    public static void Update(this Arg<UiComponentsFactoryMarshal> arg, string updJson, out Errc ec)
    {
        arg.marshalObject.Update(updJson, out ec);
    }

    public static void BufferUpdate(this Arg<UiComponentsFactoryMarshal> arg, string updJson, nint buff, ulong size)
    {
        // buff and size are forwarded as given; nothing here reads the buffer or compares size
        // with it.
        arg.marshalObject.BufferUpdate(updJson, buff, size);
    }

    public static void BufferUpdate(this Arg<UiComponentsFactoryMarshal> arg, string updJson, nint buff, ulong size, out Errc ec)
    {
        arg.marshalObject.BufferUpdate(updJson, buff, size, out ec);
    }

    public static void FetchResponse(this Arg<UiComponentsFactoryMarshal> arg, string responseJson)
    {
        arg.marshalObject.FetchResponse(responseJson);
    }

    public static void FetchResponse(this Arg<UiComponentsFactoryMarshal> arg, string responseJson, out Errc ec)
    {
        arg.marshalObject.FetchResponse(responseJson, out ec);
    }

    public static bool Modality(this Arg<UiComponentsFactoryMarshal> arg, string id)
    {
        // The bool result comes straight from the marshal.
        return arg.marshalObject.Modality(id);
    }

    public static bool Modality(this Arg<UiComponentsFactoryMarshal> arg, string id, out Errc ec)
    {
        return arg.marshalObject.Modality(id, out ec);
    }

    public static void SetFileStream(this Arg<UiComponentsFactoryMarshal> arg, string id, Arg<FileStreamMarshal> stream)
    {
        // stream is forwarded still wrapped in its Arg, so the marshal receives the wrapper rather
        // than the FileStreamMarshal inside it.
        arg.marshalObject.SetFileStream(id, stream);
    }

    public static void SetFileStream(this Arg<UiComponentsFactoryMarshal> arg, string id, Arg<FileStreamMarshal> stream, out Errc ec)
    {
        arg.marshalObject.SetFileStream(id, stream, out ec);
    }

    public static void Post(this Arg<UiComponentsFactoryMarshal> arg, Arg<LoopCallableMarshal> func)
    {
        // Post and Dispatch forward in the same way here; any difference between them lies in the
        // marshal.
        arg.marshalObject.Post(func);
    }

    public static void Post(this Arg<UiComponentsFactoryMarshal> arg, Arg<LoopCallableMarshal> func, out Errc ec)
    {
        arg.marshalObject.Post(func, out ec);
    }

    public static void Dispatch(this Arg<UiComponentsFactoryMarshal> arg, Arg<LoopCallableMarshal> func)
    {
        arg.marshalObject.Dispatch(func);
    }

    public static void Dispatch(this Arg<UiComponentsFactoryMarshal> arg, Arg<LoopCallableMarshal> func, out Errc ec)
    {
        arg.marshalObject.Dispatch(func, out ec);
    }

    public static void CreateAction(this Arg<UiComponentsFactoryMarshal> arg, string id)
    {
        // CreateAction and UpdateAction forward in the same way as Create and Update, taking an id
        // and a JSON string respectively.
        arg.marshalObject.CreateAction(id);
    }

    public static void CreateAction(this Arg<UiComponentsFactoryMarshal> arg, string id, out Errc ec)
    {
        arg.marshalObject.CreateAction(id, out ec);
    }

    public static void UpdateAction(this Arg<UiComponentsFactoryMarshal> arg, string updJson)
    {
        arg.marshalObject.UpdateAction(updJson);
    }

    public static void UpdateAction(this Arg<UiComponentsFactoryMarshal> arg, string updJson, out Errc ec)
    {
        arg.marshalObject.UpdateAction(updJson, out ec);
    }

    public static StringMarshal Font(this Arg<UiComponentsFactoryMarshal> arg)
    {
        // The StringMarshal from the marshal is handed back as is.
        return arg.marshalObject.Font();
    }

    public static StringMarshal Font(this Arg<UiComponentsFactoryMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.Font(out ec);
    }


}
