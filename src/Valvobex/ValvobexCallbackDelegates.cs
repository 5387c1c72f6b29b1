/*
 * Callback types for device removal, logging with an int level and text, events, user updates and
 * initialization, plus per-ID notices when a user enters or is lost and a hand is created or lost.
 */
namespace Valvobex
{
    public delegate void OnDeviceRemoveCallBack();
    public delegate void OnLogCallBack(int lev, string log);
    public delegate void OnEventCallBack();
    public delegate void OnUserUpdate();
    public delegate void ValvobexInitCallBack();
    public delegate void UserEnterFunc(int UserID);
    public delegate void UserLostFunc(int UserID);
    public delegate void HandCreateFunc(int HandID);
    public delegate void HandLostFunc(int HandID);
}
