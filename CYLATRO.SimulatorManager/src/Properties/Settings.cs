using System.Configuration;

namespace CYLATRO.SimulatorManager.Properties
{
	/// <summary>
	/// The program's settings (SimulatorManager.exe.config).
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>
		/// Above 0, large per-point results are stored as binary data in chunks.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("1")]
		public int WriteDataToBlob
		{
			get { return (int)this["WriteDataToBlob"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("65536")]
		public int WriteDataBlobChunkSize
		{
			get { return (int)this["WriteDataBlobChunkSize"]; }
		}

		/// <summary>
		/// 1 writes the legacy text results as UTF-16.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("0")]
		public int WriteOutLegacyFilesAsUnicode
		{
			get { return (int)this["WriteOutLegacyFilesAsUnicode"]; }
		}
	}
}
