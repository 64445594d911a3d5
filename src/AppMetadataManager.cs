/*
 * Serves application identity values from the entry assembly's metadata through one lazily created
 * shared instance.
 */
namespace alvoLin
{
	using System;

	public class AppMetadataManager
	{
		#region Singleton
		static object syncRoot = new object();
		private static volatile AppMetadataManager sharedAppMetadataManager_;

		/// <summary>
		/// Double-checked locking: the volatile field plus the second null test inside the lock
		/// mean at most one instance is ever created.
		/// </summary>
		public static AppMetadataManager sharedAppMetadataManager
		{
			get
			{
				if (sharedAppMetadataManager_ == null) 
				{
					lock (syncRoot) 
					{
						if (sharedAppMetadataManager_ == null) 
						{
							sharedAppMetadataManager_ = new AppMetadataManager();
						}
					}
				}
				
				return sharedAppMetadataManager_; 
			}
		}
		
		#endregion

		public string appName
		{
			get 
			{
				string appName = "";
				
				if (System.Reflection.Assembly.GetEntryAssembly() == null)
					return appName;
				
				// The comparison is by exact type. If several title attributes match, the last one
				// wins, and "" remains when there are none.
				foreach (Attribute clientAttr in System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(true)) 
				{
					Console.WriteLine(clientAttr);
					if (clientAttr.GetType() == typeof(System.Reflection.AssemblyTitleAttribute)) 
					{
						appName = ((System.Reflection.AssemblyTitleAttribute)clientAttr).Title;
					}
				}
				
				return appName;
			}
		}

		public string appBinaryName
		{
			get
			{
				return System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
			}
		}

		public string applicationId
		{
			get
			{
				return "com.alvolin.connect.win";
			}
		}
		
		public string version
		{
			get
			{
				if (System.Reflection.Assembly.GetEntryAssembly() == null)
					return "1.0.0.0";
				
				string version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
				
				version = version.Substring(0, version.LastIndexOf('.'));
				
				return version;
			}
		}
	}
}
