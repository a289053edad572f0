/*
 * Tests drive a simulated pendant through the fine calibration, commutation, revolution counter
 * and resolver offset screens. Each test opens a Pendant in a using block, enters calibration,
 * picks a method from a toolbar category and confirms with Yes. It then checks or edits the list
 * rows and clicks buttons. Results are asserted both on the rendered rows and on the static
 * ControllerData that the screens write to. SoftSafety and the thread culture are changed by
 * individual tests.
 */
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Tps.Calibration;
using DRAVEVIO.Robotics.Tps.Controls;
using Xunit;

/// <summary>Fine calibration, commutation, revolution counters and resolver offsets.</summary>
public class AxisScreenTests
{
	/// <summary>
	/// Axis indexes are zero-based, so Axis("ROB_1", 1) is the row shown as rob1_2.
	/// </summary>
	static MechUnitStatus Axis(string unit, int axis)
	{
		return ControllerData.FindUnit(unit).Axes[axis].Status;
	}

	/// <summary>
	/// Reads the Valid flag of the toolbar button whose caption equals the category name.
	/// </summary>
	static bool Valid(Pendant p, string category)
	{
		return p.Find<TpsCtrlToolBarButton>(b => b.Text == category).Valid;
	}

	[Fact]
	public void FineCalibrationCalibratesTheCheckedAxes()
	{
		using (Pendant p = new Pendant())
		{
			p.Calib();
			// Rev. Counters stays invalid until a fine calibration has been done; it is valid
			// again after Close.
			Assert.False(Valid(p, "Rev. Counters"));
			p.Method("Calibration Parameters", "Fine Calibration");
			p.Click("Yes");
			ListView axes = p.List();
			Assert.Equal(new[] { "rob1_1 | Calibrated", "rob1_2 | Not calibrated", "rob1_3 | Not calibrated", "rob1_4 | Calibrated" }, Pendant.Rows(axes));
			// rob1_2 starts unchecked, so the test must check it before it can be calibrated.
			Assert.Equal(new[] { true, false, true, true }, axes.Items.Cast<ListViewItem>().Select(i => i.Checked));

			axes.Items[1].Checked = true;
			axes.Items[2].Checked = false;
			// The first click asks for confirmation and the second confirms; the commutation test
			// shows that Cancel at that point changes nothing.
			p.Click("Calibrate");
			p.Click("Calibrate");
			Assert.Equal(MechUnitStatus.CALIBRATED, Axis("ROB_1", 1));
			// rob1_3 was unchecked, so it keeps UNSYNCHRONIZED while the checked rob1_2 becomes
			// CALIBRATED.
			Assert.Equal(MechUnitStatus.UNSYNCHRONIZED, Axis("ROB_1", 2));
			Assert.Equal("rob1_2 | Calibrated", Pendant.Rows(axes)[1]);
			Assert.True(axes.Items[1].Checked);

			p.Click("Close");
			Assert.Null(p.Find<TpsCtrlMechUnitFineCalibration>(c => true));
			Assert.True(Valid(p, "Rev. Counters"));
		}
	}

	[Fact]
	public void CommutationCommutatesTheCheckedAxesOnlyWhenConfirmed()
	{
		using (Pendant p = new Pendant())
		{
			p.Calib();
			p.Method("Calibration Parameters", "Commutation");
			p.Click("Yes");
			ListView axes = p.List();
			Assert.Equal("rob1_2 | Not commutated", Pendant.Rows(axes)[1]);
			Assert.False(axes.Items[1].Checked);
			// Leaves exactly one row, rob1_2, checked.
			foreach (ListViewItem item in axes.Items)
				item.Checked = item.Index == 1;

			p.Click("Commutate");
			p.Click("Cancel");
			Assert.Equal(MechUnitStatus.NOT_CALIBRATED, Axis("ROB_1", 1));

			p.Click("Commutate");
			p.Click("Commutate");
			Assert.Equal(MechUnitStatus.COMMUTATED, Axis("ROB_1", 1));
			// Axis 0 was not checked and keeps its CALIBRATED status.
			Assert.Equal(MechUnitStatus.CALIBRATED, Axis("ROB_1", 0));
			Assert.Equal("rob1_2 | Commutated", Pendant.Rows(axes)[1]);
		}
	}

	[Fact]
	public void RevolutionCountersUpdateTheAxesOfEveryCheckedUnit()
	{
		using (Pendant p = new Pendant())
		{
			p.Calib();
			p.Method("Rev. Counters", "Update Revolution Counters");
			p.Click("Yes");
			ListView units = p.List();
			Assert.Equal(new[] { "ROB_1 | Not calibrated", "TRACK_1 | Rev. counter not updated" }, Pendant.Rows(units));
			Assert.True(units.Items[0].Checked);

			units.Items[0].Checked = false;
			// With no unit checked, the OK button is disabled.
			Assert.Null(p.Find<Button>(b => b.Text == "OK" && b.Enabled));
			units.Items[1].Checked = true;
			units.Items[0].Checked = true;
			p.Click("OK");

			ListView axes = p.List();
			// The axis list holds the axes of both checked units in order, four robot axes
			// followed by the track axis.
			Assert.Equal(new[] { "rob1_1", "rob1_2", "rob1_3", "rob1_4", "track_1" }, axes.Items.Cast<ListViewItem>().Select(i => i.Text));
			Assert.Equal("Rev. counter not updated", axes.Items[4].SubItems[1].Text);
			p.Click("Update");
			p.Click("Update");
			Assert.Equal(MechUnitStatus.CALIBRATED, Axis("ROB_1", 2));
			Assert.Equal(MechUnitStatus.CALIBRATED, Axis("TRACK_1", 0));
			// rob1_2 was checked in the list but stays NOT_CALIBRATED after the update.
			Assert.Equal(MechUnitStatus.NOT_CALIBRATED, Axis("ROB_1", 1));
			Assert.Equal("Rev. counter updated", axes.Items[4].SubItems[1].Text);
		}
	}

	[Fact]
	public void RevolutionCountersNeedCalibrationButtonAndShowNothingOnCancel()
	{
		using (Pendant p = new Pendant())
		{
			p.Calib();
			p.Method("Rev. Counters", "Update Revolution Counters");
			p.Click("Yes");
			p.Click("Cancel");
			// Cancelling the unit selection closes the screen without opening the axis list.
			Assert.Null(p.Find<TpsCtrlMechUnitRevCounters>(c => true));

			// A calibrated unit needs no update: the Calibration button is not valid.
			foreach (AxisData axis in ControllerData.FindUnit("TRACK_1").Axes)
				axis.Status = MechUnitStatus.CALIBRATED;
			p.Click("Close");
			p.Calib("TRACK_1");
			p.Method("Rev. Counters", "Update Revolution Counters");
			Assert.True(p.Shows("Fine calibration is needed before the revolution counters can be updated."));
			p.Click("OK");
			// After the message is dismissed, no Yes prompt follows, so the method does not start.
			Assert.False(p.Shows("Yes"));
		}
	}

	[Fact]
	public void SoftSafetyAsksFirstAndGoesOnOnlyWhenTold()
	{
		using (Pendant p = new Pendant())
		{
			// The SoftSafety flag is set on shared static controller data.
			ControllerData.SoftSafety = true;
			p.Calib();
			p.Method("Calibration Parameters", "Fine Calibration");
			p.Click("Yes");
			// Answering Yes to the first prompt skips the question about the calibration position.
			Assert.False(p.Shows("Move the axes to the calibration position first. Continue?"));
			p.Method("Calibration Parameters", "Fine Calibration");
			p.Click("No");
			// Answering No brings up the calibration position question instead.
			Assert.True(p.Shows("Move the axes to the calibration position first. Continue?"));
			p.Click("No");

			p.Method("Rev. Counters", "Update Revolution Counters");
			p.Click("Cancel");
			Assert.False(p.Shows("Move the axes to the synchronization position first. Continue?"));
			p.Method("Rev. Counters", "Update Revolution Counters");
			p.Click("OK");
			// For revolution counters, OK leads to the synchronization position question and
			// Cancel does not.
			Assert.True(p.Shows("Move the axes to the synchronization position first. Continue?"));
		}
	}

	[Fact]
	public void ResolverOffsetsAreEditedCheckedResetAndWritten()
	{
		// The current culture is saved here and restored after the pendant is disposed.
		System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
		// A panel whose culture has a comma decimal separator.
		System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		using (Pendant p = new Pendant())
		{
			p.Calib();
			p.Method("Calibration Parameters", "Edit Resolver Offsets");
			p.Click("Yes");
			ListView offsets = p.List();
			// Offsets are shown with six decimals and a period even under de-DE, and the Locked
			// row has empty cells.
			Assert.Equal(new[] { "rob1_1 | 1.500000 | Yes", "rob1_2 | -0.250000 | No", "rob1_3 | 2.000000 | Yes", "Locked |  | " }, Pendant.Rows(offsets));
			p.Activate(offsets, "Locked");
			// Activating the Locked row leaves the digit keys disabled, so it cannot be edited.
			Assert.Null(p.Find<Button>(b => b.Text == "1" && b.Enabled));

			p.Activate(offsets, "rob1_2");
			p.Click("1");
			p.Click(".");
			p.Click("2");
			p.Click("OK");
			// Keys 1, . and 2 give 1.2, and the valid column turns to Yes.
			Assert.Equal("rob1_2 | 1.2 | Yes", Pendant.Rows(offsets)[1]);
			// Reset on another selected row resets that row and keeps the edit.
			Pendant.Tap(offsets, 2);
			p.Click("Reset");
			Assert.Equal("rob1_2 | 1.2 | Yes", Pendant.Rows(offsets)[1]);

			p.Activate(offsets, "rob1_1");
			p.Click("7");
			p.Click("OK");
			// An entry of 7 is shown in red.
			Assert.Equal(System.Drawing.Color.Red, offsets.Items[0].SubItems[1].ForeColor);
			p.Click("OK");
			// OK on the screen is refused while a red value remains.
			Assert.True(p.Shows("Invalid value."));
			p.Click("OK");
			Assert.True(p.Find<Button>(b => b.Text == "1").Enabled);
			p.Click("Cancel");
			p.Click("Reset");
			// Reset with rob1_1 selected restores its original 1.500000.
			Assert.Equal("rob1_1 | 1.500000 | Yes", Pendant.Rows(offsets)[0]);

			p.Click("OK");
			p.Click("Yes");
			// The stored double is 1.2 even though the culture uses a comma separator.
			Assert.Equal(1.2, ControllerData.FindUnit("ROB_1").Axes[1].Offset);
			Assert.True(ControllerData.FindUnit("ROB_1").Axes[1].OffsetValid);
			Assert.Equal(1.5, ControllerData.FindUnit("ROB_1").Axes[0].Offset);
			// Writing the offsets requests a single automatic restart and closes the screen.
			Assert.Equal(new[] { Controller.RestartModeType.Auto }, ControllerData.Restarts.ToArray());
			Assert.Null(p.Find<TpsCtrlMechUnitResolverOffsets>(c => true));
		}
		System.Threading.Thread.CurrentThread.CurrentCulture = culture;
	}
}
