/*
 * Drives the app through Phone, one test per user job. Each test starts a fresh Phone, sends
 * commands with Do, and checks the printed screen, the emulator's emulate1.log, the files folder,
 * the drawn picture and the audio track. Picture and Runs wait for redraws, so each check takes a
 * fraction of a second. Where a job needs a restart, a second Phone opens on the first one's
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Media;
using Xunit;

// One short test for each job of shared/JOBS.md, in its order.
public class JobTests
{
	[Fact]
	public void Start_ShowsToolbarEmulatorAndKeyboard_AndTheEmulatorRuns()
	{
		using Phone phone = new Phone();
		string screen = phone.Do("show");
		// Each toolbar name becomes one indented ImageButton line. The joined text therefore
		// checks all ten buttons in order, followed directly by the emulator view and the BREAK
		// row.
		string toolbar = string.Concat("EF EFF SAVE RR EFFF SET RST MUSIC NMI ABOUT".Split(' ').Select(name => "    ImageButton " + name + "\n"));
		Assert.Contains(toolbar + "  AbsoluteLayout\n    MyView\n  LinearLayout\n    Button BREAK", screen);
		Assert.Contains("    Button Q\n    Button W", screen);
		Assert.True(phone.Runs);
		Bitmap picture = phone.Picture;
		// The view draws a 320 by 240 picture, and its corner pixel is white before anything is
		// loaded.
		Assert.Equal((320, 240), (picture.Width, picture.Height));
		Assert.Equal(Phone.White, picture.GetPixel(0, 0));
	}

	[Fact]
	public void OpenFromFileManager_OpensTheFullPathAndShowsItsPicture()
	{
		string file = Path.Combine(Directory.CreateTempSubdirectory("manager").FullName, "game.sna");
		File.WriteAllBytes(file, Phone.Snapshot(2, 0x08));
		// The same file is opened first through a document content URI that carries its escaped
		// full path, then as a plain path. Both must draw the red border at x 300.
		using (Phone shared = new Phone("content://documents/document/" + Uri.EscapeDataString(file)))
			Assert.Equal(Phone.Red, shared.Picture.GetPixel(300, 120));
		using Phone phone = new Phone(file);
		Assert.Contains("open " + file + "\n", phone.Log);
		Bitmap picture = phone.Picture;
		Assert.Equal(Phone.Red, picture.GetPixel(300, 120));
		// Snapshot(2, 0x08) gives a red border and a blue screen, sampled at x 300 and x 40.
		Assert.Equal(Phone.Blue, picture.GetPixel(40, 120));
		// The save dialog offers the opened file's name without its extension.
		Assert.Contains("dialog: Save as... \"game\"", phone.Do("tap SAVE"));
	}

	[Fact]
	public void Browser_OpensTheTappedFileByNameAndResumes()
	{
		using Phone phone = new Phone();
		phone.Write("game.sna", Phone.Snapshot(2, 0x08));
		// The browser replaces the emulator with a ListView of the folder's files and a button
		// back.
		Assert.Contains("  ListView\n    item: game.sna\n  Button Back to emulator", phone.Do("tap EF", "show"));
		phone.Do("tap game.sna");
		// A tapped name is opened as the files folder joined with that name.
		Assert.Contains("open " + phone.Files + "/game.sna\n", phone.Log);
		Assert.Contains("MyView", phone.Do("show"));
		Assert.True(phone.Runs);
		Assert.Equal(Phone.Red, phone.Picture.GetPixel(0, 0));
	}

	[Fact]
	public void Web_LoadsTypedUrlsAndLinks_AndDownloadsIntoTheWorkFolder()
	{
		// Binding port 0 lets the system choose a free port. The listener is stopped again so that
		// HttpListener can take that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string site = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		using HttpListener server = new HttpListener();
		server.Prefixes.Add(site);
		server.Start();
		byte[] game = Phone.Snapshot(1, 0x38);
		// Only one request is answered: the snapshot when the raw path is the escaped name, one
		// zero byte for any other path.
		Task.Run(() =>
		{
			HttpListenerContext request = server.GetContext();
			request.Response.OutputStream.Write(request.Request.RawUrl == "/my%20game.sna" ? game : new byte[1]);
			request.Response.Close();
		});
		using Phone phone = new Phone();
		Assert.Contains("  AbsoluteLayout\n    WebView http", phone.Do("tap EFF", "show"));
		// A typed address loads after Go, and a followed link replaces it in the WebView.
		Assert.Contains("WebView " + site + "\n", phone.Do("type " + site, "tap Go", "show"));
		Assert.Contains("WebView " + site + "games.html\n", phone.Do("link " + site + "games.html", "show"));
		phone.Do("download " + site + "my%20game.sna");
		// The download is stored under the unescaped name, so %20 becomes a space.
		string saved = Path.Combine(phone.Files, "my game.sna");
		// The download finishes in the background. The loop polls up to 100 times 50 ms, about
		// five seconds, until the file has the snapshot's full length.
		for (int i = 0; i < 100 && !(File.Exists(saved) && new FileInfo(saved).Length == game.Length); i++)
			Thread.Sleep(50);
		Assert.Equal(game, File.ReadAllBytes(saved));
		phone.Do("tap Back to emulator");
		Assert.True(phone.Runs);
	}

	[Fact]
	public void Save_WritesTheTypedNameAsZ80_ThatOpensToTheSamePicture()
	{
		using Phone phone = new Phone();
		phone.Write("game.sna", Phone.Snapshot(2, 0x08));
		Assert.Contains("dialog: Save as... \"game\" [Confirm] [Cancel]", phone.Do("tap EF", "tap game.sna", "tap SAVE"));
		Assert.Contains("toast: mine.z80 is saved.", phone.Do("type mine", "tap Confirm"));
		Assert.True(phone.Runs);
		// Reset turns the picture white, so a red picture after reopening can only come from the
		// saved file.
		phone.Do("tap RST", "tap OK");
		Assert.Equal(Phone.White, phone.Picture.GetPixel(0, 0));
		phone.Do("tap EF", "tap mine.z80");
		// Opening the .z80 is logged as a save line with its full path.
		Assert.Contains("save " + phone.Files + "/mine.z80\n", phone.Log);
		Bitmap picture = phone.Picture;
		Assert.Equal(Phone.Red, picture.GetPixel(0, 0));
		Assert.Equal(Phone.Blue, picture.GetPixel(160, 120));
	}

	[Fact]
	public void PauseAndTurbo_FlipAndShowOverThePicture()
	{
		using Phone phone = new Phone();
		// While paused, the button shows as RR1 and the view is not redrawn. The overlay text is
		// read from Host.Emulator.Picture directly, because Phone.Picture would wait out its full
		// second for a redraw.
		Assert.Contains("ImageButton RR1", phone.Do("tap RR", "show"));
		Assert.False(phone.Runs);
		Assert.Equal(new[] { "PAUSE" }, phone.Host.Emulator.Picture.Texts);
		// Turbo pressed while paused also resumes: the button returns to RR and TURBO is the only
		// text drawn.
		Assert.Contains("ImageButton RR\n", phone.Do("tap EFFF", "show"));
		Assert.True(phone.Runs);
		Assert.Equal(new[] { "TURBO" }, phone.Picture.Texts);
		// After a pause and resume, the test expects no overlay text at all.
		phone.Do("tap RR", "tap RR1");
		Assert.True(phone.Runs);
		Assert.Empty(phone.Picture.Texts);
	}

	[Fact]
	public void Reset_AsksAndResetsOnOk()
	{
		using Phone phone = new Phone();
		phone.Write("game.sna", Phone.Snapshot(2, 0x08));
		phone.Do("tap EF", "tap game.sna");
		Assert.Contains("dialog: Reset ? [OK] [Cancel]", phone.Do("tap RST"));
		phone.Do("tap Cancel");
		// Cancel leaves the loaded snapshot's red border in place.
		Assert.Equal(Phone.Red, phone.Picture.GetPixel(0, 0));
		phone.Do("tap RST", "tap OK");
		// OK appends reset as the log's last line, and both border and screen turn white.
		Assert.EndsWith("reset\n", phone.Log);
		Bitmap picture = phone.Picture;
		Assert.Equal(Phone.White, picture.GetPixel(0, 0));
		Assert.Equal(Phone.White, picture.GetPixel(160, 120));
	}

	[Fact]
	public void Settings_AreSavedAndRestoredAtTheNextStart()
	{
		string files;
		using (Phone phone = new Phone())
		{
			files = phone.Files;
			phone.Write("b.trd", new byte[1]);
			phone.Do("tap SET", "tap Tape Traps", "tap Cursor joystick", "tap Mono", "tap Pentagon", "tap Select Disk B Image", "tap b.trd");
			// Choosing a disk B image is logged as disk 1 with the file name.
			Assert.Contains("disk 1 b.trd\n", phone.Log);
			Assert.Contains("TextView b.trd", phone.Do("show"));
			phone.Do("tap Back to emulator");
			Assert.True(phone.Runs);
		}
		// A second Phone on the same folder acts as the next start. Its constructor resets
		// global's statics, so only saved settings can bring the choices back.
		using (Phone phone = new Phone(null, files))
		{
			string settings = phone.Do("tap SET", "show");
			Assert.Contains("CheckBox [x] Tape Traps", settings);
			Assert.Contains("Spinner Cursor joystick", settings);
			Assert.Contains("Spinner Mono", settings);
			Assert.Contains("Spinner Pentagon", settings);
			Assert.Contains("TextView Disk B Image\n  TextView b.trd", settings);
		}
	}

	[Fact]
	public void About_ShowsTheAuthorAndCopiesTheAddress()
	{
		using Phone phone = new Phone();
		Assert.Contains("dialog: John Doe / john.doe@author.example", phone.Do("tap ABOUT"));
		// The copied text appears in the next screen dump as a clipboard line.
		Assert.Contains("clipboard: <XMR_ADDRESS>", phone.Do("show"));
	}

	[Fact]
	public void SoundDump_StartsWithTheTypedNameAndStops()
	{
		using Phone phone = new Phone();
		Assert.Contains("dialog: Dump as... \"sound_dump\" [Confirm] [Cancel]", phone.Do("tap MUSIC"));
		Assert.Contains("toast: tune Dump is started.", phone.Do("type tune", "tap Confirm"));
		// The typed name becomes the dump file's name, with .psg in the files folder.
		string dump = Path.Combine(phone.Files, "tune.psg");
		// While dumping, two sizes taken 200 ms apart must differ; after the stop they must stay
		// equal.
		Thread.Sleep(200);
		long size = new FileInfo(dump).Length;
		Thread.Sleep(200);
		Assert.True(new FileInfo(dump).Length > size);
		Assert.Contains("toast: Dump is stopped.", phone.Do("tap MUSIC"));
		size = new FileInfo(dump).Length;
		Thread.Sleep(200);
		Assert.Equal(size, new FileInfo(dump).Length);
		// The dump begins with the four header bytes PSG and 0x1A.
		Assert.Equal("PSG\x1a"u8.ToArray(), File.ReadAllBytes(dump)[..4]);
	}

	[Fact]
	public void Nmi_ReachesTheCore()
	{
		using Phone phone = new Phone();
		phone.Do("tap NMI");
		// Comparing the whole log also shows that nothing else is logged at start.
		Assert.Equal("nmi\n", phone.Log);
	}

	[Fact]
	public void Keyboard_SendsTheCodeOnDownAndTheNextOnUp()
	{
		using Phone phone = new Phone();
		phone.Do("tap Q", "hold ▲", "release ▲");
		// Each key sends an even code when pressed and the next code when released: Q gives 162
		// then 163, and ▲ gives 0 on hold and 1 on release.
		Assert.Equal("key 162\nkey 163\nkey 0\nkey 1\n", phone.Log);
	}

	[Fact]
	public void LeaveAndReturn_PauseAndResume()
	{
		using Phone phone = new Phone();
		// Leaving pauses like RR, so the button shows RR1 until the app returns.
		Assert.Contains("ImageButton RR1", phone.Do("leave", "show"));
		Assert.False(phone.Runs);
		Assert.Contains("ImageButton RR\n", phone.Do("return", "show"));
		Assert.True(phone.Runs);
	}

	[Fact]
	public void Sound_TheKeyClickReachesTheAudioTrackAsStereoPcm()
	{
		using Phone phone = new Phone();
		// The track is fetched first: Track waits until a newer AudioTrack than the one seen when
		// this Phone was built exists.
		AudioTrack track = phone.Track;
		phone.Do("tap P");
		byte[] click = { 0x00, 0xE0, 0x00, 0xE0 };
		bool heard = false;
		// The click is heard when a buffer starts with these four bytes. Polling up to 1000 times
		// about 1 ms allows for the timer's delay.
		for (int i = 0; i < 1000 && !heard; i++, Thread.Sleep(1))
			heard = track.LastBuffer != null && track.LastBuffer[..4].SequenceEqual(click);
		Assert.True(heard);
		// Each buffer holds 882 frames of four bytes.
		Assert.Equal(882 * 4, track.LastBuffer.Length);
		// Destroying the app must release the track within about a second.
		phone.Host.App.PerformDestroy();
		for (int i = 0; i < 100 && !track.Released; i++)
			Thread.Sleep(10);
		Assert.True(track.Released);
	}
}
