/*
 * Lazily created helper that reports whether the device has a network link.
 */
using UnityEngine;

public class NetWorkManager {
    private static NetWorkManager instance;
    public static NetWorkManager Instance
    {
        get
        {
            if (instance == null)
                instance = new NetWorkManager();
            return instance;
        }
    }
    /// <summary>
    /// Answers only from Application.internetReachability: true on mobile data or a local network,
    /// false when unreachable. It reports the type of link, not whether a server actually answers.
    /// </summary>
    public bool IsCanConnect(string url = null)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return true;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return true;
        }
        return false;
    }
}
