/// <summary>
/// Reports app events to OperationData.Analyser, each number sent as its decimal string under a
/// fixed event name. SendStaytime reports nothing. SendBuyPrice passes the amount twice to Pay,
/// with a fixed 28 between.
/// </summary>
public class UmengDataHelper
{
    public static void SendEyeProject(int state)
    {
        OperationData.Analyser.Event("eye_protect", state.ToString());
    }

    public static void SendAccess_Visits(int type)
    {
        OperationData.Analyser.Event("access_visits", type.ToString());
    }

    public static void SendStaytime(int id, int time)
    {
    }

    public static void SendOrder(int no)
    {
        OperationData.Analyser.Event("order", no.ToString());
    }

    public static void SendBuy_from(int type)
    {
        OperationData.Analyser.Event("buy_from", type.ToString());
    }

    public static void SendBuyPrice(double money)
    {
        OperationData.Analyser.Pay(money, 28, money);
    }
}
