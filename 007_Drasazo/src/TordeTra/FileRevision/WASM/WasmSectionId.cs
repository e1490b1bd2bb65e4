/*
 * Names WebAssembly section ids by position, from Custom = 0 through DataCount = 12.
 */
namespace TordeTra.FileRevision.WASM;

enum WasmSectionId : byte {
    Custom,
    Type,
    Import,
    Function,
    Table,
    Memory,
    Global,
    Export,
    Start,
    Element,
    Code,
    Data,
    DataCount
}
