// Stand-in for the Unity engine: WWWForm, form fields encoded as Unity does (url-encoded, or multipart when binary data is added).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<(string name, byte[] content, string fileName, string mimeType)> fields = new List<(string, byte[], string, string)>();
		readonly string boundary = "form-" + Guid.NewGuid().ToString("N");
		bool multipart;

		/// <summary>
		/// The value is always encoded as UTF-8; Unity's WWWForm also has an AddField overload that
		/// takes an Encoding, which this stub does not have.
		/// </summary>
		public void AddField(string fieldName, string value)
		{
			fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream");
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			multipart = true;
			fields.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> result = new Dictionary<string, string>();
				result["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
				return result;
			}
		}

		public byte[] data
		{
			get
			{
				if (!multipart)
				{
					List<string> pairs = new List<string>();
					foreach (var field in fields)
						pairs.Add(Uri.EscapeDataString(field.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(field.content)));
					return Encoding.UTF8.GetBytes(string.Join("&", pairs));
				}
				MemoryStream stream = new MemoryStream();
				foreach (var field in fields)
				{
					string disposition = "Content-Disposition: form-data; name=\"" + field.name + "\"" + (field.fileName != null ? "; filename=\"" + field.fileName + "\"" : "");
					Write(stream, "--" + boundary + "\r\n" + disposition + "\r\nContent-Type: " + field.mimeType + "\r\n\r\n");
					stream.Write(field.content, 0, field.content.Length);
					Write(stream, "\r\n");
				}
				Write(stream, "--" + boundary + "--\r\n");
				return stream.ToArray();
			}
		}

		static void Write(MemoryStream stream, string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			stream.Write(b, 0, b.Length);
		}
	}
}
