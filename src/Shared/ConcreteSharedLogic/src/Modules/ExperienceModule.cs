/*
 * Tracks accumulated experience points and derives the level from a level-to-threshold table
 * rebuilt from ExperienceDef definitions whenever state is set. XP arrives through AddXPByReason
 * or the AddExp command. Both push an update event, then compare the new level with a cached one,
 * emitting level-up events and resetting player stats when it changes.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using SharedLogic;
using SharedLogic.Core;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.SharedLogic.src.Core;

namespace ConcreteSharedLogic.Modules
{
  [MessagePackObject]
  public class Experience
  {
    [Key(0)] public SafeFloat XP;

    [Key(1)] public long LastExpGettingTime;
  }

  public class ExperienceModule : ModuleBase<Experience>
  {
    private int _currentLevel;
    private List<ExperienceDef> _experience;
    /// <summary>
    /// Maps a level number to the absolute XP needed to reach it.
    /// </summary>
    private Dictionary<int, int> _lvlToExpMap;

    public ExperienceModule(SharedLogicCore sharedLogic) : base(sharedLogic)
    {
    }

    public float GetXP()
    {
      return State.XP.Value;
    }
    
    public long GetLastTimestamp()
    {
      return State.LastExpGettingTime;
    }
    
    public int GetLvl()
    {
      var result = 0;
      // Levels are scanned upward from 1, stopping at the first missing level or unmet threshold,
      // so levels must be contiguous; with thresholds 1:0, 2:100, 3:250 and XP 120 the result is
      // 2.
      for (var lvl = 1; lvl < Int32.MaxValue; lvl++)
      {
        if (!_lvlToExpMap.ContainsKey(lvl) || (_lvlToExpMap[lvl] > State.XP.Value))
          break;
        result = lvl;
      }

      return result;
    }

    public bool IsMaxLvl()
    {
      var lvl = GetLvl();
      return !_lvlToExpMap.ContainsKey(lvl + 1);
    }

    public int XpForLevel(int lvl)
    {
      if (!_lvlToExpMap.ContainsKey(lvl))
        throw new ArgumentOutOfRangeException(nameof(lvl));
      return _lvlToExpMap[lvl];
    }

    public int ExpToNextLvl()
    {
      var lvl = GetLvl();
      // Returns the absolute XP threshold of the next level, not the amount still needed, or -1 at
      // max level.
      return !_lvlToExpMap.ContainsKey(lvl + 1) ? -1 : _lvlToExpMap[lvl + 1];
    }


    protected override void AfterSetState()
    {
      base.AfterSetState();
      _experience = Definitions.GetAll<ExperienceDef>();
      _lvlToExpMap = new Dictionary<int, int>();
      // Dictionary.Add throws if two definitions share a level.
      foreach (var expdef in _experience) _lvlToExpMap.Add(expdef.Lvl, expdef.XpAbs);
      // Seeding the cache from loaded XP keeps CheckForNewLevel from firing level-ups for levels
      // already reached.
      _currentLevel = GetLvl();
    }

    protected override void MakeDefaultStateProtected()
    {
      State = new Experience
      {
        XP = new SafeFloat()
      };
      State.XP.Value = 0;
    }

    internal void AddXPByReason(int count)
    {
      State.XP.Value += count;
      State.LastExpGettingTime = SharedTime.GetTimestamp(true);
      SharedLogic.EventManager.PushEvent(new XPUpdateEvent());
      CheckForNewLevel();
    }
    
    [SharedLogicCommand]
    internal void AddExp(int counter)
    {
      // At max level the added XP is discarded.
      if (ExpToNextLvl() == -1)
        return;

      State.XP.Value += counter;
      SharedLogic.EventManager.PushEvent(new XPUpdateEvent());
      CheckForNewLevel();
    }

    private void CheckForNewLevel()
    {
      var lvl = GetLvl();
      if (lvl != _currentLevel)
      {
        // Pushes one event per level gained, so going from 2 to 4 pushes two.
        for (var i = 0; i < lvl - _currentLevel; i++)
          SharedLogic.EventManager.PushEvent(new LevelUpEvent());

        SharedLogic.Get<PlayerStatsModule>().Reset();
        _currentLevel = lvl;
      }
    }
  }
}
