// Stand-in for Unity's WWWForm: url-encoded fields, or a multipart body once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps fields in the order they are added. Adding any binary data switches both headers and
    /// data to multipart for the whole form, with one boundary fixed when the form is created.
    /// </summary>
    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) { fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            multipart = true;
            fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                var body = new MemoryStream();
                if (!multipart)
                {
                    var parts = new List<string>();
                    foreach (var f in fields) parts.Add(Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)));
                    Write(body, string.Join("&", parts));
                    return body.ToArray();
                }
                foreach (var f in fields)
                {
                    var head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"";
                    head += f.fileName != null ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime : "\r\nContent-Type: text/plain; charset=\"utf-8\"";
                    Write(body, head + "\r\n\r\n");
                    body.Write(f.data ?? new byte[0]);
                    Write(body, "\r\n");
                }
                Write(body, "--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }

        internal static void Write(Stream s, string text) { s.Write(Encoding.UTF8.GetBytes(text)); }
    }
}
