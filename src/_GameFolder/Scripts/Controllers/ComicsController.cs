/*
 * Plays the new-game comics and then starts the game scene. Awake loads the comics data, finds the
 * view and shows the first comics. The view's completion event, handled once, starts GameScene
 * through the LevelLoader. When nothing loads, the view is not shown and this component starts no
 * scene.
 */
using System.Collections.Generic;
using System.IO;
using GALMEZA.Patterns.Base;
using Comics.Data;
using GameUI.Comics;
using UnityEngine;

namespace Comics
{
  public class ComicsController : MonoBehaviour
  {
    /// <summary>
    /// The path begins with "/" because it is appended directly to persistentDataPath.
    /// </summary>
    private const string NEW_GAME_COMICS = "/NewGameComicsData.xml";
    private const string NEW_GAME_COMICS_RESOURCE_PATH = "Configurations/Comics/NewGameComicsData";
    private const string GAME_SCENE_NAME = "GameScene";
    
    [SerializeField] private LevelLoader _levelLoader;

    private ComicsUIView _view;

    private List<ComicsData> _comicsData = new List<ComicsData>();

    protected void Awake()
    {
      LoadData();

      _view = FindObjectOfType<ComicsUIView>();

      if (_comicsData != null && _comicsData.Count > 0)
      {
        _view.Show(_comicsData[0]);
        _view.OnComplete += OnCompleteShowComicsHandler;
      }
    }

    /// <summary>
    /// Выполняет попытку загрузки данных из документов игровой папки, затем из ресурсов сборки
    /// </summary>
    private void LoadData()
    {
      string path = Application.persistentDataPath + NEW_GAME_COMICS;

      ComicsData comicsData = null;

      // A file in persistent data takes precedence. If it is missing or deserialises to null, the
      // copy bundled in Resources is used.
      if (File.Exists(path))
      {
        comicsData = path.ReadXml<ComicsData>();
      }
      
      if(comicsData == null)
      {
        TextAsset data = Resources.Load<TextAsset>(NEW_GAME_COMICS_RESOURCE_PATH);
        comicsData = data.text.GetObjectFromXML<ComicsData>();
      }

      if (comicsData != null)
      {
        _comicsData.Add(comicsData);
      }
    }

    private void OnCompleteShowComicsHandler()
    {
      // Unsubscribing first makes the scene load happen only once.
      _view.OnComplete -= OnCompleteShowComicsHandler;
      _levelLoader.NewGame(GAME_SCENE_NAME);
    }
  }
}
