// Stand-in for the ad service: there is no ad network here, so a rewarded ad is never watched and
// the callback always gets false.
using System;

public class AdMediation
{
    static readonly AdMediation instance = new AdMediation();

    public static AdMediation Instance
    {
        get { return instance; }
    }

    public void ShowReward(Action<bool> onCompleted)
    {
        Console.WriteLine("[ads] no ad network: reward not watched");
        onCompleted(false);
    }
}
