/*
 * Checks the rules behind the jobs with the same Phone driver: empty folders and their dialogs,
 * which extensions each list shows, unzipping, deleting, cancelled dialogs, every key's codes,
 * where the work folder may go, and when fast tape and sound apply. Items pulls the listed names
 * out of a screen dump, so lists can be compared regardless of order. Grows samples the track's
 * written count twice to tell whether sound is still being produced.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Android.Media;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests
{
	/// <summary>
	/// Keeps the text after "item: " on each screen line; for example, "    item: game.sna" gives
	/// game.sna.
	/// </summary>
	static string[] Items(string screen)
	{
		return screen.Split('\n').Where(line => line.Contains("item: ")).Select(line => line.Split("item: ")[1]).ToArray();
	}

	[Fact]
	public void Browser_ListsTheNineExtensionsInAnyCase_AndSaysWhenThereIsNone()
	{
		using Phone phone = new Phone();
		// An empty folder answers with a dialog instead of a list.
		Assert.Contains("dialog: No Files. You have to download files from the Web (button near). [OK]", phone.Do("tap EF"));
		string[] listed = { "a.zip", "b.Z80", "c.sna", "d.TRD", "e.fdi", "f.Scl", "g.tap", "h.TZX", "i.WAV" };
		// j.txt and k are written too but must not be listed. Both sides are sorted because list
		// order is not checked.
		foreach (string name in listed.Append("j.txt").Append("k"))
			phone.Write(name, new byte[1]);
		// Leaving and reopening the browser builds the list again, so it sees the new files.
		string list = phone.Do("tap OK", "tap Back to emulator", "tap EF", "show");
		Assert.Equal(listed.OrderBy(name => name), Items(list).OrderBy(name => name));
	}

	[Fact]
	public void Browser_UnzipsAZipIntoTheWorkFolderAndListsItsFiles()
	{
		using Phone phone = new Phone();
		using (ZipArchive zip = ZipFile.Open(Path.Combine(phone.Files, "pack.zip"), ZipArchiveMode.Create))
			using (System.IO.Stream entry = zip.CreateEntry("inner.z80").Open())
				entry.Write(new byte[] { 1, 2, 3 });
		// The toast joins the zip's name and "unzipped." with no space between them. The extracted
		// entry lands in the files folder and is then listed.
		Assert.Contains("toast: pack.zipunzipped.", phone.Do("tap EF", "tap pack.zip"));
		Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(phone.Files, "inner.z80")));
		Assert.Contains("inner.z80", Items(phone.Do("show")));
		// Tapping the zip again unzips over the existing entry and gives the same toast.
		Assert.Contains("toast: pack.zipunzipped.", phone.Do("tap pack.zip"));
	}

	[Fact]
	public void Browser_DeletesOnlyOnOk_AndATapStillOpensOnceAfterTheListIsRebuilt()
	{
		using Phone phone = new Phone();
		phone.Write("old.tap", new byte[1]);
		phone.Write("game.sna", Phone.Snapshot(2, 0x08));
		// A long tap asks before deleting.
		Assert.Contains("dialog: Are you sure to delete old.tap ? [OK] [Cancel]", phone.Do("tap EF", "longtap old.tap"));
		phone.Do("tap Cancel");
		Assert.True(File.Exists(Path.Combine(phone.Files, "old.tap")));
		// OK deletes the file and rebuilds the list with game.sna alone.
		Assert.Equal(new[] { "game.sna" }, Items(phone.Do("longtap old.tap", "tap OK", "show")));
		Assert.False(File.Exists(Path.Combine(phone.Files, "old.tap")));
		phone.Do("tap game.sna");
		// The whole log is compared, so a tap on the rebuilt list must open the file exactly once.
		Assert.Equal("open " + phone.Files + "/game.sna\n", phone.Log);
	}

	[Fact]
	public void Save_WithoutACurrentFileSaysSo_AndCancelWritesNothing()
	{
		using Phone phone = new Phone();
		// With no file opened yet, SAVE shows a dialog instead of asking for a name.
		Assert.Contains("dialog: No current file. You have to download files from the Web (button near). [OK]", phone.Do("tap SAVE"));
		phone.Do("tap OK");
		Assert.True(phone.Runs);
		phone.Write("game.sna", Phone.Snapshot(2, 0x08));
		// Cancel after typing a name writes no other.z80 and leaves the emulator running.
		phone.Do("tap EF", "tap game.sna", "tap SAVE", "type other", "tap Cancel");
		Assert.True(phone.Runs);
		Assert.False(File.Exists(Path.Combine(phone.Files, "other.z80")));
	}

	[Fact]
	public void SoundDump_CancelStartsNothing()
	{
		using Phone phone = new Phone();
		phone.Do("tap MUSIC", "tap Cancel");
		Assert.True(phone.Runs);
		// Cancel creates no sound_dump.psg, and the next MUSIC tap asks again instead of stopping
		// a dump.
		Assert.False(File.Exists(Path.Combine(phone.Files, "sound_dump.psg")));
		Assert.Contains("dialog: Dump as...", phone.Do("tap MUSIC"));
	}

	[Fact]
	public void Keys_CombinedKeysSendTwoCodes_JoystickAndShiftKeysTheirOwn()
	{
		using Phone phone = new Phone();
		// The last tap is on the key labelled with a single space.
		phone.Do("tap EDIT", "tap CLOCK", "tap DOWN", "tap ,", "tap ▼", "tap ◀", "tap ▶", "tap ◼", "tap FIRE", "tap C", "tap C#2", "tap S", "tap S#2", "tap  ");
		// Fourteen taps give 36 codes. Combined keys send four codes each (EDIT gives 10, 98, 11,
		// 99), and the other keys send a pair. ◼ and FIRE both give 8 and 9; C gives 10 and 11,
		// and S#2 gives 12 and 13.
		int[] codes = { 10, 98, 11, 99, 10, 100, 11, 101, 10, 108, 11, 109, 12, 156, 13, 157, 2, 3, 4, 5, 6, 7, 8, 9, 8, 9, 10, 11, 134, 135, 166, 167, 12, 13, 64, 65 };
		Assert.Equal(string.Concat(codes.Select(code => "key " + code + "\n")), phone.Log);
	}

	[Fact]
	public void WorkDirectory_TakesAFolderUnderStorageOnly_AndCanGoBackToFiles()
	{
		string files;
		using (Phone phone = new Phone())
		{
			files = phone.Files;
			phone.Do("tap SET", "tap Select directory containg files", "pick");
			// After the bare pick, the work directory still shows the files folder.
			Assert.Contains("TextView Work directory\n  TextView " + files + "\n", phone.Do("show"));
			// A file outside /storage is refused with a dialog, and the folder stays unchanged.
			Assert.Contains("dialog: Can't select this directory. Use internal storage.", phone.Do("tap Select directory containg files", "pick /home/user/game.tap"));
			Assert.Contains("TextView " + files + "\n", phone.Do("tap OK", "show"));
			// A file under /storage makes its parent folder the work directory.
			phone.Do("tap Select directory containg files", "pick /storage/emulated/0/Download/game.tap");
			Assert.Contains("TextView /storage/emulated/0/Download\n", phone.Do("show"));
		}
		using (Phone phone = new Phone(null, files))
		{
			Assert.Contains("TextView /storage/emulated/0/Download\n", phone.Do("tap SET", "show"));
			// The button named after the files folder switches back to it, and the log then ends
			// with home and that folder, then settings saved.
			Assert.Contains("TextView " + files + "\n", phone.Do("tap Select " + files, "show"));
			Assert.EndsWith("home " + files + "\nsettings saved\n", phone.Log);
		}
	}

	[Fact]
	public void DiskB_ListsTrdAndFdiOnly_AndBackReturnsToSettings()
	{
		using Phone phone = new Phone();
		Assert.Contains("dialog: No Files.", phone.Do("tap SET", "tap Select Disk B Image"));
		foreach (string name in new[] { "x.trd", "y.FDI", "z.scl", "w.sna" })
			phone.Write(name, new byte[1]);
		string list = phone.Do("tap OK", "tap Back", "tap Select Disk B Image", "show");
		// Only .trd and .fdi names are listed, in any case; .scl and .sna are left out.
		Assert.Equal(new[] { "x.trd", "y.FDI" }, Items(list).OrderBy(name => name));
		// Back from the disk list returns to the settings screen.
		Assert.Contains("Button Select Disk B Image", phone.Do("tap Back", "show"));
	}

	[Fact]
	public void FastTape_ShowsOnlyWhileOnAndATapePlays()
	{
		using Phone phone = new Phone();
		// The 3,000,000-byte tape that is opened keeps a tape playing while the setting is flipped
		// twice.
		phone.Write("long.tap", new byte[3000000]);
		phone.Do("tap EF", "tap long.tap");
		Assert.Empty(phone.Picture.Texts);
		phone.Do("tap SET", "tap Fast Tape", "tap Back to emulator");
		Assert.Equal(new[] { "FAST_TAPE" }, phone.Picture.Texts);
		phone.Do("tap SET", "tap Fast Tape", "tap Back to emulator");
		Assert.Empty(phone.Picture.Texts);
	}

	[Fact]
	public void Sound_IsWrittenOnlyWhileOnAndNotPaused()
	{
		using Phone phone = new Phone();
		AudioTrack track = phone.Track;
		// Sound grows while running, stops while paused and while turned off, and grows again once
		// it is turned back on.
		Assert.True(Grows(track));
		phone.Do("tap RR");
		Assert.False(Grows(track));
		phone.Do("tap RR1", "tap SET", "tap Enable Sound", "tap Back to emulator");
		Assert.False(Grows(track));
		phone.Do("tap SET", "tap Enable Sound", "tap Back to emulator");
		Assert.True(Grows(track));
	}

	static bool Grows(AudioTrack track)
	{
		// The first sleep passes over any write still under way after the last command; Written
		// must then rise within 100 ms.
		Thread.Sleep(50);
		long written = track.Written;
		Thread.Sleep(100);
		return track.Written > written;
	}
}
