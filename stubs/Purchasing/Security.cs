// Stands in for the security part of the engine's in-app purchasing library (UnityEngine.Purchasing.Security).
// src/Lanlemex/PurchaseManager.cs imports the namespace but uses nothing from it, so it holds one plain type
// with no members and no logic: the fake store makes up no receipt and checks nothing.
namespace UnityEngine.Purchasing.Security
{
    /// <summary>Placeholder so the namespace exists; receipt validation is not stood in for.</summary>
    public sealed class CrossPlatformValidator
    {
    }
}
