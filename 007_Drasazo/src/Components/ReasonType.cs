/*
 * Packed sequential layout for marshaling a StringMarshal reason paired with an integer error
 * code, set together by the constructor.
 */
using System.Runtime.InteropServices;

namespace Components
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ReasonType
    {
        public Drasazo.StringMarshal _reason;
        public int _error_code;

        public ReasonType(Drasazo.StringMarshal reason, int error_code)
        {
            _reason = reason;
            _error_code = error_code;
        }
    }
};
