/*
 * Holds descriptive device fields as settable strings; platform, version and model are read from
 * the device-info plugin when an instance is created, and every other field starts as an empty
 * string.
 */
using System;
using Plugin.DeviceInfo;

namespace norriTo
{
	public class ClassDevice
	{
		public string strOS { get; set; } = CrossDeviceInfo.Current.Platform.ToString();	// by plugin
		public string strIdiom { get; set; } = "";
		public string strDeviceUID { get; set; } = "";
		public string strDeviceToken { get; set; } = "";
		public string strDeviceTokenOld { get; set; } = "";
		public string strVersion { get; set; } = CrossDeviceInfo.Current.Version;           // by plugin
		public string strModel { get; set; } = CrossDeviceInfo.Current.Model;               // by plugin
		public string strRemark { get; set; } = "";
		public string strLanguage { get; set; } = "";
	}
}
