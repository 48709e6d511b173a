// Stand-in for the app market's SDK bridge (MarReceive): the markets of the Oppo and XiaoMi channels have an exit dialog, which is printed.
using UnityEngine;

public class MarReceive
{
    private static MarReceive instance;

    public static MarReceive GetInstance() => instance ??= new MarReceive();

    public bool isSupportExit()
    {
        return AdsManager.ChannelName == AdsManager.AndroidChannelName.Oppo
            || AdsManager.ChannelName == AdsManager.AndroidChannelName.XiaoMi;
    }

    public void Exit()
    {
        Engine.Print("exit dialog");
    }
}
