/*
 * Extends the Xamarin.Forms WebView with two bindable properties, a string Uri and a bool IsPDF,
 * whose values live in the bindable-property store rather than in backing fields.
 */
using System;
using Xamarin.Forms;

namespace IxdeVex
{
    public class PDFView : WebView
    {
        /// <summary>
        /// Defaults to null and binds two-way, so a change made on the view side flows back to the
        /// bound source.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(propertyName: "Uri", returnType: typeof(string), declaringType: typeof(PDFView), defaultValue: default(string), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty IsPDFProperty = BindableProperty.Create(propertyName: "IsPDF", returnType: typeof(bool), declaringType: typeof(PDFView), defaultValue: default(bool), defaultBindingMode: BindingMode.TwoWay);

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public bool IsPDF
        {
            get { return (bool)GetValue(IsPDFProperty); }
            set { SetValue(IsPDFProperty, value); }
        }
    }
}
