/*
 * Makes sure a language list file and two language files exist in the working directory, writing
 * built-in English and Russian texts only when a file is missing, then reads the list into an
 * array of title and file pairs. A caller picks an entry by index with LoadLocalLangConfig, which
 * reads that entry's file into the control-text structure that GetCurrentLocaleData returns. The
 * list key is also the section name looked up inside the language file, so the two must match.
 * Until LoadLocalLangConfig succeeds, the text fields are null and FontSize is zero.
 */
namespace FoilPrint106
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Ini locale file class.
    /// </summary>
    public class IniLocale
    {
        /// <summary>
        /// Language structure variable.
        /// </summary>
        private LangListStruct[]    langListStruct;

        /// <summary>
        /// Language controls structure variable.
        /// </summary>
        private LangControlsStruct  langControlsStruct;

        /// <summary>
        /// Gets locale data structure.
        /// </summary>
        public LangControlsStruct GetCurrentLocaleData
        {
            // Returns a copy of the structure, since it is a value type, so a copy taken before a
            // later LoadLocalLangConfig keeps the old texts.
            get { return this.langControlsStruct; }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="IniLocale"/> class.
        /// </summary>
        public IniLocale()
        {
            // Every path below is built from the process working directory rather than the
            // executable's folder, so starting the program from another directory creates and
            // reads a separate set of files there.
            var path = Directory.GetCurrentDirectory();

            // The backslash separator is hard-coded, so these paths follow Windows rules; the list
            // file maps each language title to its file name.
            var filePathLangList    = path + @"\FP106.len";

            // An existing file is never overwritten, so edits a user makes to any of these files
            // survive restarts.
            if (!File.Exists(filePathLangList))
                this.CreateLangFile(filePathLangList);

            // The Russian and English files are checked by fixed name, whatever the list file
            // says; a list entry naming any other file needs that file supplied separately.
            var filePathRuFile      = path + @"\Russian.len";

            if (!File.Exists(filePathRuFile))
                this.CreateRuFile(filePathRuFile);

            var filePathEnFile      = path + @"\English.len";
    	
            if (!File.Exists(filePathEnFile))
                this.CreateEnFile(filePathEnFile);

            // The list is read after the creation steps so that a freshly written list is already
            // on disk; File.ReadAllLines throws if it cannot be read, which stops construction.
            this.LoadLangListConfig(filePathLangList);
        }

        /// <summary>
        /// Locale controls structure.
        /// </summary>
        public struct LangControlsStruct
        {
            /// <summary>
            /// Font family name kept as text; turning it into a font is left to the code that
            /// applies these texts.
            /// </summary>
            public string Font;

            /// <summary>
            /// Parsed from text by LoadLocalLangConfig, which falls back to 8 when the value is not
            /// a whole number.
            /// </summary>
            public int FontSize;

            /// <summary>
            /// This field and each following Lab, Chk, gBox and btn field holds the text stored
            /// under the key of exactly the same name in the language file.
            /// </summary>
            public string LabPrinterType;

            public string LabHeatingPower;

            public string LabPressure;

            public string LabSpeed;

            public string LabTemperature;

            public string LabPrintingDir;

            public string ChkNegative;

            public string gBoxSettings;

            public string gBoxPicture;

            public string btnSaveSettings;

            public string btnSaveDates;

            public string btnLoadDates;

            public string btnLoadPicture;

            public string btnRotate90deg;

            public string btnOffset;

            public string btnToPrinter;

            public string btnInfo;

            public string ChkAirON;

            /// <summary>
            /// TextInfo1 to TextInfo11 hold message texts; in the built-in files these are an error
            /// caption, file and input-range errors, and printer and data-loading status lines.
            /// </summary>
            public string TextInfo1;

            public string TextInfo2;

            public string TextInfo3;

            public string TextInfo4;

            public string TextInfo5;

            public string TextInfo6;

            public string TextInfo7;

            public string TextInfo8;

            public string TextInfo9;

            public string TextInfo10;

            public string TextInfo11;
        }

        /// <summary>
        /// Language list structure.
        /// </summary>
        public struct LangListStruct
        {
            /// <summary>
            /// Key from the list file, used as it stands as the section name inside the language
            /// file, so a language file must hold a section named exactly like its list entry.
            /// </summary>
            public string Title;

            /// <summary>
            /// File name as written after the equals sign in the list file, resolved against the
            /// working directory.
            /// </summary>
            public string File;
        }

        /// <summary>
        /// Get language array.
        /// </summary>
        /// <returns>Return language array</returns>
        /// <exception cref="System.NullReferenceException">Generates exception if langListStruct == null.</exception>
        public LangListStruct[] GetLanguageArray()
        {
            if (this.langListStruct == null)
                throw new NullReferenceException("LanguageArray NullReferenceException");

            // Returns the array itself rather than a copy, so a caller changing its entries
            // changes what LoadLocalLangConfig indexes into.
            return this.langListStruct;
        }

        /// <summary>
        /// Create language file.
        /// </summary>
        /// <param name="path">File path.</param>
        private void CreateLangFile(string path)
        {
            // The list is written under a section named Language, with one title and file key per
            // language.
            var writeIni = new IniFile(path);

            // The key English must match the section name that CreateEnFile writes, because the
            // key is later used to look up that section.
            writeIni.IniWriteValue("Language", "English", "English.len");

            writeIni.IniWriteValue("Language", "Russian", "Russian.len");
        }

        /// <summary>
        /// Create Russian file.
        /// </summary>
        /// <param name="path">File path.</param>
        private void CreateRuFile(string path)
        {
            // Writes every key that LoadLocalLangConfig reads, 31 in all, under a section named
            // Russian to match its list key; the font values are the same as in the English file.
            var writeIni = new IniFile(path);

            writeIni.IniWriteValue("Russian", "Font", "Microsoft Sans Serif");

            // Stored as text and parsed back to an integer on load.
            writeIni.IniWriteValue("Russian", "FontSize", "8");

            writeIni.IniWriteValue("Russian", "LabPrinterType", "Тип принтера");

            writeIni.IniWriteValue("Russian", "LabHeatingPower", "Мощность нагрева");

            writeIni.IniWriteValue("Russian", "LabPressure", "Давление");

            writeIni.IniWriteValue("Russian", "LabSpeed", "Скорость");

            writeIni.IniWriteValue("Russian", "LabTemperature", "Температура");

            writeIni.IniWriteValue("Russian", "LabPrintingDir", "Направление печати");

            writeIni.IniWriteValue("Russian", "ChkNegative", "Инверсия");

            writeIni.IniWriteValue("Russian", "gBoxSettings", "Настройки");

            writeIni.IniWriteValue("Russian", "gBoxPicture", "Изображение");

            writeIni.IniWriteValue("Russian", "btnSaveSettings", "Обновить");

            writeIni.IniWriteValue("Russian", "btnSaveDates", "Сохранить");

            writeIni.IniWriteValue("Russian", "btnLoadDates", "Загрузить");

            writeIni.IniWriteValue("Russian", "btnLoadPicture", "Загрузить BMP-файл");

            writeIni.IniWriteValue("Russian", "btnRotate90deg", "Поворот на 90 гр.");

            writeIni.IniWriteValue("Russian", "btnOffset", "Смещение");

            writeIni.IniWriteValue("Russian", "btnToPrinter", "На принтер");

            writeIni.IniWriteValue("Russian", "btnInfo", "Информация");

            writeIni.IniWriteValue("Russian", "ChkAirON", "Охлаждение");

            // TextInfo keys are matched by number, so renumbering one here means renumbering it in
            // CreateEnFile, in LoadLocalLangConfig and in every language file already on disk.
            writeIni.IniWriteValue("Russian", "TextInfo1", "Ошибка");

            writeIni.IniWriteValue("Russian", "TextInfo2", "Выбранный файл имеет неправильный формат");

            writeIni.IniWriteValue("Russian", "TextInfo3", "Выбранный файл не найден");

            // Two literals joined at compile time for source layout only; the file receives one
            // value under one key.
            writeIni.IniWriteValue("Russian", "TextInfo4", "Введенные значения выходят за допустимый диапазон. " +
                                                           "Мощность нагрева = 10-100, Давление = 1-100, Скорость = 10-100");

            writeIni.IniWriteValue("Russian", "TextInfo5", "Введенное значение выходит за допустимый диапазон. Смещение = 0-106 мм");

            writeIni.IniWriteValue("Russian", "TextInfo6", "Подключение принтера...");

            writeIni.IniWriteValue("Russian", "TextInfo7", "Принтер не готов. Пожалуйста подождите…");

            writeIni.IniWriteValue("Russian", "TextInfo8", "Данные не загружены.");

            writeIni.IniWriteValue("Russian", "TextInfo9", "Данные загружены успешно.");

            writeIni.IniWriteValue("Russian", "TextInfo10", "Печать...");

            writeIni.IniWriteValue("Russian", "TextInfo11", "Загрузка данных...");
        }

        /// <summary>
        /// Create English file.
        /// </summary>
        /// <param name="path">File path.</param>
        private void CreateEnFile(string path)
        {
            // Mirrors CreateRuFile key for key under a section named English; adding a key to one,
            // to the other and to LoadLocalLangConfig keeps both languages complete.
            var writeIni = new IniFile(path);

            writeIni.IniWriteValue("English", "Font", "Microsoft Sans Serif");

            writeIni.IniWriteValue("English", "FontSize", "8");

            writeIni.IniWriteValue("English", "LabPrinterType", "Printer Type");

            writeIni.IniWriteValue("English", "LabHeatingPower", "Heating power");

            writeIni.IniWriteValue("English", "LabPressure", "Pressure");

            writeIni.IniWriteValue("English", "LabSpeed", "Speed");

            writeIni.IniWriteValue("English", "LabTemperature", "Temperature");

            writeIni.IniWriteValue("English", "LabPrintingDir", "Printing direction");

            writeIni.IniWriteValue("English", "ChkNegative", "Negative");

            writeIni.IniWriteValue("English", "gBoxSettings", "Settings");

            writeIni.IniWriteValue("English", "gBoxPicture", "Picture");

            writeIni.IniWriteValue("English", "btnSaveSettings", "Save settings");

            writeIni.IniWriteValue("English", "btnSaveDates", "Save dates");

            writeIni.IniWriteValue("English", "btnLoadDates", "Load dates");

            writeIni.IniWriteValue("English", "btnLoadPicture", "Load binary BMP file");

            writeIni.IniWriteValue("English", "btnRotate90deg", "Rotate 90 deg");

            writeIni.IniWriteValue("English", "btnOffset", "Offset");

            writeIni.IniWriteValue("English", "btnToPrinter", "To printer");

            writeIni.IniWriteValue("English", "btnInfo", "Info");

            writeIni.IniWriteValue("English", "ChkAirON", "Cooling");

            writeIni.IniWriteValue("English", "TextInfo1", "Error");

            writeIni.IniWriteValue("English", "TextInfo2", "Selected file has wrong format");

            writeIni.IniWriteValue("English", "TextInfo3", "Selected file can not be found");

            writeIni.IniWriteValue("English", "TextInfo4", "Input data value is wrong. " +
                                                           "Heating power = 10-100, Pressure = 1-100, Speed = 10-100");

            writeIni.IniWriteValue("English", "TextInfo5", "Input data value is wrong. Offset = 0-106 mm");

            writeIni.IniWriteValue("English", "TextInfo6", "Connecting printer...");

            writeIni.IniWriteValue("English", "TextInfo7", "Рrinter is not ready. Please, wait…");

            writeIni.IniWriteValue("English", "TextInfo8", "Data is not loaded.");

            writeIni.IniWriteValue("English", "TextInfo9", "Data is loaded successfully.");

            writeIni.IniWriteValue("English", "TextInfo10", "Printing...");

            writeIni.IniWriteValue("English", "TextInfo11", "Data loading...");
        }

        /// <summary>
        /// Load language list config.
        /// </summary>
        /// <param name="path">File path.</param>
        private void LoadLangListConfig (string path)
        {
            var linesFile = File.ReadAllLines(path).Skip(1).Where(line => line.Split('=').Length == 2).ToArray();   // blank and other lines are no language

            // Skip(1) above drops the first line, taken to be the section header, and the array is
            // sized after filtering so no slot stays empty. Example: a header followed by
            // English=English.len and Russian=Russian.len gives two entries, with English at index
            // 0. Lines with no equals sign, or with two or more, are dropped, so any later section
            // header vanishes and its entries are gathered with the rest.
            this.langListStruct = new LangListStruct[linesFile.Length];

            for (var index = 0; index < linesFile.Length; index++)
            {
                var text  = linesFile[index];
                    
                var words = text.Split('=');

                if (words.Length != 2)
                    return;

                // Parts are kept as split, without trimming: a line reading English = English.len
                // would give a title with a trailing space and a file name with a leading space.
                this.langListStruct[index] = new LangListStruct
                {
                    Title   = words[0],               
                    File    = words[1]                
                };
            }
        }

        /// <summary>
        /// Load local language config.
        /// </summary>
        /// <param name="index">Local language index.</param>
        public void LoadLocalLangConfig (int index)
        {
            // An index at or past the end is ignored and the current texts stay; a negative index
            // passes this check and throws IndexOutOfRangeException on the array access below.
            if (this.langListStruct == null || index >= this.langListStruct.Length)
                return;

            // For the English entry this gives the working directory followed by \English.len.
            var langFilePath = (Directory.GetCurrentDirectory() + "\\") + this.langListStruct[index].File;

            if (!File.Exists(langFilePath))
            {
                // On a missing file nothing is read, so the texts from the previous successful
                // load remain, or null on first use.
                MessageBox.Show("Selected file can not be found", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                var readIni     = new IniFile(langFilePath);

                // The entry's title names the section to read, matching the layout that
                // CreateLangFile and the two language writers produce.
                var langIndex   = this.langListStruct[index].Title;

                // Each field is read from the key of its own name; the key spellings here, in
                // CreateRuFile and in CreateEnFile must agree, because a misspelt key is simply
                // absent from the file.
                this.langControlsStruct.Font               = readIni.IniReadValue(langIndex, "Font");

                this.langControlsStruct.FontSize           = int.TryParse(readIni.IniReadValue(langIndex, "FontSize"), out var fontSize) ? fontSize : 8;   // 8: the size the program's own language files give

                this.langControlsStruct.LabPrinterType     = readIni.IniReadValue(langIndex, "LabPrinterType");

                this.langControlsStruct.LabHeatingPower    = readIni.IniReadValue(langIndex, "LabHeatingPower");

                this.langControlsStruct.LabPressure        = readIni.IniReadValue(langIndex, "LabPressure");

                this.langControlsStruct.LabSpeed           = readIni.IniReadValue(langIndex, "LabSpeed");

                this.langControlsStruct.LabTemperature     = readIni.IniReadValue(langIndex, "LabTemperature");

                this.langControlsStruct.LabPrintingDir     = readIni.IniReadValue(langIndex, "LabPrintingDir");

                this.langControlsStruct.ChkNegative        = readIni.IniReadValue(langIndex, "ChkNegative");

                this.langControlsStruct.gBoxSettings       = readIni.IniReadValue(langIndex, "gBoxSettings");

                this.langControlsStruct.gBoxPicture        = readIni.IniReadValue(langIndex, "gBoxPicture");

                this.langControlsStruct.btnSaveSettings    = readIni.IniReadValue(langIndex, "btnSaveSettings");

                this.langControlsStruct.btnSaveDates       = readIni.IniReadValue(langIndex, "btnSaveDates");

                this.langControlsStruct.btnLoadDates       = readIni.IniReadValue(langIndex, "btnLoadDates");

                this.langControlsStruct.btnLoadPicture     = readIni.IniReadValue(langIndex, "btnLoadPicture");

                this.langControlsStruct.btnRotate90deg     = readIni.IniReadValue(langIndex, "btnRotate90deg");

                this.langControlsStruct.btnOffset          = readIni.IniReadValue(langIndex, "btnOffset");

                this.langControlsStruct.btnToPrinter       = readIni.IniReadValue(langIndex, "btnToPrinter");

                this.langControlsStruct.btnInfo            = readIni.IniReadValue(langIndex, "btnInfo");

                this.langControlsStruct.ChkAirON           = readIni.IniReadValue(langIndex, "ChkAirON");

                // The eleven message texts follow in key order; both built-in files define all
                // eleven.
                this.langControlsStruct.TextInfo1          = readIni.IniReadValue(langIndex, "TextInfo1");

                this.langControlsStruct.TextInfo2          = readIni.IniReadValue(langIndex, "TextInfo2");

                this.langControlsStruct.TextInfo3          = readIni.IniReadValue(langIndex, "TextInfo3");

                this.langControlsStruct.TextInfo4          = readIni.IniReadValue(langIndex, "TextInfo4");

                this.langControlsStruct.TextInfo5          = readIni.IniReadValue(langIndex, "TextInfo5");

                this.langControlsStruct.TextInfo6          = readIni.IniReadValue(langIndex, "TextInfo6");

                this.langControlsStruct.TextInfo7          = readIni.IniReadValue(langIndex, "TextInfo7");

                this.langControlsStruct.TextInfo8          = readIni.IniReadValue(langIndex, "TextInfo8");

                this.langControlsStruct.TextInfo9          = readIni.IniReadValue(langIndex, "TextInfo9");

                this.langControlsStruct.TextInfo10         = readIni.IniReadValue(langIndex, "TextInfo10");

                this.langControlsStruct.TextInfo11         = readIni.IniReadValue(langIndex, "TextInfo11");
            }
        }
    }
}
