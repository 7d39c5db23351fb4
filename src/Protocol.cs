using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// The packets of the web server: a ToServer packet goes as a form body, a ToClient packet is read from
/// the server's JSON answer.
/// </summary>
public class Protocol
{
	public class ToServer
	{
		/// <summary>
		/// Asks whether this app version may play.
		/// </summary>
		public class CheckVersion : Packet.ISerializable
		{
			public string version = Constants.APP_VERSION;

			public byte[] GetBytes()
			{
				return Encoding.UTF8.GetBytes("version=" + System.Uri.EscapeDataString(version));
			}

			public int GetSize()
			{
				return GetBytes().Length;
			}
		}
	}

	public class ToClient
	{
		/// <summary>
		/// 0 when the version may play; otherwise the server's code and why.
		/// </summary>
		public class CheckVersion
		{
			public int responseCode;
			public string responseMessage;

			/// <summary>
			/// Reads {"responseCode":N,"responseMessage":"..."}; a missing code reads as -1.
			/// </summary>
			public static CheckVersion Parse(string json)
			{
				CheckVersion answer = new CheckVersion();
				Match code = Regex.Match(json, "\"responseCode\"\\s*:\\s*(-?\\d+)");
				Match message = Regex.Match(json, "\"responseMessage\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"");
				answer.responseCode = code.Success ? int.Parse(code.Groups[1].Value) : -1;
				answer.responseMessage = message.Success ? Regex.Unescape(message.Groups[1].Value) : json;
				return answer;
			}
		}
	}
}
