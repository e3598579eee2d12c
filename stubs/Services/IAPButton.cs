// Stand-in for the app store behind Unity IAP's codeless purchase button. There is no store here:
// every purchase answers unpaid, so onPurchaseFailed runs. Only a test's own call may set
// answersPaid, and then onPurchaseComplete runs.
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public class IAPButton : MonoBehaviour
    {
        public static bool answersPaid;

        public string productId;
        public UnityEvent onPurchaseComplete = new UnityEvent();
        public UnityEvent onPurchaseFailed = new UnityEvent();

        /// <summary>
        /// The button's click handler: asks the store for the product and hands on its answer.
        /// </summary>
        public void PurchaseProduct()
        {
            if (answersPaid)
            {
                Debug.Log("Store: " + productId + " paid");
                onPurchaseComplete.Invoke();
            }
            else
            {
                Debug.Log("Store: " + productId + " not paid");
                onPurchaseFailed.Invoke();
            }
        }
    }
}
