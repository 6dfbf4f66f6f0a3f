/*
 * Checks the remote config across two starts. With no save file it reports itself inited, answers
 * statistics_ip with its default and writes no file; a pair file written before the next start
 * then overrides that value, both through GetString and in SettedPairs.
 */
using System.IO;
using GALMEZA.Patterns.Base;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class RemoteConfigTests
    {
        [Fact]
        public void TheRemoteConfigAnswersItsDefaultsAndOnALaterStartTheValuesSavedBefore()
        {
            var saved = Application.persistentDataPath + FirebaseRemoteConfigTest.SAVE_PATH;
            File.Delete(saved);
            EngineLoop.Reset();
            var config = FirebaseRemoteConfigTest.Instance;
            RunFrames(2);

            Assert.True(FirebaseRemoteConfigTest.IsInited);
            Assert.Equal("http://203.0.113.11", FirebaseRemoteConfigTest.GetString("statistics_ip"));
            Assert.False(File.Exists(saved));

            XmlSerial.WriteXml(saved, new PairArray(new[] { new Pair("statistics_ip", "http://127.0.0.1:5080") }), false);
            EngineLoop.Reset();
            config = FirebaseRemoteConfigTest.Instance;
            RunFrames(2);
            // Removed once the frames have run, so the asserts below read what was loaded and no
            // file reaches later tests.
            File.Delete(saved);

            Assert.Equal("http://127.0.0.1:5080", FirebaseRemoteConfigTest.GetString("statistics_ip"));
            Assert.Equal("http://127.0.0.1:5080", config.SettedPairs[0].value);
        }
    }
}
