using System;
using System.IO;
using UnityEngine;

namespace Core
{
    // Keeps one log file per run of the game in the data folder; the previous run's file is kept beside it.
    public class LogManager
    {
        private const string LogFileName = "game.log";
        private const string PreviousLogFileName = "game_previous.log";

        public LogManager()
        {
            var logPath = Path.Combine(Application.persistentDataPath, LogFileName);
            if (File.Exists(logPath))
            {
                File.Copy(logPath, Path.Combine(Application.persistentDataPath, PreviousLogFileName), true);
            }

            File.WriteAllText(logPath, $"{DateTime.UtcNow:u} v.{Application.version} started{Environment.NewLine}");
        }
    }
}
