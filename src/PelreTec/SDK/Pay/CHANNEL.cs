/*
 * Payment channel identifiers with explicit values 0 and 1.
 */
namespace PelreTec.SDK.Pay
{
    public enum CHANNEL
    {
        VALVOBEX = 0,
        JALLANOR = 1
    }
}
