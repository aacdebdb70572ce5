// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): the phone's side of the stand-in – prompts, notices, device id, the UI thread.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
	public enum PromptKind { Alert, ActionSheet, Prompt, FilePath }

	public partial class HostPrompt
	{
		public PromptKind Kind;
		public string Title;
		public string Message;
		public string[] Choices;
		public string Placeholder;
		public string InitialValue;
		public int MaxLength;
		public readonly TaskCompletionSource<string> Answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

		public void Reply(string answer)
		{
			lock (DeviceHost.Pending)
				DeviceHost.Pending.Remove(this);
			Answer.TrySetResult(answer);
		}
	}

	public static partial class DeviceHost
	{
		public static bool Online = true;
		public static string DataFolder;
		public static readonly List<string> Log = new List<string>();
		public static event Action<string> Noticed;
		public static readonly List<HostPrompt> Pending = new List<HostPrompt>();
		public static event Action<HostPrompt> Asked;
		static string deviceId;

		public static void Notice(string line)
		{
			lock (Log)
				Log.Add(line);
			Noticed?.Invoke(line);
		}

		public static Task<string> Ask(HostPrompt p)
		{
			lock (Pending)
				Pending.Add(p);
			Asked?.Invoke(p);
			return p.Answer.Task;
		}

		public static string Folder
		{
			get
			{
				var folder = DataFolder ?? Path.Combine(Directory.GetCurrentDirectory(), "elnovik-data");
				Directory.CreateDirectory(folder);
				return folder;
			}
		}

		public static string DeviceId
		{
			get
			{
				if (deviceId != null)
					return deviceId;
				var file = Path.Combine(Folder, "device-id");
				if (!File.Exists(file))
					File.WriteAllText(file, Guid.NewGuid().ToString());
				return deviceId = File.ReadAllText(file).Trim();
			}
		}

		public static void Reset()
		{
			lock (Log)
				Log.Clear();
			lock (Pending)
				Pending.Clear();
			deviceId = null;
		}
	}

	// The UI thread's SynchronizationContext: a queue pumped by whoever calls UiThread.RunUntilQuiet.
	public sealed partial class UiContext : SynchronizationContext
	{
		readonly Queue<(SendOrPostCallback Callback, object State, bool Counts)> queue = new Queue<(SendOrPostCallback, object, bool)>();
		int outstanding;
		internal Thread Thread;

		public override SynchronizationContext CreateCopy() => this;
		public override void Post(SendOrPostCallback d, object state) => Enqueue(d, state, true);

		internal void Enqueue(SendOrPostCallback d, object state, bool counts)
		{
			lock (queue)
			{
				queue.Enqueue((d, state, counts));
				Monitor.PulseAll(queue);
			}
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			if (Thread.CurrentThread == Thread)
			{
				d(state);
				return;
			}
			using (var done = new ManualResetEventSlim())
			{
				Exception error = null;
				Post(s =>
				{
					try { d(s); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				}, state);
				done.Wait();
				if (error != null)
					throw error;
			}
		}

		public override void OperationStarted() => Interlocked.Increment(ref outstanding);

		public override void OperationCompleted()
		{
			Interlocked.Decrement(ref outstanding);
			lock (queue)
				Monitor.PulseAll(queue);
		}

		internal void RunUntilQuiet(TimeSpan max)
		{
			Thread = Thread.CurrentThread;
			var old = Current;
			SetSynchronizationContext(this);
			try
			{
				var clock = Stopwatch.StartNew();
				TimeSpan? quietSince = null;
				while (true)
				{
					(SendOrPostCallback Callback, object State, bool Counts) item;
					bool got, busy;
					lock (queue)
					{
						got = queue.Count > 0;
						item = got ? queue.Dequeue() : default;
						busy = outstanding > 0;
						foreach (var q in queue)
							busy |= q.Counts;
					}
					if (got)
					{
						if (item.Counts)
							quietSince = null;
						item.Callback(item.State);
						continue;
					}
					lock (DeviceHost.Pending)
						if (DeviceHost.Pending.Count > 0)
							return;
					if (busy)
						quietSince = null;
					else if (quietSince == null)
						quietSince = clock.Elapsed;
					else if (clock.Elapsed - quietSince.Value >= UiThread.QuietWindow)
						return;
					if (clock.Elapsed >= max)
						return;
					lock (queue)
						if (queue.Count == 0)
							Monitor.Wait(queue, 10);
				}
			}
			finally
			{
				SetSynchronizationContext(old);
			}
		}
	}

	public static partial class UiThread
	{
		public static UiContext Context { get; private set; } = new UiContext();

		// How long the app must stay idle to count as quiet: an awaited delay inside an async Task started from a
		// constructor (StartTempPage.Loading) is invisible to the context, so the console host waits longer.
		public static TimeSpan QuietWindow = TimeSpan.FromMilliseconds(100);

		// Each launch of the app (host start) gets its own queue: what the launch before left running (polls, delays)
		// ends with it, as with a new process.
		public static void Install()
		{
			Context = new UiContext { Thread = Thread.CurrentThread };
			SynchronizationContext.SetSynchronizationContext(Context);
		}

		public static void Post(Action a) => Context.Enqueue(_ => a(), null, true);

		// Timer ticks: queued like any other work but never keep RunUntilQuiet from returning.
		public static void PostTick(Action a) => Context.Enqueue(_ => a(), null, false);

		public static void RunUntilQuiet(TimeSpan max) => Context.RunUntilQuiet(max);
	}
}
