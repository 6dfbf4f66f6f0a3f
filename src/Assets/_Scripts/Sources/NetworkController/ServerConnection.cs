/*
 * Runs a framed request-reply exchange over one TCP socket. Send writes each command with its
 * length prefix and queues it. Poll, called once a frame, reads only what has arrived without
 * blocking, cuts whole frames out of the receive buffer and gives each to the oldest waiting
 * command. Close resets the socket, the queue and the buffer together, so replies never pair with
 * commands from an earlier connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

/// <summary>
/// Соединение с игровым сервером. Каждое сообщение в обе стороны: 4 байта длины, затем строка команды JSON
/// или байты команды (первый байт -- код команды). Сервер отвечает на команды по порядку;
/// каждый ответ передаётся команде, которая его ждёт.
/// </summary>
public class ServerConnection
{
    /// <summary>
    /// Says whether the reply goes to the command as bytes or as a JSON string.
    /// </summary>
    private struct WaitingCommand
    {
        public CommandProcessor Command;
        public bool IsBinary;
    }

    private TcpClient _client;
    private NetworkStream _stream;
    private readonly Queue<WaitingCommand> _waiting = new Queue<WaitingCommand>();
    private byte[] _received = new byte[0];

    /// <summary>
    /// Сервер отказал в команде или ответ не удалось разобрать
    /// </summary>
    public event Action<CommandProcessor, CommandProcessor.ERROR_CODE> OnCommandError;

    public bool IsConnected
    {
        // Connected reflects the socket's state as of its last operation, so a dropped link may
        // show only after Poll fails.
        get { return _client != null && _client.Connected; }
    }

    public void Connect(string host, int port)
    {
        // Connecting again first drops the old socket and everything waiting on it.
        Close();
        try
        {
            _client = new TcpClient();
            _client.NoDelay = true;
            // Blocks until connected or failed; on failure the client is closed and IsConnected
            // stays false.
            _client.Connect(host, port);
            _stream = _client.GetStream();
        }
        catch (SocketException e)
        {
            Debug.LogWarning("Game server " + host + ":" + port + " is not reachable: " + e.Message);
            Close();
        }
    }

    public void Close()
    {
        if (_client != null)
        {
            _client.Close();
        }
        _client = null;
        _stream = null;
        _waiting.Clear();
        _received = new byte[0];
    }

    public void SendCommand(CommandProcessor command)
    {
        Send(command, Encoding.UTF8.GetBytes(command.CreateCommand(command)), false);
    }

    public void SendCommand(CommandProcessor command, MemoryStream data)
    {
        Send(command, data.ToArray(), true);
    }

    private void Send(CommandProcessor command, byte[] payload, bool isBinary)
    {
        if (!IsConnected)
        {
            throw new InvalidOperationException("Not connected to the game server");
        }
        byte[] length = ConversionRules.IntToBytes(payload.Length);
        _stream.Write(length, 0, length.Length);
        _stream.Write(payload, 0, payload.Length);
        // Queued after writing, in send order, because replies are matched by that order alone.
        _waiting.Enqueue(new WaitingCommand { Command = command, IsBinary = isBinary });
    }

    /// <summary>
    /// Забрать пришедшие ответы и передать их командам
    /// </summary>
    public void Poll()
    {
        if (_client == null)
        {
            return;
        }
        try
        {
            int available = _client.Available;
            // readable with nothing to read: the server has closed the connection
            if (available == 0 && _client.Client.Poll(0, SelectMode.SelectRead) && (available = _client.Available) == 0)
            {
                Debug.LogWarning("Game server closed the connection");
                Close();
                return;
            }
            if (available > 0)
            {
                byte[] chunk = new byte[available];
                // Read can return fewer bytes than asked for, so only the bytes read are appended.
                int read = _stream.Read(chunk, 0, available);
                int old = _received.Length;
                Array.Resize(ref _received, old + read);
                Array.Copy(chunk, 0, _received, old, read);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Game server connection lost: " + e.Message);
            Close();
            return;
        }

        byte[] message;
        while (TakeMessage(out message))
        {
            HandOn(message);
        }
    }

    private bool TakeMessage(out byte[] message)
    {
        message = null;
        if (_received.Length < 4)
        {
            return false;
        }
        // With 10 bytes buffered and a length of 4, bytes 4 to 7 become the message and the last 2
        // stay for the next frame.
        int length = ConversionRules.GetIntFromBytes(_received, 0);
        if (_received.Length < 4 + length)
        {
            return false;
        }
        message = new byte[length];
        Array.Copy(_received, 4, message, 0, length);
        byte[] rest = new byte[_received.Length - 4 - length];
        Array.Copy(_received, 4 + length, rest, 0, rest.Length);
        _received = rest;
        return true;
    }

    private void HandOn(byte[] message)
    {
        // A reply with no waiting command is dropped, and the queue stays empty.
        if (_waiting.Count == 0)
        {
            Debug.LogWarning("Game server sent a reply that no command waits for");
            return;
        }
        WaitingCommand waiting = _waiting.Dequeue();
        bool processed;
        if (waiting.IsBinary)
        {
            // Binary replies skip the header check and go straight to the command.
            processed = waiting.Command.ProcessCommand(message);
        }
        else
        {
            string line = Encoding.UTF8.GetString(message);
            ServerReply reply = JsonUtility.FromJson<ServerReply>(line);
            // The header is read first; a non-zero error code is reported as that ERROR_CODE, and
            // the command never sees the reply.
            if (reply == null || reply.error != 0)
            {
                Report(waiting.Command, reply == null ? CommandProcessor.ERROR_CODE.JSON_ERROR_REQUEST : (CommandProcessor.ERROR_CODE)reply.error);
                return;
            }
            processed = waiting.Command.ProcessCommand(line);
        }
        // A command that returns false is reported as DATA_FAIL.
        if (!processed)
        {
            Report(waiting.Command, CommandProcessor.ERROR_CODE.DATA_FAIL);
        }
    }

    private void Report(CommandProcessor command, CommandProcessor.ERROR_CODE error)
    {
        Debug.LogWarning("Game server: command " + command.CommandName + " failed: " + error);
        if (OnCommandError != null)
        {
            OnCommandError(command, error);
        }
    }
}
