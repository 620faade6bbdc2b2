/*
 * Builds the Android front end of an emulator as a single activity. Five LinearLayout screens are
 * created once in OnCreate and swapped with SetContentView, while all emulator state lives in the
 * static global class that these handlers read and write. The game screen holds a toolbar, the
 * MyView display and an on-screen keyboard. Each key sends an even code to global.Key on
 * touch-down and the same code plus one on touch-up. The list screens show the work folder
 * global.s, where files can be unzipped in place, deleted, opened through global.b and FOPEN, or
 * chosen as the disk B image, and the settings screen writes choices through global setters. At
 * startup global.Init runs before the stored home folder is read, and a file passed in the
 * launching intent is opened at the very end of OnCreate.
 */
using System;
using System.IO;
using System.Timers;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using WebView = Android.Webkit.WebView;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Plugin.FilePicker;
using System.IO.Compression;


namespace Glukalka3
{
    partial class HelloWebViewClient : Android.Webkit.WebViewClient
    {
       /// <summary>
       /// Loads each followed address in this same WebView and returns true, which tells the
       /// WebView the navigation has been handled, so links followed on the web screen stay inside
       /// the app rather than going to an outside browser.
       /// </summary>
       public override bool ShouldOverrideUrlLoading(WebView view, Android.Webkit.IWebResourceRequest request)
        {
            view.LoadUrl(request.Url.ToString());

            return true;
        }
    }

    // The activity runs in portrait only and uses SingleTop launch mode. Because Orientation and
    // ScreenSize are declared as handled changes, the activity is not rebuilt when they change, so
    // the layouts made in OnCreate and the MyView instance survive. Each IntentFilter below lets
    // other apps hand over a file with one of seven upper-case extensions through a view or edit
    // action of type application/octet-stream. When such an intent starts the activity, the end of
    // OnCreate opens the file.
    [Activity(Label = "@string/app_name", MainLauncher = true, LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionEdit }, DataMimeType = "application/octet-stream", DataHost = "*", DataPathPattern = ".*\\.SCL", Categories = new[] { Android.Content.Intent.CategoryDefault })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionEdit }, DataMimeType = "application/octet-stream", DataHost = "*", DataPathPattern = ".*\\.TRD", Categories = new[] { Android.Content.Intent.CategoryDefault })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionEdit }, DataMimeType = "application/octet-stream", DataHost = "*", DataPathPattern = ".*\\.TZX", Categories = new[] { Android.Content.Intent.CategoryDefault })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionEdit }, DataMimeType = "application/octet-stream", DataHost = "*", DataPathPattern = ".*\\.TAP", Categories = new[] { Android.Content.Intent.CategoryDefault })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionEdit }, DataMimeType = "application/octet-stream", DataHost = "*", DataPathPattern = ".*\\.FDI", Categories = new[] { Android.Content.Intent.CategoryDefault })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionEdit }, DataMimeType = "application/octet-stream", DataHost = "*", DataPathPattern = ".*\\.Z80", Categories = new[] { Android.Content.Intent.CategoryDefault })]
    [IntentFilter(new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionEdit }, DataMimeType = "application/octet-stream", DataHost = "*", DataPathPattern = ".*\\.SNA", Categories = new[] { Android.Content.Intent.CategoryDefault })]
    public class MainActivity : Activity
    {
        // Set to 1 after Button_Clicked first attaches its ItemClick and ItemLongClick handlers to
        // lw. Button_Clicked runs again after every unzip and delete, and without this guard each
        // run would add another pair of handlers, so one tap would act several times.
        private int BC_first = 0;
        // The same one-time guard, for the ItemClick handler that SD1 attaches to lw1.
        private int BC_first1 = 0;

        // Full path of the file picked by a long press. It is written by the long-press handler
        // before the confirmation dialog appears and read by OkAction2 when OK is tapped.
        private String filename;

        // The emulator view, released when the activity is destroyed.
        private MyView v;

        // Handler for the OK button of notice-only dialogs; tapping it just closes the dialog.
        private void OkAction(object sender, DialogClickEventArgs e)
        {}

        // ===========WEB

        private async void openweb(object sender, EventArgs e)
        {
            // Halts the emulator before showing the web screen. That screen's "Back to emulator"
            // button (zurueck) sets pause back to 0.
            global.pause = 1;
            SetContentView(mLinearLayout3);
        }

        // Takes the extension as FileInfo.Extension returns it, with the dot, and compares it
        // without regard to case, so ".TRD" and ".trd" both count. SD1 uses it to offer only disk
        // images for drive B.
        private bool disk_file(string s)
        {
            if (string.Equals(s, ".trd", StringComparison.OrdinalIgnoreCase)) { return true; }
            if (string.Equals(s, ".fdi", StringComparison.OrdinalIgnoreCase)) { return true; }

            return false;
        }

        // True only for .zip in any case. The list's ItemClick handler uses it to choose between
        // extracting and opening.
        private bool zip_file(string s)
        {
            if (string.Equals(s, ".zip", StringComparison.OrdinalIgnoreCase)) { return true; }

            return false;
        }

        // The nine extensions that Button_Clicked shows in its list. .zip and .wav are accepted
        // here, although the IntentFilters on the class do not register them.
        private bool my_file(string s)
        {
            if (string.Equals(s, ".zip", StringComparison.OrdinalIgnoreCase)) { return true; }
            if (string.Equals(s, ".z80", StringComparison.OrdinalIgnoreCase)) { return true; }
            if (string.Equals(s, ".sna", StringComparison.OrdinalIgnoreCase)) { return true; }
            if (string.Equals(s, ".trd", StringComparison.OrdinalIgnoreCase)) { return true; }
            if (string.Equals(s, ".fdi", StringComparison.OrdinalIgnoreCase)) { return true; }
            if (string.Equals(s, ".scl", StringComparison.OrdinalIgnoreCase)) { return true; }
            if (string.Equals(s, ".tap", StringComparison.OrdinalIgnoreCase)) { return true; }
            if (string.Equals(s, ".tzx", StringComparison.OrdinalIgnoreCase)) { return true; }
            if (string.Equals(s, ".wav", StringComparison.OrdinalIgnoreCase)) { return true; }
            return false;
        }

        // Rebuilds the file list screen from whatever files global.s holds right now, which is why
        // the handlers call it again with null arguments to refresh after an unzip or a delete.
        // The emulator stays paused until a file is opened or a back button sets pause to 0.
        private async void Button_Clicked(object sender, EventArgs e)
        {
            global.pause = 1;

            // The folder is read again on every call, so the list includes files added since the
            // last visit and leaves out files removed since then.
            DirectoryInfo directoryInfo = new DirectoryInfo(global.s);
            FileInfo[] fileInfos = directoryInfo.GetFiles("*");
            Int32 length = 0;
            string[] myRows = new string[] { };
            ArrayAdapter adapter;

            // Filters by extension only, and the list gets bare names, not paths, so the handlers
            // below put global.s in front again. Example: "Game.TAP" passes my_file, "notes.txt"
            // is skipped and length stays unchanged.
            foreach (FileInfo fileInfo in fileInfos)
            {
                if (my_file(fileInfo.Extension) == true)
                {
                    length++;
                    myRows = myRows.Append(fileInfo.Name).ToArray();
                }
            }

            // A new adapter replaces the old one on each call, so no entry outlives the file it
            // named.
            adapter = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleListItem1, myRows);
            lw.Adapter = adapter;

            // The alert is only a notice. Execution goes on, and the empty list screen is still
            // set at the end of the method.
            if (length == 0)
            {
                using (var alert = new AlertDialog.Builder(this))
                {
                    String r = "No Files. You have to download files from the Web (button near).";
                    alert.SetTitle(r);
                    alert.SetPositiveButton("OK", OkAction);
                    alert.Create().Show();
                }
            }

            if (BC_first == 0)
            {
                // On a long press the full path is kept in filename and a confirmation is shown.
                // OkAction2 performs the deletion, while CancelAction leaves everything as it was.
                lw.ItemLongClick += (object by, Android.Widget.AdapterView.ItemLongClickEventArgs e) =>
                {
                    string A_string = lw.GetItemAtPosition(e.Position).ToString();
                    filename = global.s + "/" + A_string;

                    using (var alert = new AlertDialog.Builder(this))
                    {
                        String r = "Are you sure to delete " + A_string + " ?";
                        alert.SetTitle(r);
                        alert.SetPositiveButton("OK", OkAction2);
                        alert.SetNegativeButton("Cancel", CancelAction);
                        alert.Create().Show();
                    }
                    return;
                };

                // On a short press a .zip is extracted and the list refreshed, and any other
                // listed file is opened and the game screen shown.
                lw.ItemClick += (object fc, Android.Widget.AdapterView.ItemClickEventArgs fd) =>
                {
                    string A_string = lw.GetItemAtPosition(fd.Position).ToString();
                    // Built from the bare name only to read its Extension, since the path it would
                    // resolve to is not used.
                    FileInfo fileInfo = new FileInfo(A_string);

                    if (zip_file(fileInfo.Extension) == true)
                    {
                        // Entries are extracted into the work folder itself, over files of the
                        // same name, so an archive can be unzipped again over its own output.
                        System.IO.Compression.ZipFile.ExtractToDirectory(global.s + "/" + A_string, global.s, true);

                        Toast.MakeText(this, A_string + "unzipped.", ToastLength.Short).Show();
                        // Re-enters Button_Clicked to list the folder again, so the extracted
                        // files appear at once. BC_first is already 1 there, so no handlers are
                        // added a second time.
                        Button_Clicked(null, null);
                    }
                    else
                    {
                        // Keeps the text before the first dot as the current name, which later
                        // fills the Save dialog: "game.v2.tap" gives "game".
                        global.current_file = A_string.Split(".")[0];
                        // Only the bare file name, without the folder, goes into global.b, and it
                        // is set before global.FOPEN is called. OnCreate passes a full path the
                        // same way before FOPENFP.
                        global.b = Encoding.UTF8.GetBytes(A_string);
                        global.FOPEN();
                        // Emulation resumes only after the file call has returned, then the game
                        // screen replaces the list.
                        global.pause = 0;
                        SetContentView(mLinearLayout1);
                    }
                    return;
                };
                // Set after both subscriptions, so later calls skip this block.
                BC_first = 1;
            }
            // Reached on every call, including the refreshes started from the handlers above, so a
            // refresh keeps the list on screen.
            SetContentView(mLinearLayout2);
        }

        // Deletes the path that the long-press handler stored in filename, then lists the folder
        // again so the entry disappears.
        private void OkAction2(object sender, DialogClickEventArgs e)
        {
            FileInfo fileInfo = new FileInfo(filename);
            fileInfo.Delete();
            Button_Clicked(null, null);
        }

        // Shared by the back buttons of the settings, web and file list screens. It resumes
        // emulation and returns to the game screen.
        private async void zurueck(object sender, EventArgs e)
        {
            global.pause = 0;
            SetContentView(mLinearLayout1);
        }
        // Back button of the disk B list. It returns to settings without touching pause, so the
        // emulator stays halted until settings are left through zurueck.
        private async void zurueck1(object sender, EventArgs e)
        {
            SetContentView(mLinearLayout4);
        }

        // ================== ПАУЗА-ПУСК

        // При переходе на паузу
        protected override void OnPause()
        {
            // pause is set just before the test below, so after OnPause the pause button always
            // shows the RR1 icon.
            base.OnPause();
            global.pause = 1;

            if (global.pause == 0) { bpause.SetImageResource(Resource.Drawable.RR); }
            else { bpause.SetImageResource(Resource.Drawable.RR1); }
        }

        // The emulator view's sound thread ends with the activity.
        protected override void OnDestroy()
        {
            base.OnDestroy();
            v.Release();
        }

        // При возобновлении приложения
        protected override void OnResume()
        {
            // pause is likewise set to 0 right before the test, so returning to the app always
            // resumes emulation and shows RR, whatever state was active before leaving.
            base.OnResume();
            global.pause = 0;

            if (global.pause == 0) { bpause.SetImageResource(Resource.Drawable.RR); }
            else { bpause.SetImageResource(Resource.Drawable.RR1); }
        }

        //
        // buttom to open the typed link
        //
        private async void go(object sender, EventArgs eeee)
        {
            string Tmp = e.Text;
            wv.LoadUrl(Tmp);
        }
        //  buttom to change pause
        private async void p_ause(object sender, EventArgs eeee)
        {
            // 1 - pause flips between 0 and 1, and run_emu is cleared on every press. The icon
            // then shows RR while running and RR1 while paused.
            global.pause = 1 - global.pause;
            global.run_emu = 0;

            if (global.pause == 0) { bpause.SetImageResource(Resource.Drawable.RR); }
            else { bpause.SetImageResource(Resource.Drawable.RR1); }
        }

        private async void run(object sender, EventArgs eeee)
        {
            // Flips run_emu the same way and always clears pause, so this button resumes a paused
            // emulator but never pauses it.
            global.run_emu = 1 - global.run_emu;
            global.pause = 0;

            if (global.pause == 0) { bpause.SetImageResource(Resource.Drawable.RR); }
            else { bpause.SetImageResource(Resource.Drawable.RR1); }
        }

        //
        // buttom to SAVE
        //
        private void OkActionP(object sender, DialogClickEventArgs e)
        {
            // Cancel action of the Save and dump name dialogs, and OK of the "no current file"
            // notice. All it does is resume emulation.
            global.pause = 0;
        }

        private void OkListener(object sender, EventArgs eeee)
        {
            // The name typed in EditText1 replaces current_file before SAVE runs, so from then on
            // the typed name, not the loaded one, is the current one. The toast shows it with
            // ".z80" added.
            global.current_file = EditText1.Text;
            global.SAVE();
            Toast.MakeText(this, global.current_file + ".z80 is saved.", ToastLength.Short).Show();

            // Resumes only after SAVE has returned, so the emulator is halted for the whole save.
            global.pause = 0;
        }
        // *****************************


        private async void Save(object sender, EventArgs eeee)
        {
            // Paused first. Every way out of the dialogs below goes through OkListener or
            // OkActionP, and both set pause back to 0.
            global.pause = 1;

            // current_file stays null until a file is opened from the list or from a launching
            // intent.
            if (global.current_file == null)
            {
                using (var alert = new AlertDialog.Builder(this))
                {
                    String r = "No current file. You have to download files from the Web (button near).";
                    alert.SetTitle(r);
                    alert.SetPositiveButton("OK", OkActionP);
                    alert.Create().Show();
                }
            }
            else
            {
                // Filename
                EditText1 = new EditText(this);
                // Filled with the current name, such as "game" after opening game.v2.tap, which
                // the user may edit before confirming.
                EditText1.Text = global.current_file;
                Button button = new Button(this);
                AlertDialog alert = new AlertDialog.Builder(this).Create();
                alert.SetTitle("Save as...");
                alert.SetView(EditText1);
                alert.SetButton("Confirm", OkListener);
                alert.SetButton2("Cancel", OkActionP);
                // Back and taps outside cannot dismiss this dialog, so it can only end through
                // Confirm or Cancel. Both unpause, so the emulator never stays halted with no
                // dialog on screen.
                alert.SetCancelable(false);
                alert.Show();
            }
        }

        // *****************************
        private void OkAction1(object sender, DialogClickEventArgs e)
        {
            // Reset confirmed: calls global.RESET and leaves pause as it was.
            global.RESET();
        }

        // Cancel action for the delete and reset dialogs. Nothing is changed.
        private void CancelAction(object sender, DialogClickEventArgs e)
        { }

        //
        // buttom to RESET
        //
        private async void reset(object sender, EventArgs eeee)
        {
            // Asks first, without pausing the emulator, and only OK leads to a reset.
            using (var alert = new AlertDialog.Builder(this))
            {
                String r = "Reset ?";
                alert.SetTitle(r);
                alert.SetPositiveButton("OK", OkAction1);
                alert.SetNegativeButton("Cancel", CancelAction);
                alert.Create().Show();
            }
        }

        //
        // buttom to SETTINGS
        //
        private async void Settings(object sender, EventArgs eeee)
        {
            // Pauses, then sets the architecture spinner from GetMode2 each time the settings
            // open, so it shows the stored value even if that changed since OnCreate.
            global.pause = 1;
            spinner2.SetSelection(global.GetMode2());
            SetContentView(mLinearLayout4);
        }

        // ABOUT
        private async void about(object sender, EventArgs eeee)
        {
            // Puts a fixed plain-text clip labelled "Android Clipboard" on the primary clipboard.
            // It then shows a dialog whose custom title is a multi-line TextView, and the Yes
            // button only closes it.
            ClipboardManager clipboard = (ClipboardManager)GetSystemService(Context.ClipboardService);
            ClipData clip = ClipData.NewPlainText("Android Clipboard", "<XMR_ADDRESS>");
            clipboard.PrimaryClip = clip;

            TextView title = new TextView(this);
            title.Text = "      John Doe\n      john.doe@author.example  \n      (XMR address copied to clipboard)";
            new AlertDialog.Builder(this).SetIcon(Android.Resource.Drawable.IcDialogDialer).SetPositiveButton("Yes", (k, args) => { return; }).SetCustomTitle(title).Show();
        }

        private void OkListener2(object sender, EventArgs eeee)
        {
            // The typed name gets ".psg" appended, so "sound_dump" becomes "sound_dump.psg".
            // DumpPSG2 is called with 1 here to start and with null and 0 in dump_s to stop, and
            // global.dump records which of the two is active.
            string Tmp = EditText1.Text;
            global.DumpPSG2(Tmp +".psg", 1);

            global.dump = 1;
            Toast.MakeText(this, Tmp + " Dump is started.", ToastLength.Short).Show();

            // Resumes emulation after the dump has been started, so recording begins with the
            // running sound.
            global.pause = 0;
        }

        //
        // buttom to start or stop the sound dump
        //
        private async void dump_s(object sender, EventArgs eeee)
        {
            // A press while a dump is running stops it at once, with no dialog. Otherwise the
            // emulator is paused and a file name is asked for.
            if (global.dump == 1)
            {
                global.DumpPSG2(null, 0);
                global.dump = 0;
                Toast.MakeText(this, "Dump is stopped.", ToastLength.Short).Show();
            }
            else
            { 
                global.pause = 1;

                EditText1 = new EditText(this);
                // Default name. OkListener2 adds the extension.
                EditText1.Text = "sound_dump";
                Button button = new Button(this);
                AlertDialog alert = new AlertDialog.Builder(this).Create();
                alert.SetTitle("Dump as...");
                alert.SetView(EditText1);
                alert.SetButton("Confirm", OkListener2);
                alert.SetButton2("Cancel", OkActionP);
                // Cannot be dismissed for the same reason as the Save dialog: only Confirm or
                // Cancel end it, and both unpause. Cancel leaves dump at 0, so no dump starts.
                alert.SetCancelable(false);
                alert.Show();
            }
        }
        // *****************************

        // выбор директории
        private async void SD(object sender, EventArgs eeee)
        {
            // The user picks any file, and the folder that holds it becomes the work folder. A
            // null result, when the picker is closed, changes nothing.
            Plugin.FilePicker.Abstractions.FileData fileData = await CrossFilePicker.Current.PickFile();
            if (fileData != null)
            {
                string t = fileData.FilePath;
                FileInfo fis = new FileInfo(t);

                // Splitting "/storage/emulated/0/games/x.tap" on "/" gives an empty first element,
                // so element 1 is the top folder name. Only paths under /storage are accepted.
                if (t.Split("/")[1] == "storage")
                {
                    // Updates the folder in memory, the settings label and the stored home folder,
                    // in that order, then writes the settings out.
                    global.s = fis.Directory.FullName;
                    Diiir.Text = global.s;
                    global.SetHOMEDIR(global.s);
                    global.SaveSettings_();
                }
                else
                    using (var alert = new AlertDialog.Builder(this))
                    {
                        String r = "Can't select this directory. Use internal storage.";
                        alert.SetTitle(r);
                        alert.SetPositiveButton("OK", OkAction);
                        alert.Create().Show();
                    }
            }
        }

        private async void SD1(object sender, EventArgs eeee)
        {
            // Same listing as Button_Clicked, but filtered by disk_file, so only .trd and .fdi
            // images appear, in the list of the disk B screen.
            DirectoryInfo directoryInfo = new DirectoryInfo(global.s);
            FileInfo[] fileInfos = directoryInfo.GetFiles("*");
            Int32 length = 0;
            string[] myRows = new string[] { };
            ArrayAdapter adapter;

            foreach (FileInfo fileInfo in fileInfos)
            {
                if (disk_file(fileInfo.Extension) == true)
                {
                    length++;
                    myRows = myRows.Append(fileInfo.Name).ToArray();
                }
            }

            adapter = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleListItem1, myRows);
            lw1.Adapter = adapter;

            if (length == 0)
            {
                using (var alert = new AlertDialog.Builder(this))
                {
                    String r = "No Files. You have to download files from the Web (button near).";
                    alert.SetTitle(r);
                    alert.SetPositiveButton("OK", OkAction);
                    alert.Create().Show();
                }
            }

            if (BC_first1 == 0)
            {
                // Stores only the bare name of the chosen image through SetDiskB, shows it under
                // "Disk B Image", saves the settings and returns to settings.
                lw1.ItemClick += (object by, Android.Widget.AdapterView.ItemClickEventArgs e) =>
                {
                    string A_string = lw1.GetItemAtPosition(e.Position).ToString();
                    Diiir1.Text = A_string;
                    global.SetDiskB(A_string);
                    global.SaveSettings_();
                    SetContentView(mLinearLayout4);

                    return;
                };
                BC_first1 = 1;
            }

            // Reached on every call, including the first one that attaches the handler.
            SetContentView(mLinearLayout21);
        }
        // *****************************


        // выбор директории
        private async void SDD(object sender, EventArgs eeee)
        {
            // Sets the work folder back to the app's private files folder and stores it, as SD
            // does but with no picker and no path check.
            global.s = FilesDir.ToString();
            Diiir.Text = global.s;
            global.SetHOMEDIR(global.s);
            global.SaveSettings_();
        }

        private async void NmI(object sender, EventArgs eeee)
        {
            // Passes the NMI button press straight to global.nmi, without changing pause.
            global.nmi();
        }

        // **************************************

        WebView wv;
        // These screens are built once in OnCreate and swapped with SetContentView. mLinearLayout4
        // is the settings screen.
        LinearLayout mLinearLayout1;    //GAME
        LinearLayout mLinearLayout2;    //BROWSER
        LinearLayout mLinearLayout3;    //WEB
        LinearLayout mLinearLayout4;
        LinearLayout mLinearLayout21;   //FOR SD
        // lw lists the files of the types my_file accepts, for Button_Clicked.
        ListView lw;
        ListView lw1;                   //FOR SD
        // Address field of the web screen, read by go.
        EditText e;
        // Holds whichever name dialog was opened last, Save or dump, and that dialog's Confirm
        // listener reads its text.
        EditText EditText1;
        // OnPause, OnResume, p_ause and run set its icon from global.pause: RR while running, RR1
        // while paused.
        ImageButton bpause;
        // Kept as a field so Settings can reset its selection each time the screen opens.
        Spinner spinner2;
        // Shows the work folder. Diiir1 below shows the disk B image name.
        TextView Diiir;
        TextView Diiir1;
        // Each key handler changes its button's Pressed look only when this is 1, and it starts at
        // 0.
        int animatekeys;


        // *****************************
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Screen size in pixels drives all sizes below. For a 1080-pixel width, the emulator
            // view is 1080 by 810 and each keyboard key is 120 by 104.
            int width = Resources.DisplayMetrics.WidthPixels;
            int height = Resources.DisplayMetrics.HeightPixels;

            // Init gets the private files folder through global.b. Only after Init does GetHOMEDIR
            // replace global.s with the stored home folder, which the labels and lists below then
            // use.
            global.s = FilesDir.ToString();
            global.b = Encoding.UTF8.GetBytes(global.s);
            global.Init();

            // GetHOMEDIR
            global.s = global.GetHOMEDIR();
            // ********************
            // SETTINGS ACTIVITY
            // ********************

            // -------------------------(.tape)
            mLinearLayout4 = new LinearLayout(this); //setting layout
            mLinearLayout4.Orientation = Android.Widget.Orientation.Vertical;

            TextView tap = new TextView(this);
            tap.SetTextColor(Android.Graphics.Color.Blue);
            tap.Text = "Tape";
            mLinearLayout4.AddView(tap);
     
            LinearLayout ML31 = new LinearLayout(this);
            ML31.Orientation = Android.Widget.Orientation.Horizontal;

            // Fast Tape only sets global.fast_tape. Unlike Tape Traps, it does not call
            // SaveSettings_ here.
            CheckBox Fast_tape = new CheckBox(this);
            Fast_tape.Text = "Fast Tape";
            Fast_tape.Checked = global.fast_tape;
            Fast_tape.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                global.fast_tape = e.IsChecked;
            };

            ML31.AddView(Fast_tape);

            CheckBox tapetraps = new CheckBox(this);
            // The starting check state comes from the stored settings, and each change is stored
            // at once.
            tapetraps.Checked = global.GetTapeTraps_();
            tapetraps.Text = "Tape Traps";
            tapetraps.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                global.SetTapeTraps_(e.IsChecked);
                global.SaveSettings_();
            };

            ML31.AddView(tapetraps);
            mLinearLayout4.AddView(ML31);

            // -------------------------(joystick)
            TextView joy = new TextView(this);
            joy.SetTextColor(Android.Graphics.Color.Blue);
            joy.Text = "Joystick";
            mLinearLayout4.AddView(joy);

            // List order is the index passed to SetJOY2 and read back from JOY2: 0 Kempston, 1
            // Sinclair, 2 Cursor, 3 OPQA.
            List<string> list = new List<string>();
            list.Add("Kempston joystick");
            list.Add("Sinclair joystick");
            list.Add("Cursor joystick");
            list.Add("OPQA joystick");

            ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, list);
            Spinner spinner1 = new Spinner(this);
            spinner1.Adapter = adapter;

            spinner1.SetSelection(global.JOY2());
            spinner1.ItemSelected +=
                (sender, e) =>
                {
                    // Stores the position, not the text, so reordering the list above changes what
                    // each stored number selects.
                    global.SetJOY2(e.Position);
                    global.SaveSettings_();
                };

            mLinearLayout4.AddView(spinner1);
      
            //-------------------------(sound)
            TextView snd = new TextView(this);
            snd.SetTextColor(Android.Graphics.Color.Blue);
            snd.Text = "Sound";
            mLinearLayout4.AddView(snd);

            CheckBox sound = new CheckBox(this);
            sound.Text = "Enable Sound";
            // Sound, like Fast Tape, is changed in memory only here, with no SaveSettings_ call.
            sound.Checked = global.sound;
            sound.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                global.sound = e.IsChecked;
            };

            mLinearLayout4.AddView(sound);

            // -------------------------(bpmchannels)
            List<string> list2 = new List<string>();
            // The index order matters: SetStereo and GetStereo use 0 for the first entry, 1 for
            // the second and 2 for Mono.
            list2.Add("ACB Stereo");
            list2.Add("ABC Stereo");
            list2.Add("Mono");

            ArrayAdapter<string> adapter2 = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, list2);
            Spinner spinner3 = new Spinner(this);
            spinner3.Adapter = adapter2;

            spinner3.SetSelection(global.GetStereo());
            spinner3.ItemSelected +=
                (sender, e) =>
                {
                    global.SetStereo(e.Position);
                    global.SaveSettings_();
                };

            mLinearLayout4.AddView(spinner3);

            // -------------------------(DIR)
            TextView joy2 = new TextView(this);
            joy2.SetTextColor(Android.Graphics.Color.Blue);
            joy2.Text = "Work directory";
            mLinearLayout4.AddView(joy2);
            // Filled from global.s after GetHOMEDIR, so it shows the stored folder. SD and SDD
            // update it.
            Diiir = new TextView(this);

            Diiir.Text = global.s;

            Button ldir = new Button(this);
            // Opens the file picker, and the folder of the chosen file becomes the work folder.
            ldir.Click += SD;
            ldir.Text = "Select directory containg files";

            Button ldir2 = new Button(this);
            ldir2.Click += SDD;
            // The button text shows the full private folder path that SDD selects.
            ldir2.Text = "Select " + FilesDir.ToString();

            mLinearLayout4.AddView(Diiir);
            mLinearLayout4.AddView(ldir);
            mLinearLayout4.AddView(ldir2);

            //-------------------------(architectures)
            TextView joy3 = new TextView(this);
            joy3.SetTextColor(Android.Graphics.Color.Blue);
            joy3.Text = "Architecture";
            mLinearLayout4.AddView(joy3);

            // SetMode2 and GetMode2 map indexes 0 to 3 to these four machines in this order, so
            // entries must not be reordered on their own.
            List<string> list3 = new List<string>();
            list3.Add("ZX Spectrum 48k");
            list3.Add("ZX Spectrum 128k");
            list3.Add("Pentagon");
            list3.Add("ZS-Scorpion");

            ArrayAdapter<string> adapter3 = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, list3);
            spinner2 = new Spinner(this);
            spinner2.Adapter = adapter3;

            spinner2.SetSelection(global.GetMode2());
            spinner2.ItemSelected +=
                (sender, e) =>
                {
                    // Stores the new machine index right away; the same spinner is set again from
                    // GetMode2 by Settings.
                    global.SetMode2(e.Position);
                    global.SaveSettings_();
                };

            mLinearLayout4.AddView(spinner2);

            // --------------------
            // SELECT FILE FOR DISK B
            // --------------------
            TextView joy5 = new TextView(this);
            joy5.SetTextColor(Android.Graphics.Color.Blue);
            joy5.Text = "Disk B Image";
            mLinearLayout4.AddView(joy5);

            // Shows the stored disk B name, which SD1 changes.
            Diiir1 = new TextView(this);
            Diiir1.Text = global.GetDiskB();

            Button ldir1 = new Button(this);
            ldir1.Click += SD1;
            ldir1.Text = "Select Disk B Image";
            mLinearLayout4.AddView(Diiir1);
            mLinearLayout4.AddView(ldir1);

            Button zur = new Button(this);
            // Returns to the game screen and unpauses.
            zur.Click += zurueck;
            zur.Text = "Back to emulator";
            mLinearLayout4.AddView(zur);

            // ********************
            // WEB-BUTTON
            // ********************
            mLinearLayout3 = new LinearLayout(this);
            mLinearLayout3.Orientation = Android.Widget.Orientation.Vertical;
            LinearLayout ML_ = new LinearLayout(this);
            ML_.Orientation = Android.Widget.Orientation.Horizontal;
            e = new EditText(this);
            e.Hint = "HTTP(S)://URL";
            // The address field takes three quarters of the screen width, leaving room for the Go
            // button.
            e.SetWidth(width*3/4);

            ML_.AddView(e);

            Button gg = new Button(this);
            gg.Click += go;
            gg.Text = "Go";
            ML_.AddView(gg);
            mLinearLayout3.AddView(ML_);

            TextView ML_t = new TextView(this);
            ML_t.Text = "files will be downloaded in background";
            mLinearLayout3.AddView(ML_t);

            // ********************************
            AbsoluteLayout layout = new AbsoluteLayout(this);
            wv = new WebView(this);
            // The web screen opens on a fixed start page. Downloads go to CustomDownloadListener,
            // and HelloWebViewClient keeps followed links in this view.
            wv.LoadUrl("http://www.author.example/glukalka/.Games/");
            wv.SetDownloadListener(new CustomDownloadListener());
            wv.SetWebViewClient(new HelloWebViewClient());
            // Lets the pages shown here run scripts.
            wv.Settings.JavaScriptEnabled = true;

            // The web view fills the width and three quarters of the height, leaving space for the
            // address row, the note and the back button.
            layout.AddView(wv, width, height*3/4);

            mLinearLayout3.AddView(layout);

            Button zur2 = new Button(this);
            zur2.Click += zurueck;
            zur2.Text = "Back to emulator";
            mLinearLayout3.AddView(zur2);
            // ********************
            // BROWSER
            // ********************
            mLinearLayout2 = new LinearLayout(this); //setting layout
            mLinearLayout2.Orientation = Android.Widget.Orientation.Vertical;

            // Button_Clicked sets its adapter on each visit.
            lw = new ListView(this);

            mLinearLayout2.AddView(lw);

            Button zura = new Button(this);
            zura.Click += zurueck;
            zura.Text = "Back to emulator";
            mLinearLayout2.AddView(zura);


            // ********************
            // SD-BROWSER
            // ********************
            mLinearLayout21 = new LinearLayout(this); //setting layout
            mLinearLayout21.Orientation = Android.Widget.Orientation.Vertical;

            lw1 = new ListView(this);
            mLinearLayout21.AddView(lw1);

            Button zura1 = new Button(this);
            // Back from the disk B list returns to settings, not to the game screen.
            zura1.Click += zurueck1;
            zura1.Text = "Back";
            mLinearLayout21.AddView(zura1);


            // ********************
            // GAME-BROWSER-a-SETTINGS
            // ********************
            mLinearLayout1 = new LinearLayout(this); //setting layout
            mLinearLayout1.Orientation = Android.Widget.Orientation.Vertical;

        //=====================
            LinearLayout ML0 = new LinearLayout(this);
            ML0.Orientation = Android.Widget.Orientation.Horizontal;

            // Toolbar order: file list, web, save, pause, run, settings, reset, sound dump, NMI,
            // about.
            ImageButton file = new ImageButton(this);
            file.SetImageResource(Resource.Drawable.EF);
            file.Click += Button_Clicked;
            ML0.AddView(file);

            ImageButton nmi = new ImageButton(this);
            nmi.SetImageResource(Resource.Drawable.EFF);
            // This button opens the web screen through openweb. The NMI button comes further along
            // the toolbar.
            nmi.Click += openweb;
            ML0.AddView(nmi);
         
            ImageButton save = new ImageButton(this);
            save.SetImageResource(Resource.Drawable.SAVE);
            save.Click += Save;
            ML0.AddView(save);
            
            bpause = new ImageButton(this);
            // Starts with the running icon. OnResume sets it again from pause.
            bpause.SetImageResource(Resource.Drawable.RR);
            bpause.Click += p_ause;
            ML0.AddView(bpause);

            ImageButton resume = new ImageButton(this);
            resume.SetImageResource(Resource.Drawable.EFFF);
            resume.Click += run;
            ML0.AddView(resume);

            ImageButton set = new ImageButton(this);
            set.SetImageResource(Resource.Drawable.SET);
            set.Click += Settings;
            ML0.AddView(set);

            ImageButton res = new ImageButton(this);
            res.SetImageResource(Resource.Drawable.RST);
            res.Click += reset;
            ML0.AddView(res);

            ImageButton dump = new ImageButton(this);
            dump.SetImageResource(Resource.Drawable.MUSIC);
            dump.Click += dump_s;
            ML0.AddView(dump);

            ImageButton NMI = new ImageButton(this);
            NMI.SetImageResource(Resource.Drawable.NMI);
            NMI.Click += NmI;
            ML0.AddView(NMI);

            ImageButton info = new ImageButton(this);
            info.SetImageResource(Resource.Drawable.ABOUT);
            info.Click += about;
            ML0.AddView(info);

            mLinearLayout1.AddView(ML0);

            AbsoluteLayout layout1 = new AbsoluteLayout(this);
            
            // Kept in a field so OnDestroy can release it.
            v = new MyView(this);      //My View
            // The height is three quarters of the width, a 4:3 area: a width of 1080 gives 810.
            layout1.AddView(v, width, width*3/4);
            mLinearLayout1.AddView(layout1);

            LinearLayout ML1 = new LinearLayout(this);
            ML1.Orientation = Android.Widget.Orientation.Horizontal;
            // The four special-key rows align to the right, while the letter and digit rows below
            // use fixed key sizes.
            ML1.SetGravity(Android.Views.GravityFlags.Right);

            Button BREAK = new Button(this);
            BREAK.Text = "BREAK";
            // Like every key below, this handler sends an even code on touch-down and that code
            // plus one on touch-up, here 20 and 21. Other touch actions, such as moves, are left
            // unhandled.
            BREAK.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) BREAK.Pressed = true;

                    global.Key(20);

                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) BREAK.Pressed = false;
                    global.Key(21);

                    handled = true;
                }
                e.Handled = handled;
            };
            ML1.AddView(BREAK);

            Button EDIT = new Button(this);
            EDIT.Text = "EDIT";
            // Sends 10 then 98 on press and 11 then 99 on release, the same codes as holding the
            // red C key (10) and tapping 1 (98), in one touch.
            EDIT.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) EDIT.Pressed = true;

                    global.Key(10);
                    global.Key(98); // 1

                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) EDIT.Pressed = false;

                    global.Key(11);
                    global.Key(99); // 1

                    handled = true;
                }
                e.Handled = handled;
            };
            ML1.AddView(EDIT);

            Button CLOCK = new Button(this);
            CLOCK.Text = "CLOCK";
            // Sends 10 with 100, the codes of the red C key plus the 2 key, and 11 with 101 on
            // release.
            CLOCK.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) CLOCK.Pressed = true;

                    global.Key(10);
                    global.Key(100); // 2

                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) CLOCK.Pressed = false;
                    global.Key(11);
                    global.Key(101); // 2

                    handled = true;
                }
                e.Handled = handled;
            };
            ML1.AddView(CLOCK);

            Button UNKNOWN = new Button(this);
            UNKNOWN.Text = "DOWN";
            // Labelled DOWN, it sends 10 with 108, the codes of the red C key plus the 6 key. The
            // ▼ key sends 2 and 3 instead.
            UNKNOWN.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) UNKNOWN.Pressed = true;

                    global.Key(10);
                    global.Key(108); // down

                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) UNKNOWN.Pressed = false;
                    global.Key(11);
                    global.Key(109); // down

                    handled = true;
                }
                e.Handled = handled;
            };
            ML1.AddView(UNKNOWN);

            

            Button KAVICHKI = new Button(this);
            KAVICHKI.Text = "\"";
            // Sends the pair 22 and 23, a single code with no red C or S code added.
            KAVICHKI.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) KAVICHKI.Pressed = true;

                    global.Key(22);

                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) KAVICHKI.Pressed = false;
                    global.Key(23);

                    handled = true;
                }
                e.Handled = handled;
            };
            ML1.AddView(KAVICHKI);
            mLinearLayout1.AddView(ML1);

            LinearLayout ML11 = new LinearLayout(this);
            ML11.Orientation = Android.Widget.Orientation.Horizontal;
            ML11.SetGravity(Android.Views.GravityFlags.Right);

            Button EXTM = new Button(this);
            EXTM.Text = "EXTM";
            // Sends 18 and 19.
            EXTM.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) EXTM.Pressed = true;

                    global.Key(18);

                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) EXTM.Pressed = false;

                    global.Key(19);
                    
                    handled = true;
                }
                e.Handled = handled;
            };
            ML11.AddView(EXTM);

            Button KEY_0 = new Button(this);
            KEY_0.Text = "0";
            // Sends 96 and 97. The 0 key sits on this row because the digit row below holds only 1
            // to 9.
            KEY_0.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) KEY_0.Pressed = true;
                    global.Key(96);

                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) KEY_0.Pressed = false;

                    global.Key(97);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML11.AddView(KEY_0);

            Button UP = new Button(this);
            UP.Text = "▲";
            // The arrow keys send codes 0 to 7: up 0 and 1, down 2 and 3, left 4 and 5, right 6
            // and 7.
            UP.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) UP.Pressed = true;
                    global.Key(0);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) UP.Pressed = false;
                    global.Key(1);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML11.AddView(UP);

            Button KEY_SPACE = new Button(this);
            KEY_SPACE.Text = " ";
            // The button labelled with a single space sends 64 and 65.
            KEY_SPACE.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) KEY_SPACE.Pressed = true;
                    global.Key(64);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) KEY_SPACE.Pressed = false;

                    global.Key(65);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML11.AddView(KEY_SPACE);

            Button POINT = new Button(this);
            POINT.Text = ".";
            // Sends 24 and 25.
            POINT.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) POINT.Pressed = true;
                    global.Key(24);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) POINT.Pressed = false;
                    global.Key(25);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML11.AddView(POINT);
            mLinearLayout1.AddView(ML11);

            LinearLayout ML12 = new LinearLayout(this);
            ML12.Orientation = Android.Widget.Orientation.Horizontal;
            ML12.SetGravity(Android.Views.GravityFlags.Right);

            Button Delete = new Button(this);
            Delete.Text = "DELETE";
            // Sends 16 and 17.
            Delete.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Delete.Pressed = true;
                    global.Key(16);

                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Delete.Pressed = false;
                    global.Key(17);

                    handled = true;
                }
                e.Handled = handled;
            };
            ML12.AddView(Delete);

            Button LEFT = new Button(this);
            LEFT.Text = "◀";
            // Sends 4 and 5, the left pair of the arrow codes.
            LEFT.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) LEFT.Pressed = true;
                    global.Key(4);
                    
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) LEFT.Pressed = false;
                    global.Key(5);

                    handled = true;
                }
                e.Handled = handled;
            };
            ML12.AddView(LEFT);

            Button FIRE1 = new Button(this);
            FIRE1.Text = "◼";
            // Sends 8 and 9, the same pair as the FIRE button on the next row.
            FIRE1.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) FIRE1.Pressed = true;
                    global.Key(8);

                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) FIRE1.Pressed = false;
                    global.Key(9);

                    handled = true;
                }
                e.Handled = handled;
            };
            ML12.AddView(FIRE1);

            Button RIGHT = new Button(this);
            RIGHT.Text = "▶";
            // Sends 6 and 7, the right pair of the arrow codes.
            RIGHT.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) RIGHT.Pressed = true;
                    global.Key(6);

                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) RIGHT.Pressed = false;
                    global.Key(7);

                    handled = true;
                }
                e.Handled = handled;
            };
            ML12.AddView(RIGHT);

            Button COMA = new Button(this);
            COMA.Text = ",";
            // Sends 12 with 156, the codes of the red S key plus N, in one touch, and 13 with 157
            // on release.
            COMA.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) COMA.Pressed = true;
                    global.Key(12); // S
                    global.Key(156);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) COMA.Pressed = false;
                    global.Key(13); // S
                    global.Key(157);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML12.AddView(COMA);
            mLinearLayout1.AddView(ML12);

            LinearLayout ML13 = new LinearLayout(this);
            ML13.Orientation = Android.Widget.Orientation.Horizontal;
            ML13.SetGravity(Android.Views.GravityFlags.Right);

            Button FIRE2 = new Button(this);
            FIRE2.Text = "FIRE";
            // The same 8 and 9 as the ◼ key, so both buttons act alike.
            FIRE2.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) FIRE2.Pressed = true;
                    global.Key(8);

                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) FIRE2.Pressed = false;
                    global.Key(9);
                    
                    handled = true;
                }
                e.Handled = handled;
            };
            ML13.AddView(FIRE2);

            Button KEY_P = new Button(this);
            KEY_P.Text = "P";
            // Sends 160 and 161. P is placed here because the Q row below holds only nine keys, Q
            // to O.
            KEY_P.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) KEY_P.Pressed = true;
                    global.Key(160);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) KEY_P.Pressed = false;
                    global.Key(161);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML13.AddView(KEY_P);

            Button DOWN = new Button(this);
            DOWN.Text = "▼";
            // Sends 2 and 3, the down pair of the arrow codes.
            DOWN.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) DOWN.Pressed = true;
                    global.Key(2);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) DOWN.Pressed = false;
                    global.Key(3);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML13.AddView(DOWN);

            Button KEY_ENTER = new Button(this);
            KEY_ENTER.Text = "⏎";
            // Sends 14 and 15.
            KEY_ENTER.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) KEY_ENTER.Pressed = true;
                    global.Key(14);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) KEY_ENTER.Pressed = false;
                    global.Key(15);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML13.AddView(KEY_ENTER);

            Button STAR = new Button(this);
            STAR.Text = "*";
            // Sends 26 and 27.
            STAR.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) STAR.Pressed = true;
                    global.Key(26);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) STAR.Pressed = false;
                    global.Key(27);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML13.AddView(STAR);
            mLinearLayout1.AddView(ML13);

            // One LayoutParams object is shared by every key of the four rows below. Nine keys of
            // width/9 fill a row, for example 9 × 120 = 1080 for a 1080-pixel width. The height is
            // a tenth of the width less 4, which gives 104 there.
            ViewGroup.LayoutParams keyBoardLayoutParams0 = new ViewGroup.LayoutParams(width / 9, width / 10 - 4);

        //********************************************************************** 1

            LinearLayout ML23 = new LinearLayout(this);
            ML23.Orientation = Android.Widget.Orientation.Horizontal;

            Button L11 = new Button(this);
            L11.Text = "1";
            L11.LayoutParameters = keyBoardLayoutParams0;
            // Digits 1 to 9 send pairs running from 98 and 99 up to 114 and 115, rising by two per
            // digit.
            L11.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) L11.Pressed = true;
                    global.Key(98);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) L11.Pressed = false;
                    global.Key(99);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML23.AddView(L11);

            Button L12 = new Button(this);
            L12.Text = "2";
            L12.LayoutParameters = keyBoardLayoutParams0;
            L12.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) L12.Pressed = true;
                    global.Key(100);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) L12.Pressed = false;
                    global.Key(101);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML23.AddView(L12);

            Button L13 = new Button(this);
            L13.Text = "3";
            L13.LayoutParameters = keyBoardLayoutParams0;
            L13.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) L13.Pressed = true;
                    global.Key(102);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) L13.Pressed = false;
                    global.Key(103);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML23.AddView(L13);

            Button L14 = new Button(this);
            L14.Text = "4";
            L14.LayoutParameters = keyBoardLayoutParams0;
            L14.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) L14.Pressed = true;
                    global.Key(104);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) L14.Pressed = false;
                    global.Key(105);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML23.AddView(L14);

            Button L15 = new Button(this);
            L15.Text = "5";
            L15.LayoutParameters = keyBoardLayoutParams0;
            L15.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) L15.Pressed = true;
                    global.Key(106);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) L15.Pressed = false;
                    global.Key(107);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML23.AddView(L15);

            Button L16 = new Button(this);
            L16.Text = "6";
            L16.LayoutParameters = keyBoardLayoutParams0;
            L16.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) L16.Pressed = true;
                    global.Key(108);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) L16.Pressed = false;
                    global.Key(109);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML23.AddView(L16);

            Button L17 = new Button(this);
            L17.Text = "7";
            L17.LayoutParameters = keyBoardLayoutParams0;
            L17.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) L17.Pressed = true;
                    global.Key(110);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) L17.Pressed = false;
                    global.Key(111);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML23.AddView(L17);

            Button L18 = new Button(this);
            L18.Text = "8";
            L18.LayoutParameters = keyBoardLayoutParams0;
            L18.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) L18.Pressed = true;
                    global.Key(112);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) L18.Pressed = false;
                    global.Key(113);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML23.AddView(L18);

            Button L19 = new Button(this);
            L19.Text = "9";
            L19.LayoutParameters = keyBoardLayoutParams0;
            L19.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) L19.Pressed = true;
                    global.Key(114);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) L19.Pressed = false;
                    global.Key(115);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML23.AddView(L19);
            mLinearLayout1.AddView(ML23);

            //********************************************************************** 2

            LinearLayout ML24 = new LinearLayout(this);
            ML24.Orientation = Android.Widget.Orientation.Horizontal;

            Button Q1 = new Button(this);
            Q1.Text = "Q";
            Q1.LayoutParameters = keyBoardLayoutParams0;
            // Letter codes do not follow the alphabet: Q is 162, W 174 and E 138, each with its
            // release code one higher.
            Q1.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Q1.Pressed = true;
                    global.Key(162);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Q1.Pressed = false;
                    global.Key(163);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML24.AddView(Q1);

            Button Q2 = new Button(this);
            Q2.Text = "W";
            Q2.LayoutParameters = keyBoardLayoutParams0;
            Q2.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Q2.Pressed = true;
                    global.Key(174);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Q2.Pressed = false;
                    global.Key(175);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML24.AddView(Q2);

            Button Q3 = new Button(this);
            Q3.Text = "E";
            Q3.LayoutParameters = keyBoardLayoutParams0;
            Q3.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Q3.Pressed = true;
                    global.Key(138);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Q3.Pressed = false;
                    global.Key(139);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML24.AddView(Q3);

            Button Q4 = new Button(this);
            Q4.Text = "R";
            Q4.LayoutParameters = keyBoardLayoutParams0;
            Q4.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Q4.Pressed = true;
                    global.Key(164);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Q4.Pressed = false;
                    global.Key(165);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML24.AddView(Q4);

            Button Q5 = new Button(this);
            Q5.Text = "T";
            Q5.LayoutParameters = keyBoardLayoutParams0;
            Q5.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Q5.Pressed = true;
                    global.Key(168);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Q5.Pressed = false;
                    global.Key(169);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML24.AddView(Q5);

            Button Q6 = new Button(this);
            Q6.Text = "Y";
            Q6.LayoutParameters = keyBoardLayoutParams0;
            Q6.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Q6.Pressed = true;
                    global.Key(178);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Q6.Pressed = false;
                    global.Key(179);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML24.AddView(Q6);

            Button Q7 = new Button(this);
            Q7.Text = "U";
            Q7.LayoutParameters = keyBoardLayoutParams0;
            Q7.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Q7.Pressed = true;
                    global.Key(170);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Q7.Pressed = false;
                    global.Key(171);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML24.AddView(Q7);

            Button Q8 = new Button(this);
            Q8.Text = "I";
            Q8.LayoutParameters = keyBoardLayoutParams0;
            Q8.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Q8.Pressed = true;
                    global.Key(146);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Q8.Pressed = false;
                    global.Key(147);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML24.AddView(Q8);

            Button Q9 = new Button(this);
            Q9.Text = "O";
            Q9.LayoutParameters = keyBoardLayoutParams0;
            Q9.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Q9.Pressed = true;
                    global.Key(158);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Q9.Pressed = false;
                    global.Key(159);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML24.AddView(Q9);
            mLinearLayout1.AddView(ML24);

            //********************************************************************** 3

            LinearLayout ML25 = new LinearLayout(this);
            ML25.Orientation = Android.Widget.Orientation.Horizontal;

            Button A1 = new Button(this);
            A1.Text = "A";
            A1.LayoutParameters = keyBoardLayoutParams0;
            // Sends 130 and 131. Like the other letter keys, it uses the shared key size.
            A1.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) A1.Pressed = true;
                    global.Key(130);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) A1.Pressed = false;
                    global.Key(131);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML25.AddView(A1);

            Button A2 = new Button(this);
            A2.Text = "S";
            A2.LayoutParameters = keyBoardLayoutParams0;
            A2.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) A2.Pressed = true;
                    global.Key(166);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) A2.Pressed = false;
                    global.Key(167);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML25.AddView(A2);

            Button A3 = new Button(this);
            A3.Text = "D";
            A3.LayoutParameters = keyBoardLayoutParams0;
            A3.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) A3.Pressed = true;
                    global.Key(136);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) A3.Pressed = false;
                    global.Key(137);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML25.AddView(A3);

            Button A4 = new Button(this);
            A4.Text = "F";
            A4.LayoutParameters = keyBoardLayoutParams0;
            A4.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) A4.Pressed = true;
                    global.Key(140);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) A4.Pressed = false;
                    global.Key(141);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML25.AddView(A4);

            Button A5 = new Button(this);
            A5.Text = "G";
            A5.LayoutParameters = keyBoardLayoutParams0;
            A5.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) A5.Pressed = true;
                    global.Key(142);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) A5.Pressed = false;
                    global.Key(143);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML25.AddView(A5);

            Button A6 = new Button(this);
            A6.Text = "H";
            A6.LayoutParameters = keyBoardLayoutParams0;
            A6.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) A6.Pressed = true;
                    global.Key(144);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) A6.Pressed = false;
                    global.Key(145);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML25.AddView(A6);

            Button A7 = new Button(this);
            A7.Text = "J";
            A7.LayoutParameters = keyBoardLayoutParams0;
            A7.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) A7.Pressed = true;
                    global.Key(148);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) A7.Pressed = false;
                    global.Key(149);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML25.AddView(A7);

            Button A8 = new Button(this);
            A8.Text = "K";
            A8.LayoutParameters = keyBoardLayoutParams0;
            A8.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) A8.Pressed = true;
                    global.Key(150);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) A8.Pressed = false;
                    global.Key(151);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML25.AddView(A8);

            Button A9 = new Button(this);
            A9.Text = "L";
            A9.LayoutParameters = keyBoardLayoutParams0;
            A9.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) A9.Pressed = true;
                    global.Key(152);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) A9.Pressed = false;
                    global.Key(153);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML25.AddView(A9);
            mLinearLayout1.AddView(ML25);

            //********************************************************************** 4
            LinearLayout ML26 = new LinearLayout(this);
            ML26.Orientation = Android.Widget.Orientation.Horizontal;

            Button Z1 = new Button(this);
            Z1.Text = "C";
            Z1.SetTextColor(Android.Graphics.Color.Red);
            Z1.LayoutParameters = keyBoardLayoutParams0;
            // The red C key sends 10 and 11 alone. EDIT, CLOCK and DOWN send the same 10 together
            // with a digit code.
            Z1.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Z1.Pressed = true;
                    global.Key(10);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Z1.Pressed = false;
                    global.Key(11);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML26.AddView(Z1);

            Button Z2 = new Button(this);
            Z2.Text = "Z";
            Z2.LayoutParameters = keyBoardLayoutParams0;
            Z2.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Z2.Pressed = true;
                    global.Key(180);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Z2.Pressed = false;
                    global.Key(181);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML26.AddView(Z2);

            Button Z3 = new Button(this);
            Z3.Text = "X";
            Z3.LayoutParameters = keyBoardLayoutParams0;
            Z3.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Z3.Pressed = true;
                    global.Key(176);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Z3.Pressed = false;
                    global.Key(177);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML26.AddView(Z3);

            Button Z4 = new Button(this);
            Z4.Text = "C";
            Z4.LayoutParameters = keyBoardLayoutParams0;
            // The plain C key sends 134 and 135, unlike the red C at the start of this row.
            Z4.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Z4.Pressed = true;
                    global.Key(134);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Z4.Pressed = false;
                    global.Key(135);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML26.AddView(Z4);

            Button Z5 = new Button(this);
            Z5.Text = "V";
            Z5.LayoutParameters = keyBoardLayoutParams0;
            Z5.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Z5.Pressed = true;
                    global.Key(172);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Z5.Pressed = false;
                    global.Key(173);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML26.AddView(Z5);

            Button Z6 = new Button(this);
            Z6.Text = "B";
            Z6.LayoutParameters = keyBoardLayoutParams0;
            Z6.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Z6.Pressed = true;
                    global.Key(132);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Z6.Pressed = false;
                    global.Key(133);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML26.AddView(Z6);

            Button Z7 = new Button(this);
            Z7.Text = "N";
            Z7.LayoutParameters = keyBoardLayoutParams0;
            Z7.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Z7.Pressed = true;
                    global.Key(156);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Z7.Pressed = false;
                    global.Key(157);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML26.AddView(Z7);

            Button Z8 = new Button(this);
            Z8.Text = "M";
            Z8.LayoutParameters = keyBoardLayoutParams0;
            Z8.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Z8.Pressed = true;
                    global.Key(154);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Z8.Pressed = false;
                    global.Key(155);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML26.AddView(Z8);

            Button Z9 = new Button(this);
            Z9.Text = "S";
            Z9.SetTextColor(Android.Graphics.Color.Red);
            Z9.LayoutParameters = keyBoardLayoutParams0;
            // The red S key sends 12 and 13, the same codes the comma key adds to N.
            Z9.Touch += (object s, View.TouchEventArgs e) =>
            {
                bool handled = false;

                if (e.Event.Action == MotionEventActions.Down)      // push
                {
                    if (animatekeys == 1) Z9.Pressed = true;
                    global.Key(12);
                    handled = true;
                }
                else if (e.Event.Action == MotionEventActions.Up)
                {
                    if (animatekeys == 1) Z9.Pressed = false;
                    global.Key(13);
                    handled = true;
                }
                e.Handled = handled;
            };
            ML26.AddView(Z9);
            mLinearLayout1.AddView(ML26);

            // The game screen is shown first, and every other screen is reached through the
            // toolbar.
            SetContentView(mLinearLayout1);

            // Both permissions go in one request, as a second request is refused while the first
            // is pending. The result is not checked here, and the rest of OnCreate runs without
            // waiting for the user's answer.
            RequestPermissions(new String[] { Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage }, 0);

            // Runs only when the activity was started with data, such as a file opened from
            // another app. A plain launch leaves DataString null.
            if (this.Intent.DataString != null)
            {
                // For a content address this path is not a file path, and only its last part is
                // used below.
                String Filepath = this.Intent.Data.Path;
                FileInfo fileInfo = new FileInfo(Filepath);
                // Keeps the part before the first dot of the last path part: ".../Game.TAP" gives
                // "Game", the default name for Save.
                global.current_file = fileInfo.Name.Split(".")[0];

                // A content address is no file path: its bytes are copied under the same name
                // into the cache folder, and the copy is opened.
                if (this.Intent.Data.Scheme == "content")
                {
                    Filepath = CacheDir + "/" + fileInfo.Name;
                    using (Stream input = ContentResolver.OpenInputStream(this.Intent.Data), output = File.Create(Filepath))
                        input.CopyTo(output);
                }
                // Here global.b carries a full path, unlike FOPEN from the list, which gets a bare
                // name. For a content address it is the path of the cache copy.
                global.b = Encoding.UTF8.GetBytes(Filepath);
                global.FOPENFP();
            }
        }
    }
}
