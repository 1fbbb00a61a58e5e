/*
 * Checks IniSettings and IniLocale against real files in a fresh working directory. The first
 * construction writes the default printer list, sys file, user settings and language files, and
 * later constructions and Load calls read them back. Between constructions, tests edit the written
 * files with WorkDir.Write and Copy, to show that values come from disk and that an index with no
 * entry leaves the loaded values as they were.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace FoilPrint106.Tests
{
    /// <summary>IniSettings and IniLocale creating their INI files and reading them back, through the kernel32 stand-in.</summary>
    public class SettingsTests
    {
        [Fact]
        public void A_first_start_writes_the_printer_list_sys_file_and_user_settings()
        {
            using (var dir = new WorkDir())
            {
                var settings = new IniSettings();

                // The printer list holds exactly one entry, which points at the sys file written
                // beside it.
                Assert.Equal(new[] { "[Printers]", "Default Printer=DefaultPrinter.sys" }, File.ReadAllLines(dir.File("FP106.glb")));
                Assert.Contains("MIN_TEMPERATURE=20", File.ReadAllLines(dir.File("DefaultPrinter.sys")));
                var printer = settings.GetPrintersArray().Single();
                Assert.Equal(("Default Printer", "DefaultPrinter.sys"), (printer.DefaultTitle, printer.DefaultFile));
                var s = settings.GetSettings;
                // The values a first start writes into the user settings.
                Assert.Equal((50, 50, 50, 0, 0, "English", "Default Printer", 0),
                    (s.HeatingPower, s.Pressure, s.Speed, s.Negative, s.VerticalOffset, s.Language, s.SelectPrinter, s.AirON));
            }
        }

        [Fact]
        public void Existing_files_are_read_not_overwritten_and_a_printer_loads_its_own_sys_file()
        {
            using (var dir = new WorkDir())
            {
                // The first construction writes the defaults that are then edited; the second must
                // read them back instead of rewriting them.
                new IniSettings();
                dir.Write("FP106.glb", "[Printers]", "Default Printer=DefaultPrinter.sys", "Big Printer=Big.sys");
                dir.Copy("DefaultPrinter.sys", "Big.sys", ("MAX_LINE=300", "MAX_LINE=400"), ("MIN_TEMPERATURE=20", "MIN_TEMPERATURE=33"));
                dir.Copy("FP106.fpc", "FP106.fpc", ("Heating_power=50", "Heating_power=70"), ("Language=English", "Language=Russian"));

                var settings = new IniSettings();
                // Index 1 is the second [Printers] entry, Big Printer, so Big.sys is loaded.
                settings.LoadSysConfig(1);

                Assert.Equal(new[] { "Default Printer", "Big Printer" }, settings.GetPrintersArray().Select(p => p.DefaultTitle));
                Assert.Equal((70, "Russian"), (settings.GetSettings.HeatingPower, settings.GetSettings.Language));
                // SPEED_HOR 4000 was copied unchanged from the default file.
                Assert.Equal((400, 33, 4000), (settings.GetSystems.MAX_LINE, settings.GetSystems.MIN_TEMPERATURE, settings.GetSystems.SPEED_HOR));

                settings.LoadSysConfig(2);   // no such printer: the values stay
                Assert.Equal(400, settings.GetSystems.MAX_LINE);
            }
        }

        [Fact]
        public void Custom_settings_file_reads_back_what_was_written_and_a_correction_replaces_max_line()
        {
            using (var dir = new WorkDir())
            {
                var settings = new IniSettings();
                var written = new IniSettings.SettingsStruct
                {
                    HeatingPower = 77, Pressure = 12, Speed = 99, Negative = 1, VerticalOffset = 30,
                    Language = "Russian", SelectPrinter = "Big Printer", AirON = 1
                };

                settings.CreateCustomSettingsFile(written, dir.File("job.fpc"));
                written.Speed = 98;
                // Writing the same file again replaces values instead of adding lines: it still
                // has 9 lines and reads back Speed 98.
                settings.CreateCustomSettingsFile(written, dir.File("job.fpc"));

                // The structs are compared field by field, so every written value must read back.
                Assert.Equal(written, settings.LoadCustomSettingsConfig(dir.File("job.fpc")));
                Assert.Equal(9, File.ReadAllLines(dir.File("job.fpc")).Length);

                settings.CorrectionMaxLine(1000);
                // CorrectionMaxLine writes into DefaultPrinter.sys and leaves a single MAX_LINE
                // line.
                Assert.Equal(new[] { "MAX_LINE=1000" }, File.ReadAllLines(dir.File("DefaultPrinter.sys")).Where(l => l.StartsWith("MAX_LINE")));
            }
        }

        [Fact]
        public void Language_list_and_texts_are_written_and_read_back()
        {
            using (var dir = new WorkDir())
            {
                var locale = new IniLocale();

                Assert.Equal(new[] { ("English", "English.len"), ("Russian", "Russian.len") },
                    locale.GetLanguageArray().Select(l => (l.Title, l.File)));

                // Index 1 is Russian, the second language in the list.
                locale.LoadLocalLangConfig(1);
                var ru = locale.GetCurrentLocaleData;
                Assert.Equal(("На принтер", 8), (ru.btnToPrinter, ru.FontSize));
                Assert.Equal("Введенные значения выходят за допустимый диапазон. Мощность нагрева = 10-100, Давление = 1-100, Скорость = 10-100", ru.TextInfo4);

                locale.LoadLocalLangConfig(2);   // no such language: the texts stay
                Assert.Equal("На принтер", locale.GetCurrentLocaleData.btnToPrinter);
                // Index 0 brings back the English texts.
                locale.LoadLocalLangConfig(0);
                Assert.Equal("Data is loaded successfully.", locale.GetCurrentLocaleData.TextInfo9);
            }
        }
    }
}
