/*
 * Drives the base frame methods of the calibration screen through the Pendant helpers, then checks
 * both what the screen lists and what reaches the controller data. Each test opens a new Pendant,
 * which reloads controller.xml, so unit positions and parameters changed here start fresh in every
 * test. ModPos records a point from the unit's current position, as the asserts on Point2 show, so
 * a position written into ControllerData just before a ModPos is what that point stores.
 * Parameters reads the stored method parameters back by unit and method name.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Controllers.MotionDomain;
using DRAVEVIO.Robotics.Controllers.RapidDomain;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Rapid;
using DRAVEVIO.Robotics.Tps.Calibration;
using Xunit;

/// <summary>Base frames: of the robot, of an external unit with a measurement unit, of the robot relative to one.</summary>
public class BaseFrameTests
{
	/// <summary>
	/// Single throws when the unit has no method of that name or more than one, which fails the
	/// test instead of reading the wrong parameters.
	/// </summary>
	static MethodParameterCollection Parameters(string unit, string method)
	{
		return ControllerData.FindUnit(unit).FrameDefinitionMethods.Cast<Method>().Single(m => m.Name == method).Parameters;
	}

	/// <summary>
	/// Tap leaves only the given row selected, so Modify Position records that point and no other.
	/// </summary>
	static void ModPos(Pendant p, ListView points, int row)
	{
		Pendant.Tap(points, row);
		p.Click("Modify Position");
	}

	/// <summary>
	/// Focus makes the box the target of the key buttons, and DoEvents lets the focus change take
	/// effect before the keys are clicked one character at a time; OK then ends the entry.
	/// </summary>
	static void Type(Pendant p, TextBox box, string keys)
	{
		box.Focus();
		Application.DoEvents();
		foreach (char key in keys)
			p.Click(key.ToString());
		p.Click("OK");
	}

	[Fact]
	public void RobotBaseFrameFromModifiedPointsAndReferencePoint()
	{
		using (Pendant p = new Pendant())
		{
			p.Calib();
			p.Method("Base Frame", "Robot Base Frame");
			ListView points = p.List();
			Assert.Equal(new[] { "Point1 | Not modified", "Point2 | Not modified" }, Pendant.Rows(points));
			// With no point modified, there is no enabled Calibrate button.
			Assert.Null(p.Find<Button>(b => b.Text == "Calibrate" && b.Enabled));

			ModPos(p, points, 0);
			// Moving the robot between the two ModPos calls gives Point2 an X of 700, which the
			// parameter check reads back.
			ControllerData.FindUnit("ROB_1").Position.Trans.X = 700;
			ModPos(p, points, 1);
			Assert.Equal(new[] { "Point1 | Modified", "Point2 | Modified" }, Pendant.Rows(points));
			Assert.Equal(700, ((RobTarget)Parameters("ROB_1", "IRBRobotCalibration").GetParamItem("Point2").Value).Trans.X);

			p.Click("...");
			// The X, Y and Z boxes of the reference point dialog are told apart only by their Top
			// offsets of 32, 96 and 160.
			TextBox[] xyz = new[] { 32, 96, 160 }.Select(y => p.Find<TextBox>(t => t.Top == y)).ToArray();
			Type(p, xyz[0], "10");
			// The '..' typed for Y is refused with Invalid value. and the reference point dialog
			// stays open; the 5 and the two OKs that follow set Y, giving x=10, y=5, z=0 and TipY
			// 5.
			Type(p, xyz[1], "..");
			p.Click("OK");
			Assert.True(p.Shows("Invalid value."));
			p.Click("OK");
			Assert.NotNull(p.Find<TpsCtrlMechUnitRefPoint>(d => true));
			p.Click("5");
			p.Click("OK");
			p.Click("OK");
			Assert.True(p.Shows("x=10, y=5, z=0"));
			Assert.Equal(5.0, Parameters("ROB_1", "IRBRobotCalibration").GetParamItem("TipY").Value);

			// The result list starts with the method and the errors, then the frame; only its
			// first seven rows are compared.
			p.Click("Calibrate");
			string[] result = Pendant.Rows(p.List());
			Assert.Equal(new[] { "Method | IRBRobotCalibration", "Max error | 50 mm", "Min error | 50 mm", "Mean error | 50 mm", "X: | 640 mm", "Y: | -5 mm", "Z: | 800 mm" }, result.Take(7));
			// Yes accepts the frame: one warm start is requested, the base frame screen closes and
			// ROB_1's base frame gets X 640.
			p.Click("Yes");
			Assert.Equal(new[] { Controller.RestartModeType.WarmStart }, ControllerData.Restarts.ToArray());
			Assert.Null(p.Find<TpsCtrlMechUnitBaseFrameIRB>(d => true));
			Assert.Equal(640, ControllerData.FindUnit("ROB_1").BaseFrame.Trans.X);
		}
	}

	[Fact]
	public void ExternalUnitBaseFrameWithItsMeasurementUnit()
	{
		using (Pendant p = new Pendant())
		{
			// TRACK_1 is calibrated against the measurement unit MEAS_1, and the screen shows that
			// unit's name and the probe text.
			p.Calib("TRACK_1");
			p.Method("Base Frame", "Base Frame of a Linear Track");
			Assert.True(p.Shows("MEAS_1"));
			Assert.True(p.Shows("probe"));
			ListView points = p.List();

			ModPos(p, points, 0);
			// The stored point holds a Y of 20 and the external axis value Eax_a of 1200, as read
			// when the point was modified.
			RobTarget point = (RobTarget)Parameters("TRACK_1", "LinTrackCalibration").GetParamItem("Point1").Value;
			Assert.Equal(20, point.Trans.Y);
			Assert.Equal(1200, point.Extax.Eax_a);
			// Moving MEAS_1 in Y before Point2 gives the two points different positions.
			ControllerData.FindUnit("MEAS_1").Position.Trans.Y = 520;
			ModPos(p, points, 1);

			p.Click("Calibrate");
			// Skip(1) drops the method row, so the five compared rows are the three errors, X and
			// Y.
			Assert.Equal(new[] { "Max error | 250 mm", "Min error | 250 mm", "Mean error | 250 mm", "X: | 10 mm", "Y: | 270 mm" }, Pendant.Rows(p.List()).Skip(1).Take(5));
			// No discards the result: no restart is requested, yet the screen still closes.
			p.Click("No");
			Assert.Empty(ControllerData.Restarts);
			Assert.Null(p.Find<TpsCtrlMechUnitBaseFrameExt>(d => true));
		}
	}

	[Fact]
	public void ExternalUnitMeasurementUnitChoiceAndReadErrors()
	{
		using (Pendant p = new Pendant())
		{
			// With MEAS_1 removed there is no measurement unit, so the method reports this and its
			// screen is not kept.
			UnitData measurement = ControllerData.FindUnit("MEAS_1");
			ControllerData.Units.Remove(measurement);
			p.Calib("TRACK_1");
			p.Method("Base Frame", "Base Frame of a Linear Track");
			Assert.True(p.Shows("No measurement unit is available to calibrate TRACK_1."));
			p.Click("OK");
			Assert.Null(p.Find<TpsCtrlMechUnitBaseFrameExt>(d => true));

			// With two measurement units, the Orbit method first asks for one, and OK with none
			// selected is refused.
			ControllerData.Units.Add(measurement);
			ControllerData.Units.Add(new UnitData { Name = "MEAS_2", Type = MechanicalUnitType.Measurement });
			p.Method("Base Frame", "Base Frame of an Orbit");
			ListView units = p.List();
			Assert.Equal(new[] { "MEAS_1", "MEAS_2" }, Pendant.Rows(units));
			p.Click("OK");
			Assert.True(p.Shows("Select a measurement unit."));
			Pendant.Tap(units, 1);
			p.Click("OK");
			Assert.True(p.Shows("MEAS_2"));
			ListView points = p.List();
			// An orbit takes three points: positive X, positive Y and negative X.
			Assert.Equal(new[] { "Point on positive X | Not modified", "Point on positive Y | Not modified", "Point on negative X | Not modified" }, Pendant.Rows(points));

			// Without the calibrated unit's task its external axes can't be read.
			ControllerData.FindUnit("TRACK_1").Task = "";
			// The failed read leaves PosX unset.
			ModPos(p, points, 0);
			Assert.True(p.Shows("The position could not be read."));
			Assert.Null(Parameters("TRACK_1", "OrbitCalibration").GetParamItem("PosX").Value);
		}
	}

	[Fact]
	public void RelativeBaseFramePointPairsCountSaveAndLoad()
	{
		using (Pendant p = new Pendant())
		{
			UnitData robot = ControllerData.FindUnit("ROB_1");
			UnitData measurement = ControllerData.FindUnit("MEAS_1");
			// Deleting rel.pts means Save starts with no such file present.
			File.Delete(ControllerData.LocalPath("/hd0a/rel.pts"));
			p.Calib();
			p.Method("Base Frame", "Relative Base Frame");
			ComboBox count = p.Find<ComboBox>(c => true);
			Assert.Equal("3", count.Text);
			ListView points = p.List();

			ModPos(p, points, 0);
			robot.Position.Trans.X = 650;
			ModPos(p, points, 1);
			// Point2 with only the robot moved is refused and stays unset; moving MEAS_1 as well
			// makes the same point accepted.
			Assert.True(p.Shows("Between two points the robot and the measuring unit must both move, or neither."));
			p.Click("OK");
			Assert.Equal("Point2 | Not modified", Pendant.Rows(points)[1]);
			measurement.Position.Trans.X = 60;
			ModPos(p, points, 1);
			ModPos(p, points, 2);
			Assert.Equal(new[] { "Point1 | Modified", "Point2 | Modified", "Point3 | Modified" }, Pendant.Rows(points));

			// Calibrate follows the count: offered only while every point is set.
			count.SelectedIndex = 2;
			// Counts follow the index: 0 gives 3 points, 1 gives 4 and 2 gives 5, so index 2 adds
			// the unset Point4 and Point5.
			Assert.Equal("Point5 | Not modified", Pendant.Rows(points)[4]);
			Assert.Null(p.Find<Button>(b => b.Text == "Calibrate" && b.Enabled));
			ModPos(p, points, 3);
			// A removed point that is set: asked first; No keeps it.
			count.SelectedIndex = 0;
			p.Click("No");
			Assert.Equal("5", count.Text);
			Assert.Equal("Point4 | Modified", Pendant.Rows(points)[3]);
			// Only unset points removed: no question.
			count.SelectedIndex = 1;
			Assert.Null(p.Find<Button>(b => b.Text == "Yes"));
			Assert.Equal(4, points.Items.Count);
			// After the drop to four points, all remaining points are modified, so Calibrate is
			// enabled.
			Assert.NotNull(p.Find<Button>(b => b.Text == "Calibrate" && b.Enabled));
			// Going back to three points would remove the modified Point4, so the question is
			// asked, and Yes removes the point.
			count.SelectedIndex = 0;
			p.Click("Yes");
			Assert.Equal(3, points.Items.Count);

			// Save stores the points under the name rel, Reset clears them, and loading rel.pts
			// brings all three back as modified.
			p.Click("Save");
			p.Find<TextBox>(t => true).Text = "rel";
			p.Click("OK");
			p.Click("Reset");
			Assert.Equal("Point1 | Not modified", Pendant.Rows(points)[0]);
			p.Click("Load");
			p.Find<TextBox>(t => true).Text = "rel.pts";
			p.Click("OK");
			Assert.Equal(new[] { "Point1 | Modified", "Point2 | Modified", "Point3 | Modified" }, Pendant.Rows(points));
			// The relative points are read back as a nested parameter collection; the third entry
			// holds an X of 1060.
			MethodParameterCollection relative = (MethodParameterCollection)Parameters("ROB_1", "IRBRobotCalibrationRelative").GetParamItem("RelativePoints").Value;
			Assert.Equal(1060, ((RobTarget)relative[2].Value).Trans.X);

			p.Click("Calibrate");
			Assert.Equal(new[] { "Max error | 0 mm", "Min error | 0 mm", "Mean error | 0 mm", "X: | 410 mm", "Y: | 20 mm", "Z: | -770 mm" }, Pendant.Rows(p.List()).Skip(1).Take(6));
		}
	}
}
