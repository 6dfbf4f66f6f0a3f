/*
 * Text service on top of JsonDataService that returns loaded text unchanged; the one-argument
 * constructor defaults to loading from Resources.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Core
{
    public class TextDataService : JsonDataService<string>
    {
        public TextDataService(string fileName) : base(fileName, true) { }
        public TextDataService(string fileName, bool loadFromResources) : base(fileName, loadFromResources) { }

        protected override string OnTextAssetLoaded(string txt)
        {
            return txt;
        }
    }
}
