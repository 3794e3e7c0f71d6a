/*
 * Holds one audio recording's remark, unique id, file name, time and wave bytes, each with a
 * non-null default.
 */
using System;

using Xamarin.Forms;
using System.Xml.Serialization;
using Plugin.DeviceInfo;

namespace norriTo
{
  public class ClassAudioRecording
  {
    public string strRemark { get; set; } = "";
    public string strRecUid { get; set; } = "";
    public string strFilename { get; set; } = "";
    public DateTime dateRecordingDate { get; set; } = DateTime.Now;
    /// <summary>
    /// The default is a one-byte array, not an empty one.
    /// </summary>
    public byte[] byteWaveData { get; set; } = new byte[1];
  }

} // ns
