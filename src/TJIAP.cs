/*
 * Maps coin packs to store product IDs and starts purchase or restore, branching on platform. Only
 * Android has product IDs, and other platforms get an empty string. Off-device, Purchase runs the
 * 成功 handler at once, so the success path can be exercised without a store.
 */
using UnityEngine;


public class TJIAP : MonoBehaviour
{
    public enum PurchaseType
    {
        _200coins,
        _500coins,
        _900coins
    }

    public static string GetPID(PurchaseType pt)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                break;
            case RuntimePlatform.Android:
                switch (pt)
                {
                    // Each pack maps to a fixed Android product ID; iPhone and other platforms
                    // fall through to string.Empty.
                    case PurchaseType._200coins:
                        return "bbtan.200conis";
                    case PurchaseType._500coins:
                        return "bbtan.500conis";
                    case PurchaseType._900coins:
                        return "bbtan.900conis";
                    default:
                        break;
                }
                break;
            default:
                break;
        }
        return string.Empty;
    }

    public static void Purchase(PurchaseType pt, CallBackInfo cbi)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                break;
            case RuntimePlatform.Android:
                break;
            default:
                // cbi must be non-null here; on iPhone and Android nothing runs, so no outcome
                // reaches cbi from this method.
                cbi.Run(CallBackManager.PayResult.成功.ToString());
                break;
        }
    }

    public static void Restore(CallBackInfo cbi)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                break;
            case RuntimePlatform.Android:
                break;
        }
    }

}
