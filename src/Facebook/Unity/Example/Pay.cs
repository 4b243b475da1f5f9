/*
 * An example menu page that reads a product string from a text field and, when Call Pay is
 * pressed, starts a Facebook Canvas payment for it.
 */
using Facebook.Unity;
using UnityEngine;

namespace Facebook.Unity.Example
{
    class Pay : MenuBase
    {
        string payProduct = string.Empty;

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        void CallFBPay()
        {
            // Sends quantity 1 with the remaining optional arguments null, and passes the result
            // to the shared HandleResult.
            FB.Canvas.Pay(this.payProduct, "purchaseitem", 1, null, null, null, null, null,
            delegate (IPayResult result) {
                this.HandleResult(result);
            });
        }
    }
}
