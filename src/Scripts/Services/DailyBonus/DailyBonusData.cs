using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;


namespace GALMEZA.Services.DailyBonus
{
    /// <summary>
    /// Поставщик данных для ежедневного бонуса
    /// </summary>
    public static class DailyBonusData
    {
        /// <summary>
        ///  Имя префов, которое хранитт день
        /// </summary>
        private const string CURRENT_DAY_PREFS_NAME = "drawer_yliad";
        /// <summary>
        /// Имя префов, которое хранит состояние отображения элемента
        /// </summary>
        private const string NEED_TO_SHOW = "wodniw_yliad";

        /// <summary>
        /// Событие. Изменение состояния отображения
        /// </summary>
        public static event System.Action OnShowStateChanged = delegate { };

        /// <summary>
        /// Баланс в золоте
        /// </summary>
        private static List<int> _goldBalance = new List<int> { 2, 3, 5, 10, 15, 25, 35 };

        /// <summary>
        /// Текущий день
        /// </summary>
        public static int CurrentDay
        {
            // Kept in PlayerPrefs, so the count survives restarts. It reads 0 when never set.
            get { return PlayerPrefs.GetInt(CURRENT_DAY_PREFS_NAME, 0); }
            private set { PlayerPrefs.SetInt(CURRENT_DAY_PREFS_NAME, value); }
        }

        /// <summary>
        /// Сохраненные данные указывают, что  следует показать элемент
        /// </summary>
        public static bool IsNeedToShow
        {
            // Only a stored 1 counts as true. A missing key reads as false.
            get { return PlayerPrefs.GetInt(NEED_TO_SHOW, 0) == 1; }
            private set
            {
                PlayerPrefs.SetInt(NEED_TO_SHOW, value == true ? 1 : 0);
                // Raised on every assignment, even when the stored flag stays the same.
                OnShowStateChanged();
            }
        }


        /// <summary>
        /// Добавить день  в записи
        /// </summary>
        public static void AddDay()
        {
            // No upper limit is kept here; GetBalance clamps oversized days.
            CurrentDay++;
        }

        /// <summary>
        /// Очистка дней
        /// </summary>
        public static void ClearDay()
        {
            CurrentDay = 0;
        }

        /// <summary>
        /// Изменить состояние на флаг
        /// </summary>
        /// <param name="isNeed"></param>
        public static void SetNeedToShowState(bool isNeed)
        {
            IsNeedToShow = isNeed;
        }

        /// <summary>
        /// The day is clamped to the table. Below 0 gives the first entry (2), 7 or more gives the
        /// last (35), and day 3 gives 10.
        /// </summary>
        public static int GetBalance(int day)
        {
            if (day >= _goldBalance.Count)
            {
                return _goldBalance[_goldBalance.Count - 1];
            }
            if (day < 0)
            {
                return _goldBalance[0];
            }
            return _goldBalance[day];
        }
    }
}
