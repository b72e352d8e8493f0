/*
 * Streams an HTTP response into a file that the constructor opens at its current end and Dispose
 * closes. The content-length callback, the per-chunk ReceiveData and CompleteContent share that
 * stream and the byte counters.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace SelbeRix
{
    /// <summary>
    /// Downloads into a file, resuming after what an earlier attempt left there (a Range request).
    /// A server that answers the whole file (200 instead of 206) restarts it from empty.
    /// Sizes are in MB, the speed in KB/s over the last second or more.
    /// </summary>
    public class DownloadHandlerFileRange : DownloadHandlerScript
    {
        private const float MB = 1024f * 1024f;

        private UnityWebRequest _request;
        private FileStream _stream;
        private long _startSize;
        private long _received;
        private long _contentLength;
        private float _lastDataTime;
        private float _speedWindowStart;
        private long _speedWindowBytes;
        private float _speed;

        /// <summary>
        /// The 64 KB buffer handed to the base is reused for chunks, so ReceiveData must read only
        /// the first dataLength bytes of data.
        /// </summary>
        public DownloadHandlerFileRange(string path, UnityWebRequest request) : base(new byte[64 * 1024])
        {
            _request = request;
            FileUtility.TryCreateParentDirectory(path);
            _stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
            // Seeking to the end both measures what an earlier attempt left and places the write
            // position after it; a 3 MB leftover sends Range bytes=3145728-.
            _startSize = _stream.Seek(0, SeekOrigin.End);
            if (_startSize > 0)
            {
                request.SetRequestHeader("Range", string.Format("bytes={0}-", _startSize));
            }
            _lastDataTime = _speedWindowStart = Time.realtimeSinceStartup;
        }

        public float IdleTime { get { return Time.realtimeSinceStartup - _lastDataTime; } }
        public float CurFileSize { get { return (_startSize + _received) / MB; } }
        public float TotalFileSize { get { return (_startSize + _contentLength) / MB; } }
        public float DownloadSpeed { get { return _speed; } }

        protected override void ReceiveContentLengthHeader(ulong contentLength)
        {
            // A 200 means the server ignored the Range and sends the whole file, so the leftover
            // is truncated and writing restarts at offset 0.
            if (_startSize > 0 && _request.responseCode == 200)
            {
                _stream.SetLength(0);
                _startSize = 0;
            }
            _contentLength = (long)contentLength;
        }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            if (data == null || dataLength <= 0)
                return false;
            _stream.Write(data, 0, dataLength);
            _received += dataLength;
            _speedWindowBytes += dataLength;
            float now = Time.realtimeSinceStartup;
            _lastDataTime = now;
            if (now - _speedWindowStart >= 1f)
            {
                // Speed updates only when a window of at least one second closes: 300 KB over 1.2
                // s gives 250 KB/s, and it stays 0 until the first window ends.
                _speed = _speedWindowBytes / 1024f / (now - _speedWindowStart);
                _speedWindowStart = now;
                _speedWindowBytes = 0;
            }
            return true;
        }

        protected override float GetProgress()
        {
            // Progress covers this response only: resumed at 3 of 5 MB, after 1 more MB it is 0.5
            // while CurFileSize reports 4.
            return _contentLength <= 0 ? 0f : (float)_received / _contentLength;
        }

        protected override void CompleteContent()
        {
            _stream.Flush();
        }

        public override void Dispose()
        {
            _stream.Dispose();
            base.Dispose();
        }
    }
}
