/*
 * Drives a foil printer through a native USB wrapper from a Windows Forms window: it loads a BMP,
 * builds a preview through ImageConverter, and sends configuration, print parameters and image
 * lines as numbered commands. Outgoing commands go through SendCommandWait, which blocks on an
 * AutoResetEvent until a reply callback or a 100 ms one-shot timer releases it. Replies and errors
 * reach the form through native callbacks that only enqueue them, and a 1 ms form timer drains
 * both queues on the UI thread, updating status fields and controls. A 1 s timer opens the device
 * when it is closed, sending version, configuration and print parameters in that order, and then
 * polls status; the first status reply switches the form online and enables its controls. Settings
 * are loaded from and saved to .fpc files, including FP106.fpc in the working directory at load
 * and at close.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace FoilPrint106
{
    public partial class FoilPrint106 : Form
    {
        /// <summary>
        /// Command codes passed to NativeWrapper.SendCommand; printCommandInfo matches incoming
        /// replies against the same values, and DIRECTION_SEND is compared with the direction byte
        /// that the error callback reports.
        /// </summary>
        private const int C_GETVERSION = 1;
        private const int C_STARTPRINT = 5;
        private const int C_STARTCONVERTAION = 11;
        private const int C_DATAIMAGE = 209;
        private const int C_DATAIMAGECOMPLETE = 211;
        private const int C_APPLYCONFIGURATIONS = 241;
        private const int C_PARAMPRINT = 242;
        private const int C_GETSTATUS = 243;
        private const int DIRECTION_SEND = 0;

        /// <summary>
        /// Replies captured by DispatchCommand wait here until timerPrintCommand_Tick takes them on
        /// the UI thread; ErrorQueue does the same for ErrorEvent.
        /// </summary>
        private readonly ConcurrentQueue<CommandStruct> CommandQueue = new ConcurrentQueue<CommandStruct>();
        private readonly ImageConverter imageConverter;
        private readonly ConcurrentQueue<ErrorStruct> ErrorQueue = new ConcurrentQueue<ErrorStruct>();
        private readonly IniLocale iniLocale;
        private readonly IniSettings iniSettings;
        /// <summary>
        /// Set by DispatchCommand after a reply is queued, or by TimerElapseCallback when the wait
        /// timer fires; WaitTimeout blocks on it. Because it is auto-reset, a Set that arrives
        /// while nothing is waiting stays signalled, and the next wait returns at once.
        /// </summary>
        private readonly AutoResetEvent ev = new AutoResetEvent(false);
        /// <summary>
        /// Delegates handed to NativeWrapper.CreateDevice. Keeping them in readonly fields keeps
        /// them reachable for the form's lifetime, while native code may still call them.
        /// </summary>
        private readonly NativeWrapper.CallbackDispatchFunc dispatchCallback;
        private readonly NativeWrapper.CallbackErrorFunc errorCallback;
        /// <summary>
        /// True between a successful CreateDevice and DestroyDevice; SendCommandWait sends nothing
        /// while it is false.
        /// </summary>
        private bool IsOpenedUsb;
        /// <summary>
        /// True from the C_DATAIMAGE send until C_DATAIMAGECOMPLETE arrives or CloseConnect runs.
        /// While it is set, SendCommandWait drops every command, including the status poll, and
        /// status replies leave the status text alone.
        /// </summary>
        private bool IsLoadBigData;
        /// <summary>
        /// Last reported device state. It starts as default(StatusFoilPrint), so TypeHead is 0 and
        /// FoilPrintVer is null until the device answers.
        /// </summary>
        private StatusFoilPrint statusFoilPrint;
        private string fileName = "";
        /// <summary>
        /// One-shot timer, armed only inside WaitTimeout, that bounds each wait.
        /// </summary>
        private readonly System.Threading.Timer timer;
        /// <summary>
        /// Raw bytes of the loaded BMP, never modified, so every preview rebuild starts again from
        /// the file contents.
        /// </summary>
        private byte[] fileBytesArray;
        /// <summary>
        /// Result of the last preview conversion; btnToPrinter_Click turns it into print data, so
        /// printing needs a preview to have been built.
        /// </summary>
        private byte[] tempBytesArray;
        /// <summary>
        /// Quarter turns applied by the Rotate button, cycling 0 to 3.
        /// </summary>
        private int RotateIndex;
        /// <summary>
        /// Text box of the Offset dialog, kept in a field so CheckOffsetFields can read it and
        /// rewrite it.
        /// </summary>
        private TextBox txtOffsetMm;
        /// <summary>
        /// Line data from PrepareForSend, passed whole to SetImageFull by the C_DATAIMAGE case.
        /// </summary>
        private byte[] LineArrayToSend;
        /// <summary>
        /// Stamped when a transfer starts, so ProcessLoadImage can show how long it took.
        /// </summary>
        private DateTime startActiveTime;
        private Timer timerProgress;
        /// <summary>
        /// Null means no status reply has arrived since the last connect. The first reply sets it
        /// to true and switches the form online, and StatusChange(false) resets it to null.
        /// </summary>
        private bool? IsConfigSuccess = null;

        /// <summary>
        /// The wait timer and the callbacks are set up before InitializeComponent. Filling the
        /// combo boxes sets SelectedIndex, which can already fire their handlers.
        /// cmbPrinters_SelectedIndexChanged may therefore run before imageConverter exists;
        /// OnReloadImageForm then returns early because fileName is still empty, and
        /// SendCommandWait returns because no device is open.
        /// </summary>
        public FoilPrint106()
        {
            timer = new System.Threading.Timer(TimerElapseCallback);
            dispatchCallback += DispatchCommand;
            errorCallback += ErrorEvent;

            InitializeComponent();
            Text += Program.Version;
            iniSettings = new IniSettings();
            iniLocale = new IniLocale();
            var lang = iniLocale.GetLanguageArray();
            if (lang != null)
            {
                cmbLanguage.Items.AddRange(lang.Select(x => x.Title).ToArray<object>());
                cmbLanguage.SelectedIndex = cmbLanguage.Items.IndexOf(iniSettings.GetSettings.Language);
            }
            var printers = iniSettings.GetPrintersArray();
            if (printers != null)
            {
                cmbPrinters.Items.AddRange(printers.Select(x => x.DefaultTitle).ToArray<object>());
                cmbPrinters.SelectedIndex = cmbPrinters.Items.IndexOf(iniSettings.GetSettings.SelectPrinter);
            }
            // MAX_LINE is clamped by MaxLineCheck before the converter is built.
            imageConverter = new ImageConverter(MaxLineCheck(iniSettings.GetSystems.MAX_LINE));
        }

        /// <summary>
        /// Clamps the configured line count to 100..1000 and, when the value had to change, writes
        /// the corrected value back through CorrectionMaxLine. For example, 1500 becomes 1000 and
        /// is written back, while 500 passes through untouched.
        /// </summary>
        private int MaxLineCheck(int maxLine)
        {
            var tempMaxLine = maxLine;
            if (maxLine > 1000) maxLine = 1000;
            if (maxLine < 100) maxLine = 100;
            if (tempMaxLine != maxLine)
                iniSettings.CorrectionMaxLine(maxLine);
            return maxLine;
        }

        /// <summary>
        /// Each read parses the text box again and throws on empty or non-numeric text, so callers
        /// validate with CheckTextFields first.
        /// </summary>
        private int HeatingPower => Convert.ToInt32(txtHeatingPower.Text);
        private int Pressure => Convert.ToInt32(txtPressure.Text);
        private int Speed => Convert.ToInt32(txtSpeed.Text);

        private void TimerElapseCallback(object obj)
        {
            ev.Set();
        }

        /// <summary>
        /// Copies length bytes from native memory into a fresh 1024-byte buffer before queuing
        /// them, so the queued data no longer refers to pData; the rest of the buffer stays zero.
        /// Setting ev afterwards ends any wait in WaitTimeout.
        /// </summary>
        private void DispatchCommand(ushort cmd, byte success, IntPtr pData, uint length)
        {
            var data = new byte[1024];
            Marshal.Copy(pData, data, 0, Convert.ToInt32(length));
            CommandQueue.Enqueue(new CommandStruct {Cmd = cmd, Data = data, Length = length});
            ev.Set();
        }

        /// <summary>
        /// Only queues the error; timerPrintCommand_Tick logs it and closes the connection.
        /// </summary>
        private void ErrorEvent(byte dir, int errorCode)
        {
            ErrorQueue.Enqueue(new ErrorStruct {Direction = dir, Code = errorCode});
        }

        /// <summary>
        /// Builds the payload for one command, sends it and blocks for up to about 100 ms waiting
        /// for a reply. Nothing is sent while the device is closed or an image transfer is running.
        /// Payloads are written with BinaryWriter, so multi-byte values are little-endian, and only
        /// memStream.Length bytes of the 1024-byte buffer are passed.
        /// </summary>
        private void SendCommandWait(ushort cmd)
        {
            if (!CheckUsbConnect() || IsLoadBigData) return;
            Log("Send command 0x{0:X2}\n", cmd);
            switch (cmd)
            {
                case C_GETVERSION:
                    NativeWrapper.SendCommand(C_GETVERSION, new byte[1], 0);
                    WaitTimeout(100);
                    break;
                case C_APPLYCONFIGURATIONS:
                    var memStreamAC = new MemoryStream(1024);
                    var binWriterAC = new BinaryWriter(memStreamAC);
                    // Nine bytes in all: three 16-bit values followed by three single bytes.
                    binWriterAC.Write(Convert.ToUInt16(iniSettings.GetSystems.CURRENT_HOR));
                    binWriterAC.Write(Convert.ToUInt16(iniSettings.GetSystems.CURRENT_VERT));
                    binWriterAC.Write(Convert.ToUInt16(iniSettings.GetSystems.CURRENT_ROT));
                    binWriterAC.Write(Convert.ToByte(iniSettings.GetSystems.INVERT_DIR_VERT));
                    binWriterAC.Write(Convert.ToByte(iniSettings.GetSystems.INVERT_DIR_HOR));
                    binWriterAC.Write(Convert.ToByte(iniSettings.GetSystems.INVERT_DIR_ROT));
                    NativeWrapper.SendCommand(C_APPLYCONFIGURATIONS, memStreamAC.GetBuffer(), Convert.ToInt32(memStreamAC.Length));
                    WaitTimeout(100);
                    break;
                case C_PARAMPRINT:
                    var memStreamPP = new MemoryStream(1024);
                    var binWriterPP = new BinaryWriter(memStreamPP);
                    // Nineteen bytes in all: one byte, seven 16-bit values, then four bytes.
                    binWriterPP.Write(Convert.ToByte(iniSettings.GetSystems.ROT_SIDE));
                    binWriterPP.Write(Convert.ToUInt16(iniSettings.GetSystems.MAX_SPEED_HOR));
                    binWriterPP.Write(Convert.ToUInt16(iniSettings.GetSystems.MAX_SPEED_VERT));
                    binWriterPP.Write(Convert.ToUInt16(iniSettings.GetSystems.MAX_SPEED_ROT));
                    binWriterPP.Write(Convert.ToUInt16(iniSettings.GetSystems.KF_SPEED));
                    binWriterPP.Write(Convert.ToUInt16(iniSettings.GetSystems.MAX_PRESS));
                    binWriterPP.Write(Convert.ToUInt16(iniSettings.GetSystems.MAX_LINE));
                    binWriterPP.Write(Convert.ToUInt16(iniSettings.GetSystems.STEP_TO_PRINT));
                    binWriterPP.Write(Convert.ToByte(iniSettings.GetSystems.MIN_TEMPERATURE));
                    binWriterPP.Write(Convert.ToByte(iniSettings.GetSystems.MAX_TEMPERATURE));
                    binWriterPP.Write(Convert.ToByte(iniSettings.GetSystems.MIN_HEATING_POWER));
                    binWriterPP.Write(Convert.ToByte(iniSettings.GetSystems.MAX_HEATING_POWER));
                    NativeWrapper.SendCommand(C_PARAMPRINT, memStreamPP.GetBuffer(), Convert.ToInt32(memStreamPP.Length));
                    WaitTimeout(100);
                    break;
                case C_GETSTATUS:
                    var memStreamGS = new MemoryStream(1024);
                    var binWriterGS = new BinaryWriter(memStreamGS);
                    // The status request carries a single byte, 1 when the AirON box is checked
                    // and 0 otherwise.
                    binWriterGS.Write(Convert.ToByte(ChkAirON.Checked)); // AIR ON\OFF //
                    NativeWrapper.SendCommand(C_GETSTATUS, memStreamGS.GetBuffer(), Convert.ToInt32(memStreamGS.Length));
                    WaitTimeout(100);
                    break;
                case C_STARTCONVERTAION:
                    var memStreamSC = new MemoryStream(1024);
                    var binWriterSC = new BinaryWriter(memStreamSC);
                    // Six bytes: image height in bits as 16 bits, heating power and pressure as
                    // single bytes, and a speed scaled from the percentage; for example, SPEED_HOR
                    // 2000 at 50 % gives 2000 * 50 / 100 = 1000. Convert.ToByte throws above 255,
                    // so the range check in CheckTextFields has to run first.
                    binWriterSC.Write(Convert.ToInt16(imageConverter.GetActualDimension().Ybit));
                    binWriterSC.Write(Convert.ToByte(HeatingPower));
                    binWriterSC.Write(Convert.ToByte(Pressure));
                    binWriterSC.Write(Convert.ToInt16(iniSettings.GetSystems.SPEED_HOR * Convert.ToInt16(Speed) / 100));
                    NativeWrapper.SendCommand(C_STARTCONVERTAION, memStreamSC.GetBuffer(), Convert.ToInt32(memStreamSC.Length));
                    WaitTimeout(100);
                    break;
                case C_DATAIMAGE:
                    // Marks the transfer as running and locks image editing before the data is
                    // sent; both are undone when C_DATAIMAGECOMPLETE arrives.
                    ProcessLoadImage(true);
                    LockTransformImage(true);
                    NativeWrapper.SetImageFull(LineArrayToSend, Convert.ToUInt32(LineArrayToSend.Length));
                    WaitTimeout(100);
                    break;
            }
        }

        /// <summary>
        /// Arms the one-shot timer, blocks the calling thread until ev is set by a reply or by the
        /// timeout, then disarms the timer so it does not fire after the wait. The wait ends on the
        /// first reply of any kind, which need not be the reply to the command just sent.
        /// </summary>
        private void WaitTimeout(int timeout)
        {
            timer.Change(timeout, -1);
            ev.WaitOne();
            timer.Change(-1, -1);
        }

        /// <summary>
        /// Runs on the UI thread and takes at most one reply and one error per tick, so a burst of
        /// replies is handled over several ticks. Any reported error closes the connection, and the
        /// next connection-check tick opens it again.
        /// </summary>
        private void timerPrintCommand_Tick(object sender, EventArgs e)
        {
            if (!CommandQueue.IsEmpty)
            {
                CommandQueue.TryDequeue(out var op);
                if (op != null) printCommandInfo(op.Cmd, op.Data, op.Length);
            }

            if (!ErrorQueue.IsEmpty)
            {
                ErrorQueue.TryDequeue(out var err);
                if (err != null)
                {
                    printErrorInfo(err.Direction, err.Code);
                    CloseConnect();
                }
            }
        }

        /// <summary>
        /// Reply frames carry their payload from byte 9 onward. The version reply also drops two
        /// bytes at the end, so a 35-byte frame yields 24 characters starting at index 9.
        /// </summary>
        private void printCommandInfo(ushort cmd, byte[] data, uint length)
        {
            switch (cmd)
            {
                case C_GETVERSION:
                    statusFoilPrint.FoilPrintVer = Encoding.Default.GetString(data, 9, Convert.ToInt32(length - 11));
                    break;
                case C_GETSTATUS:
                    // The status payload is seven bytes, three 16-bit values and two more bytes,
                    // 15 bytes in all, read in the order the struct lists them.
                    var memStream = new MemoryStream(data, 9, Convert.ToInt32(length - 9));
                    var binReader = new BinaryReader(memStream);
                    statusFoilPrint.TempHead = binReader.ReadByte();
                    statusFoilPrint.TypeHead = binReader.ReadByte();
                    statusFoilPrint.FlagPrintC = binReader.ReadByte();
                    statusFoilPrint.StatusPrinting = binReader.ReadByte();
                    statusFoilPrint.SramError = binReader.ReadByte();
                    statusFoilPrint.StateStart = binReader.ReadByte();
                    statusFoilPrint.MdError = binReader.ReadByte();
                    statusFoilPrint.MdErrorData0 = binReader.ReadUInt16();
                    statusFoilPrint.MdErrorData1 = binReader.ReadUInt16();
                    statusFoilPrint.MdErrorData2 = binReader.ReadUInt16();
                    statusFoilPrint.SysError = binReader.ReadByte();
                    statusFoilPrint.DataON = binReader.ReadByte();
                    // The first status reply after a connect is what switches the form online.
                    if (IsConfigSuccess == null)
                        StatusChange(true);
                    if (!IsLoadBigData)
                        UpdateStatePrinter(statusFoilPrint);
                    ShowTeperature(statusFoilPrint.TempHead);
                    break;
                // Marks the end of an image transfer: clears IsLoadBigData, shows the elapsed time
                // and unlocks image editing.
                case C_DATAIMAGECOMPLETE:
                    ProcessLoadImage(false);
                    LockTransformImage(false);
                    break;
            }

            // Only these codes are logged as received; C_DATAIMAGE and unknown codes are not.
            var loggedCommands = new List<uint> { C_GETVERSION, C_APPLYCONFIGURATIONS, C_PARAMPRINT, C_GETSTATUS, C_STARTCONVERTAION, C_STARTPRINT, C_DATAIMAGECOMPLETE };
            if (loggedCommands.Contains(cmd)) Log("Registered command: 0x{0:X2}\n", cmd);
        }

        private void printErrorInfo(byte dir, int code)
        {
            // A direction equal to DIRECTION_SEND is logged as send, and any other value as
            // receive.
            Log("Registered error: {0} {1}\n", dir == DIRECTION_SEND ? "send" : "receive", code);
        }

        /// <summary>
        /// Both overloads write to the debug output, prefixed with the local time.
        /// </summary>
        private void Log(string text)
        {
            Debug.Write($"{DateTime.Now} {text}");
        }

        private void Log(string text, params object[] args)
        {
            Debug.Write($"{DateTime.Now} " + string.Format(text, args));
        }

        /// <summary>
        /// Only OK in the dialog proceeds. The picture is rotated 270 degrees for display, while
        /// the raw file bytes are kept separately for conversion. A failed load or analysis shows
        /// an error, clears the picture and disables the image controls.
        /// </summary>
        private void btnLoadPicture_Click(object sender, EventArgs e)
        {
            openBmpFileDialog.Title = "Select file for convertation";
            openBmpFileDialog.Filter = "Bitmap files |*.bmp";

            if (openBmpFileDialog.ShowDialog() == DialogResult.OK)
            {
                fileName = openBmpFileDialog.FileName;
                txtFileName.Text = openBmpFileDialog.FileName;
            }
            else return;

            try
            {
                var previousImage = picBoxImage.Image;
                picBoxImage.Image = Image.FromFile(fileName);
                // Image.FromFile keeps its file open until the image is disposed, so the replaced
                // image is released here.
                previousImage?.Dispose();
                picBoxImage.Image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                fileBytesArray = File.ReadAllBytes(fileName);
            }
            catch (Exception)
            {
                ImageFileError();
                return;
            }

            // ImageFileAnalyze must accept the bytes before any preview is built.
            if (!imageConverter.ImageFileAnalyze(fileBytesArray))
            {
                ImageFileError();
                return;
            }

            OnReloadImageForm();
            UnlockImageControl(true);
        }

        /// <summary>
        /// Turns the image editing controls, AirON and Save settings on or off together.
        /// </summary>
        private void UnlockImageControl(bool enable)
        {
            btnRotate90deg.Enabled = enable;
            ChkNegative.Enabled = enable;
            ChkAirON.Enabled = enable;
            btnOffset.Enabled = enable;
            btnSaveSettings.Enabled = enable;
        }

        /// <summary>
        /// The flag is inverted: true locks rotation, negative, offset and loading while a transfer
        /// runs. Unlike UnlockImageControl, it leaves AirON and Save settings alone.
        /// </summary>
        private void LockTransformImage(bool enable)
        {
            btnRotate90deg.Enabled = !enable;
            ChkNegative.Enabled = !enable;
            btnOffset.Enabled = !enable;
            btnLoadPicture.Enabled = !enable;
        }

        private void ImageFileError()
        {
            MessageBox.Show(iniLocale.GetCurrentLocaleData.TextInfo2, iniLocale.GetCurrentLocaleData.TextInfo1, MessageBoxButtons.OK, MessageBoxIcon.Error);
            picBoxImage.Image = null;
            UnlockImageControl(false);
        }

        /// <summary>
        /// The turn applied to the displayed picture is replaced at once, because OnReloadImageForm
        /// rebuilds the preview from the file using RotateIndex. After four presses the index wraps
        /// back to 0.
        /// </summary>
        private void btnRotate90deg_Click(object sender, EventArgs e)
        {
            if (picBoxImage.Image == null) return;
            picBoxImage.Image.RotateFlip(RotateFlipType.Rotate90FlipNone);
            RotateIndex += 1;
            if (RotateIndex > 3) RotateIndex = 0;
            OnReloadImageForm();
        }

        private void ChkNegative_CheckedChanged(object sender, EventArgs e)
        {
            OnReloadImageForm();
        }

        /// <summary>
        /// Builds a small modal dialog on each click. OK shows the dialog again until
        /// CheckOffsetFields accepts the value, then copies it to txtOffsetInMm and rebuilds the
        /// preview. Cancel or closing the dialog leaves the offset unchanged.
        /// </summary>
        private void btnOffset_Click(object sender, EventArgs e)
        {
            var form = new Form
            {
                Size = new Size(400, 200),
                Text = "Offset"
            };
            var buttonOk = new Button
            {
                Size = new Size(80, 40),
                Text = "OK",
                Name = "OK",
                Location = new Point(100, 100),
                DialogResult = DialogResult.OK
            };
            var buttonCancel = new Button
            {
                Size = new Size(80, 40),
                Text = "Cancel",
                Name = "Cancel",
                Location = new Point(200, 100),
                DialogResult = DialogResult.Cancel
            };
            var labOffset = new Label
            {
                Text = "Offset:",
                Location = new Point(70, 47),
                Size = new Size(50, 15)
            };
            txtOffsetMm = new TextBox
            {
                Text = txtOffsetInMm.Text,
                Location = new Point(130, 45),
                Size = new Size(50, 15)
            };
            txtOffsetMm.KeyPress += txtOffsetMm_KeyPress;
            var labmm = new Label
            {
                Text = "mm",
                Location = new Point(190, 47),
                Size = new Size(50, 15)
            };

            form.Controls.Add(buttonOk);
            form.Controls.Add(buttonCancel);
            form.Controls.Add(labOffset);
            form.Controls.Add(txtOffsetMm);
            form.Controls.Add(labmm);
            form.CancelButton = buttonCancel;
            while (true)
            {
                var dialogResult = form.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    if (!CheckOffsetFields()) continue;
                    txtOffsetInMm.Text = txtOffsetMm.Text;
                    OnReloadImageForm();
                }

                break;
            }
        }

        /// <summary>
        /// Allows digits, backspace (8) and a single '.'. When the point sits at index 1 and a
        /// digit already follows it, further keys are blocked, so '5.3' is complete while '12.'
        /// still accepts more. Five characters is the hard limit. All checks look at the text
        /// before the key is inserted and ignore the caret position.
        /// </summary>
        private void txtOffsetMm_KeyPress(object sender, KeyPressEventArgs e)
        {
            var tb = (TextBox) sender;
            var text = tb.Text;
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != 8 && (e.KeyChar != '.' || tb.Text.IndexOf(".", StringComparison.Ordinal) != -1))
                e.Handled = true;
            if (tb.Text.IndexOf(".", StringComparison.Ordinal) == 1 && text[text.Length - 1] != '.' && e.KeyChar != 8) e.Handled = true;
            if (tb.TextLength == 5 && e.KeyChar != 8) e.Handled = true;
        }

        private bool CheckOffsetFields()
        {
            if (txtOffsetMm.Text == "") return false;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            if (!double.TryParse(txtOffsetMm.Text, out var val)) return false;
            txtOffsetMm.Text = Convert.ToString(val, CultureInfo.InvariantCulture);
            if (val <= 106 && val >= 0) return true;
            MessageBox.Show(iniLocale.GetCurrentLocaleData.TextInfo5, iniLocale.GetCurrentLocaleData.TextInfo1, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// Needs the source file, valid settings and a built preview. The preview bytes get the
        /// final conversion, are saved to printing.tmp and packed into line data. Conversion
        /// parameters are then sent before the image, and the progress bar starts.
        /// </summary>
        private void btnToPrinter_Click(object sender, EventArgs e)
        {
            if (!File.Exists(fileName))
            {
                MessageBox.Show(iniLocale.GetCurrentLocaleData.TextInfo3, iniLocale.GetCurrentLocaleData.TextInfo1, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!CheckTextFields())
            {
                return;
            }

            if (tempBytesArray == null) return;
            var imgByteArrayFinal = imageConverter.FinalConvertionImage(tempBytesArray);
            LineArrayToSend = imageConverter.PrepareForSend(imgByteArrayFinal);
            const string path = @"printing.tmp";
            File.WriteAllBytes(path, imgByteArrayFinal);
            SendCommandWait(C_STARTCONVERTAION);
            SendCommandWait(C_DATAIMAGE);
            SetupProgressTimer();
        }

        /// <summary>
        /// Advances one percent per tick and jumps to 100 when it reaches the end or when the
        /// transfer has finished, that is, when IsLoadBigData is cleared.
        /// </summary>
        private void TickCountTimer(object sender, EventArgs e)
        {
            progressBar.Value += 1;
            if (progressBar.Value >= 100 || !IsLoadBigData)
            {
                timerProgress.Stop();
                progressBar.Value = 100;
            }
        }

        /// <summary>
        /// The interval scales with image height: Ybit 1000 gives 1000 * 2.4 / 100 = 24 ms, so 100
        /// ticks take about 2.4 s. Ybit 20 gives 0.48, which rounds to 0 and is raised to the 1 ms
        /// minimum.
        /// </summary>
        private void SetupProgressTimer()
        {
            progressBar.Value = 0;
            timerProgress = new Timer();
            timerProgress.Tick += TickCountTimer;
            var tick = Convert.ToInt32(imageConverter.GetActualDimension().Ybit * 2.4 / 100.0) < 1 ? 1 : Convert.ToInt32(imageConverter.GetActualDimension().Ybit * 2.4 / 100.0);
            timerProgress.Interval = tick;
            timerProgress.Start();
        }

        /// <summary>
        /// Rebuilds the preview from a copy of the file bytes, so rotation, negative and offset
        /// always start from the original. It returns early until a file is loaded, and the printer
        /// button stays off while the rebuild runs.
        /// </summary>
        private void OnReloadImageForm()
        {
            if (picBoxImage == null || string.IsNullOrEmpty(fileName) || fileBytesArray == null) return;
            btnToPrinter.Enabled = false;
            var fromRotate = false;
            const string tempFileName = @"preview.tmp";
            var temp = fileBytesArray.ToArray(); // clone
            // RotateIndex 0 leaves the copy as it is, and 3 combines a half turn with a quarter
            // turn. isRotate tells the converter when a quarter turn has changed the layout.
            switch (RotateIndex)
            {
                case 1:
                    imageConverter.RotateImage90(ref temp);
                    fromRotate = true;
                    break;
                case 2:
                    imageConverter.RotateImage180(temp);
                    break;
                case 3:
                    imageConverter.RotateImage180(temp);
                    imageConverter.RotateImage90(ref temp);
                    fromRotate = true;
                    break;
            }

            var p = new ImageConverter.ConvertionParams
            {
                isRotate = fromRotate,
                isInvert = ChkNegative.Checked,
                offset = Convert.ToInt32(Convert.ToDouble(txtOffsetInMm.Text) * 11.8 / 4.0),
                typeHead = statusFoilPrint.TypeHead
            };
            tempBytesArray = imageConverter.TempConvertionImage(temp, p);
            // preview.tmp is rewritten on each rebuild and deleted when the form closes.
            File.WriteAllBytes(tempFileName, tempBytesArray);
            var previousImage = picBoxImage.Image;
            picBoxImage.Image = Image.FromStream(new MemoryStream(tempBytesArray));   // the bytes just written: no lock on the file
            previousImage?.Dispose();
            // Shown rotated 270 degrees, the same as on the first load.
            picBoxImage.Image.RotateFlip(RotateFlipType.Rotate270FlipNone);
            picBoxImage.Refresh();
            btnToPrinter.Enabled = true;
        }

        /// <summary>
        /// On start, it stamps the time and shows the loading text. On finish, it shows the elapsed
        /// time as mm:ss:fff, so 75.3 s appears as 01:15:300. Only TimeSpan.Minutes is used, so the
        /// minutes wrap at each full hour.
        /// </summary>
        private void ProcessLoadImage(bool isStart)
        {
            IsLoadBigData = isStart;
            if (isStart)
            {
                btnToPrinter.Enabled = false;
                startActiveTime = DateTime.Now;
                ToolStripStatusLabel2.Text = iniLocale.GetCurrentLocaleData.TextInfo11;
            }
            else
            {
                var t = DateTime.Now - startActiveTime;
                ToolStripStatusLabel2.Text = iniLocale.GetCurrentLocaleData.TextInfo9 + " " + $"{t.Minutes:00}:{t.Seconds:00}:{t.Milliseconds:000}";
            }
        }

        private void ShowTeperature(int temp)
        {
            txtTemperature.Text = Convert.ToString(temp);
        }

        /// <summary>
        /// Checks run in this order: not started, printing, started without data, started with
        /// data. Any other combination keeps the previous text. The print button is enabled only
        /// while StatusPrinting is 0.
        /// </summary>
        private void UpdateStatePrinter(StatusFoilPrint state)
        {
            if (state.StateStart != 1)
            {
                ToolStripStatusLabel2.Text = iniLocale.GetCurrentLocaleData.TextInfo7;
            }
            else if (state.StatusPrinting == 1)
            {
                ToolStripStatusLabel2.Text = iniLocale.GetCurrentLocaleData.TextInfo10;
            }
            else if (state.StateStart == 1 && state.DataON == 0)
            {
                ToolStripStatusLabel2.Text = iniLocale.GetCurrentLocaleData.TextInfo8;
            }
            else if (state.StateStart == 1 && state.DataON == 1)
            {
                ToolStripStatusLabel2.Text = iniLocale.GetCurrentLocaleData.TextInfo9;
            }

            btnToPrinter.Enabled = !Convert.ToBoolean(state.StatusPrinting);
            ErrorPrintLog(state);
        }

        /// <summary>
        /// Appends a tab-separated line with the date, the time and the three error words in hex to
        /// FP106.err in the working directory. It runs on every status reply, so an error that
        /// persists is logged once per poll.
        /// </summary>
        private void ErrorPrintLog(StatusFoilPrint state)
        {
            if (state.MdError == 1)
                File.AppendAllText("FP106.err", string.Format("{0:dd-MM-yyyy}\t{0:HH-mm-ss}\tROT=0x{1:X}\tVERT=0x{2:X}\tLINE=0x{3:X}\r\n", DateTime.Now, state.MdErrorData0, state.MdErrorData1, state.MdErrorData2));
        }

        private void ClearStatePrinter()
        {
            ToolStripStatusLabel2.Text = iniLocale.GetCurrentLocaleData.TextInfo6;
        }

        /// <summary>
        /// Online sets IsConfigSuccess to true. Offline sets it back to null, so the next status
        /// reply can bring the form online again. Both paths also enable or disable the main
        /// controls.
        /// </summary>
        private void StatusChange(bool enable)
        {
            if (enable)
            {
                IsConfigSuccess = true;
                ToolStripStatusLabel1.Text = "Status: Online";
                ToolStripStatusLabel1.BackColor = Color.LightGreen;
            }
            else
            {
                IsConfigSuccess = null;
                ToolStripStatusLabel1.Text = "Status: Offline";
                ToolStripStatusLabel1.BackColor = Color.LightPink;
            }

            ControlsActivate(enable);
        }

        private void ControlsActivate(bool enable)
        {
            gBoxPicture.Enabled = enable;
            gBoxSettings.Enabled = enable;
            btnSaveDates.Enabled = enable;
            btnLoadDates.Enabled = enable;
            btnToPrinter.Enabled = enable;
        }

        /// <summary>
        /// Does nothing when the device is already open. A CreateDevice result of 0 counts as
        /// success, after which version, configuration and print parameters are sent in that order,
        /// each waiting for its reply or timeout. Any other result shows the idle text, and
        /// exceptions are reported in a message box.
        /// </summary>
        private void OpenConnect()
        {
            try
            {
                if (IsOpenedUsb) return;

                var res = NativeWrapper.CreateDevice(dispatchCallback, errorCallback);
                if (res == 0)
                {
                    IsOpenedUsb = true;
                    Log("Connection was opened\n");
                    SendCommandWait(C_GETVERSION);
                    SendCommandWait(C_APPLYCONFIGURATIONS);
                    SendCommandWait(C_PARAMPRINT);
                    return;
                }

                ClearStatePrinter();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"{ex}");
                Debug.WriteLine($"{ex}");
            }
        }

        /// <summary>
        /// Releases the device, switches the form to offline and clears IsLoadBigData, so later
        /// commands are no longer dropped.
        /// </summary>
        private void CloseConnect()
        {
            try
            {
                if (!IsOpenedUsb) return;
                NativeWrapper.DestroyDevice();
                IsOpenedUsb = false;
                Log("Connection was closed\n");
                StatusChange(false);
                IsLoadBigData = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"{ex}");
                Debug.WriteLine($"{ex}");
            }
        }

        private bool CheckUsbConnect()
        {
            return IsOpenedUsb;
        }

        /// <summary>
        /// Runs every second from the designer timer: opens the device if needed, then polls
        /// status, whose reply drives the online state and the temperature display.
        /// </summary>
        private void timerCheckUsbConnection_Tick(object sender, EventArgs e)
        {
            OpenConnect();
            SendCommandWait(C_GETSTATUS);
        }

        /// <summary>
        /// FoilPrintVer is padded to 24 characters and split into two 12-character fields for
        /// device name and version, so a null or short string still displays. TypeHead values 0 and
        /// 1 map to their own labels, and any other value maps to the third.
        /// </summary>
        private void btnInfo_Click(object sender, EventArgs e)
        {
            var form = new Form
            {
                Size = new Size(300, 250),
                Text = "Info",
                Icon = SystemIcons.Information
            };
            var buttonOk = new Button
            {
                Size = new Size(80, 40),
                Text = "OK",
                Location = new Point(100, 150),
                DialogResult = DialogResult.OK
            };
            var labName = new Label
            {
                Text = "Device: " + (statusFoilPrint.FoilPrintVer ?? "").PadRight(24).Substring(0, 12),
                Location = new Point(110, 10),
                Size = new Size(400, 15)
            };
            var labVersion = new Label
            {
                Text = "Version: " + (statusFoilPrint.FoilPrintVer ?? "").PadRight(24).Substring(12, 12),
                Location = new Point(110, 30),
                Size = new Size(400, 15)
            };
            var labType = new Label
            {
                Text = $"Type head: {(statusFoilPrint.TypeHead == 0 ? "57" : statusFoilPrint.TypeHead == 1 ? "106" : "107")}",
                Location = new Point(110, 50),
                Size = new Size(400, 15)
            };
            var labCompany = new Label
            {
                Text = "\"Qualevik\" LLC",
                Location = new Point(110, 70),
                Size = new Size(400, 15)
            };
            var labSites = new Label
            {
                Text = "qualevik.ru,   qualevik.com",
                Location = new Point(110, 90),
                Size = new Size(400, 15)
            };
            var labMadeIn = new Label
            {
                Text = @"Made in Russia",
                Location = new Point(110, 110),
                Size = new Size(400, 15)
            };
            var labIcon = new Label
            {
                Location = new Point(20, 50),
                Size = new Size(60, 60),
                Image = SystemIcons.Information.ToBitmap()
            };

            form.Controls.Add(buttonOk);
            form.Controls.Add(labVersion);
            form.Controls.Add(labName);
            form.Controls.Add(labType);
            form.Controls.Add(labCompany);
            form.Controls.Add(labSites);
            form.Controls.Add(labMadeIn);
            form.Controls.Add(labIcon);
            form.ShowDialog();
        }

        /// <summary>
        /// Loads the locale at the selected position, then reapplies the font and captions.
        /// </summary>
        private void cmbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cb = (ComboBox) sender;
            iniLocale.LoadLocalLangConfig(cb.SelectedIndex);
            ChangeLocale();
        }

        private void ChangeLocale()
        {
            var lc = iniLocale.GetCurrentLocaleData;
            // One Font instance is shared by all the listed controls.
            btnLoadPicture.Font = btnLoadDates.Font = btnOffset.Font = btnRotate90deg.Font = btnToPrinter.Font = btnSaveDates.Font = btnSaveSettings.Font = gBoxPicture.Font = gBoxSettings.Font = LabPrintingDir.Font = LabHeatingPower.Font = LabPressure.Font = LabPrinterType.Font = LabSpeed.Font = LabTemperature.Font = ChkNegative.Font = ChkAirON.Font = new Font(lc.Font, lc.FontSize);

            btnLoadPicture.Text = lc.btnLoadPicture;
            btnInfo.Text = lc.btnInfo;
            btnLoadDates.Text = lc.btnLoadDates;
            btnOffset.Text = lc.btnOffset;
            btnRotate90deg.Text = lc.btnRotate90deg;
            btnToPrinter.Text = lc.btnToPrinter;
            btnSaveDates.Text = lc.btnSaveDates;
            btnSaveSettings.Text = lc.btnSaveSettings;
            gBoxPicture.Text = lc.gBoxPicture;
            gBoxSettings.Text = lc.gBoxSettings;
            LabPrintingDir.Text = lc.LabPrintingDir;
            LabHeatingPower.Text = lc.LabHeatingPower;
            LabPressure.Text = lc.LabPressure;
            LabPrinterType.Text = lc.LabPrinterType;
            LabSpeed.Text = lc.LabSpeed;
            LabTemperature.Text = lc.LabTemperature;
            ChkNegative.Text = lc.ChkNegative;
            ChkAirON.Text = lc.ChkAirON;
        }

        /// <summary>
        /// Loads the system configuration for the selected printer, rebuilds the preview, and
        /// resends configuration and print parameters. Those sends are skipped while no device is
        /// open or a transfer is running.
        /// </summary>
        private void cmbPrinters_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cb = (ComboBox) sender;
            iniSettings.LoadSysConfig(cb.SelectedIndex);
            OnReloadImageForm();
            SendCommandWait(C_APPLYCONFIGURATIONS);
            SendCommandWait(C_PARAMPRINT);
        }

        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            if (!CheckTextFields())
            {
                return;
            }

            SendCommandWait(C_STARTCONVERTAION);
        }

        /// <summary>
        /// Accepts heating power 10..100, pressure 1..100 and speed 10..100. The checks
        /// short-circuit, so the first failure shows the message.
        /// </summary>
        private bool CheckTextFields()
        {
            if (!int.TryParse(txtHeatingPower.Text, out var heatingPower) || heatingPower < 10 || heatingPower > 100 || !int.TryParse(txtPressure.Text, out var pressure) || pressure < 1 || pressure > 100 || !int.TryParse(txtSpeed.Text, out var speed) || speed < 10 || speed > 100)
            {
                MessageBox.Show(iniLocale.GetCurrentLocaleData.TextInfo4, iniLocale.GetCurrentLocaleData.TextInfo1, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private void txtHeatingPower_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and backspace (8) get through; the pressure and speed boxes below use
            // the same rule.
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != 8) e.Handled = true;
        }

        private void txtPressure_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != 8) e.Handled = true;
        }

        private void txtSpeed_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != 8) e.Handled = true;
        }

        /// <summary>
        /// Only '.fpc' in exactly that case is accepted as the extension. The values are checked
        /// only for being integers, not for their range. The offset is stored in converter units,
        /// so 10 mm is saved as 30.
        /// </summary>
        private void btnSaveDates_Click(object sender, EventArgs e)
        {
            saveSettingsDialog.Filter = "FPC (*.fpc)|*.fpc";
            if (saveSettingsDialog.ShowDialog() == DialogResult.OK)
            {
                var fileExt = Path.GetExtension(saveSettingsDialog.FileName);
                if (fileExt == null || !fileExt.Equals(".fpc", StringComparison.CurrentCulture))
                {
                    MessageBox.Show(iniLocale.GetCurrentLocaleData.TextInfo2, iniLocale.GetCurrentLocaleData.TextInfo1, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!int.TryParse(txtHeatingPower.Text, out var heatingPower) || !int.TryParse(txtPressure.Text, out var pressure) || !int.TryParse(txtSpeed.Text, out var speed))
                {
                    MessageBox.Show(iniLocale.GetCurrentLocaleData.TextInfo4, iniLocale.GetCurrentLocaleData.TextInfo1, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                var settings = new IniSettings.SettingsStruct
                {
                    HeatingPower = heatingPower,
                    Pressure = pressure,
                    Speed = speed,
                    VerticalOffset = Convert.ToInt32(Convert.ToDouble(txtOffsetInMm.Text) * 11.8 / 4.0),
                    Negative = Convert.ToInt32(ChkNegative.Checked),
                    Language = Convert.ToString(cmbLanguage.SelectedItem),
                    SelectPrinter = Convert.ToString(cmbPrinters.SelectedItem),
                    AirON = Convert.ToInt32(ChkAirON.Checked)
                };
                iniSettings.CreateCustomSettingsFile(settings, saveSettingsDialog.FileName);
            }
        }

        /// <summary>
        /// Loaded values are applied to the controls. Changing the printer, language or negative
        /// box fires their handlers, which can reload configuration and rebuild the preview. The
        /// offset converts back through * 4.0 / 11.8: 30 gives 10.17, shown as 10.
        /// </summary>
        private void btnLoadDates_Click(object sender, EventArgs e)
        {
            openSettingsDialog.Filter = "FPC (*.fpc)|*.fpc";
            if (openSettingsDialog.ShowDialog() == DialogResult.OK)
            {
                var n = iniSettings.LoadCustomSettingsConfig(openSettingsDialog.FileName);
                txtHeatingPower.Text = n.HeatingPower.ToString();
                txtPressure.Text = n.Pressure.ToString();
                txtSpeed.Text = n.Speed.ToString();
                ChkNegative.Checked = Convert.ToBoolean(n.Negative);
                cmbPrinters.SelectedItem = n.SelectPrinter;
                cmbLanguage.SelectedItem = n.Language;
                ChkAirON.Checked = Convert.ToBoolean(n.AirON);
                txtOffsetInMm.Text = Convert.ToString(Convert.ToInt32(n.VerticalOffset * 4.0 / 11.8), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Restores the last session from FP106.fpc in the working directory, using the same
        /// conversions as Load dates.
        /// </summary>
        private void FoilPrint106_Load(object sender, EventArgs e)
        {
            var n = iniSettings.LoadCustomSettingsConfig(Directory.GetCurrentDirectory() + @"\FP106.fpc");
            txtHeatingPower.Text = n.HeatingPower.ToString();
            txtPressure.Text = n.Pressure.ToString();
            txtSpeed.Text = n.Speed.ToString();
            ChkNegative.Checked = Convert.ToBoolean(n.Negative);
            cmbPrinters.SelectedItem = n.SelectPrinter;
            cmbLanguage.SelectedItem = n.Language;
            txtOffsetInMm.Text = Convert.ToString(Convert.ToInt32(n.VerticalOffset * 4.0 / 11.8), CultureInfo.InvariantCulture);
            ChkAirON.Checked = Convert.ToBoolean(n.AirON);
        }

        /// <summary>
        /// Saves the current values to FP106.fpc in the working directory, then deletes both
        /// temporary files.
        /// </summary>
        private void FoilPrint106_FormClosing(object sender, FormClosingEventArgs e)
        {
            var n = new IniSettings.SettingsStruct   // an empty field keeps the value it was loaded with
            {
                HeatingPower = int.TryParse(txtHeatingPower.Text, out var heatingPower) ? heatingPower : iniSettings.GetSettings.HeatingPower,
                Pressure = int.TryParse(txtPressure.Text, out var pressure) ? pressure : iniSettings.GetSettings.Pressure,
                Speed = int.TryParse(txtSpeed.Text, out var speed) ? speed : iniSettings.GetSettings.Speed,
                VerticalOffset = Convert.ToInt32(Convert.ToDouble(txtOffsetInMm.Text) * 11.8 / 4.0),
                Negative = Convert.ToInt32(ChkNegative.Checked),
                Language = Convert.ToString(cmbLanguage.SelectedItem),
                SelectPrinter = Convert.ToString(cmbPrinters.SelectedItem),
                AirON = Convert.ToInt32(ChkAirON.Checked)
            };
            iniSettings.CreateCustomSettingsFile(n, Directory.GetCurrentDirectory() + @"\FP106.fpc");
            if (File.Exists("printing.tmp")) File.Delete("printing.tmp");
            if (File.Exists("preview.tmp")) File.Delete("preview.tmp");
        }

        /// <summary>
        /// Snapshot of the device status; printCommandInfo fills these fields in the order the
        /// status reply carries them.
        /// </summary>
        public struct StatusFoilPrint
        {
            public string FoilPrintVer;
            public byte TempHead;
            public byte TypeHead;
            public byte FlagPrintC;
            public byte StatusPrinting;
            public byte SramError;
            public byte StateStart;
            public byte MdError;
            public ushort MdErrorData0;
            public ushort MdErrorData1;
            public ushort MdErrorData2;
            public byte SysError;
            public byte DataON;

            /// <summary>
            /// Fills every byte with 0xFF and every 16-bit value with 0xFFFF.
            /// default(StatusFoilPrint), which the form's field uses, leaves them at zero instead.
            /// </summary>
            public StatusFoilPrint(string str = "")
            {
                FoilPrintVer = str;
                TempHead = TypeHead = FlagPrintC = StatusPrinting = SramError = StateStart = SysError = DataON = MdError = 0xFF;
                MdErrorData0 = MdErrorData1 = MdErrorData2 = 0xFFFF;
            }
        }

        /// <summary>
        /// One queued reply; DispatchCommand replaces the preallocated buffer with its own copy.
        /// </summary>
        public class CommandStruct
        {
            public ushort Cmd;
            public byte[] Data;
            public uint Length;

            public CommandStruct()
            {
                Data = new byte[1024];
            }
        }

        /// <summary>
        /// One queued error: the direction byte and the error code.
        /// </summary>
        public class ErrorStruct
        {
            public byte Direction;
            public int Code;
        }
    }
}
