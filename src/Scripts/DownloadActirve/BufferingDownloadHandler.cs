/*
 * Collects an HTTP download for UnityWebRequest into a byte array, then either reads it as a short
 * decimal file size or loads it as an AssetBundle. Unity calls ReceiveContentLength, then
 * ReceiveData for each chunk, then CompleteContent. _buffer is either supplied through
 * DownloadBuffer or allocated from the content length, and _startPos is its write cursor. A bundle
 * is loaded only once the bytes written equal FileSize.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BufferingDownloadHandler : DownloadHandlerScript
{
    private byte[] _buffer;
    private ulong _startPos;
    private AssetBundle _downLoadedAssetBundle;

    public BufferingDownloadHandler()
    {
    }

    /// <summary>
    /// The buffer is handed to DownloadHandlerScript as its receive buffer, which is separate from
    /// _buffer, where the data is kept.
    /// </summary>
    public BufferingDownloadHandler(byte[] buffer) : base(buffer)
    {
    }

    public byte[] DownloadBuffer {
        get { return _buffer; }
        set { _buffer = value; }
    }

    public ulong StartPos {
        get { return _startPos; }
        set { _startPos = value; }
    }

    public AssetBundle DownloadedAssetBundle {
        get { return _downLoadedAssetBundle; }
        set { _downLoadedAssetBundle = value; }
    }
    
    public int ContentLength { get; private set; }

    public string DownloadKey { get; set; }

    public bool FileSizeReceived { get; set; }

    public int FileSize { get; set; }

    public int TotalDownloadedBytes { get; set; }
    

    protected override byte[] GetData()
    {
        return null;
    }

    protected override bool ReceiveData(byte[] downloadedBytes, int dataLength)
    {
        if (downloadedBytes == null || downloadedBytes.Length < 1)
        {
            return false;
        }

        // Rejects a chunk that would run past the end of _buffer, and returning false makes Unity
        // stop the download. With a 100-byte buffer, _startPos 90 and 20 incoming bytes, 20
        // exceeds the remaining 10, so the chunk is refused.
        if (_buffer == null
            || dataLength < 0
            || dataLength > downloadedBytes.Length
            || _startPos > (ulong)_buffer.Length
            || (ulong)dataLength > (ulong)_buffer.Length - _startPos)
        {
            return false;
        }

        // The checks above keep _startPos within the buffer, so the int cast stays in range.
        System.Buffer.BlockCopy(downloadedBytes, 0, _buffer, (int)_startPos, dataLength);

        _startPos += (ulong)dataLength;
        TotalDownloadedBytes += dataLength;

        return true;
    }

    protected override void CompleteContent()
    {
        Debug.Log("###### Download Complete! " + DownloadKey);

        // A buffer shorter than 10 bytes is read as decimal digits of a size: the bytes
        // '1','2','3','4' become the string "1234" and FileSize 1234.
        if (_buffer.Length < 10)
        {
            string forFileSize = string.Empty;
            foreach (byte b in _buffer)
            {
                char toChar = System.Convert.ToChar(b);
                forFileSize += toChar;
            }

            Debug.Log("File Size got : " + forFileSize);

            FileSize = System.Convert.ToInt32(forFileSize);
            FileSizeReceived = true;
        }
        else if ((long)_startPos == FileSize)
        {
            // The bundle is loaded only when exactly FileSize bytes were written; otherwise
            // DownloadedAssetBundle is left unchanged.
            DownloadedAssetBundle = AssetBundle.LoadFromMemory(_buffer);
        }
    }

    protected override void ReceiveContentLength(int contentLength)
    {
        Debug.Log("###### ReceiveContentLength : " + contentLength);
        ContentLength = contentLength;

        // A buffer supplied beforehand is kept, so its size, not the content length, limits what
        // ReceiveData accepts.
        if (_buffer == null)
        {
            _buffer = new byte[contentLength];
            _startPos = 0;
        }

        // Only replies longer than 10 bytes mark their key, matching the size check in
        // CompleteContent, and only keys already present in IsFirstDownload are changed.
        if (DownloadKey != null 
            && AssetBundles.AssetBundleManager.IsFirstDownload != null 
            && contentLength > 10
            && AssetBundles.AssetBundleManager.IsFirstDownload.ContainsKey(DownloadKey))
        {
            AssetBundles.AssetBundleManager.IsFirstDownload[DownloadKey] = true;
        }

    }
}
