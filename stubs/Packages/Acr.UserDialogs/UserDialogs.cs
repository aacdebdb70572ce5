// Stand-in for Acr.UserDialogs 7: loading indicators print one line each (DeviceHost.Notice); alerts and action sheets go to the user (DeviceHost.Ask).
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Acr.UserDialogs
{
	public enum MaskType
	{
		None,
		Clear,
		Black,
		Gradient
	}

	public class ActionSheetOption
	{
		public ActionSheetOption(string text, Action action = null, string icon = null)
		{
			Text = text;
			Action = action;
			ItemIcon = icon;
		}

		public string Text { get; set; }

		public Action Action { get; set; }

		public string ItemIcon { get; set; }
	}

	public class ActionSheetConfig
	{
		public string Title { get; set; }

		public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();

		public ActionSheetConfig SetTitle(string title)
		{
			Title = title;
			return this;
		}

		public ActionSheetConfig Add(string text, Action action = null, string icon = null)
		{
			Options.Add(new ActionSheetOption(text, action, icon));
			return this;
		}
	}

	public interface IUserDialogs
	{
		void ShowLoading(string title = null, MaskType? maskType = null);
		void HideLoading();
		IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
		IDisposable Alert(string message, string title = null, string okText = null);
		IDisposable ActionSheet(ActionSheetConfig config);
	}

	public static class UserDialogs
	{
		public static IUserDialogs Instance { get; set; } = new HostUserDialogs();
	}

	sealed class HostUserDialogs : IUserDialogs
	{
		bool loading;

		public void ShowLoading(string title = null, MaskType? maskType = null)
		{
			loading = true;
			DeviceHost.Notice("Loading: " + (title ?? "Loading..."));
		}

		public void HideLoading()
		{
			if (!loading)
				return;
			loading = false;
			DeviceHost.Notice("Loading done");
		}

		public IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
		{
			if (show)
				ShowLoading(title, maskType);
			return new Disposer(HideLoading);
		}

		public IDisposable Alert(string message, string title = null, string okText = null)
		{
			var prompt = new HostPrompt { Kind = PromptKind.Alert, Title = title, Message = message, Choices = new[] { okText ?? "OK" } };
			DeviceHost.Ask(prompt);
			return new Disposer(() => prompt.Reply(null));
		}

		public IDisposable ActionSheet(ActionSheetConfig config)
		{
			var options = config.Options.ToList();
			var prompt = new HostPrompt { Kind = PromptKind.ActionSheet, Title = config.Title, Choices = options.Select(o => o.Text).ToArray() };
			RunChosen(prompt, options);
			return new Disposer(() => prompt.Reply(null));
		}

		// Waits for the user's choice, then runs that option's action on the UI thread.
		static async void RunChosen(HostPrompt prompt, List<ActionSheetOption> options)
		{
			var answer = await DeviceHost.Ask(prompt);
			var action = options.FirstOrDefault(o => o.Text == answer)?.Action;
			if (action != null)
				UiThread.Post(action);
		}

		sealed class Disposer : IDisposable
		{
			Action dispose;

			public Disposer(Action dispose)
			{
				this.dispose = dispose;
			}

			public void Dispose()
			{
				dispose?.Invoke();
				dispose = null;
			}
		}
	}
}
