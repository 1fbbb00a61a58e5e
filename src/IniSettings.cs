/*
 * Keeps three kinds of files in the working directory: a printer list that maps printer titles to
 * system files, per-printer system files of integer machine values, and a settings file of user
 * choices. The constructor creates each file with defaults only when it is missing, then reads the
 * printer list and the settings. It leaves the system values at zero until LoadSysConfig is called
 * with a printer index. LoadSysConfig also redirects later CorrectionMaxLine writes to that
 * printer's file. Custom settings files can be written and read at any path, and reading one
 * replaces the settings that GetSettings returns.
 */
namespace FoilPrint106
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Ini settings file class.
    /// </summary>
    public class IniSettings
    {
        /// <summary>
        /// System file variable: DefaultPrinter.sys, then the printer's file last loaded.
        /// </summary>
        private IniFile iniSysFile;

        /// <summary>
        /// Settings file variable.
        /// </summary>
        private readonly IniFile iniSettingsFile;

        /// <summary>
        /// System file structure variable.
        /// </summary>
        private SystemStruct systemStruct;

        /// <summary>
        /// Printers file structure variable.
        /// </summary>
        private PrinterStruct[] printersListStruct;

        /// <summary>
        /// Settings file structure variable.
        /// </summary>
        private SettingsStruct settingsStruct;

        /// <summary>
        /// Initializes a new instance of the <see cref="IniSettings"/> class.
        /// </summary>
        public IniSettings()
        {
            // Paths are built from the working directory with a hard-coded backslash, as for the
            // language files, so launching from elsewhere creates a new set of files there.
            var path = Directory.GetCurrentDirectory();

            // The printer list holds title and file lines under one section and is parsed the same
            // way as the language list.
            var filePathPrinters = path + @"\FP106.glb";

            if (!File.Exists(filePathPrinters))
                this.CreatePrintersFile(filePathPrinters);

            var sysFileDataPath = path + @"\DefaultPrinter.sys";
            // Assigned before CreateSysFile, which writes through this field rather than through
            // its path argument; the field later moves to the selected printer's file.
            this.iniSysFile = new IniFile(sysFileDataPath);

            if (!File.Exists(sysFileDataPath))
                this.CreateSysFile(sysFileDataPath);

            // Only the list is loaded here; in a freshly created list, index 0 points to the
            // default system file created above.
            this.LoadPrintersConfig(filePathPrinters);

            var filePathSettings  = path + @"\FP106.fpc";
            // Set before CreateDefaultSettingsFile and LoadSettingsConfig, because both use the
            // field instead of a path.
            this.iniSettingsFile  = new IniFile(filePathSettings);

            if (!File.Exists(filePathSettings))
                this.CreateDefaultSettingsFile();

            // Construction fails with FormatException if any numeric setting in the file is empty
            // or not a whole number.
            this.LoadSettingsConfig();
        }

        /// <summary>
        /// Printers structure.
        /// </summary>
        public struct PrinterStruct
        {
            /// <summary>
            /// Default title printer variable.
            /// </summary>
            public string DefaultTitle;

            /// <summary>
            /// Default file printer variable.
            /// </summary>
            public string DefaultFile;
        }

        /// <summary>
        /// Settings structure.
        /// </summary>
        public struct SettingsStruct
        {
            /// <summary>
            /// Heating power variable.
            /// </summary>
            public int  HeatingPower;

            /// <summary>
            /// Pressure and Speed, like HeatingPower, default to 50 in a new settings file.
            /// </summary>
            public int  Pressure;

            public int  Speed;

            /// <summary>
            /// Negative variable.
            /// </summary>
            public int  Negative;

            /// <summary>
            /// Read from the Vertical_offset key; defaults to 0.
            /// </summary>
            public int  VerticalOffset;

            /// <summary>
            /// Language title as text, default English; it is stored and returned without being
            /// checked against the language list.
            /// </summary>
            public string Language;

            /// <summary>
            /// Select printer variable.
            /// </summary>
            public string SelectPrinter;

            /// <summary>
            /// AirON variable.
            /// </summary>
            public int  AirON;
        }

        /// <summary>
        /// System structure.
        /// </summary>
        public struct SystemStruct
        {
            /// <summary>
            /// Each field is read from the key of the same name in the Setup section of the
            /// selected printer's file; the default file written by CreateSysFile holds all
            /// nineteen keys.
            /// </summary>
            public int CURRENT_HOR;

            public int CURRENT_VERT;

            public int CURRENT_ROT;

            public int INVERT_DIR_VERT;

            public int INVERT_DIR_HOR;

            public int INVERT_DIR_ROT;

            public int ROT_SIDE;

            public int MAX_SPEED_HOR;

            public int MAX_SPEED_VERT;

            public int MAX_SPEED_ROT;

            /// <summary>
            /// SPEED_HOR variable.
            /// </summary>
            public int SPEED_HOR;

            /// <summary>
            /// KF_SPEED variable.
            /// </summary>
            public int  KF_SPEED;

            public int MAX_PRESS;

            public int MAX_LINE;

            public int STEP_TO_PRINT;

            public int MIN_TEMPERATURE;

            public int MAX_TEMPERATURE;

            public int MIN_HEATING_POWER;

            public int MAX_HEATING_POWER;
        }

        /// <summary>
        /// Gets printers array.
        /// </summary>
        /// <returns>Return printers array.</returns>
        /// <exception cref="System.NullReferenceException">Generates exception if printersListStruct == null.</exception>
        public PrinterStruct[] GetPrintersArray()
        {
            if (this.printersListStruct == null)
                throw new System.NullReferenceException("PrintersArray NullReferenceException");

            // Returns the array itself rather than a copy, so changing its entries changes the
            // file names that LoadSysConfig resolves.
            return this.printersListStruct;
        }

        /// <summary>
        /// Gets system structure.
        /// </summary>
        public SystemStruct GetSystems
        {
            // Returns a copy of the structure; fetch it again after LoadSysConfig or
            // CorrectionMaxLine to see their changes.
            get { return this.systemStruct; }
        }

        /// <summary>
        /// Gets settings structure.
        /// </summary>
        public SettingsStruct GetSettings
        {
            // Returns a copy that reflects LoadCustomSettingsConfig as well as the settings file
            // read at construction.
            get { return this.settingsStruct; }
        }

        /// <summary>
        /// Creates printers settings config file.
        /// </summary>
        /// <param name="path">File path.</param>
        private void CreatePrintersFile(string path)
        {
            var iniPrintersFile = new IniFile(path);

            // The title Default Printer matches the Select_Printer default in
            // CreateDefaultSettingsFile, and the file name matches the system file that the
            // constructor creates beside it.
            iniPrintersFile.IniWriteValue("Printers", "Default Printer", "DefaultPrinter.sys");
        }

        /// <summary>
        /// Creates default settings config file.
        /// </summary>
        private void CreateDefaultSettingsFile()
        {
            // Values are written as text; LoadSettingsConfig reads the numeric ones back with
            // Convert.ToInt32, so they must stay whole numbers.
            this.iniSettingsFile.IniWriteValue("Setup", "Heating_power", "50");

            this.iniSettingsFile.IniWriteValue("Setup", "Pressure", "50");

            this.iniSettingsFile.IniWriteValue("Setup", "Speed", "50");

            this.iniSettingsFile.IniWriteValue("Setup", "Negative", "0");

            this.iniSettingsFile.IniWriteValue("Setup", "Vertical_offset", "0");

            this.iniSettingsFile.IniWriteValue("Setup", "Language", "English");

            this.iniSettingsFile.IniWriteValue("Setup", "Select_Printer", "Default Printer");

            this.iniSettingsFile.IniWriteValue("Setup", "AirON", "0");
        }

        /// <summary>
        /// Creates custom settings config file.
        /// </summary>
        /// <param name="settings">Settings data.</param>
        /// <param name="path">File path.</param>
        public void CreateCustomSettingsFile(SettingsStruct settings, string path)
        {
            // Writes to any path and leaves this object's state unchanged; its keys match those
            // LoadCustomSettingsConfig reads, so a file written here loads back into the same
            // values.
            var writeIni = new IniFile(path);

            writeIni.IniWriteValue("Setup", "Heating_power", Convert.ToString(settings.HeatingPower));

            writeIni.IniWriteValue("Setup", "Pressure", Convert.ToString(settings.Pressure));

            writeIni.IniWriteValue("Setup", "Speed", Convert.ToString(settings.Speed));

            writeIni.IniWriteValue("Setup", "Negative", Convert.ToString(settings.Negative));

            writeIni.IniWriteValue("Setup", "Vertical_offset", Convert.ToString(settings.VerticalOffset));

            writeIni.IniWriteValue("Setup", "Language", settings.Language);

            writeIni.IniWriteValue("Setup", "Select_Printer", settings.SelectPrinter);

            writeIni.IniWriteValue("Setup", "AirON", Convert.ToString(settings.AirON));
        }

        /// <summary>
        /// Loads settings file config.
        /// </summary>
        /// <param name="path">File path.</param>
        /// <returns>Return settings structure. </returns>
        public SettingsStruct LoadCustomSettingsConfig(string path)
        {
            // Unlike CreateCustomSettingsFile, this replaces the stored settings as well as
            // returning them, so GetSettings afterwards reports the loaded file.
            var readIni = new IniFile(path);

            // Convert.ToInt32 turns a null string into 0 but throws FormatException on empty or
            // non-numeric text; fields assigned before the throw keep their new values.
            this.settingsStruct.HeatingPower = Convert.ToInt32(readIni.IniReadValue("Setup", "Heating_power"));

            this.settingsStruct.Pressure = Convert.ToInt32(readIni.IniReadValue("Setup", "Pressure"));

            this.settingsStruct.Speed = Convert.ToInt32(readIni.IniReadValue("Setup", "Speed"));

            this.settingsStruct.Negative = Convert.ToInt32(readIni.IniReadValue("Setup", "Negative"));

            this.settingsStruct.VerticalOffset = Convert.ToInt32(readIni.IniReadValue("Setup", "Vertical_offset"));

            this.settingsStruct.Language = readIni.IniReadValue("Setup", "Language");

            this.settingsStruct.SelectPrinter = readIni.IniReadValue("Setup", "Select_Printer");

            this.settingsStruct.AirON = Convert.ToInt32(readIni.IniReadValue("Setup", "AirON"));

            // Returns a copy of the updated structure.
            return this.settingsStruct;
        }

        /// <summary>
        /// Creates system config file.
        /// </summary>
        /// <param name="path">File path.</param>
        private void CreateSysFile(string path)
        {
            // Writes through the field, which the constructor points at this same path before the
            // call; the numeric defaults are stored as text.
            this.iniSysFile.IniWriteValue("Setup", "CURRENT_HOR", "3000");

            this.iniSysFile.IniWriteValue("Setup", "CURRENT_VERT","3000");

            this.iniSysFile.IniWriteValue("Setup", "CURRENT_ROT", "2600");

            this.iniSysFile.IniWriteValue("Setup", "INVERT_DIR_HOR", "0");

            this.iniSysFile.IniWriteValue("Setup", "INVERT_DIR_VERT", "0");

            this.iniSysFile.IniWriteValue("Setup", "INVERT_DIR_ROT", "0");

            this.iniSysFile.IniWriteValue("Setup", "ROT_SIDE", "0");

            this.iniSysFile.IniWriteValue("Setup", "MAX_SPEED_HOR", "35000");

            this.iniSysFile.IniWriteValue("Setup", "SPEED_HOR", "4000");

            this.iniSysFile.IniWriteValue("Setup", "MAX_SPEED_VERT", "60000");

            this.iniSysFile.IniWriteValue("Setup", "MAX_SPEED_ROT", "20000");

            this.iniSysFile.IniWriteValue("Setup", "KF_SPEED", "300");

            this.iniSysFile.IniWriteValue("Setup", "MAX_PRESS", "35000");

            this.iniSysFile.IniWriteValue("Setup", "MAX_LINE", "300");

            this.iniSysFile.IniWriteValue("Setup", "STEP_TO_PRINT", "2170");

            this.iniSysFile.IniWriteValue("Setup", "MIN_TEMPERATURE", "20");

            this.iniSysFile.IniWriteValue("Setup", "MAX_TEMPERATURE", "65");

            this.iniSysFile.IniWriteValue("Setup", "MIN_HEATING_POWER", "1");

            this.iniSysFile.IniWriteValue("Setup", "MAX_HEATING_POWER", "70");
        }

        /// <summary>
        /// Writes a new MAX_LINE to whichever system file iniSysFile points at, which is
        /// DefaultPrinter.sys until LoadSysConfig succeeds and the selected printer's file after
        /// that. It also updates the in-memory value to match, so no reload is needed.
        /// </summary>
        public void CorrectionMaxLine(int maxLine)
        {
            this.iniSysFile.IniWriteValue("Setup", "MAX_LINE", maxLine.ToString());

            this.systemStruct.MAX_LINE = maxLine;
        }

        /// <summary>
        /// Loads printers file config.
        /// </summary>
        /// <param name="path">File path.</param>
        private void LoadPrintersConfig(string path)
        {
            var linesFile = File.ReadAllLines(path).Skip(1).Where(line => line.Split('=').Length == 2).ToArray();   // blank and other lines are no printer

            // Sized after filtering, so no slot stays empty. Example: a file holding the header
            // and one Default Printer entry gives a single entry at index 0; lines with no equals
            // sign, or with two or more, are dropped.
            this.printersListStruct = new PrinterStruct[linesFile.Length];

            for (var index = 0; index < linesFile.Length; index++)
            {
                var text  = linesFile[index];

                var words = text.Split('=');

                if (words.Length != 2)
                    return;

                // Parts are kept untrimmed, so the title keeps its inner space as Default Printer,
                // and any spaces around the equals sign stay on the title or the file.
                this.printersListStruct[index] = new PrinterStruct
                {
                    DefaultTitle    = words[0],
                    DefaultFile     = words[1]
                };
            }
        }

        /// <summary>
        /// Reloads settings file config.
        /// </summary>
        private void LoadSettingsConfig()
        {
            // Uses the same keys and conversions as LoadCustomSettingsConfig, but reads through
            // the settings file fixed at construction; a bad value throws in the same way.
            this.settingsStruct.HeatingPower = Convert.ToInt32(this.iniSettingsFile.IniReadValue("Setup", "Heating_power"));

            this.settingsStruct.Pressure = Convert.ToInt32(this.iniSettingsFile.IniReadValue("Setup", "Pressure"));

            this.settingsStruct.Speed = Convert.ToInt32(this.iniSettingsFile.IniReadValue("Setup", "Speed"));

            this.settingsStruct.Negative = Convert.ToInt32(this.iniSettingsFile.IniReadValue("Setup", "Negative"));

            this.settingsStruct.VerticalOffset = Convert.ToInt32(this.iniSettingsFile.IniReadValue("Setup", "Vertical_offset"));

            this.settingsStruct.Language = this.iniSettingsFile.IniReadValue("Setup", "Language");

            this.settingsStruct.SelectPrinter = this.iniSettingsFile.IniReadValue("Setup", "Select_Printer");

            this.settingsStruct.AirON = Convert.ToInt32(this.iniSettingsFile.IniReadValue("Setup", "AirON"));
        }

        /// <summary>
        /// Loads system file config by index.
        /// </summary>
        /// <param name="index">File index.</param>
        public void LoadSysConfig(int index)
        {
            // An index at or past the end is ignored and nothing changes; a negative index passes
            // this check and throws IndexOutOfRangeException on the array access below.
            if (this.printersListStruct == null || index >= this.printersListStruct.Length)
                return;

            // For the default entry this gives the working directory followed by
            // \DefaultPrinter.sys.
            var sysFileDataPath = Directory.GetCurrentDirectory() + "\\" + this.printersListStruct[index].DefaultFile;

            if (!File.Exists(sysFileDataPath))
            {
                // On a missing file, both systemStruct and the file that CorrectionMaxLine writes
                // to stay as they were.
                MessageBox.Show("Selected file can not be found", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                var loadDataIni = new IniFile(sysFileDataPath);

                // Swapped before the reads, so if a value fails to convert, later
                // CorrectionMaxLine calls already write to this file while systemStruct holds a
                // mix of old and new values.
                this.iniSysFile = loadDataIni;

                // Keys are read in a different order from the declaration; the order does not
                // matter because each field names its own key, and the Convert.ToInt32 rules of
                // the settings loaders apply.
                this.systemStruct.CURRENT_HOR = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "CURRENT_HOR"));

                this.systemStruct.CURRENT_ROT = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "CURRENT_ROT"));

                this.systemStruct.CURRENT_VERT = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "CURRENT_VERT"));

                this.systemStruct.INVERT_DIR_HOR = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "INVERT_DIR_HOR"));

                this.systemStruct.INVERT_DIR_ROT = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "INVERT_DIR_ROT"));

                this.systemStruct.INVERT_DIR_VERT = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "INVERT_DIR_VERT"));

                this.systemStruct.KF_SPEED = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "KF_SPEED"));

                this.systemStruct.MAX_HEATING_POWER = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "MAX_HEATING_POWER"));

                this.systemStruct.MAX_TEMPERATURE = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "MAX_TEMPERATURE"));

                this.systemStruct.MAX_LINE = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "MAX_LINE"));

                this.systemStruct.MAX_PRESS = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "MAX_PRESS"));

                this.systemStruct.MAX_SPEED_HOR = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "MAX_SPEED_HOR"));

                this.systemStruct.MAX_SPEED_ROT = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "MAX_SPEED_ROT"));

                this.systemStruct.MAX_SPEED_VERT = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "MAX_SPEED_VERT"));

                this.systemStruct.MIN_HEATING_POWER = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "MIN_HEATING_POWER"));

                this.systemStruct.MIN_TEMPERATURE = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "MIN_TEMPERATURE"));

                this.systemStruct.STEP_TO_PRINT = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "STEP_TO_PRINT"));

                this.systemStruct.ROT_SIDE = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "ROT_SIDE"));

                this.systemStruct.SPEED_HOR = Convert.ToInt32(loadDataIni.IniReadValue("Setup", "SPEED_HOR"));
            }
        }
    }
}
