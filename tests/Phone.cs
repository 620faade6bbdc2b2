using System;
using System.IO;
using System.Threading;
using Android.Graphics;
using Android.Media;
using Glukalka3;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The app started as the host starts it, in a files folder of its own, and a user's commands.
sealed class Phone : IDisposable
{
	public const int White = unchecked((int)0xFFCDCDCD), Red = unchecked((int)0xFFCD0000), Blue = unchecked((int)0xFF0000CD);

	readonly StringWriter output = new StringWriter();
	readonly AudioTrack earlierTrack = AudioTrack.Last;

	// The tests' own waits block pool threads, which MyView's timer needs on time.
	static Phone()
	{
		ThreadPool.SetMinThreads(16, 16);
	}

	public Phone(string file = null, string files = null)
	{
		Files = files ?? Directory.CreateTempSubdirectory("phone").FullName;
		// A new start of the process: global's statics begin as they do then.
		global.pause = 0;
		global.run_emu = 0;
		global.dump = 0;
		global.current_file = null;
		global.fast_tape = false;
		global.sound = true;
		Host = new Host(Files, file, output);
		for (int i = 0; i < 100 && Host.Emulator.Picture == null; i++)
			Thread.Sleep(10);
	}

	public string Files { get; }
	public Host Host { get; }

	public string Log
	{
		get { return File.ReadAllText(Path.Combine(Files, "emulate1.log")); }
	}

	// What the host prints while it runs the commands.
	public string Do(params string[] commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands)
			Host.Run(command);
		return output.ToString()[start..];
	}

	// The emulator view's picture, once it is drawn again.
	public Bitmap Picture
	{
		get
		{
			Bitmap last = Host.Emulator.Picture;
			for (int i = 0; i < 100 && Host.Emulator.Picture == last; i++)
				Thread.Sleep(10);
			return Host.Emulator.Picture;
		}
	}

	// True while the emulator view keeps being drawn.
	public bool Runs
	{
		get
		{
			Thread.Sleep(100);
			Bitmap picture = Host.Emulator.Picture;
			Thread.Sleep(150);
			return Host.Emulator.Picture != picture;
		}
	}

	// The AudioTrack that this start's emulator view writes to.
	public AudioTrack Track
	{
		get
		{
			for (int i = 0; i < 100 && AudioTrack.Last == earlierTrack; i++)
				Thread.Sleep(10);
			return AudioTrack.Last;
		}
	}

	public string Write(string name, byte[] data)
	{
		string path = Path.Combine(Files, name);
		File.WriteAllBytes(path, data);
		return path;
	}

	// A 48K .sna: the border, and the whole screen in the attribute's paper.
	public static byte[] Snapshot(int border, byte attribute)
	{
		byte[] data = new byte[27 + 49152];
		data[26] = (byte)border;
		Array.Fill(data, attribute, 27 + 6144, 768);
		return data;
	}

	public void Dispose()
	{
		Host.Dispose();
	}
}
