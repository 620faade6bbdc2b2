// Stand-in for Xamarin's Android.Media (Mono.Android): AudioTrack. It plays nothing; it keeps
// what is written to it, and whether it was released.
namespace Android.Media
{
	public enum Stream
	{
		Music = 3
	}

	public enum ChannelOut
	{
		Stereo = 12
	}

	public enum Encoding
	{
		Pcm16bit = 2
	}

	public enum AudioTrackMode
	{
		Stream = 1
	}

	public class AudioTrack : Java.Lang.Object
	{
		readonly object sync = new object();
		long written;
		byte[] lastBuffer;

		public AudioTrack(Stream streamType, int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat, int bufferSizeInBytes, AudioTrackMode mode)
		{
			Last = this;
		}

		// The track made last, so that the host can see what it received.
		public static AudioTrack Last { get; private set; }

		// How many bytes were written so far.
		public long Written
		{
			get { lock (sync) return written; }
		}

		// The bytes of the last write.
		public byte[] LastBuffer
		{
			get { lock (sync) return lastBuffer; }
		}

		// True once the track is released.
		public bool Released { get; private set; }

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void Release()
		{
			Released = true;
		}

		public int Write(byte[] audioData, int offsetInBytes, int sizeInBytes)
		{
			lock (sync)
			{
				written += sizeInBytes;
				lastBuffer = audioData[offsetInBytes..(offsetInBytes + sizeInBytes)];
			}
			return sizeInBytes;
		}
	}
}
