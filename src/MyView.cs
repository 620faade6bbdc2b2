/*
 * Drives the emulator from the UI: a 20 ms timer posts redraws, and each OnDraw runs emulator
 * steps, copies the screen into a 320x240 bitmap scaled to the view, and queues 882 audio values.
 * A background thread drains that queue into an AudioTrack in 20 ms blocks until Release is
 * called.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Timers;


namespace Glukalka3
{
	public class MyView : View
	{
		private static System.Timers.Timer aTimer;
		private static int count = 0;

		private Bitmap bitmap;
		private int[] videomemory;
		private Rect r1;
		private Rect r2;
		int draw_counter=0;
		Canvas canva;
		Paint paint;
		System.Collections.Concurrent.ConcurrentQueue<int> q;
		volatile bool released;

		public MyView(Context context) : base(context)
		{
			bitmap = Bitmap.CreateBitmap(320, 240, Bitmap.Config.Rgb565);
			canva = new Canvas(bitmap);
			paint = new Paint();
			paint.TextSize = 30;
			paint.Color = Color.Brown;
			videomemory = new int[320 * 240];
			r1 = new Rect(0, 0, 320, 240);
			r2 = new Rect();

			// The timer is static, so disposing the previous one stops an earlier view from still
			// receiving ticks.
			aTimer?.Dispose();
			aTimer = new System.Timers.Timer(20);
			aTimer.Elapsed += OnTimedEvent;
			aTimer.AutoReset = true;
			aTimer.Enabled = true;
			aTimer.Start();




			q = new System.Collections.Concurrent.ConcurrentQueue<int>();
			var t = new System.Threading.Thread(new System.Threading.ThreadStart(() => 
			{
				byte[] b = new byte[882 * 4];
				Android.Media.AudioTrack at = new Android.Media.AudioTrack(Android.Media.Stream.Music,
					44100, Android.Media.ChannelOut.Stereo, Android.Media.Encoding.Pcm16bit, 882 * 4, Android.Media.AudioTrackMode.Stream);

				at.Play();

				while (!released)
				{
					// Each int is one stereo frame, split into four little-endian bytes as two
					// 16-bit samples; 882 frames at 44100 Hz is 20 ms, matching the timer period.
					if (q.Count >= 882)
					{
						for (int i = 0; i < 882; i++)
						{
							int x;
							q.TryDequeue(out x);
							b[i * 4] = (byte)(x & 0xff);
							b[i * 4 + 1] = (byte)((x & 0xff00) >> 8);
							b[i * 4 + 2] = (byte)((x & 0xff0000) >> 16);
							b[i * 4 + 3] = (byte)((x & 0xff000000) >> 24);
						}
						// The block is dequeued even when muted or paused, so the queue does not
						// keep growing.
						if (global.sound && global.pause == 0)
							at.Write(b, 0, 882 * 4);
					}

					System.Threading.Thread.Sleep(10);
				}
				at.Stop();
				at.Release();
			}

			));
			t.Start();
		}
		int paused = 0;

		
		int width, height;
        protected unsafe override void OnDraw(Canvas canvas)

        {

			base.OnDraw(canvas);

			// No tick has happened yet, so no emulation runs.
			if (count == 0) return;
			long start = ms();
			if (global.pause != 1)
			{
				if (global.run_emu == 1 || (global.GetSQT() == 2 && global.fast_tape))
				{
					long R = ms();
					while (ms() - R < 15)
					{
						global.Step();
					}
				}
				else
				{
					global.Step();
				}
			}
			


			
			// The source is 640 wide and read at every second pixel of every second row; output
			// (10,5) reads index 20+10*640=6420.
			for (int j = 0; j < 240; j++)
			{
				for (int i = 0; i < 320; i++)
				{
					videomemory[i + j * 320] = global.vmem[i*2+(j*2)*640];
				}
			}

			for (int i = 0; i < 882; i++)
			{
				unsafe
				{
					q.Enqueue(global.au[i]);
				}
			}
			
			
			// The destination rectangle is taken from the canvas size on the first draw only.
			if (draw_counter==0)
			{
				width = canvas.Width;
				height = canvas.Height;
				r2 = new Rect(0, 0, width, height);
			}
			bitmap.SetPixels(videomemory, 0, 320, 0, 0, 320, 240);
			
			if(global.pause==1)
				canva.DrawText("PAUSE", 100, 120, paint);

			if(global.run_emu==1)
				canva.DrawText("TURBO", 100, 120, paint);

			if(global.GetSQT()==2 && global.fast_tape)
				canva.DrawText("FAST_TAPE", 80, 120, paint);

			canvas.DrawBitmap(bitmap, r1, r2, null);

			draw_counter++;
			long end = ms();
		}

		private void OnTimedEvent(Object source, ElapsedEventArgs e)
		{
			if (global.pause == 1)
			{
				// The first paused tick still redraws once so PAUSE gets drawn, then redraws stop
				// until unpaused.
				if (paused > 0)
				{
					PostInvalidate();
				}
				paused = 0;
				return;
			}
			paused++;
			count++;
			PostInvalidate();
		}

		// Ends the sound thread, which then stops and releases its AudioTrack.
		public void Release()
		{
			released = true;
		}
		long ms()
		{
			// Ticks are 100 ns, so dividing by 10000 gives milliseconds.
			return DateTime.Now.Ticks / 10000;
		}

		
}
}
