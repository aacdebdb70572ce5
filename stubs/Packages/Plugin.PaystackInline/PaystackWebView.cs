// Stand-in for Plugin.PaystackInline.Forms.Plugin: PaystackWebView, a WebView for Paystack's inline checkout.
using System;
using Xamarin.Forms;

namespace Plugin.PaystackInline.Forms.Plugin
{
	public class PaystackWebView : WebView
	{
		public static readonly BindableProperty DataProperty =
			BindableProperty.Create(nameof(Data), typeof(string), typeof(PaystackWebView), null);

		public static readonly BindableProperty WebViewHeightProperty =
			BindableProperty.Create(nameof(WebViewHeight), typeof(double), typeof(PaystackWebView), -1d);

		public event EventHandler<string> PaymentClosed;

		public event EventHandler<string> PaymentSuccessful;

		// The checkout's data (JSON: key, email, amount, ...).
		public string Data
		{
			get => (string)GetValue(DataProperty);
			set => SetValue(DataProperty, value);
		}

		public double WebViewHeight
		{
			get => (double)GetValue(WebViewHeightProperty);
			set => SetValue(WebViewHeightProperty, value);
		}
	}
}

// The app names this namespace in a using only.
namespace Plugin.PaystackInline.Forms.Plugin.Helpers
{
	static class Unused
	{
	}
}
