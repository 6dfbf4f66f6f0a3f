/*
 * Shows a panel with the name and health bar of the enemy most recently hit, plus floating damage
 * numbers over the bar. The static Notify and ShowPanel methods write into _currentInfo on the
 * registered instance. Each frame, Update reads that state and shows the container only while
 * under _secondsToShow has passed since the last call and the target health is above zero;
 * otherwise it hides the container and every pooled counter. The front bar eases toward the
 * target. The background bar starts at the pre-hit level and eases down after a 0.5 s hold, so the
 * lost chunk stays visible briefly.
 */
using ConcreteSharedLogic.Modules;
using System.Collections.Generic;
using SimpleUI.Inventory;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
    public class DamageShower : MonoBehaviour
    {
        [SerializeField] private GameObject _container;
        [SerializeField] private TextMeshProUGUI _enemyName;
        [SerializeField] private Image _enemyHealth;
        [SerializeField] private Image _backgroundEnemyHealth;
        [SerializeField] private GameObject _fadeOutObject;
        [SerializeField] private float _secondsToShow = 3f;
        /// <summary>
        /// Assigned in Awake, so Notify and ShowPanel do nothing until some DamageShower has
        /// awakened, and the last one to awaken receives all notifications.
        /// </summary>
        private static DamageShower _instance = null;
        /// <summary>
        /// Counter objects created by ShowDamageCounter; the pool grows when no entry is inactive
        /// and is never trimmed.
        /// </summary>
        List<GameObject> _countObjPool = new List<GameObject>();
        /// <summary>
        /// Written by the static entry points and read by Update every frame.
        /// </summary>
        DamageInfo _currentInfo;
        
        
        private void Awake()
        {
            _instance = this;
            // Hidden until Update finds a recent notification.
            _container.SetActive(false);
            _enemyHealth.fillAmount = 1f;
        }

        public static void Notify(string name, float currentHP, float maxHP, float damage,EnemyType typeOfEnemy)
        {
            if (_instance == null)
                return;

            _instance._currentInfo.NameOfEnemy = name;
            // Example: currentHP 30 and maxHP 100 give a target of 0.3.
            _instance._currentInfo.TargetNormalizedHp = currentHP / maxHP;
            _instance._currentInfo.DamageDone = damage;
            _instance._currentInfo.TimeStartShow = Time.time;
            _instance._currentInfo.BackgroundHelathDelayStart = Time.time;
            _instance._currentInfo.TypeOfEnemy = typeOfEnemy;
            // Sets the background bar to the fraction before the hit: with damage 20 it becomes
            // 0.3 + 0.2 = 0.5, and Update later drains it to 0.3.
            _instance._backgroundEnemyHealth.fillAmount = (currentHP / maxHP) + (damage / maxHP);

            // Zero or negative damage still refreshes the panel but spawns no counter; the int
            // cast truncates, so 12.7 shows as 12.
            if(damage > 0)
                _instance.ShowDamageCounter((int)damage);
        }
        
        /// <summary>
        /// Unlike Notify, this leaves the damage, background delay and background fill untouched
        /// and only refreshes name, target and display timer.
        /// </summary>
        public static void ShowPanel(string name, float normalizedHp, EnemyType typeOfEnemy)
        {
            if (_instance == null)
                return;
        
            _instance._currentInfo.NameOfEnemy = name;
            _instance._currentInfo.TargetNormalizedHp = normalizedHp;
            _instance._currentInfo.TimeStartShow = Time.time;
            _instance._currentInfo.TypeOfEnemy = typeOfEnemy;
        }
        
        private void ShowDamageCounter(int damage)
        {
            GameObject needObj;
            
            // Reuses the first inactive pooled object; if there is none, a new counter is parented
            // under the health bar.
            if (!_countObjPool.Exists(x => x.activeInHierarchy == false))
            {
                needObj = Instantiate(_fadeOutObject, _enemyHealth.transform, false);
                _instance._countObjPool.Add(needObj);
            }
            else
            {
                needObj = _instance._countObjPool.Find(x => x.activeInHierarchy == false);
                needObj.SetActive(true);
            }
            
            // Puts the counter at the new edge of the fill: a 200-wide bar with target 0.3 gives x
            // = 60, and y is kept.
            needObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(_enemyHealth.rectTransform.rect.width * _currentInfo.TargetNormalizedHp,needObj.GetComponent<RectTransform>().anchoredPosition.y);
            
            // Rich-text colour tag around the minus-prefixed amount, so 20 becomes "-20".
            string text = $"<color=#FEAE4E>-{damage}";
            needObj.GetComponent<FadeOutText>().ShowAndFadeText(text);
        }
        
        private void DisableCountObjPool()
        {
            for (var poolIndex = 0; poolIndex != _countObjPool.Count; poolIndex++)
            {
                _countObjPool[poolIndex].SetActive(false);
            }
        }

        private void Update()
        {
            // Expired display time or a dead target (fraction at or below zero) hides everything,
            // including counters still fading.
            if (Time.time - _currentInfo.TimeStartShow > _secondsToShow || _currentInfo.TargetNormalizedHp <= 0)
            {
                _container.SetActive(false);
                DisableCountObjPool();
                return;
            }
            
            _container.SetActive(true);
            
            _enemyName.text = _currentInfo.NameOfEnemy;

            // The factor deltaTime × 5 closes about 8% of the remaining gap per frame at 60 fps,
            // giving an eased rather than linear drain.
            _enemyHealth.fillAmount = Mathf.Lerp(_enemyHealth.fillAmount, _currentInfo.TargetNormalizedHp,
                Time.deltaTime * 5);

            // The background bar holds for 0.5 s after each Notify before it follows the front
            // bar.
            if (Time.time - _currentInfo.BackgroundHelathDelayStart > 0.5f)
            {
                _backgroundEnemyHealth.fillAmount = Mathf.Lerp(_backgroundEnemyHealth.fillAmount, _currentInfo.TargetNormalizedHp,
                    Time.deltaTime * 5);
            }
            
            // Aggressive enemies get a red bar; every other type gets yellow.
            _enemyHealth.color = _currentInfo.TypeOfEnemy == EnemyType.Aggressive ? RaftColors.Red : RaftColors.Yellow;
        }
    }
}
