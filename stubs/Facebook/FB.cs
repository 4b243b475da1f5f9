// Stand-in for the Facebook SDK's FB.Canvas.Pay and its result (Facebook.Unity), an outside payment service: every payment answers unpaid.
using System;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface IPayResult : IResult
	{
	}

	public static class FB
	{
		public static class Canvas
		{
			public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax, string requestId, string pricepointId, string testCurrency, Action<IPayResult> callback)
			{
				if (callback != null)
					callback(new PayResult());
			}
		}
	}

	class PayResult : IPayResult
	{
		public string Error
		{
			get { return "Payment not made: no payment service here"; }
		}

		public bool Cancelled
		{
			get { return true; }
		}
	}
}
