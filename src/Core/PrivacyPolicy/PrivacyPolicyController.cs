/*
 * A MonoBehaviour that creates a PrivacyPolicyDirector in Awake. It initializes and shows that
 * director in Start, and again each time Verify raises OnJsonLoaded while the component is
 * enabled. When the JSON is loaded it passes Verify.Instance.PrivacyPolicy; otherwise it passes
 * two config paths. Agreement results are logged and forwarded to OnAgreement subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.PrivacyPolicy
{
    public class PrivacyPolicyController : MonoBehaviour
    {   
        private PrivacyPolicyDirector _director;

        private System.Action<bool> _onAgreement;

        public event System.Action<bool> OnAgreement
        {
            add { _onAgreement += value; }
            remove { _onAgreement -= value; }
        }


        /// <summary>
        /// Gets a value indicating whether this instance is agreement confirmed.
        /// </summary>
        /// <value><c>true</c> if this instance is agreement confirmed; otherwise, <c>false</c>.</value>
        public bool IsAgreementConfirmed
        {
            // Reads the director created in Awake, so it is only usable after Awake has run.
            get { return _director.IsAgreementConfirmed; }
        }

        // Use this for initialization
        private void Awake()
        {
            this._director = new PrivacyPolicyDirector();
        }

        private void OnEnable()
        {
            // The handler is subscribed in OnEnable and removed in OnDisable, so no reloads happen
            // while the component is disabled.
            Verify.OnJsonLoaded += LoadAndShow;
        }

        private void Start()
        {
            // Start uses the current load state, covering JSON that loaded before this component
            // subscribed; a later OnJsonLoaded runs the flow again.
            LoadAndShow(Verify.Instance.JsonLoaded);
        }

        private void OnDisable()
        {
            Verify.OnJsonLoaded -= LoadAndShow;
        }

        private void LoadAndShow(bool isJsonLoaded)
        {
            if (isJsonLoaded)
            {
                _director.Initialize(Verify.Instance.PrivacyPolicy, null);
            }
            else
            {                
                _director.Initialize(string.Empty, "Configs\\PrivacyPolicy\\PrivacyPolicyConfig","Configs\\PrivacyPolicy\\AgreementConfig");
            }
            // Subscribe and LoadAndShow run on every call, after either initialization branch.
            _director.Subscribe(AgreementHandler);
            _director.LoadAndShow();
        }

        private void AgreementHandler(bool isSuccess)
        {
            Debug.Log(isSuccess ? "Privacy policy OK" : "Privacy policy FAILED");
            if (_onAgreement != null)
            {
                _onAgreement(isSuccess);
            }
        }


    }
}
