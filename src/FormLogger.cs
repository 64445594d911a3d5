namespace alvoLin
{
	using System;
	using System.IO;
	using System.Runtime.CompilerServices;

	public class FormLogger : ILogger
	{
		private string logtxt = "";
		
		#region ILogger implementation
		/// <summary>
		/// A message holding a blank line (two CRLFs) gets one more empty line after it, to set it
		/// apart in the saved file. Discovery probes log from their own threads, so one line is
		/// added at a time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Log(string newtxt)
		{
			string datestring = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);
			logtxt += "[" + datestring + "]: " + newtxt + "\r\n" + (newtxt.Contains("\r\n\r\n") ? "\r\n" : "");
		}

		/// <summary>
		/// Overwrites the file with every entry since this logger was created.
		/// </summary>
		public void SaveLog(string filename)
		{
			File.WriteAllText(filename, logtxt);
		}
		
		public FormLogger()
		{
		}
		#endregion
	}
}
