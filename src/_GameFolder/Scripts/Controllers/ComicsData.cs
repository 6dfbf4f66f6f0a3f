/*
 * Comics data read from XML: a type plus an ordered list of slides. A slide id is used directly as
 * its position in Slides.
 */
using System.Collections.Generic;
using GameUI.Comics;
using UnityEngine;

namespace Comics.Data
{
  public class ComicsData
  {
    public ComicsDataType DataType;
    public List<ComicsSlideData> Slides;
    
    public ComicsSlideData GetSlide(int id)
    {
      if (IsSlideExist(id))
      {
        // Ids outside [0, Count) return null.
        return Slides[id];
      }

      return null;
    }

    public bool IsSlideExist(int id)
    {
      return id >= 0 && id < Slides.Count;
    }

    public bool IsComplete(int id)
    {
      // With three slides, ids 3 and up count as complete.
      return id >= Slides.Count;
    }
  }

  public sealed class ComicsSlideData
  {
    public int ID;
    public string ImageResource;
    public string LocalizationKey;
    public float TypingSpeed;
    public float FontScaleFactor;
    public float WaitTime;
    public ComicsElementPositionType PositionType;

    public Sprite GetSprite()
    {
      // The sprite is loaded from Resources by path on every call.
      return Resources.Load<Sprite>(ImageResource);
    }
  }
}
