// The "Menu" scene's billing: Unibill started at launch, the payment delivery (LDIAP), and the billing callbacks on the object the Android side
// sends payment results to (SDKService's, kept across scenes).
using UnityEngine;

namespace Start
{
    public static partial class MenuScene
    {
        static void BuildPay()
        {
            SceneKit.Add<InitUnibiller>("InitUnibiller");
            // The menu's shop is paid through LDIAP too, which closes it when the payment ends.
            SceneKit.Add<LDIAP>("LDIAP").gameObject.AddComponent<AddVIP>();
            BillingCallbacks();
        }

        /// <summary>The carrier and channel SDKs' receivers, once, on SDKService's object, which they report to.</summary>
        public static void BillingCallbacks()
        {
            SDKService sdk = SDKService.Instance;
            if (sdk.GetComponent<CmBillingAndroidCallBack>() != null) return;
            sdk.gameObject.AddComponent<CmBillingAndroidCallBack>().APaymentHelperDemo = sdk;
            sdk.gameObject.AddComponent<EGameBillingAndroidCallBack>().APaymentHelperDemo = sdk;
            sdk.gameObject.AddComponent<QDAndroidCallBack>();
        }
    }
}
