using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace FoilPrint106.Tests
{
    /// <summary>Each job of the program, through the form as Program starts it and the printer stand-in.</summary>
    public class FormTests
    {
        /// <summary>
        /// Size of the 1-bit BMP header that Bmp.Make writes and that the converter's temporary
        /// files keep, so row data starts at byte 62.
        /// </summary>
        private const int Header = 62;
        /// <summary>
        /// Bytes per row of the 106 head canvas: 312 bytes hold 2496 pixels.
        /// </summary>
        private const int Stride106 = 312;

        /// <summary>20 x 3 pixels, one black pixel at x 2 in the middle row.</summary>
        private static readonly byte[] Picture = Bmp.Make(20, 3, (x, row) => x == 2 && row == 1);

        /// <summary>
        /// Reads preview.tmp again on each call so it sees the latest rebuild; the path is relative
        /// to the current directory, which WorkDir set to the test's folder. After the converter's
        /// analyse step a set bit means black.
        /// </summary>
        private static bool PreviewBit(int x, int row) =>
            Bmp.Bit(File.ReadAllBytes("preview.tmp"), Header + row * Stride106, x);

        [Fact]
        public void Start_creates_the_settings_files_and_fills_the_window_from_them()
        {
            using (var form = new FormHarness())
            {
                // The directory started empty, so all six files exist only because the form's
                // start created them.
                foreach (var file in new[] { "FP106.glb", "DefaultPrinter.sys", "FP106.fpc", "FP106.len", "English.len", "Russian.len" })
                    Assert.True(File.Exists(form.Dir.File(file)), file);
                Assert.Equal("Foil Print 106 v3.01", form.Form.Text);
                Assert.Equal(new[] { "English", "Russian" }, form.Get<ComboBox>("cmbLanguage").Items.Cast<string>());
                Assert.Equal("English", form.Get<ComboBox>("cmbLanguage").SelectedItem);
                // These values are the defaults written into the new FP106.fpc on first start.
                Assert.Equal("Default Printer", form.Get<ComboBox>("cmbPrinters").SelectedItem);
                Assert.Equal("50", form.Get<TextBox>("txtHeatingPower").Text);
                Assert.Equal("0", form.Get<TextBox>("txtOffsetInMm").Text);
            }
        }

        /// <summary>
        /// MAX_LINE is corrected at start: 5000 is lowered to 1000, 50 is raised to 100, and the
        /// sys file holds the corrected value afterwards.
        /// </summary>
        [Theory]
        [InlineData("5000", "1000")]
        [InlineData("50", "100")]
        public void Start_clamps_max_line_and_writes_it_back(string set, string kept)
        {
            using (var form = new FormHarness(dir =>
                   {
                       // Runs before the form is built: IniSettings writes the default files, so
                       // DefaultPrinter.sys exists and can be copied over itself with MAX_LINE
                       // changed.
                       new IniSettings();
                       dir.Copy("DefaultPrinter.sys", "DefaultPrinter.sys", ("MAX_LINE=300", "MAX_LINE=" + set));
                   }))
                Assert.Contains("MAX_LINE=" + kept, File.ReadAllLines(form.Dir.File("DefaultPrinter.sys")));
        }

        [Fact]
        public void Connect_configures_the_printer_and_goes_online()
        {
            using (var form = new FormHarness())
            {
                // Before the connection the picture group is disabled; Online then waits for the
                // status label.
                Assert.False(form.Get<GroupBox>("gBoxPicture").Enabled);

                form.Online();

                Assert.True(form.Get<GroupBox>("gBoxPicture").Enabled && form.Get<GroupBox>("gBoxSettings").Enabled);
                Assert.Equal("20", form.Get<TextBox>("txtTemperature").Text);
                Assert.Equal("Data is not loaded.", form.State);
                // (?s) lets each .* cross log lines, so this checks the order and lengths of the
                // four commands but not that nothing else came between them.
                Assert.Matches("(?s)SendCommand 0x01 len=0.*SendCommand 0xF1 len=9.*SendCommand 0xF2 len=19.*SendCommand 0xF3 len=1", form.PrinterLog);
            }
        }

        [Fact]
        public void A_device_error_closes_the_connection_and_the_next_tick_connects_again()
        {
            using (var form = new FormHarness())
            {
                form.Online();

                // 243 is 0xF3, the status request that the form sends with length 1 (see the
                // Connect test); sending it from the test with two bytes makes the device fail.
                NativeWrapper.SendCommand(243, new byte[2], 2);   // a status request of the wrong length

                form.PumpUntil(() => form.Status == "Status: Offline", "Status: Offline");
                Assert.False(form.Get<GroupBox>("gBoxPicture").Enabled);
                form.Online();
                // DestroyDevice in the log shows the failed connection was torn down before the
                // form came back online.
                Assert.Contains("DestroyDevice", form.PrinterLog);
            }
        }

        [Fact]
        public void Choosing_a_language_relabels_the_controls()
        {
            using (var form = new FormHarness())
            {
                // Setting SelectedItem runs the change handler at once, so the labels are checked
                // without pumping messages.
                form.Get<ComboBox>("cmbLanguage").SelectedItem = "Russian";

                Assert.Equal("На принтер", form.Get<Button>("btnToPrinter").Text);
                Assert.Equal("Настройки", form.Get<GroupBox>("gBoxSettings").Text);
                Assert.Equal("Охлаждение", form.Get<CheckBox>("ChkAirON").Text);
            }
        }

        [Fact]
        public void Choosing_a_printer_sends_its_sys_file_to_the_printer()
        {
            using (var form = new FormHarness(dir =>
                   {
                       new IniSettings();
                       // Overwrites the printer list with two entries; index 1 is Big Printer.
                       dir.Write("FP106.glb", "[Printers]", "Default Printer=DefaultPrinter.sys", "Big Printer=Big.sys");
                       // Big.sys differs from the default file only in MAX_LINE and
                       // MIN_TEMPERATURE.
                       dir.Copy("DefaultPrinter.sys", "Big.sys", ("MAX_LINE=300", "MAX_LINE=400"), ("MIN_TEMPERATURE=20", "MIN_TEMPERATURE=33"));
                   }))
            {
                form.Online();

                form.Get<ComboBox>("cmbPrinters").SelectedIndex = 1;

                // The exact 19-byte 0xF2 record expected after switching to Big.sys; with the
                // default file, the connect sequence sends a 0xF2 of the same length.
                Assert.Contains("SendCommand 0xF2 len=19: 00 B8 88 60 EA 20 4E 2C 01 B8 88 90 01 7A 08 21 41 01 46", form.PrinterLog);
                // The box is polled rather than read at once; with the default file it showed 20.
                form.PumpUntil(() => form.Get<TextBox>("txtTemperature").Text == "33", "the new head temperature");
            }
        }

        [Fact]
        public void Loading_a_picture_previews_a_one_bit_bmp_and_refuses_another_file()
        {
            using (var form = new FormHarness())
            {
                form.Online();

                Assert.Single(form.LoadPicture(Picture));   // the file dialog, no error

                Assert.NotNull(form.Get<PictureBox>("picBoxImage").Image);
                Assert.True(form.Get<Button>("btnRotate90deg").Enabled);
                // Pixel (2, 1), the only black pixel of Picture, stays in place in the preview
                // when there is no rotation or offset.
                Assert.True(PreviewBit(2, 1));

                // A 4 x 4 Bitmap saved as BMP is not 1-bit, so the program refuses it.
                var colour = Path.Combine(form.Dir.Dir, "colour.bmp");
                using (var bitmap = new Bitmap(4, 4))
                    bitmap.Save(colour, ImageFormat.Bmp);
                // Answers: the path for the file dialog, then nothing typed for the error box;
                // dialogs[1] is that error box.
                var dialogs = form.Click("btnLoadPicture", colour, null);

                Assert.Contains("Selected file has wrong format", dialogs[1]);
                // A refused file also drops the picture loaded before it and disables rotation.
                Assert.Null(form.Get<PictureBox>("picBoxImage").Image);
                Assert.False(form.Get<Button>("btnRotate90deg").Enabled);
            }
        }

        [Fact]
        public void Rotate_negative_and_offset_rebuild_the_preview()
        {
            using (var form = new FormHarness())
            {
                form.Online();
                form.LoadPicture(Picture);

                form.Click("btnRotate90deg");
                // A clockwise turn maps (x, row) to (row, width - 1 - x), so the black pixel (2,
                // 1) of the 20-pixel-wide picture moves to (1, 17).
                Assert.True(PreviewBit(1, 17));

                form.Get<CheckBox>("ChkNegative").Checked = true;
                // Negative inverts only the 3-pixel-wide rotated picture: in row 17 the black x 1
                // turns white, and x 0 and x 2 turn black.
                Assert.False(PreviewBit(1, 17));
                Assert.True(PreviewBit(0, 17));

                // Answers in order: 200 for the offset box, nothing for the range error, "." for
                // the reopened box, then 2.
                var dialogs = form.Click("btnOffset", "200", null, ".", "2");

                Assert.Contains("Input data value is wrong. Offset = 0-106 mm", dialogs[1]);
                Assert.Equal(4, dialogs.Count);   // "." is no number: the dialog again
                Assert.Equal("2", form.Get<TextBox>("txtOffsetInMm").Text);
                // An offset of 2 mm moves the picture 48 pixels (6 bytes) to the right: the black
                // x 0 is now at 48 and the white x 1 at 49.
                Assert.False(PreviewBit(0, 17));
                Assert.True(PreviewBit(48, 17));
                Assert.False(PreviewBit(49, 17));
            }
        }

        [Fact]
        public void Cooling_goes_to_the_printer_with_the_status_request()
        {
            using (var form = new FormHarness())
            {
                form.Online();

                form.Get<CheckBox>("ChkAirON").Checked = true;

                // Polled, because cooling reaches the printer in a later status request, whose
                // one-byte payload turns to 01.
                form.PumpUntil(() => form.PrinterLog.Contains("SendCommand 0xF3 len=1: 01"), "a status request with cooling on");
            }
        }

        [Fact]
        public void Save_settings_sends_good_values_and_refuses_others()
        {
            using (var form = new FormHarness())
            {
                form.Online();
                form.LoadPicture(Picture);

                form.Get<TextBox>("txtHeatingPower").Text = "5";
                // Both 5 and an empty box fail the range check; each click shows exactly one
                // message box, closed with nothing typed.
                Assert.Contains("Heating power = 10-100", form.Click("btnSaveSettings", (string) null).Single());
                form.Get<TextBox>("txtHeatingPower").Text = "";
                Assert.Contains("Heating power = 10-100", form.Click("btnSaveSettings", (string) null).Single());
                // Refused values never send the 0x0B settings command.
                Assert.DoesNotContain("SendCommand 0x0B", form.PrinterLog);

                form.Get<TextBox>("txtHeatingPower").Text = "60";
                // A valid 60 opens no dialog and sends the six-byte 0x0B command.
                Assert.Empty(form.Click("btnSaveSettings"));
                Assert.Contains("SendCommand 0x0B len=6: 03 00 3C 32 D0 07", form.PrinterLog);
            }
        }

        [Fact]
        public void To_printer_sends_the_whole_picture_and_reports_the_time()
        {
            using (var form = new FormHarness())
            {
                form.Online();
                // With no picture loaded, the button only reports the missing file.
                Assert.Contains("Selected file can not be found", form.Click("btnToPrinter", (string) null).Single());
                form.LoadPicture(Picture);

                form.Click("btnToPrinter");

                // printing.tmp is written to the working directory for the transfer, and Close
                // deletes it (see the last test).
                Assert.True(File.Exists("printing.tmp"));
                // The settings command comes before the image; 468 bytes are 3 lines of 156 bytes
                // for the 3-row Picture.
                Assert.Matches("(?s)SendCommand 0x0B len=6.*SetImageFull 0xD3 len=468", form.PrinterLog);
                // The state label and the progress bar are set after the send, so both are polled.
                form.PumpUntil(() => Regex.IsMatch(form.State, @"^Data is loaded successfully\. \d\d:\d\d:\d\d\d$"), "the time of the transfer");
                form.PumpUntil(() => form.Get<ProgressBar>("progressBar").Value == 100, "a full progress bar");
            }
        }

        [Fact]
        public void Save_dates_writes_an_fpc_file_that_load_dates_reads_back()
        {
            using (var form = new FormHarness())
            {
                form.Online();
                var saved = Path.Combine(form.Dir.Dir, "job.fpc");
                form.Get<TextBox>("txtHeatingPower").Text = "66";

                form.Click("btnSaveDates", saved);
                // A .txt name is refused with a format error and no file is written; the second
                // answer closes the error box.
                var refused = form.Click("btnSaveDates", Path.Combine(form.Dir.Dir, "job.txt"), null);
                form.Get<TextBox>("txtSpeed").Text = "";
                // An empty speed box fails the range check on save, and again no file is written.
                var empty = form.Click("btnSaveDates", Path.Combine(form.Dir.Dir, "empty.fpc"), null);
                form.Get<TextBox>("txtHeatingPower").Text = "10";
                // Loading job.fpc replaces the 10 just typed with the saved 66.
                form.Click("btnLoadDates", saved);

                Assert.Contains("Heating_power=66", File.ReadAllLines(saved));
                Assert.Contains("Selected file has wrong format", refused[1]);
                Assert.False(File.Exists(Path.Combine(form.Dir.Dir, "job.txt")));
                Assert.Contains("Speed = 10-100", empty[1]);
                Assert.False(File.Exists(Path.Combine(form.Dir.Dir, "empty.fpc")));
                Assert.Equal("66", form.Get<TextBox>("txtHeatingPower").Text);
            }
        }

        [Fact]
        public void Info_shows_the_device_its_version_and_head_type()
        {
            using (var form = new FormHarness())
            {
                form.Online();

                var info = form.Click("btnInfo", (string) null).Single();

                // The two trailing spaces are part of the expected device text.
                Assert.Contains("Device: FP106 stub  ", info);
                Assert.Contains("Version: version 1.00", info);
                Assert.Contains("Type head: 106", info);
            }
        }

        [Fact]
        public void Close_saves_the_fields_and_deletes_the_temporary_files()
        {
            using (var form = new FormHarness())
            {
                form.Online();
                form.LoadPicture(Picture);
                // Sending creates printing.tmp, so Close has both temporary files to delete.
                form.Click("btnToPrinter");
                form.Get<TextBox>("txtHeatingPower").Text = "42";
                form.Get<TextBox>("txtPressure").Text = "";

                // Closing the form writes the current fields to FP106.fpc.
                form.Form.Close();

                Assert.Contains("Heating_power=42", File.ReadAllLines(form.Dir.File("FP106.fpc")));
                Assert.Contains("Pressure=50", File.ReadAllLines(form.Dir.File("FP106.fpc")));   // the cleared field keeps its value
                Assert.False(File.Exists("preview.tmp") || File.Exists("printing.tmp"));
            }
        }
    }
}
