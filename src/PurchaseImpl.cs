using Muneris;

/// <summary>
/// The game's purchase delegate, which the game names without the Muneris namespace: the store's
/// answer raises onPurchaseSucceeded with the product id, or onPurchaseFailed with the error.
/// </summary>
public class PurchaseImpl : PurchaseDelegate {
    public delegate void PurchaseSucceededBridgeToJs(object productId);
    public delegate void PurchaseFailedBridgeToJs(object error);

    public static event PurchaseSucceededBridgeToJs onPurchaseSucceeded;
    public static event PurchaseFailedBridgeToJs onPurchaseFailed;

    public void PurchaseSucceeded(object productId) {
        if (onPurchaseSucceeded != null) {
            onPurchaseSucceeded(productId);
        }
    }

    public void PurchaseFailed(object error) {
        if (onPurchaseFailed != null) {
            onPurchaseFailed(error);
        }
    }
}
