using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps.Calibration;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;

/// <summary>
/// The host's part: a 640x480 pendant window, the stand-in controller loaded from a data file,
/// and the calibration view started in the window.
/// Arguments: [controller data file] [mechanical unit]
/// </summary>
public static class Pendant
{
	[STAThread]
	public static void Main(string[] args)
	{
		string data = (args.Length > 0) ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "controller.xml");
		ControllerData.Load(data);
		Form window = new Form();
		window.Text = "Pendant";
		window.ClientSize = new Size(640, 480);
		window.FormBorderStyle = FormBorderStyle.FixedSingle;
		window.Show();
		TpsViewCalibration.Start(new TafSite(), window, (args.Length > 1) ? args[1] : null);
		Application.Run(window);
	}
}
