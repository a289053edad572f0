/*
 * Checks the robot calibration overview that Start opens: its status line and colour, its warning,
 * the listed joints, and its Call Calibration Method, Manual Method and Close buttons. Each test
 * starts from freshly loaded controller data and changes axis statuses, task state or service
 * routines in ControllerData. It then asserts on the overview's controls, the task's program
 * pointer, the mastership calls, and the views launched through the Pendant's Site.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.Robotics;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Dcl.Rapid;
using DRAVEVIO.Robotics.Tps.Calibration;
using DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime;
using Xunit;

/// <summary>The start and the robot calibration overview.</summary>
public class OverviewTests
{
	/// <summary>
	/// The status label is found by its text, which starts with the unit name and a colon.
	/// </summary>
	static Label StatusLabel(Pendant p)
	{
		return p.Find<Label>(l => l.Text.StartsWith("ROB_1:") || l.Text.StartsWith("TRACK_1:"));
	}

	/// <summary>
	/// Marking every axis of ROB_1 as calibrated makes the status read Calibrated in green.
	/// </summary>
	static void CalibrateAllAxes()
	{
		foreach (AxisData axis in ControllerData.FindUnit("ROB_1").Axes)
			axis.Status = MechUnitStatus.CALIBRATED;
	}

	[Fact]
	public void StartShowsTheUnitsStatusAndShownJoints()
	{
		using (Pendant p = new Pendant())
		{
			// An unknown unit throws before anything is added to the window.
			GeneralException unknown = Assert.Throws<GeneralException>(() => p.Start("NO_SUCH_UNIT"));
			Assert.Contains("NO_SUCH_UNIT", unknown.Message);
			Assert.Empty(p.Window.Controls);
			CalibrateAllAxes();
			TpsCtrlMechUnitRobCal overview = p.Start();
			Assert.Same(p.Window, overview.Parent);
			Assert.Equal("ROB_1:  Calibrated", StatusLabel(p).Text);
			Assert.Equal(Color.Green, StatusLabel(p).ForeColor);
			Assert.False(p.Shows("The robot must be calibrated again."));
			// Only the joints marked to be shown are listed; making one more shown later gives
			// three rows.
			Assert.Equal(new[] { "rob1_1 | Not defined | Manual", "rob1_3 | CalPendulum | Not defined" }, Pendant.Rows(p.List()));
		}
	}

	[Fact]
	public void UnitNotCalibratedAndUpdatedShowsRedWithWarning()
	{
		using (Pendant p = new Pendant())
		{
			p.Start("TRACK_1");
			Assert.Equal("TRACK_1:  Rev. counter not updated", StatusLabel(p).Text);
			Assert.Equal(Color.Red, StatusLabel(p).ForeColor);
			Assert.True(p.Shows("The robot must be calibrated again."));
		}
	}

	[Fact]
	public void RunCalibrationMethodMovesThePointerAndLaunchesTheEditor()
	{
		using (Pendant p = new Pendant())
		{
			p.Start();
			// The program pointer moves to CalPendulum under Edit mastership, which is requested
			// and then released, and the program editor view is launched.
			p.Click("Call Calibration Method");
			Assert.Equal("CalPendulum", ControllerData.FindTask("T_ROB1").PointerRoutine);
			Assert.Equal(new[] { "RequestMaster Edit", "ReleaseMaster Edit" }, ControllerData.Mastership.ToArray());
			Assert.Equal("DRAVEVIO.Robotics.Tps.Controls.TpsViewRapid", p.Site.Launches.Single().ClassName);
		}
	}

	[Fact]
	public void RunCalibrationMethodAsksWhenAnotherRoutineRuns()
	{
		using (Pendant p = new Pendant())
		{
			TaskData task = ControllerData.FindTask("T_ROB1");
			// While the task is running another routine the user is asked: No leaves the pointer
			// at main and launches nothing, while Yes moves it and also sends
			// NEWROBCALSERVICEROUTINE to the ROBCALPROGRAMEDITOR category.
			task.Execution = RobExecutionType.RUNTIME;
			string sent = null;
			TafReflectorEventHandler editor = (s, m) => sent = m.Message;
			TafReflector.SubscribeCategory(this, editor, "ROBCALPROGRAMEDITOR");
			p.Start();

			p.Click("Call Calibration Method");
			p.Click("No");
			Assert.Equal("main", task.PointerRoutine);
			Assert.Empty(p.Site.Launches);

			p.Click("Call Calibration Method");
			p.Click("Yes");
			TafReflector.UnsubscribeCategory(this, editor, "ROBCALPROGRAMEDITOR");
			Assert.Equal("CalPendulum", task.PointerRoutine);
			Assert.Single(p.Site.Launches);
			Assert.Equal("NEWROBCALSERVICEROUTINE", sent);

			// The calibration routine itself running opens the editor without asking.
			task.Execution = RobExecutionType.RUNTIME;
			p.Click("Call Calibration Method");
			Assert.False(p.Shows("No"));
			Assert.Equal(2, p.Site.Launches.Count);
		}
	}

	[Fact]
	public void RunCalibrationMethodWithoutProgramOffersToCreateOne()
	{
		using (Pendant p = new Pendant())
		{
			TaskData task = ControllerData.FindTask("T_ROB1");
			// With no program, Cancel creates none; Create makes MainModule.mod, then sets the
			// pointer and launches the editor.
			task.ProgramExist = false;
			task.PointerRoutine = null;
			p.Start();

			p.Click("Call Calibration Method");
			p.Click("Cancel");
			Assert.False(task.ProgramExist);

			p.Click("Call Calibration Method");
			p.Click("Create");
			Assert.Equal("MainModule.mod", task.Program);
			Assert.Equal("CalPendulum", task.PointerRoutine);
			Assert.Single(p.Site.Launches);
		}
	}

	[Fact]
	public void RunCalibrationMethodDoesNothingWithoutTheServiceRoutine()
	{
		using (Pendant p = new Pendant())
		{
			// Without the service routine nothing happens: no pointer move, no mastership request
			// and no launch.
			ControllerData.FindTask("T_ROB1").ServiceRoutines.Clear();
			p.Start();
			p.Click("Call Calibration Method");
			Assert.Equal("main", ControllerData.FindTask("T_ROB1").PointerRoutine);
			Assert.Empty(ControllerData.Mastership);
			Assert.Empty(p.Site.Launches);
		}
	}

	[Fact]
	public void ManualMethodOpensCalibrationAndClosingRefreshesTheOverview()
	{
		using (Pendant p = new Pendant())
		{
			CalibrateAllAxes();
			TpsCtrlMechUnitRobCal overview = p.Start();
			Assert.Equal(Color.Green, StatusLabel(p).ForeColor);
			p.Click("Manual Method");
			TpsCtrlMechUnitCalib calib = p.Find<TpsCtrlMechUnitCalib>(c => true);
			Assert.Equal("Calibration - ROB_1", calib.Text);

			// Changes made while the calibration screen is open show only after Close brings back
			// the same overview: Commutated in red, with three joints.
			ControllerData.FindUnit("ROB_1").Axes[0].Status = MechUnitStatus.COMMUTATED;
			ControllerData.FindUnit("ROB_1").Joints[1].Show = true;
			p.Click("Close");
			Assert.True(calib.IsDisposed);
			Assert.Same(overview, p.Window.Controls[0]);
			Assert.Equal("ROB_1:  Commutated", StatusLabel(p).Text);
			Assert.Equal(Color.Red, StatusLabel(p).ForeColor);
			Assert.Equal(3, p.List().Items.Count);
		}
	}

	[Fact]
	public void CloseClosesTheOverview()
	{
		using (Pendant p = new Pendant())
		{
			TpsCtrlMechUnitRobCal overview = p.Start();
			// Close takes the overview out of the window.
			p.Click("Close");
			Assert.Null(overview.Parent);
		}
	}
}
