/*
 * An example menu page with a product text field and a button. The button starts a Canvas payment
 * for one unit of that product.
 */
namespace Facebook.Unity.Example
{
	using UnityEngine;

	internal class Pay : MenuBase
	{
		private string payProduct = string.Empty;

		protected override void GetGui()
		{
			this.LabelAndTextField("Product: ", ref this.payProduct);
			if (this.Button("Call Pay"))
			{
				this.CallFBPay();
			}

			GUILayout.Space(10);
		}

		private void CallFBPay()
		{
			// The result is handed to the inherited HandleResult callback.
			FB.Canvas.Pay(this.payProduct,
				display: "purchaseitem",
				quantity: 1,
				callback: this.HandleResult);
		}
	}
}
