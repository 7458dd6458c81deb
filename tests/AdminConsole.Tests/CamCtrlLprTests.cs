/*
 * Exercises CamCtrl's plate result pipeline against three plates loaded into the camera:
 * LprResultGet fetches a raw buffer into the static list CamCtrl.m_ResultArrayByteList,
 * LprResultAnalysis or LprResultReAnalysisSave turn a buffer into LprResultInfo entries and JPEG
 * files under m_folder, and the save, reload and missing-data methods work on those entries.
 * Because the buffer lists and their index are static, each test clears them before fetching and
 * then reads the buffer by position. The last tests cover the setting-area picture and the 4K
 * check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using DeviceStandIn;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
    /// <summary>Plate results live in CamCtrl's statics, so these tests run one after another.</summary>
    public class CamCtrlLprTests : CameraTestBase
    {
        private readonly CamCtrl m_control = new CamCtrl();

        public CamCtrlLprTests()
        {
            // Plates 11 and 13 sit in area 1 and plate 12 in area 2; their recognition times
            // 05.100, 05.300 and 05.900 set both the JPEG file names and the gap the missing-data
            // test counts.
            m_camera.Device.Plates.Add(new LprPlate { Area = 1, PlateCountId = "11", Pref = "尾張小牧", Hira = "さ", Num3 = "500", Num4 = "1234", Lpoint = "300,200", Rpoint = "420,210", RecogTime = "2024-01-02T03:04:05.100Z", Jpeg = CameraStandIn.Picture(32, 16) });
            m_camera.Device.Plates.Add(new LprPlate { Area = 2, PlateCountId = "12", Pref = "伊勢志摩", Hira = "あ", Num3 = "300", Num4 = "5678", Lpoint = "50,700", Rpoint = "170,720", RecogTime = "2024-01-02T03:04:05.300Z", Jpeg = CameraStandIn.Picture(40, 20) });
            // Plate 13 is marked not detected and carries no plate text, so its analysed text
            // fields come out empty.
            m_camera.Device.Plates.Add(new LprPlate { Area = 1, PlateCountId = "13", Detected = false, Type = "0", Lpoint = "0,0", Rpoint = "0,0", RecogTime = "2024-01-02T03:04:05.900Z", Jpeg = CameraStandIn.Picture(24, 12) });
        }

        /// <summary>
        /// Clearing the buffer list first makes index 0 the buffer of this fetch, which is then
        /// analysed with the final flag set.
        /// </summary>
        private List<LprResultInfo> FetchAndAnalyse()
        {
            DevSettingData camera = new DevSettingData();
            camera.SetItemValue(DevSettingData.DeviceProperty.Name, "SW458");
            CamCtrl.m_ResultArrayByteList.Clear();
            Assert.Equal(DeviceCtrl.MakeDllRetCode(200, 0), m_control.LprResultGet(m_camera.Address, m_camera.Port, "admin", "12345", m_folder, ref camera, 5, false));
            List<LprResultInfo> results = new List<LprResultInfo>();
            Assert.True(CamCtrl.LprResultAnalysis(CamCtrl.m_ResultArrayByteList[0], results, m_folder, "lpr", 10, null, null, true));
            return results;
        }

        [Fact]
        public void ResultsAreFetchedAnalysedSavedAndReloaded()
        {
            List<LprResultInfo> results = FetchAndAnalyse();

            Assert.Equal(new[] { "11", "12", "13" }, results.Select(r => r.PlateCountID));
            Assert.Equal(new[] { "尾張小牧", "伊勢志摩", "" }, results.Select(r => r.Pref));
            Assert.Equal(new[] { "さ", "あ", "" }, results.Select(r => r.TypeHiragana));
            Assert.Equal(new[] { "1234", "5678", "" }, results.Select(r => r.FourNumber));
            Assert.Equal(new[] { true, true, false }, results.Select(r => r.Detected));
            Assert.Equal(new[] { "A", "B", "B" }, results.Select(r => r.AreaIn));
            // The widths match the x difference of the corner points: 420 - 300 = 120 and 170 - 50
            // = 120, and 0 for plate 13 whose points are both 0,0.
            Assert.Equal(new[] { "120", "120", "0" }, results.Select(r => r.Plate_Width));
            Assert.Equal(new[] { "4", "9", "" }, results.Select(r => r.Ppm));
            // Saved paths are relative to the save folder and name the file by recognition time,
            // area and FourNumber.
            Assert.Equal(@"\JpegFiles\20240102_030405100_Area1_1234.jpeg", results[0].JpegSavePath);
            Assert.Equal(m_camera.Device.Plates[1].Jpeg, File.ReadAllBytes(Path.Combine(m_folder, "JpegFiles", "20240102_030405300_Area2_5678.jpeg")));

            byte[] dat = null;
            // Analysis also wrote the raw buffer to a .dat file named by the first recognition
            // time, and reloading it must give the same bytes.
            Assert.True(m_control.ReLoadLprResultDatFile(Path.Combine(m_folder, "20240102_030405100.dat"), ref dat));
            Assert.Equal(CamCtrl.m_ResultArrayByteList[0], dat);

            // The round trip compares only Pref, FourNumber, RecogTime and JpegSavePath, so other
            // fields are not checked after loading.
            Assert.True(m_control.SaveLprResultFile(m_folder, results, false, "2024-01-02T03:04:05.100Z", "2024-01-02T03:04:05.900Z", 0));
            List<LprResultInfo> loaded = null;
            Assert.True(m_control.LoadLprResultFile(m_folder, ref loaded));
            Assert.Equal(results.Select(r => r.Pref + "|" + r.FourNumber + "|" + r.RecogTime + "|" + r.JpegSavePath),
                         loaded.Select(r => r.Pref + "|" + r.FourNumber + "|" + r.RecogTime + "|" + r.JpegSavePath));

            ValueType mode = null;
            string start = null;
            string end = null;
            ValueType missCount = null;
            Assert.True(m_control.LoadLprResultFileBaseInfo(m_folder, ref mode, ref start, ref end, ref missCount));
            Assert.Equal("2024-01-02T03:04:05.900Z", end);
            // An info line with a fifth field is refused.
            File.WriteAllText(Path.Combine(m_folder, "Result.csv"), "title\r\nFDH\tstart\tend\t0\textra\r\n", Encoding.Unicode);
            Assert.False(m_control.LoadLprResultFileBaseInfo(m_folder, ref mode, ref start, ref end, ref missCount));
        }

        /// <summary>
        /// The save thread's re-analysis of a num:2 fetch, then of a num:5 fetch that holds an older plate.
        /// </summary>
        [Fact]
        public void ReAnalysedFetchesGiveEachPictureToItsOwnResult()
        {
            // AreaStatus is indexed from 0, so index 1 is area 2.
            m_camera.Device.AreaStatus[1] = "0";
            DevSettingData camera = new DevSettingData();
            CamCtrl.m_ResultArrayByteList.Clear();
            CamCtrl.m_ResultArrayNameList.Clear();
            // The two fetches leave buffers 0 and 1 in the static list, which the loop below
            // walks.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(200, 0), m_control.LprResultGet(m_camera.Address, m_camera.Port, "admin", "12345", m_folder, ref camera, 2, false));
            Assert.Equal(DeviceCtrl.MakeDllRetCode(200, 0), m_control.LprResultGet(m_camera.Address, m_camera.Port, "admin", "12345", m_folder, ref camera, 5, false));
            List<LprResultInfo> results = new List<LprResultInfo>();
            // The settings dictionary travels in the same object array as the folder and the
            // result list.
            Dictionary<string, string> settings = new Dictionary<string, string> { { "OptionNumberCatch_DetectionAreaRate", "10" } };

            // The call receives only the folder, result list and settings, so the loop sets the
            // static index before each call to pick the buffer.
            for (CamCtrl.m_ResultArrayByteListIndex = 0; CamCtrl.m_ResultArrayByteListIndex < 2; CamCtrl.m_ResultArrayByteListIndex++)
            {
                CamCtrl.LprResultReAnalysisSave(new object[] { m_folder, results, settings });
            }

            // Area 2 is switched off: plate 12 and its picture are left out. Plate 13 is not
            // detected, so its picture has no number; plate 11, older, is appended with its own.
            Assert.Equal(new[] { "13", "11" }, results.Select(r => r.PlateCountID));
            Assert.Equal(new[] { @"\JpegFiles\20240102_030405900_Area1_.jpeg", @"\JpegFiles\20240102_030405100_Area1_1234.jpeg" }, results.Select(r => r.JpegSavePath));
            Assert.Equal(new[] { "20240102_030405100_Area1_1234.jpeg", "20240102_030405900_Area1_.jpeg" },
                         Directory.GetFiles(Path.Combine(m_folder, "JpegFiles")).Select(Path.GetFileName).OrderBy(name => name));
            Assert.Equal(m_camera.Device.Plates[0].Jpeg, File.ReadAllBytes(Path.Combine(m_folder, "JpegFiles", "20240102_030405100_Area1_1234.jpeg")));
        }

        /// <summary>
        /// Area 1 is switched off: the pictures of plates 11 and 13 belong to no kept result, and
        /// plate 12 has a type but no corner points.
        /// </summary>
        [Fact]
        public void APictureOfAResultThatIsNotKeptMarksNoOtherResult()
        {
            m_camera.Device.AreaStatus[0] = "0";
            // Plate 12 keeps its type but loses both corner points, so its Ppm comes out empty.
            m_camera.Device.Plates[1].Lpoint = null;
            m_camera.Device.Plates[1].Rpoint = null;
            DevSettingData camera = new DevSettingData();
            CamCtrl.m_ResultArrayByteList.Clear();
            Assert.Equal(DeviceCtrl.MakeDllRetCode(200, 0), m_control.LprResultGet(m_camera.Address, m_camera.Port, "admin", "12345", m_folder, ref camera, 5, false));
            // The list starts with one blank entry so the test can see that the pictures of
            // dropped plates do not set its Jpeg flag.
            List<LprResultInfo> results = new List<LprResultInfo> { new LprResultInfo() };

            CamCtrl.LprResultAnalysis(CamCtrl.m_ResultArrayByteList[0], results, m_folder, "lpr", 10, null, null, false);

            Assert.Equal(new[] { "", "12" }, results.Select(r => r.PlateCountID));
            Assert.Equal(new[] { false, true }, results.Select(r => r.Jpeg));
            Assert.Equal("", results[1].Ppm);
        }

        [Fact]
        public void AGapBetweenResultsOfOneAreaIsCountedAsMissingData()
        {
            List<LprResultInfo> results = FetchAndAnalyse();
            // Marking plate 13 detected makes it a second area-1 result, so area 1 has the 05.100
            // and 05.900 pair while area 2 has a single result and no gap.
            results[2].Detected = true;
            List<LprMissingDataInfo> missing = new List<LprMissingDataInfo>();

            Assert.True(m_control.MissingDataInfoAnalysis(results, ref missing));

            // Area 1: 05.100 then 05.900, 0.8 s apart: (800 - 100) / 100 = 7 missing.
            LprMissingDataInfo gap = Assert.Single(missing);
            Assert.Equal(1, gap.Area);
            Assert.Equal(7, gap.MisCount);
            Assert.Equal("2024-01-02T03:04:05.100Z", gap.BreforTime);
        }

        [Fact]
        public void SettingAreaPictureIsSaved()
        {
            // The picture lands in m_control.m_SettingAreaJpeg, which the analysis call is then
            // given, so both calls must use the same instance.
            Assert.Equal(DeviceCtrl.MakeDllRetCode(200, 0), m_control.GetSettingAreaJpeg(m_camera.Address, m_camera.Port, "admin", "12345", 5, false));

            Assert.True(m_control.SettingAreaJpegAnalysis(m_control.m_SettingAreaJpeg, m_folder, "Still_ImageWithFrame"));
            using (Image picture = Image.FromFile(Path.Combine(m_folder, "Still_ImageWithFrame.jpeg")))
            {
                Assert.Equal(new Size(96, 54), picture.Size);
            }
        }

        [Fact]
        public void FourKModeIsReadFromTheCapability()
        {
            // The camera's starting resolution does not count as 4K; setting 3840x2160 makes the
            // same call return true.
            Assert.False(m_control.Is4Kmode(m_camera.Address, m_camera.Port, "admin", "12345", false));

            m_camera.Device.Resolution = "3840x2160";
            Assert.True(m_control.Is4Kmode(m_camera.Address, m_camera.Port, "admin", "12345", false));
        }
    }
}
