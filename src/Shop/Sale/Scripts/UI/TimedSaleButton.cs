using UnityEngine;
using UnityEngine.UI;
using GALMEZA.StoreSale.Core;
using GALMEZA.StoreSale.Shop;
using GALMEZA.StoreSale.Behaviours;
using GameUI.Shop;

namespace GALMEZA.StoreSale.UI
{
    /// <summary>
    /// Временная кнопка акции
    /// </summary>
    public class TimedSaleButton : ShowSaleButton
    {
        /// <summary>
        /// BtnShow clicks the backpack button and then the store button, in that order, to open the
        /// shop.
        /// </summary>
        [SerializeField]
        private Button _backpackButton;

        [SerializeField]
        private Button _storeButton;

        [SerializeField]
        private GameShopUIController _shopUIController;

        /// <summary>
        /// Время отображения кнопки (секунды)
        /// </summary>
        [SerializeField]
        private float _showTimeInSeconds = 60.0f;
        /// <summary>
        /// Отображение кнопки
        /// </summary>
        private System.Collections.IEnumerator _showButton;

        /// <summary>
        /// Does nothing without an active discount. Any running countdown is stopped first, so the
        /// button stays up for _showTimeInSeconds after the latest call.
        /// </summary>
        public void ShowButton()
        {
            // Проверка наличия данных об акции
            if (_discountData == null) return;

            // Проверка того,что акция еще действует
            if (!_discountData.IsAvailable()) return;

            // Отображаем кнопку акции
            gameObject.SetActive(true);
            // Если уже идет сопрограмма, то останавливаем
            if (_showButton != null) StopCoroutine(_showButton);
            // Создаем новую сопрограмму
            _showButton = ShowButtonCoroutine();
            // Запускаем сопрограмму
            StartCoroutine(_showButton);
        }

        /// <summary>
        /// Сопрограмма ожидания
        /// </summary>
        private System.Collections.IEnumerator ShowButtonCoroutine()
        {
            // WaitForSeconds uses scaled time, so a lower timeScale lengthens the wait.
            yield return new WaitForSeconds(_showTimeInSeconds);
            // Deactivating the object also stops its coroutines.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs once the in-app controller is ready. The button is hidden when there is no discount
        /// or when this is a new game.
        /// </summary>
        protected override void OnInAppControllerInitialized()
        {
            // Получаем ссылку на контроллер инаппов
            _shopController = GALMEZA.Shop.InAppController.Instance.ShopManager;
            // Получаем акционные данные для исследований
            _discountData = _shopController.GetActualDiscount();

            // Если нет данных, то выход
            if (_discountData == null) { gameObject.SetActive(false); return; }

            // Если игра уже запущена
            if (!MySingleton.isNewGame)
            {
                // Запускаем таймер появления кнопки
                ShowButton();
                // Запускаем обновление таймера
                InvokeRepeating("CheckTime", 0.0f, 1.0f);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        // Показать
        public override void BtnShow()
        {
            // Открываем рюкзак
            _backpackButton.onClick.Invoke();
            // Открываем магазин
            _storeButton.onClick.Invoke();
            // Переключаем на вкладку монет
            _shopUIController.SetTab(GameShopUIController.ShopTabType.Coins);
            // Отображаем расширенный набор монет
            _shopUIController.ScrollToHeader(_shopUIController.CoinsContentView);
            // Отключаем кнопку
            gameObject.SetActive(false);
        }
    }
}
