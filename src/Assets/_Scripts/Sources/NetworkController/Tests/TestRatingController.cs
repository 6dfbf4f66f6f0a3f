/*
 * Provides a test UI for RatingController. Buttons add default points to each rating type, and the
 * load button requests the leaderboard for the type picked in the dropdown. The load callback only
 * stores the reply and raises a flag, and Update later turns the stored entries into the text
 * field's contents.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;

namespace Rating.Tests
{
    public class TestRatingController : MonoBehaviour
    {
        [SerializeField]
        Text _txtField;
        [SerializeField]
        Dropdown _ratingType;
        [SerializeField]
        RatingController _controller;

        GetRatingInfo[] _ratingViews;
        bool _isLoaded = false;

        public void Btn_vipClick()
        {
            _controller.ApplyValue(RatingType.VIP);
        }

        public void Btn_survivalClick()
        {
            _controller.ApplyValue(RatingType.SURVIVAL);
        }

        public void Btn_huntersClick()
        {
            _controller.ApplyValue(RatingType.HUNTERS);
        }

        public void Btn_resourceClick()
        {

            _controller.ApplyValue(RatingType.RESOURCE);
        }

        public void Btn_loadRating()
        {
            LoadRating();
        }


        private void LoadRating()
        {
            // The dropdown index is shifted by one, so option 0 maps to the RatingType with value
            // 1.
            RatingType type = (RatingType)(_ratingType.value + 1);
            _controller.LoadRating(type, OnLoadHandler);
        }

        void OnLoadHandler(GetRatingInfo[] views)
        {
            _isLoaded = true;
            _ratingViews = views;
        }

        private void Update()
        {
            // The flag is cleared before rendering, so each reply is drawn once, on the first
            // frame after it arrives.
            if (_isLoaded)
            {
                _isLoaded = false;
                UpdateRatingText();
            }
        }

        /// <summary>
        /// A null reply keeps the old text. An empty array clears the field.
        /// </summary>
        void UpdateRatingText()
        {
            string txt = string.Empty;
            if (_ratingViews == null)
                return;

            foreach (GetRatingInfo v in _ratingViews)
            {
                // Writes one line per entry, with scoreType cast back to RatingType so it shows
                // the enum name.
                txt += string.Format("user:{0},scoreType:{1},score:{2}\n", v.userName, (RatingType)v.scoreType, v.score);
            }
            _txtField.text = txt;
        }
    }
}
