/*
 * Lists the three kinds of XSig token: digital, analog and serial.
 */
namespace XSigUtilityLibrary.Intersystem.Tokens
{
    public enum XSigTokenType
    {
        Digital,
        Analog,
        Serial
    }
}
