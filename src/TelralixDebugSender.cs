/*
 * Defines the upload hook the debug system calls with a file name and text, plus an FTP
 * implementation that sends the text as a UTF-8 file upload.
 */
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

public abstract class TelralixDebugSender : MonoBehaviour
{
	public abstract void SendData(string fileName, string data);
}

public class TelralixDebugSenderFTP : TelralixDebugSender
{
	public string FTP_AddressWhenEditor = "ftp://debug-upload.example/";
	public string FTP_AddressWhenDevice = "ftp://debug-upload.example/";
	public string FTP_Username = "<FTP_USERNAME>";
	public string FPT_Password = "<FTP_PASSWORD>";

	/// <summary>
	/// Returns the device address in every case; the editor address field is not read here.
	/// </summary>
	public string FTP_Address
	{
		get
		{
			return FTP_AddressWhenDevice;
		}
	}

	/// <summary>
	/// The call blocks on the network, in GetRequestStream and then GetResponse, for up to 10 s per
	/// request. Exceptions are not caught and pass to the caller.
	/// </summary>
	public override void SendData(string fileName, string data)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(data);
		var request = (FtpWebRequest) WebRequest.Create(FTP_Address + "/" + fileName);
		request.Timeout = 10000;
		request.Method = WebRequestMethods.Ftp.UploadFile;
		request.ContentLength = bytes.Length;
		request.Credentials = new NetworkCredential(FTP_Username, FPT_Password);

		Stream stream = request.GetRequestStream();
		stream.Write(bytes, 0, bytes.Length);
		stream.Close();

		var response = request.GetResponse();

		response.Close();
	}
}
