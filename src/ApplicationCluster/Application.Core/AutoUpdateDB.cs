/*
 * Serves update metadata and test data to remote clients from a Packages folder under the
 * application base directory. Both paths are fixed in the constructor. CheckVersionInfo reads
 * Version.xml from that folder, GetPackagePath joins a package name onto the folder, and
 * DownloadTest fills a buffer from one shared random generator.
 */
using System;
using System.IO;
using System.Reflection;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.Utils.Common;
using PELDEBEX.Library.Version;

namespace PELDEBEX.ServerCluster.Application{
	public class AutoUpdateDB : MarshalByRefObject, IAutoUpdateDB{
		private readonly FastRandom _fastRandom;
		private readonly string _packagePath;
		private readonly string _versionFilePath;

		public AutoUpdateDB()
		{
			_fastRandom = new FastRandom();
			string appPath = AppDomain.CurrentDomain.BaseDirectory;
			_packagePath = Path.Combine(appPath, "Packages");
			_versionFilePath = Path.Combine(_packagePath, "Version.xml");
		}

		public override object InitializeLifetimeService()
		{
			//persist indefinitely
			return null;
		}

		/// <summary>
		/// Returns null if the folder or file is missing, the XML cannot be read, or the stored
		/// version is not strictly newer; an equal version also gives null.
		/// </summary>
		public VersionInfo CheckVersionInfo(VersionInfo current)
		{
			if(!Directory.Exists(_packagePath)){
				return null;
			}
			if(!File.Exists(_versionFilePath)){
				return null;
			}
			VersionInfo clientVersionInfo;
			try{
				clientVersionInfo = XmlDataClass.FromXmlFile<VersionInfo>(_versionFilePath);
			}
			catch{
				return null;
			}
			if(clientVersionInfo == null){
				return null;
			}
			if(clientVersionInfo.CompareTo(current) > 0){
				return clientVersionInfo;
			}
			return null; 
		}

		public string GetPackagePath(string package)
		{
			return Path.Combine(_packagePath, package);
		}

		public byte[] DownloadTest(int size)
		{
			// 1048576 itself is allowed; a negative size makes the array allocation throw
			// OverflowException.
			if(size > 1024 * 1024){
				throw new ApplicationException("Max allowed size is 1048576");
			}
			var result = new byte[size];
			_fastRandom.NextBytes(result);
			return result;
		}
	}
}
