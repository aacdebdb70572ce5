// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): image, web and media sources, WebView and MediaElement.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	[TypeConverter(typeof(ImageSourceConverter))]
	public abstract partial class ImageSource : Element
	{
		public virtual bool IsEmpty => false;

		public static ImageSource FromFile(string file) => new FileImageSource { File = file };
		public static ImageSource FromUri(Uri uri) => uri == null ? null : new UriImageSource { Uri = uri };
		public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = token => Task.Run(stream, token) };

		public static implicit operator ImageSource(string source) => (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(source);
		public static implicit operator ImageSource(Uri uri) => FromUri(uri);
	}

	public sealed partial class FileImageSource : ImageSource
	{
		public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource), null);

		public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }
		public override bool IsEmpty => string.IsNullOrEmpty(File);
		public override string ToString() => File;

		public static implicit operator FileImageSource(string file) => (FileImageSource)FromFile(file);
		public static implicit operator string(FileImageSource file) => file?.File;
	}

	public sealed partial class UriImageSource : ImageSource
	{
		public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(UriImageSource), null);
		public static readonly BindableProperty CacheValidityProperty = BindableProperty.Create(nameof(CacheValidity), typeof(TimeSpan), typeof(UriImageSource), TimeSpan.FromDays(1));
		public static readonly BindableProperty CachingEnabledProperty = BindableProperty.Create(nameof(CachingEnabled), typeof(bool), typeof(UriImageSource), true);

		[TypeConverter(typeof(UriTypeConverter))]
		public Uri Uri { get => (Uri)GetValue(UriProperty); set => SetValue(UriProperty, value); }
		public TimeSpan CacheValidity { get => (TimeSpan)GetValue(CacheValidityProperty); set => SetValue(CacheValidityProperty, value); }
		public bool CachingEnabled { get => (bool)GetValue(CachingEnabledProperty); set => SetValue(CachingEnabledProperty, value); }
		public override bool IsEmpty => Uri == null;
		public override string ToString() => Uri?.ToString();
	}

	public partial class StreamImageSource : ImageSource
	{
		public Func<CancellationToken, Task<Stream>> Stream { get; set; }
		internal string Resource;
		public override bool IsEmpty => Stream == null && Resource == null;
		public override string ToString() => Resource ?? "(stream)";
	}

	public partial class FontImageSource : ImageSource
	{
		public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(FontImageSource), Color.Default);
		public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(FontImageSource), null);
		public static readonly BindableProperty GlyphProperty = BindableProperty.Create(nameof(Glyph), typeof(string), typeof(FontImageSource), null);
		public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(double), typeof(FontImageSource), 30d);

		public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
		public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public string Glyph { get => (string)GetValue(GlyphProperty); set => SetValue(GlyphProperty, value); }
		[TypeConverter(typeof(FontSizeConverter))]
		public double Size { get => (double)GetValue(SizeProperty); set => SetValue(SizeProperty, value); }
		public override bool IsEmpty => string.IsNullOrEmpty(Glyph);
		public override string ToString() => Glyph;
	}

	[TypeConverter(typeof(WebViewSourceTypeConverter))]
	public abstract partial class WebViewSource : BindableObject
	{
		public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
		public static implicit operator WebViewSource(Uri url) => new UrlWebViewSource { Url = url?.AbsoluteUri };
	}

	public partial class UrlWebViewSource : WebViewSource
	{
		public static readonly BindableProperty UrlProperty = BindableProperty.Create(nameof(Url), typeof(string), typeof(UrlWebViewSource), null);
		public string Url { get => (string)GetValue(UrlProperty); set => SetValue(UrlProperty, value); }
		public override string ToString() => Url;
	}

	public enum WebNavigationEvent { Back = 1, Forward = 2, NewPage = 3, Refresh = 4 }
	public enum WebNavigationResult { Success = 1, Cancel = 2, Timeout = 3, Failure = 4 }

	public partial class WebNavigatingEventArgs : EventArgs
	{
		public WebNavigatingEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url)
		{
			NavigationEvent = navigationEvent;
			Source = source;
			Url = url;
		}

		public WebNavigationEvent NavigationEvent { get; }
		public WebViewSource Source { get; }
		public string Url { get; }
		public bool Cancel { get; set; }
	}

	public partial class WebNavigatedEventArgs : EventArgs
	{
		public WebNavigatedEventArgs(WebNavigationEvent navigationEvent, WebViewSource source, string url, WebNavigationResult result)
		{
			NavigationEvent = navigationEvent;
			Source = source;
			Url = url;
			Result = result;
		}

		public WebNavigationEvent NavigationEvent { get; }
		public WebViewSource Source { get; }
		public string Url { get; }
		public WebNavigationResult Result { get; }
	}

	// Nothing loads: setting Source raises Navigating and Navigated (success) so pages see the navigation.
	public partial class WebView : View, IElementConfiguration<WebView>
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(WebViewSource), typeof(WebView), null,
			propertyChanged: (b, o, n) => ((WebView)b).SourceChanged((WebViewSource)n));

		PlatformConfigurationRegistry<WebView> platforms;

		public event EventHandler<WebNavigatingEventArgs> Navigating;
		public event EventHandler<WebNavigatedEventArgs> Navigated;

		[TypeConverter(typeof(WebViewSourceTypeConverter))]
		public WebViewSource Source { get => (WebViewSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
		public bool CanGoBack => false;
		public bool CanGoForward => false;

		void SourceChanged(WebViewSource source)
		{
			if (source == null)
				return;
			var url = (source as UrlWebViewSource)?.Url;
			var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
			Navigating?.Invoke(this, navigating);
			if (!navigating.Cancel)
				Navigated?.Invoke(this, new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
		}

		public void GoBack() { }
		public void GoForward() { }
		public void Reload() => SourceChanged(Source);
		public void Eval(string script) { }
		public Task<string> EvaluateJavaScriptAsync(string script) => Task.FromResult<string>(null);

		public IPlatformElementConfiguration<T, WebView> On<T>() where T : IConfigPlatform
			=> (platforms ?? (platforms = new PlatformConfigurationRegistry<WebView>(this))).On<T>();
	}

	[TypeConverter(typeof(MediaSourceConverter))]
	public abstract partial class MediaSource : Element
	{
		public static MediaSource FromFile(string file) => new FileMediaSource { File = file };
		public static MediaSource FromUri(string uri) => FromUri(new Uri(uri));
		public static MediaSource FromUri(Uri uri) => uri == null ? null : new UriMediaSource { Uri = uri };

		public static implicit operator MediaSource(string source) => (MediaSource)new MediaSourceConverter().ConvertFromInvariantString(source);
		public static implicit operator MediaSource(Uri uri) => FromUri(uri);
	}

	public sealed partial class FileMediaSource : MediaSource
	{
		public string File { get; set; }
		public override string ToString() => File;
	}

	public sealed partial class UriMediaSource : MediaSource
	{
		public Uri Uri { get; set; }
		public override string ToString() => Uri?.ToString();
	}

	public enum MediaElementState { Closed, Opening, Buffering, Playing, Paused, Stopped }

	// No sound: the element keeps the player's state (Source + AutoPlay plays; Play/Pause/Stop change it).
	public sealed partial class MediaElement : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(MediaSource), typeof(MediaElement), null,
			propertyChanged: (b, o, n) => ((MediaElement)b).Opened());
		public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(MediaElement), true);
		public static readonly BindableProperty IsLoopingProperty = BindableProperty.Create(nameof(IsLooping), typeof(bool), typeof(MediaElement), false);
		public static readonly BindableProperty KeepScreenOnProperty = BindableProperty.Create(nameof(KeepScreenOn), typeof(bool), typeof(MediaElement), false);
		public static readonly BindableProperty ShowsPlaybackControlsProperty = BindableProperty.Create(nameof(ShowsPlaybackControls), typeof(bool), typeof(MediaElement), false);
		public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(MediaElement), Aspect.AspectFit);
		public static readonly BindableProperty CurrentStateProperty = BindableProperty.Create(nameof(CurrentState), typeof(MediaElementState), typeof(MediaElement), MediaElementState.Closed);
		public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(MediaElement), TimeSpan.Zero);

		public event EventHandler MediaFailed;

		[TypeConverter(typeof(MediaSourceConverter))]
		public MediaSource Source { get => (MediaSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
		public bool AutoPlay { get => (bool)GetValue(AutoPlayProperty); set => SetValue(AutoPlayProperty, value); }
		public bool IsLooping { get => (bool)GetValue(IsLoopingProperty); set => SetValue(IsLoopingProperty, value); }
		public bool KeepScreenOn { get => (bool)GetValue(KeepScreenOnProperty); set => SetValue(KeepScreenOnProperty, value); }
		public bool ShowsPlaybackControls { get => (bool)GetValue(ShowsPlaybackControlsProperty); set => SetValue(ShowsPlaybackControlsProperty, value); }
		public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
		public MediaElementState CurrentState { get => (MediaElementState)GetValue(CurrentStateProperty); private set => SetValue(CurrentStateProperty, value); }
		public TimeSpan Position { get => (TimeSpan)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }

		void Opened()
		{
			if (Source == null)
			{
				CurrentState = MediaElementState.Closed;
				return;
			}
			CurrentState = MediaElementState.Opening;
			CurrentState = AutoPlay ? MediaElementState.Playing : MediaElementState.Stopped;
		}

		public void Play()
		{
			if (Source != null)
				CurrentState = MediaElementState.Playing;
		}

		public void Pause()
		{
			if (CurrentState == MediaElementState.Playing)
				CurrentState = MediaElementState.Paused;
		}

		public void Stop()
		{
			if (Source != null)
				CurrentState = MediaElementState.Stopped;
			Position = TimeSpan.Zero;
		}

		// Host/tests: the player reports that the media cannot be played.
		public void SendMediaFailed()
		{
			CurrentState = MediaElementState.Closed;
			MediaFailed?.Invoke(this, EventArgs.Empty);
		}
	}
}
