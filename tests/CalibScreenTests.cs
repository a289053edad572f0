/*
 * Checks the calibration screen's categories and their method lists, the SMB memory status, update
 * and clear dialogs, and the loading of calibration parameter files. Each test opens a Pendant on
 * freshly loaded controller data and reaches the screen through Calib. It then asserts on the
 * visible controls and on ControllerData state such as serial numbers, calibration status, loaded
 * files and requested restarts. Rights are granted by adding to ControllerData.Rights. View level
 * and paths are set through TpsFPSystemSettings, whose file the Pendant deletes when it is
 * created.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Tps.Calibration;
using DRAVEVIO.Robotics.Tps.Settings;
using Xunit;

/// <summary>The calibration screen: its categories and rights, the SMB memory and loading calibration parameters.</summary>
public class CalibScreenTests
{
	[Fact]
	public void CategoriesListTheirMethodsByRightsAndViewLevel()
	{
		using (Pendant p = new Pendant())
		{
			p.Calib();
			Assert.True(p.Find<TpsCtrlMechUnitCalib>(c => true) != null);
			foreach (string category in new[] { "Rev. Counters", "Calibration Parameters", "SMB Memory", "Base Frame" })
				Assert.True(p.Shows(category), category);
			// Rev. Counters is the category selected on opening, and it lists a single method.
			Assert.Equal(new[] { "Update Revolution Counters..." }, Pendant.Rows(p.List("CalRobLV")));

			// Loading parameters needs UAS_CFG_WRITE, which the tests' controller does not grant.
			p.Click("Calibration Parameters");
			Assert.Equal(new[] { "Edit Resolver Offsets...", "Fine Calibration...", "Commutation..." }, Pendant.Rows(p.List("CalRobLV")));

			// After the view level is set to BASIC, the load method's row is found, but activating
			// it reports no right to run it and opens no file dialog.
			new TpsFPSystemSettings("").SetProperty("UASViewLevel", "level", "BASIC");
			p.Method("Calibration Parameters", "Load Calibration Parameters");
			Assert.True(p.Shows("You have no right to run this method."));
			p.Click("OK");
			Assert.Null(p.Find<Control>(c => c is DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUOpenFileDialog));
		}
	}

	[Fact]
	public void SmbStatusShowsCabinetAndBoardData()
	{
		using (Pendant p = new Pendant())
		{
			p.Calib();
			p.Method("SMB Memory", "Show Status");
			// Each row gives an item's cabinet value, then its board value; the serial is C-100 in
			// the cabinet and S-200 on the board.
			Assert.Equal(new[] {
				"Serial number | C-100 | S-200",
				"Calibration data | Valid | Not valid",
				"Absolute accuracy data | Not used | Not used",
				"SIS data | Valid | Valid",
				"Axis calibration data | Valid, not equal | Valid" }, Pendant.Rows(p.List()));
			p.Click("Close");
			Assert.Null(p.Find<Control>(c => c.Name == "CalRobSmbShwSta"));
		}
	}

	[Fact]
	public void SmbUpdateCopiesBetweenArmAndCabinet()
	{
		using (Pendant p = new Pendant())
		{
			p.Calib();
			p.Method("SMB Memory", "Update");
			UnitData robot = ControllerData.FindUnit("ROB_1");

			// Updating the cabinet from the board: No keeps the cabinet serial C-100, while Yes
			// copies S-200 and marks the cabinet calibration not valid; a further Yes requests one
			// warm start.
			p.Find<Button>(b => b.Name == "CalRobSmbUpdUpdCabBtn").PerformClick();
			p.Click("No");
			Assert.Equal("C-100", robot.Cabinet.Serial);
			p.Find<Button>(b => b.Name == "CalRobSmbUpdUpdCabBtn").PerformClick();
			p.Click("Yes");
			Assert.Equal("S-200", robot.Cabinet.Serial);
			Assert.Equal(RobSMBStatus.RobSMBNOTVALID, robot.Cabinet.Calib);
			p.Click("Yes");
			Assert.Equal(new[] { Controller.RestartModeType.WarmStart }, ControllerData.Restarts.ToArray());

			// Updating the board from the cabinet copies C-300 to the sensor and requests no
			// restart, so the count of restarts stays at one.
			robot.Cabinet.Serial = "C-300";
			p.Find<Button>(b => b.Name == "CalRobSmbUpdUpdSmbBtn").PerformClick();
			p.Click("Yes");
			Assert.Equal("C-300", robot.Sensor.Serial);
			Assert.False(p.Shows("Yes"));
			Assert.Single(ControllerData.Restarts.ToArray());

			// A copy that the controller refuses is reported, and no restart is asked for.
			TextWriter stderr = System.Console.Error;
			// Console.Error is redirected to capture the refusal messages and is put back after
			// the second refused copy.
			StringWriter errors = new StringWriter();
			System.Console.SetError(errors);
			// An empty source serial makes the copy refused: its message key appears on the error
			// output and no Yes button remains.
			robot.Cabinet.Serial = "";
			p.Find<Button>(b => b.Name == "CalRobSmbUpdUpdSmbBtn").PerformClick();
			p.Click("Yes");
			Assert.Contains("UpdateSMBMsg_Close", errors.ToString());
			robot.Sensor.Serial = "";
			p.Find<Button>(b => b.Name == "CalRobSmbUpdUpdCabBtn").PerformClick();
			p.Click("Yes");
			System.Console.SetError(stderr);
			Assert.Contains("UpdateCabMsg_Close", errors.ToString());
			Assert.False(p.Shows("Yes"));
		}
	}

	[Fact]
	public void SmbAdvancedClearsCabinetOfAllUnitsOrBoardOfThisUnit()
	{
		using (Pendant p = new Pendant())
		{
			p.Calib();
			p.Method("SMB Memory", "Advanced");
			UnitData robot = ControllerData.FindUnit("ROB_1");

			// Clearing the board lists a single row for ROB_1, and after Clear and Yes empties
			// only the sensor serial, leaving the cabinet's C-100.
			p.Find<Button>(b => b.Name == "CalRobSmbAdvClrSmbBtn").PerformClick();
			Assert.Equal(new[] { "ROB_1 | 1 | 1 | 2" }, Pendant.Rows(p.List()));
			p.Click("Clear");
			p.Click("Yes");
			Assert.Equal("", robot.Sensor.Serial);
			Assert.Equal("C-100", robot.Cabinet.Serial);

			// Clearing the cabinet lists all three units, marks each unit's cabinet calibration
			// not valid, empties ROB_1's cabinet serial and closes the dialog.
			p.Find<Button>(b => b.Name == "CalRobSmbAdvClrCabBtn").PerformClick();
			Assert.Equal(new[] { "ROB_1", "TRACK_1", "MEAS_1" }, Pendant.Rows(p.List()));
			p.Click("Clear");
			p.Click("Yes");
			Assert.All(ControllerData.Units, u => Assert.Equal(RobSMBStatus.RobSMBNOTVALID, u.Cabinet.Calib));
			Assert.Equal("", robot.Cabinet.Serial);
			Assert.Null(p.Find<Control>(c => c.Name == "CalRobSmbAdvClrCab"));
		}
	}

	[Fact]
	public void LoadParametersRefusesOtherDomainsThenLoadsAndAsksToRestart()
	{
		using (Pendant p = new Pendant())
		{
			// Granting UAS_CFG_WRITE lets the method run; the first Yes answers its question and
			// opens the file dialog at ctrl:/hd0a/.
			ControllerData.Rights.Add("UAS_CFG_WRITE");
			p.Calib();
			p.Method("Calibration Parameters", "Load Calibration Parameters");
			p.Click("Yes");
			Assert.True(p.Shows("ctrl:/hd0a/"));
			TextBox name = p.Find<TextBox>(t => true);

			// absacc.cfg is refused as not a calibration file and nothing is loaded.
			name.Text = "absacc.cfg";
			p.Click("OK");
			Assert.True(p.Shows("The file is not a valid calibration file."));
			p.Click("OK");
			Assert.Empty(ControllerData.LoadedCfgFiles);

			// calib.cfg loads, the dialog closes and its folder is stored as the last used path.
			name.Text = "calib.cfg";
			p.Click("OK");
			Assert.Equal(new[] { "ctrl:/hd0a/calib.cfg" }, ControllerData.LoadedCfgFiles);
			Assert.Null(p.Find<Control>(c => c is DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUOpenFileDialog));
			Assert.Equal("ctrl:/hd0a/", new FPCalibViewSysSettings().LoadMotorCalibLastPath);
			// Yes requests a motion reset rather than a warm start.
			p.Click("Yes");
			Assert.Equal(new[] { Controller.RestartModeType.MOTION_RESET }, ControllerData.Restarts.ToArray());
		}
	}

	[Fact]
	public void LoadParametersOpensInTheConfiguredFolderElseTheLastUsedOne()
	{
		using (Pendant p = new Pendant())
		{
			ControllerData.Rights.Add("UAS_CFG_WRITE");
			TpsFPSystemSettings settings = new TpsFPSystemSettings("");
			// With only the last used path set, the dialog opens in ctrl:/cal/.
			settings.SetProperty("Calibration", "LoadMotorCalibLastPath", "ctrl:/cal/");
			p.Calib();
			p.Method("Calibration Parameters", "Load Calibration Parameters");
			p.Click("Yes");
			Assert.True(p.Shows("ctrl:/cal/"));
			p.Click("Cancel");

			// A configured DefaultPath is used instead and shown with a trailing slash; loading
			// from it leaves the last used path at ctrl:/cal/.
			settings.SetProperty("Calibration", "DefaultPath", "ctrl:/hd0a");
			p.Method("Calibration Parameters", "Load Calibration Parameters");
			p.Click("Yes");
			Assert.True(p.Shows("ctrl:/hd0a/"));
			p.Find<TextBox>(t => true).Text = "calib.cfg";
			p.Click("OK");
			Assert.Equal("ctrl:/cal/", new FPCalibViewSysSettings().LoadMotorCalibLastPath);
			// No keeps the loaded file but requests no restart.
			p.Click("No");
			Assert.Empty(ControllerData.Restarts);
		}
	}
}
