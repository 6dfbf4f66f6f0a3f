/*
 * Wraps FTP operations against one host with fixed credentials: creating a directory, downloading,
 * uploading, deleting, reading a file size and listing a directory. Each public method builds a
 * fresh FtpWebRequest for the host joined to the given path with a slash, sets credentials, binary
 * mode and keep-alive, picks the FTP method, and runs the request to completion before returning.
 * The request, response and stream are held in instance fields that every call overwrites, so
 * calls on one instance must not overlap. All methods except Upload catch exceptions and write
 * them to the console instead of throwing, returning an empty result where one is expected.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;

public class Ftp
{
    /// <summary>
    /// Prefix for every request URI, with each path argument appended after a slash; it must use
    /// the ftp scheme, because the cast to FtpWebRequest fails for other URI schemes.
    /// </summary>
    private readonly string _host;
    private readonly string _user;
    private readonly string _pass;
    private FtpWebRequest _ftpRequest;
    private FtpWebResponse _ftpResponse;
    private Stream _ftpStream;
    /// <summary>
    /// Chunk size for the copy loops in Download and Upload; a larger file is moved in several
    /// reads.
    /// </summary>
    private const int _bufferSize = 2048;

    public Ftp(string hostIP, string userName, string password)
    {
        _host = hostIP;
        _user = userName;
        _pass = password;
    }

    public void CreateDirectory(string newDirectory)
    {
        try
        {
            _ftpRequest = (FtpWebRequest)WebRequest.Create(_host + "/" + newDirectory);
            _ftpRequest.Credentials = new NetworkCredential(_user, _pass);
            _ftpRequest.UseBinary = true;
            // Passive mode has the client open the data connection; Upload is the only method here
            // that switches to active mode.
            _ftpRequest.UsePassive = true;
            _ftpRequest.KeepAlive = true;
            _ftpRequest.Method = WebRequestMethods.Ftp.MakeDirectory;
            // GetResponse sends the command and blocks until the server answers; a failure status
            // surfaces as a WebException, caught below.
            _ftpResponse = (FtpWebResponse)_ftpRequest.GetResponse();
            _ftpResponse.Close();
            _ftpRequest = null;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }
    }

    public void Download(string remoteFile, string localFile)
    {
        try
        {
            _ftpRequest = (FtpWebRequest)WebRequest.Create(_host + "/" + remoteFile);
            _ftpRequest.Credentials = new NetworkCredential(_user, _pass);
            _ftpRequest.UseBinary = true;
            _ftpRequest.UsePassive = true;
            _ftpRequest.KeepAlive = true;
            _ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
            _ftpResponse = (FtpWebResponse)_ftpRequest.GetResponse();
            _ftpStream = _ftpResponse.GetResponseStream();
            // FileMode.Create truncates an existing local file, so an interrupted download can
            // leave it empty or partial.
            FileStream localFileStream = new FileStream(localFile, FileMode.Create);
            byte[] byteBuffer = new byte[_bufferSize];
            // The first read happens before the loop; a Read returning 0 marks the end of the
            // remote file, so an empty remote file yields an empty local one.
            int bytesRead = _ftpStream.Read(byteBuffer, 0, _bufferSize);
            try
            {
                while (bytesRead > 0)
                {
                    localFileStream.Write(byteBuffer, 0, bytesRead);
                    bytesRead = _ftpStream.Read(byteBuffer, 0, _bufferSize);
                }
            }
            catch (Exception ex)
            {
                // A failure mid-copy is logged and the streams are still closed below, leaving the
                // local file with whatever bytes arrived.
                Console.WriteLine(ex.ToString());
            }
            localFileStream.Close();
            _ftpStream.Close();
            _ftpResponse.Close();
            _ftpRequest = null;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }
    }

    public void Upload(string remoteFile, string localFile)
    {
        Debug.Log(string.Format("Create an FTP Request {0}", _host + "/" + remoteFile));
        _ftpRequest = (FtpWebRequest)WebRequest.Create(_host + "/" + remoteFile);
        Debug.Log("Log in to the FTP Server with the User Name and Password Provided");
        _ftpRequest.Credentials = new NetworkCredential(_user, _pass);
        _ftpRequest.UseBinary = true;
        // Active mode: the server connects back to the client for the data channel.
        _ftpRequest.UsePassive = false;
        _ftpRequest.KeepAlive = true;
        _ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;
        // Opening the request stream starts the transfer; there is no try around this setup, so
        // connection, credential and local file errors propagate to the caller.
        _ftpStream = _ftpRequest.GetRequestStream();
        FileStream localFileStream = File.Open(localFile,FileMode.Open);
        byte[] byteBuffer = new byte[_bufferSize];
        int bytesSent = localFileStream.Read(byteBuffer, 0, _bufferSize);
        Debug.LogWarning(string.Format("$$$$$$$$$$$$$ byteBuffer.Length  {0}" , byteBuffer.Length));
        try
        {
            // Copies the local file in buffer-size chunks until Read returns 0; a write failure is
            // logged and the loop ends.
            while (bytesSent != 0)
            {
                _ftpStream.Write(byteBuffer, 0, bytesSent);
                bytesSent = localFileStream.Read(byteBuffer, 0, _bufferSize);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }
        localFileStream.Close();
        // Closing the request stream ends the upload data; this method never reads a response.
        _ftpStream.Close();
        _ftpRequest = null;
    }

    public void Delete(string deleteFile)
    {
        try
        {
            _ftpRequest = (FtpWebRequest)WebRequest.Create(_host + "/" + deleteFile);
            _ftpRequest.Credentials = new NetworkCredential(_user, _pass);
            _ftpRequest.UseBinary = true;
            _ftpRequest.UsePassive = true;
            _ftpRequest.KeepAlive = true;
            _ftpRequest.Method = WebRequestMethods.Ftp.DeleteFile;
            _ftpResponse = (FtpWebResponse)_ftpRequest.GetResponse();
            _ftpResponse.Close();
            _ftpRequest = null;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }
    }

    public string GetFileSize(string fileName)
    {
        try
        {
            _ftpRequest = (FtpWebRequest)WebRequest.Create(_host + "/" + fileName);
            _ftpRequest.Credentials = new NetworkCredential(_user, _pass);
            _ftpRequest.UseBinary = true;
            _ftpRequest.UsePassive = true;
            _ftpRequest.KeepAlive = true;
            _ftpRequest.Method = WebRequestMethods.Ftp.GetFileSize;
            _ftpResponse = (FtpWebResponse)_ftpRequest.GetResponse();
            _ftpStream = _ftpResponse.GetResponseStream();
            StreamReader ftpReader = new StreamReader(_ftpStream);
            // Starts from the response's ContentLength as text; if the server sends a body, its
            // full text replaces that value. Example: ContentLength 1024 with an empty body
            // returns "1024".
            string fileInfo = _ftpResponse.ContentLength.ToString();
            try
            {
                while (ftpReader.Peek() != -1)
                {
                    fileInfo = ftpReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            ftpReader.Close();
            _ftpStream.Close();
            _ftpResponse.Close();
            _ftpRequest = null;
            return fileInfo;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }
        // Reached only when an exception escaped the steps above; callers get an empty string
        // rather than null.
        return string.Empty;
    }

    public string[] DirectoryListSimple(string directory)
    {
        try
        {
            _ftpRequest = (FtpWebRequest)WebRequest.Create(_host + "/" + directory);
            _ftpRequest.Credentials = new NetworkCredential(_user, _pass);
            _ftpRequest.UseBinary = true;
            _ftpRequest.UsePassive = true;
            _ftpRequest.KeepAlive = true;
            _ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
            _ftpResponse = (FtpWebResponse)_ftpRequest.GetResponse();
            _ftpStream = _ftpResponse.GetResponseStream();
            StreamReader ftpReader = new StreamReader(_ftpStream);
            string directoryRaw = null;
            try
            {
                while (ftpReader.Peek() != -1)
                {
                    // Each listing line gets a trailing '|', so lines "a" and "b" become "a|b|"
                    // and split into "a", "b" and a final empty string.
                    directoryRaw += ftpReader.ReadLine() + "|";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            ftpReader.Close();
            _ftpStream.Close();
            _ftpResponse.Close();
            _ftpRequest = null;
            try
            {
                // If the listing had no lines, directoryRaw is still null and Split throws; that
                // is caught, and the method falls through to return a single empty string.
                string[] directoryList = directoryRaw.Split("|".ToCharArray());
                return directoryList;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }
        return new[] { string.Empty };
    }
}
