/*
 * Exercises the IDE's EEPROM menu items, device information, firmware update checks and writer
 * launcher against the emulated device. Results are read from the message boxes the IDE shows,
 * from the device's EEPROM array and from the EEPROM view's grid. Message notes how many dialogs
 * Dialogs.Seen held before a click and returns the first new entry that is not a file dialog, so
 * each call sees only its own box. Several tests change files under the application folder (chip
 * definitions, firmware images, the update configuration, the Writer folder) and restore them in
 * finally blocks, because the shared IDE process reads those files in later tests too.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Emulator;
using IDE.Src.GUIs;
using Xunit;

namespace IDE.Tests.Ide
{
    /// <summary>EEPROM, device information, firmware update and the writer on the emulator stand-in.</summary>
    [Collection("IDE")]
    public class DeviceTests
    {
        private static IdeFixture Ide { get { return IdeProcess.Ide; } }
        /// <summary>
        /// This is the EEPROM array of the device shared by all tests in the collection. The tests
        /// use its first 128 bytes, or bytes 16 onward for a chip whose EEPROM address is moved.
        /// </summary>
        private static byte[] Eeprom { get { return EmulatorDevice.Device.Eeprom; } }
        private static string Folder(string name) { return Path.Combine(Application.StartupPath, name); }
        /// <summary>
        /// These are the IDE's menu item names exactly as they stand, including their spelling.
        /// </summary>
        private const string Read = "readEEPROMToolStripMenuItem", Load = "loadEEPROMFileToolStripMenuItem",
            Export = "exportEEPORMDataToolStripMenuItem", Erase = "eepromEraseToolStripMenuItem",
            Info = "readDeviceInfoToolStripMenuItem", Update = "MenuItemUpdate";

        /// <summary>New Project dialog in Ide.Work; returns the project folder.</summary>
        private static string NewProject(string name, string chip = "EMU8F100")
        {
            Dialogs.Expect(Dialogs.Form<FormNewProject>(d =>
            {
                ((TextBox)Dialogs.Field(d, "textName")).Text = name;
                ((TextBox)Dialogs.Field(d, "textFolder")).Text = Ide.Work;
                ((ComboBox)Dialogs.Field(d, "comboChip")).SelectedItem = chip;
            }));
            Ide.Click("menuProjectNewProject");
            return Path.Combine(Ide.Work, name);
        }

        /// <summary>An edited copy of the shipped chip; the caller deletes it.</summary>
        private static string AddChip(string name, Func<string, string> edit)
        {
            // The shipped EMU8F100 chip file is copied with every occurrence of its name replaced,
            // then edited. Because it is written into the chips folder, the New Project dialog can
            // offer the new name.
            string file = Folder("configuration/chips/" + name + ".chip");
            File.WriteAllText(file, edit(File.ReadAllText(Folder("configuration/chips/EMU8F100.chip")).Replace("EMU8F100", name)));
            return file;
        }

        /// <summary>Clicks an item; returns the text of the message box it shows.</summary>
        private static string Message(string item)
        {
            int seen = Dialogs.Seen.Count;
            // File dialogs are recorded with a "file dialog:" prefix, so they are skipped when
            // looking for the message box.
            Func<string, bool> box = m => !m.StartsWith("file dialog:");
            Ide.Click(item);
            // The box may appear after Click returns, so the test waits until a new one has been
            // recorded.
            Ide.WaitFor(() => Dialogs.Seen.Skip(seen).Any(box));
            return Dialogs.Seen.Skip(seen).First(box);
        }

        private static void Setting(string check, bool on)
        {
            Dialogs.Expect(Dialogs.Form<FormAppSettings>(d => ((CheckBox)Dialogs.Field(d, check)).Checked = on));
            Ide.Click("menuOptionSettings");
        }

        /// <summary>The EEPROM view's cell of byte i.</summary>
        private static string View(int i)
        {
            // The view shows 16 bytes per row after an address column, so byte i is in row i/16,
            // column i%16+1; byte 41, for example, is row 2, column 10.
            return Ide.Run(() => (string)((DataGridView)Dialogs.Field(Ide.Main.EepromForm, "gridEeprom")).Rows[i / 16].Cells[i % 16 + 1].Value);
        }

        private static void Fill(Func<int, int> value)
        {
            // Each value is cast to byte and so wraps: with i*3, byte 127 gets 381 - 256 = 125.
            Ide.Run(() => { for (int i = 0; i < 128; i++) Eeprom[i] = (byte)value(i); });
        }

        private static string LoadFile(int length, Func<int, int> value)
        {
            // The file is named after its length, such as 128.bin, which the load test reads back
            // to compare.
            string bin = Path.Combine(Ide.Work, length + ".bin");
            File.WriteAllBytes(bin, Enumerable.Range(0, length).Select(i => (byte)value(i)).ToArray());
            Dialogs.Expect(Dialogs.Files(bin));
            return Message(Load);
        }

        [Fact]
        public void ReadEepromShowsWhatTheDeviceHoldsAndEraseClearsBoth()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            NewProject("ee");
            Message(Info);        // connects the emulator
            Fill(i => i * 3);
            Ide.Click(Read);
            Assert.Equal("00", View(0));
            // 41*3 = 123 = 0x7B, and 127*3 = 381 wraps to 125 = 0x7D.
            Assert.Equal("7B", View(41));
            Assert.Equal("7D", View(127));
            Assert.True(Ide.Get<Form>("_eepromFormView").Visible);
            // Reading shows no box of its own: the only dialog recorded is the one from Info.
            Assert.Single(Dialogs.Seen);
            Assert.Equal("EEPROM擦除成功", Message(Erase));
            // Erase sets all 128 device bytes to 0xFF and refreshes the view.
            Assert.True(Eeprom.Take(128).All(b => b == 0xFF));
            Assert.Equal("FF", View(41));
        }

        [Fact]
        public void LoadEepromFileWritesItAndReadsItBack()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            NewProject("ee");
            Message(Info);
            // The file holds 255 - i, so byte 127 holds 128 and shows as 80.
            Assert.Equal("EEPROM数据下载成功", LoadFile(128, i => 255 - i));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Ide.Work, "128.bin")), Eeprom.Take(128).ToArray());
            Assert.Equal("80", View(127));
        }

        [Fact]
        public void ExportEepromWritesWhatWasReadAlsoBeforeAnyRead()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            NewProject("ee");
            Message(Info);
            Fill(i => i + 7);
            string first = Path.Combine(Ide.Work, "1.bin"), second = Path.Combine(Ide.Work, "2.bin");
            Dialogs.Expect(Dialogs.Files(first));
            Assert.Equal("EEPROM数据导出成功", Message(Export));
            // The export holds 7 through 134, exactly what Fill put on the device.
            Assert.Equal(Enumerable.Range(7, 128).Select(i => (byte)i).ToArray(), File.ReadAllBytes(first));
            // a cancelled export writes and says nothing
            int seen = Dialogs.Seen.Count;
            // This handler cancels the first file dialog that becomes ready and accepts that
            // dialog as handled.
            Dialogs.Expect(f => { bool ready = Dialogs.ReadyFileDialog(f) != null; if (ready) f.DialogResult = DialogResult.Cancel; return ready; });
            Ide.Click(Export);
            Assert.Equal(seen, Dialogs.Seen.Count);
            // after a read, the export holds what was read, not what the device holds since
            Ide.Click(Read);
            // The device is changed after the read so the next export can show whether it reads
            // the device again.
            Fill(i => 0x55);
            Dialogs.Expect(Dialogs.Files(second));
            Message(Export);
            Assert.Equal(File.ReadAllBytes(first), File.ReadAllBytes(second));
        }

        [Fact]
        public void DownloadErasesEepromFirstOnlyWhenTheSettingIsOn()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string dir = NewProject("dl");
            Directory.CreateDirectory(Path.Combine(dir, "out"));
            // This build output is written by hand: CHIP names the chip, CODE places the words
            // 0000 2803 0008 from address 0, and CONFIG gives the config word.
            File.WriteAllText(Path.Combine(dir, "out", "dl.ccs"), "CHIP EMU8F100\r\nCODE 0 0000 2803 0008\r\nCONFIG 3F7A\r\n");
            Ide.Run(() => Ide.Main.CompilerManager.Success = true);
            Fill(i => 0x11);
            Assert.Equal("下载成功", Message("toolStripButtonDownload"));
            Assert.Equal(0x2803, EmulatorDevice.Device.Code[1]);
            // With the setting off, the download leaves the EEPROM as it was.
            Assert.Equal(0x11, Eeprom[100]);
            Setting("checkEraseEeprom", true);
            Assert.Equal("下载成功", Message("toolStripButtonDownload"));
            Assert.True(Eeprom.Take(128).All(b => b == 0xFF));
        }

        [Fact]
        public void ReadDeviceInfoShowsTypeVersionAndSerialNumber()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            // The text lists the device type, version, version string and serial number reported
            // by the emulator.
            Assert.Equal("设备类型: 2\r\n设备版本: 1\r\n版本信息: EMU-DEV V1.0\r\n序列号: 4853454D5500000000000001", Message(Info));
        }

        /// <summary>Runs step with a firmware image of this name in firmware/newbin in place of the shipped one.</summary>
        private static void InPlaceOfTheShippedBin(string name, Action step)
        {
            // Single requires exactly one shipped image. It is moved aside into Ide.Work and moved
            // back in finally, so the folder holds only the test's file while step runs.
            string shipped = Directory.GetFiles(Folder("firmware/newbin")).Single(), kept = Path.Combine(Ide.Work, "s.bin"), bin = Folder("firmware/newbin/" + name);
            File.Move(shipped, kept);
            try
            {
                // The content of the image does not matter to these tests, only its file name.
                File.WriteAllBytes(bin, new byte[] { 1, 2, 3, 4 });
                step();
            }
            finally
            {
                File.Delete(bin);
                File.Move(kept, shipped);
            }
        }

        [Fact]
        public void UpdateOffersNewerFirmwareAndRemembersDontAskAgain()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            // the start-up check with no project stays quiet; a manual one says why it did nothing
            System.Threading.Thread.Sleep(1000);
            Assert.Empty(Dialogs.Seen);
            Assert.Contains("没有打开的项目", Message(Update));
            NewProject("up");
            InPlaceOfTheShippedBin("0201_8000_0002.bin", () =>
            {
                // Ticking the prompt's NextTip answers it and also saves device-update as false in
                // app_settings.xml.
                Dialogs.Expect(Dialogs.Form<FormUpdatePrompt>(d => d.NextTip = true));
                Assert.Equal("固件检测完成", Message(Update));
                // A Pending of 0 means the queued prompt handler was used.
                Assert.Equal(0, Dialogs.Pending);
                Assert.Contains("<device-update>false</device-update>", File.ReadAllText(Folder("app_settings.xml")));
                uint[] idVer = new uint[512];
                IDE.Src.DeviceUpdateDll.GetCurEmulatorBinVersion(new byte[2], idVer);
                // After the prompt is accepted, the emulator reports holding the new image.
                Assert.Contains(0x20201u, idVer);
                // not asked again
                Dialogs.Expect(Dialogs.Form<FormUpdatePrompt>(null, DialogResult.Cancel));
                Assert.Equal("固件检测完成", Message(Update));
                Assert.Equal(1, Dialogs.Pending);
            });
        }

        [Fact]
        public void UpdateAsksOnlyForNewerFirmwareAndAgainAfterNo()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            NewProject("up");
            // a file whose address part, not its first part, is the chip's ID holds no image of the chip: not asked
            InPlaceOfTheShippedBin("0100_0201_0009.bin", () =>
            {
                // The queued handler is not used, because no prompt appears for this file.
                Dialogs.Expect(Dialogs.Form<FormUpdatePrompt>(null, DialogResult.Cancel));
                Assert.Equal("固件检测完成", Message(Update));
                Assert.Equal(1, Dialogs.Pending);
            });
            // the emulator holds no image of the chip yet, so the shipped one is newer (the Cancel above answers)
            Message(Update);
            // Answering Cancel leaves device-update true, so the check asks again.
            Assert.Contains("<device-update>true</device-update>", File.ReadAllText(Folder("app_settings.xml")));
            // This time the prompt is accepted, so the shipped image goes to the emulator.
            Dialogs.Expect(Dialogs.Form<FormUpdatePrompt>(null));
            Message(Update);
            Assert.Equal(0, Dialogs.Pending);
            // the same version: not asked
            Dialogs.Expect(Dialogs.Form<FormUpdatePrompt>(null, DialogResult.Cancel));
            Assert.Equal("固件检测完成", Message(Update));
            Assert.Equal(1, Dialogs.Pending);
        }

        [Fact]
        public void UpdateOffersANewerSimulatorChipFileByItsVersionNumbers()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            // Turning the config item on with ID 5 ties this chip to the update entry with id 05
            // added below.
            string chip = AddChip("CFG100", c => c.Replace("config-item=\"false\" config-item-id=\"0\"", "config-item=\"true\" config-item-id=\"5\""));
            string config = Folder("firmware/update_config.xml"), shipped = File.ReadAllText(config), rbf = Folder("firmware/CFG.rbf");
            try
            {
                // the simulator with this serial number holds V9.0 of the chip file; V10.0 is newer
                File.WriteAllText(config, shipped.Replace("</configs>", "<file chip-name=\"CFG\" type=\"rbf\" id=\"05\" version=\"V10.0\" min-version=\"V2.0\">"
                    + "<sum checksum=\"HSEMU-SIM-00000000000000000001\" version=\"V9.0\" /></file></configs>"));
                File.WriteAllBytes(rbf, new byte[] { 1, 2, 3 });
                NewProject("cfg", "CFG100");
                string asked = null;
                // Handlers are used in order: the first prompt, for the emulator's image, is
                // cancelled, and the second records its title.
                Dialogs.Expect(Dialogs.Form<FormUpdatePrompt>(null, DialogResult.Cancel));     // the emulator's image
                Dialogs.Expect(Dialogs.Form<FormUpdatePrompt>(d => asked = d.Text));
                Assert.Equal("固件检测完成", Message(Update));
                Assert.Equal("仿真芯片更新", asked);
            }
            finally
            {
                File.WriteAllText(config, shipped);
                File.Delete(rbf);
                File.Delete(chip);
            }
        }

        /// <summary>Runs a program; returns its output.</summary>
        private static string Output(string program, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardOutput = true };
            // The output is read until the process closes it, and the result is trimmed.
            return Process.Start(psi).StandardOutput.ReadToEnd().Trim();
        }

        [Fact]
        public void OpenWriterStartsTheWriterOrSaysItIsNotInstalled()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string exe = Folder("Writer/Writer.exe"), pid = "";
            Ide.Click("toolStripButtonOpenWriter");
            // pgrep -f matches the whole command line, so the writer is found by its full exe
            // path.
            Ide.WaitFor(() => (pid = Output("pgrep", "-f \"" + exe + "\"")).Length > 0);
            try
            {
                // /proc/<pid>/cwd shows that the writer was started in its own folder.
                Assert.Equal(Folder("Writer"), Output("readlink", "/proc/" + pid + "/cwd"));
                Assert.Empty(Dialogs.Seen);
            }
            finally
            {
                Process.GetProcessById(int.Parse(pid)).Kill();
            }
            // Moving the folder away makes the exe missing, which brings up the message with its
            // path.
            Directory.Move(Folder("Writer"), Folder("Writer.away"));
            try
            {
                Assert.Equal("没有找到烧录软件:" + exe, Message("toolStripButtonOpenWriter"));
            }
            finally
            {
                Directory.Move(Folder("Writer.away"), Folder("Writer"));
            }
        }

        [Fact]
        public void EepromMistakesGetTheirMessages()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string[] items = { Read, Load, Export, Erase };
            // Without an open project, all four items give the same message.
            Assert.All(items, item => Assert.Equal("请打开项目后再操作", Message(item)));
            // Removing the eeprom element leaves a chip that has no EEPROM.
            string chip = AddChip("NOEE100", c => Regex.Replace(c, "<eeprom>.*</eeprom>", "", RegexOptions.Singleline));
            try
            {
                NewProject("noee", "NOEE100");
                Assert.Equal("该芯片没有EEPROM", Message(Read));
                // Load, Export and Erase return quietly for a chip without EEPROM
                foreach (string item in new[] { Load, Export, Erase })
                {
                    int seen = Dialogs.Seen.Count;
                    Ide.Click(item);
                    Assert.Equal(seen, Dialogs.Seen.Count);
                }
                NewProject("ee");
                // With EEPROM disabled in the settings, all four items are refused with another
                // message.
                Setting("checkEepromEnable", false);
                Assert.All(items, item => Assert.Equal("EEPROM禁止使用", Message(item)));
            }
            finally
            {
                File.Delete(chip);
            }
        }

        [Fact]
        public void LoadFileWritesAtMostTheEepromAtTheChipsEepromAddress()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            // Moving the chip's EEPROM address to 0x0010 makes loads write from device byte 16.
            string chip = AddChip("EEHI100", c => c.Replace("<addr>0000</addr>", "<addr>0010</addr>"));
            try
            {
                NewProject("hi", "EEHI100");
                Message(Info);
                // a file bigger than the EEPROM is cut at its size
                Assert.Equal("EEPROM数据下载成功", LoadFile(200, i => i + 1));
                // A 200-byte file is cut to 128 bytes, which land at offsets 16 to 143 while bytes
                // 15 and 144 stay 0xFF. The view counts from the EEPROM address, so View(0) shows
                // device byte 16.
                Assert.Equal(Enumerable.Range(1, 128).Select(i => (byte)i), Eeprom.Skip(16).Take(128));
                Assert.True(Eeprom[15] == 0xFF && Eeprom[144] == 0xFF);
                Assert.Equal("01", View(0));
                Assert.Equal("80", View(127));
                // a smaller one writes only its own length
                LoadFile(10, i => 0xA0);
                // The 10-byte file covers offsets 16 to 25, so bytes 24 and 25 become A0, while
                // byte 26 keeps 11 from the first load (file byte 10 was 10 + 1). View(10)
                // therefore shows 0B.
                Assert.Equal(new byte[] { 0xA0, 0xA0, 11 }, Eeprom.Skip(24).Take(3));
                Assert.Equal("0B", View(10));
            }
            finally
            {
                File.Delete(chip);
            }
        }
    }
}
