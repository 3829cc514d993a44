// Stand-in for the Facebook SDK wrapper (FacebookManager): Init is recorded and printed.
using UnityEngine;

public class FacebookManager
{
    public static bool IsInitialized { get; private set; }

    public void Init()
    {
        IsInitialized = true;
        Debug.Log("Facebook: initialized");
    }
}
