using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps.Calibration;
using DRAVEVIO.Robotics.Tps.Settings;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A pendant window over the tests' own controller data (controller.xml, files/), and the ways
/// the tests use its Windows Forms controls as an operator does.
/// </summary>
sealed class Pendant : IDisposable
{
	public readonly Form Window = new Form();
	public readonly TafSite Site = new TafSite();

	public Pendant()
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		TpsFPSystemSettings.FileName = Path.Combine(dir, "pendant-settings.ini");
		File.Delete(TpsFPSystemSettings.FileName);
		ControllerData.Load(Path.Combine(dir, "controller.xml"));
		Window.ClientSize = new Size(640, 480);
		Window.Show();
	}

	/// <summary>Starts the view as the host does.</summary>
	public TpsCtrlMechUnitRobCal Start(string unit = null)
	{
		return TpsViewCalibration.Start(Site, Window, unit);
	}

	/// <summary>Opens the calibration screen of the unit through the overview's Manual Method.</summary>
	public void Calib(string unit = "ROB_1")
	{
		Start(unit);
		Click("Manual Method");
	}

	/// <summary>Chooses a category of the calibration screen and activates one of its methods.</summary>
	public void Method(string category, string method)
	{
		Click(category);
		Activate(List("CalRobLV"), method + "...");
	}

	/// <summary>The frontmost visible control that matches.</summary>
	public T Find<T>(Func<T, bool> match) where T : Control
	{
		return Find(Window, match);
	}

	static T Find<T>(Control parent, Func<T, bool> match) where T : Control
	{
		foreach (Control c in parent.Controls)
		{
			if (!c.Visible)
				continue;
			T t = c as T;
			if (t != null && match(t))
				return t;
			T found = Find(c, match);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>Whether a visible control shows that text.</summary>
	public bool Shows(string text)
	{
		return Find<Control>(c => c.Text == text) != null;
	}

	/// <summary>Clicks the frontmost enabled button with that text.</summary>
	public void Click(string text)
	{
		Button button = Find<Button>(b => b.Text == text && b.Enabled);
		Assert.True(button != null, "no button " + text);
		button.PerformClick();
		Application.DoEvents();
	}

	/// <summary>The Windows Forms list inside the frontmost pendant list view (of that name).</summary>
	public ListView List(string name = null)
	{
		Control list = Find<DRAVEVIO.Robotics.Tps.Windows.Forms.ListView>(l => name == null || l.Name == name);
		return (ListView)list.Controls[0];
	}

	/// <summary>The rows of a list, each as its cells joined by " | ".</summary>
	public static string[] Rows(ListView list)
	{
		string[] rows = new string[list.Items.Count];
		for (int i = 0; i < rows.Length; i++)
		{
			string[] cells = new string[list.Items[i].SubItems.Count];
			for (int j = 0; j < cells.Length; j++)
				cells[j] = list.Items[i].SubItems[j].Text;
			rows[i] = String.Join(" | ", cells);
		}
		return rows;
	}

	/// <summary>Taps the row with that text: selects it and activates it.</summary>
	public void Activate(ListView list, string text)
	{
		ListViewItem item = null;
		foreach (ListViewItem row in list.Items)
			if (row.Text == text)
				item = row;
		Assert.True(item != null, "no row " + text);
		Tap(list, item.Index);
		typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
		Application.DoEvents();
	}

	/// <summary>Taps a row: it alone is selected.</summary>
	public static void Tap(ListView list, int row)
	{
		foreach (ListViewItem item in list.Items)
			item.Selected = item.Index == row;
		list.Items[row].Focused = true;
	}

	public void Dispose()
	{
		Window.Dispose();
	}
}
